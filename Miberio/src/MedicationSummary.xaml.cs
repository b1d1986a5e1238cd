/*
 * Builds a scrolling list of the user's active prescriptions, taken from the owning page's
 * prescription manager. The constructor loads the theme resources and the XAML layout, then waits
 * a fixed delay on a background task before calling BuildPrescriptionList. That method filters out
 * completed prescriptions on the calling thread and posts all view building to the main thread. It
 * adds either one "no prescriptions" card or one tappable card per prescription to
 * _prescription_container. Tapping a card hands its prescription back to the owning page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Vernacular;
using System.Threading.Tasks;

using System;
using System.Collections.Generic;

using SelviTro;

namespace Miberio
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class MedicationSummary : ScrollView
	{
        /// <summary>
        /// The title is looked up through Catalog on every read, so it follows the current catalog
        /// rather than being fixed when the view is built.
        /// </summary>
        public string Title
        {
            get { return Catalog.GetString("My Current Medications"); }
        }
        public SortedJsonItem Prescriptions;
        public SortedJsonItem Prescription_Batches;

        private DataModel model;
        /// <summary>
        /// Owning page; it supplies the prescription list and handles taps on a card.
        /// </summary>
        private MedicationSummaryPage main_page;

        public MedicationSummary(MedicationSummaryPage main_page_)
		{
            // main_page is assigned first because the delayed build reads main_page.pr_manager.
            main_page = main_page_;
            model = CommonApp.CurrentCommonApp.getDataModel();
            // The theme dictionary is assigned before InitializeComponent, so it is already in
            // place when the XAML is loaded.
            Resources = Theme.GetResourceDictionary();

            InitializeComponent();

            // The continuation runs on a thread-pool thread, not the UI thread, which is why every
            // view change in BuildPrescriptionList is posted through
            // Device.BeginInvokeOnMainThread.
            Task.Delay((int)AnimateDelays.TOTALDELAY).ContinueWith(t =>
            {
                BuildPrescriptionList();
                return;
            });
            
        }

        /// <summary>
        /// Cards are appended to the container and nothing is cleared first, so each call adds a
        /// further set of cards.
        /// </summary>
        public void BuildPrescriptionList()
        {

            long t1 = DateTime.Now.Ticks;
            // The manager's list is read directly, and the loop keeps only entries whose completed
            // flag is false, in their original order; for example [A completed, B, C] gives [B,
            // C].
            List<PrescriptionObject> prescriptions = main_page.pr_manager.Prescriptions;
            List<PrescriptionObject> _pr_objs = new List<PrescriptionObject>();
            foreach(PrescriptionObject _pre in prescriptions)
            {
                if(!_pre.completed) { _pr_objs.Add(_pre); }
            }

            long t2 = DateTime.Now.Ticks;
            // A tick is 100 ns, so dividing by TicksPerMillisecond (10,000) gives whole
            // milliseconds; 25,000 ticks becomes 2 after integer division. The value is used only
            // for debug output.
            long _elps = (long)(t2 - t1) / TimeSpan.TicksPerMillisecond;
            System.Diagnostics.Debug.WriteLine("model.PrescriptionObjects: {0}", _elps);
            System.Diagnostics.Debug.WriteLine("_pr_objs: {0}", _pr_objs.Count);

            // With no active prescriptions, a single placeholder card is shown, and the early
            // return skips the per-prescription cards.
            if (_pr_objs.Count < 1)
            {
                Device.BeginInvokeOnMainThread(() => {
                    StackLayout _pr_text_cont = new StackLayout() { Orientation = StackOrientation.Vertical, Spacing = 10 };
                    Label noneenteredlabel = new Label()
                    {
                        Text = "You do not yet have any active prescriptions",
                        TextColor = Theme.GetTheme().PageTextColor,
                        FontSize = 16,
                        HorizontalTextAlignment = TextAlignment.Center
                    };

                    // A FormattedString lets only the word "Setup" be bold inside one centred
                    // label.
                    FormattedString _fST = new FormattedString();
                    _fST.Spans.Add(new Span() { Text = "Use the " });
                    _fST.Spans.Add(new Span() { Text = "Setup", FontSize = 16, FontAttributes = FontAttributes.Bold });
                    _fST.Spans.Add(new Span() { Text = " tab to begin tracking your medication" });
                    Label _infotext = new Label()
                    {
                        FormattedText = _fST,
                        TextColor = Theme.GetTheme().PageTextColor,
                        FontSize = 16,
                        HorizontalTextAlignment = TextAlignment.Center
                    };

                    _pr_text_cont.Children.Add(noneenteredlabel);
                    _pr_text_cont.Children.Add(_infotext);
                    Activ8ClickableFrame row = new Activ8ClickableFrame
                    {
                        Padding = new Thickness(15),
                        Content = _pr_text_cont,
                        HorizontalOptions = LayoutOptions.FillAndExpand
                    };

                    _prescription_container.Children.Add(row);
                });

                return;
            }

            // A single main-thread post builds every card, in list order.
            Device.BeginInvokeOnMainThread(() => {
                foreach (PrescriptionObject pr_obj in _pr_objs)
                    {

                        Activ8ClickableStackLayout _printstack = new Activ8ClickableStackLayout()
                        {
                            Orientation = StackOrientation.Horizontal,
                            Padding = new Thickness(10)
                        };

                        // The layout has a fixed 50-unit icon column and a star column for the
                        // text, with three absolute rows of 23, 23 and 18 units.
                        Grid _prdetails = new Grid
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.Start,
                            RowSpacing = 5,
                        };
                        _prdetails.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
                        _prdetails.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                        _prdetails.RowDefinitions.Add(new RowDefinition { Height = new GridLength(23, GridUnitType.Absolute) });
                        _prdetails.RowDefinitions.Add(new RowDefinition { Height = new GridLength(23, GridUnitType.Absolute) });
                        _prdetails.RowDefinitions.Add(new RowDefinition { Height = new GridLength(18, GridUnitType.Absolute) });

                        Image _icon = new Image
                        {
                            Source = GetIconForMedication(pr_obj),
                            WidthRequest = 50,
                            HorizontalOptions = LayoutOptions.Start
                        };
                        // The end indices are exclusive, so the icon takes column 0 and spans all
                        // three rows.
                        _prdetails.Children.Add(_icon, 0, 1, 0, 3);

                        _printstack.Children.Add(_prdetails);

                        Activ8ClickableFrame _labelStackFrame = new Activ8ClickableFrame()
                        {
                            Content = _printstack,
                            Margin = new Thickness(0, 5, 0, 5),
                            Padding = new Thickness(2),
                        };

                        // Name (row 0) and strength (row 1) start at column 1 beside the icon; the
                        // type goes in row 2, column 1.
                        Label _name = new Label();
                        _name.Text = String.Format("{0}", pr_obj.name);
                        _name.TextColor = Theme.GetTheme().PageHeaderTextColor;
                        _name.FontSize = 18;
                        _name.FontAttributes = FontAttributes.Bold;
                        _prdetails.Children.Add(_name, 1, 3, 0, 1);

                        Label _amount = new Label();
                        _amount.Text = String.Format("{0}", pr_obj.strength);
                        _amount.TextColor = Theme.GetTheme().PageTextColor;
                        _amount.FontSize = 14;
                        _amount.FontAttributes = FontAttributes.Bold;
                        _prdetails.Children.Add(_amount, 1, 3, 1, 2);

                        Label _type = new Label()
                        {
                            Text = pr_obj.type,
                            FontSize = 14,
                            TextColor = Theme.GetTheme().PageTextColor
                        };
                        _prdetails.Children.Add(_type, 1, 2, 2, 3);

                        // The handler is attached to the inner stack layout, not the outer frame.
                        // The foreach variable is fresh on each pass, so each card passes its own
                        // prescription.
                        _printstack.OnClickEvent += (sender, e) =>
                        {
                        main_page.MedicationSummaryDetailNew(pr_obj);

                        };


                    // Only the frame is added to the container, because the stack and grid are
                    // nested inside it.
                    _prescription_container.Children.Add(_labelStackFrame);
                    }
            });
                }


        /// <summary>
        /// A null prescription gets the generic icon, and each returned string converts implicitly
        /// to an ImageSource. Preventer names are compared after ToLower, so "Seretide" gives
        /// "preventer_purple".
        /// </summary>
        private ImageSource GetIconForMedication(PrescriptionObject pr_obj)
        {
            if (pr_obj == null)
            {
                return "generic_medication";
            }
            if (pr_obj.type == MedicationTypes.PREVENTER)
            {
                if (pr_obj.name.ToLower() == "seretide")
                {
                    return "preventer_purple";
                }
                else if (pr_obj.name.ToLower() == "flixotide")
                {
                    return "preventer_orange";
                }
                else
                {
                    return "preventer";
                }
            }
            else if (pr_obj.type == MedicationTypes.RELIEVER)
            {
                return "reliever";
            }
            return "generic_medication";
        }

        /// <summary>
        /// Returns an empty string when there is no colon. Otherwise the first two characters are
        /// parsed as the hour, so the input must start with a two-digit hour: "07:30" gives 7,
        /// which keeps the default "sun_rise" (6 to 11).
        /// </summary>
        private string Get_time_of_day_icon(string _time)
        {
            if (!_time.Contains(":")) { return ""; }
            int _int = int.Parse(_time.Substring(0,2));

            string _icon = "sun_rise";

            // && binds tighter than ||, so this reads as hours 0 to 5 or 22 and later: "23:00"
            // gives "night", "14:15" gives "mid_day" and "19:00" gives "sun_set".
            if(_int >= 0 && _int < 6 || _int >= 22)
            {
                _icon = "night";
            }
            else if(_int >= 12 && _int < 18)
            {
                _icon = "mid_day";
            }
            else if (_int >= 18 && _int < 22)
            {
                _icon = "sun_set";
            }
            return _icon;
        }


    }
}
