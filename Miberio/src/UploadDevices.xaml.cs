/*
 * Builds a scrollable list of measuring devices, each shown as a tappable card with its icon, its
 * name, when its first tracker was last recorded and the latest value of one or two trackers. The
 * constructor fills the device list first, then queues the card building onto the main thread and
 * swaps the finished stack in as Content. Tapping a card runs that device's handler, which pushes
 * a measuring page and hands it OnMeasure, so results flow back to the callback given to the
 * constructor. Inhaler trackers are read from prescription dose records through
 * GetPuffsForLatestDay instead of the data model.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using System.Collections.Generic;
using NGraphics;
using SelviTro;
using Newtonsoft.Json;

namespace Miberio
{
    public partial class UploadDevices : ScrollView
    {
        /// <summary>
        /// One card's description: the card builder reads Tracker.Label and related members without
        /// a null check, so Tracker must be set, while Tracker2 and MeasureEvent may be left null.
        /// </summary>
        public class Activ8UploadDevice         {
            public string Name;
            public string Description;
            public string Icon;
            public MetaData Tracker;
            public MetaData Tracker2;
            public EventHandler MeasureEvent;

        }
        /// <summary>
        /// Cards are drawn in this list's order; it is filled only by the constructor.
        /// </summary>
        List<Activ8UploadDevice> uploadDeviceList = new List<Activ8UploadDevice>();

        /// <summary>
        /// Callback passed to the constructor; it may be null, which OnMeasure tolerates.
        /// </summary>
        private Action<IList<string>, string> on_measure_;
        private PrescriptionManager pr_manager;

        // make a formatted string with
        // TRACKERNAME: VALUE(tracker.unit)
        private FormattedString GetLatestValueString(MetaData meta_, double value_)
        {
            // ragColor receives the value and the page header text colour, and its NGraphics
            // result is converted channel by channel into a Forms colour for the dot span below.
            NGraphics.Color colour_ = meta_.ragColor(value_, Theme.GetTheme().PageHeaderTextColor.ToNGraphics());
            FormattedString s = new FormattedString();
            Span fixed_text = new Span { Text = string.Format(" {0}: ", meta_.Label) };
            Span ragValue = new Span()
            {
                Text = "◉",
                ForegroundColor = new Xamarin.Forms.Color(colour_.Red, colour_.Green, colour_.Blue)
            };
            Span value_span = new Span
            {
                Text = string.Format("{0}", meta_.ToHumanString(value_))
            };
            // Spans run dot, label, value, so a tracker labelled "Steps" renders as "◉ Steps: "
            // followed by the ToHumanString output.
            s.Spans.Add(ragValue);
            s.Spans.Add(fixed_text);
            s.Spans.Add(value_span);
            return s;
        }

        /// <summary>
        /// Given to every measuring page; forwards the tracker names and source string to the
        /// constructor's callback, and does nothing when that callback is null.
        /// </summary>
        private void OnMeasure(IList<string> trackers, string source)
        {
            if (on_measure_ != null)
            {
                    on_measure_(trackers, source);
            }   
        }

        /// <summary>
        /// Resources are assigned before InitializeComponent, so the theme dictionary is in place
        /// when the XAML part initialises.
        /// </summary>
        public UploadDevices(Action<IList<string>, string> on_measure, List<Activ8UploadDevice> add_devices = null, bool add_devices_top = true)
        {
            Resources = Theme.GetResourceDictionary();
            InitializeComponent();
            on_measure_ = on_measure;
            DataModel mod_ = CommonApp.CurrentCommonApp.getDataModel();
            pr_manager = new PrescriptionManager();

            // Placement of extra devices: with two extras and add_devices_top true, the order is
            // the two extras, the six built-in devices, then Blood Glucose if enabled; with false
            // the two extras come last.
            if (add_devices != null && add_devices_top)
            {
                uploadDeviceList.AddRange(add_devices);
            }
            uploadDeviceList.Add(new Activ8UploadDevice { Name = Vernacular.Catalog.GetString("BuddyBand2"), Description = Vernacular.Catalog.GetString("Measures activity and sleep"), Icon = "device_icon_bb2.png", Tracker = MetaData.STEPS, MeasureEvent = MeasureBuddyBand2 });
            uploadDeviceList.Add(new Activ8UploadDevice { Name = Vernacular.Catalog.GetString("Body Analyser"), Description = Vernacular.Catalog.GetString("Measures weight, body fat, etc."), Icon = "device_icon_body_analyser.png", Tracker = MetaData.WEIGHT, MeasureEvent = MeasureBodyAnalyser });
            uploadDeviceList.Add(new Activ8UploadDevice { Name = Vernacular.Catalog.GetString("Blood Pressure Monitor"), Description = Vernacular.Catalog.GetString("Measures blood pressure and heart rate"), Icon = "device_icon_bloodpressure.png", Tracker = MetaData.SYS, Tracker2 = MetaData.DIA, MeasureEvent = MeasureBloodPressure });
            // Shares both trackers with the first blood pressure entry and differs only in its
            // icon and in the handler, which selects the second mode before opening the page.
            uploadDeviceList.Add(new Activ8UploadDevice { Name = Vernacular.Catalog.GetString("Blood Pressure2 Monitor"), Description = Vernacular.Catalog.GetString("Measures blood pressure and heart rate"), Icon = "device_icon_bloodpressure2_pink.png", Tracker = MetaData.SYS, Tracker2 = MetaData.DIA, MeasureEvent = MeasureBloodPressure2 });
            uploadDeviceList.Add(new Activ8UploadDevice { Name = Vernacular.Catalog.GetString("Peak Flow Meter"), Description = Vernacular.Catalog.GetString("Measures peak flow and forced exhalation volume"), Icon = "device_icon_peakflow.png", Tracker = MetaData.PEF, Tracker2 = MetaData.FEV, MeasureEvent = MeasurePeakFlow });
            uploadDeviceList.Add(new Activ8UploadDevice { Name = Vernacular.Catalog.GetString("PUFFClicker"), Description = Vernacular.Catalog.GetString("Registers number of puffs used with Inhaler/reliever"), Icon="device_icon_puffclicker.png", Tracker=MetaData.INHALER_PREVENTER, Tracker2=MetaData.INHALER_RELIEVER, MeasureEvent=MeasurePUFFClicker });
            // Blood Glucose is listed only when the local "enable-beta-features" flag (default
            // false) and the "user-a84-betatester" parameter are both true.
            if (mod_.GetBoolLocalParameter("enable-beta-features", false) && mod_.GetBoolParameter("user-a84-betatester"))
            {
                uploadDeviceList.Add(new UploadDevices.Activ8UploadDevice { Name = Vernacular.Catalog.GetString("Blood Glucose"), Description = Vernacular.Catalog.GetString("Measures Blood Glucose"), Icon = "device_icon_glucometer.png", Tracker = MetaData.BLOOD_GLUCOSE_MMOL, Tracker2 = MetaData.BLOOD_KETONE_MMOL, MeasureEvent = MeasureGlucose });
            }
            if (add_devices != null && !add_devices_top)
            {
                uploadDeviceList.AddRange(add_devices);
            }
            // This code deals with the long-running construction of the page contents on Xamarin.Forms
            Device.BeginInvokeOnMainThread(() =>
                {
                    // Runs after the constructor has returned, so the cards do not exist until the
                    // main thread processes this action and Content is replaced at the end.
                    StackLayout content_ = new StackLayout {Spacing = 10 };
                    foreach (Activ8UploadDevice device in uploadDeviceList)
                    {
                        Activ8ClickableStackLayout e = new Activ8ClickableStackLayout();
                        {
                            e.Orientation = StackOrientation.Horizontal;
                            e.BackgroundColor = Xamarin.Forms.Color.White;
                            e.Padding = new Thickness(10, 10, 10, 10);
                            e.Spacing = 10;
                            Xamarin.Forms.Image icon_ = new Xamarin.Forms.Image { Source = device.Icon };
                            icon_.VerticalOptions = LayoutOptions.Center;
                            icon_.WidthRequest = 60;
                            StackLayout sl_ = new StackLayout();
                            sl_.Padding = new Thickness(0);
                            sl_.Spacing = 1;
                            Label title_ = new Label
                            {
                                Text = device.Name,
                                TextColor = Theme.GetTheme().PageTextColor,
                                FontSize = 18,
                                FontAttributes = FontAttributes.Bold
                            };
                            Label details_ = new Label
                            {
                                Text = device.Description,
                                TextColor = Theme.GetTheme().PageTextColor,
                                FontSize = 16
                            };
                            NumericItem tracker_ = null;
                            // Inhaler trackers take their value and date from prescription doses
                            // rather than from the data model.
                            if (device.Tracker == MetaData.INHALER_RELIEVER || device.Tracker == MetaData.INHALER_PREVENTER)
                            {
                                tracker_ = GetPuffsForLatestDay(device.Tracker);
                            }
                            else
                            {
                                // Continuous trackers show the latest item's own value; for the
                                // rest, that item's Value is overwritten with the total for its
                                // calendar day, from StartDate.Date to the next midnight.
                                if (device.Tracker.IsContinuous)
                                    tracker_ = mod_.GetLatestNumericItemForType(device.Tracker.Tracker);
                                else
                                {
                                    tracker_ = mod_.GetLatestNumericItemForType(device.Tracker.Tracker);
                                    if (tracker_ != null)
                                    {
                                        // Example: a latest item at 15:30 on some day is replaced
                                        // by the sum from 00:00 of that day to 00:00 of the next;
                                        // overlay types use SmartSummedNumericDataForTracker for
                                        // that sum.
                                        if (Protection.IsOverlayType(device.Tracker.Tracker))
                                            tracker_.Value = mod_.SmartSummedNumericDataForTracker(device.Tracker.Tracker, tracker_.StartDate.Date, (tracker_.StartDate).Date.AddDays(1));
                                        else
                                            tracker_.Value = mod_.SummedNumericDataForTracker(device.Tracker.Tracker, tracker_.StartDate.Date, (tracker_.StartDate).Date.AddDays(1));
                                    }
                                }
                            }
                            Label tracker_date = new Label
                            {
                                TextColor = Theme.GetTheme().PageHeaderTextColor,
                                FontSize = 16
                            };
                            Label tracker_val = new Label
                            {
                                FontSize = 16,
                                TextColor = Theme.GetTheme().PageTextColor
                            };
                            // With no item, the date line reads "Never recorded" and the value
                            // line becomes "Label: None" in the no-value colour, without a
                            // coloured dot.
                            if (tracker_ != null)
                            {
                                tracker_date.Text = string.Format("{0} {1}", Vernacular.Catalog.GetString("Last recorded"), PrettyDate.InformalDate(tracker_.StartDate));
                                tracker_val.FormattedText = GetLatestValueString(device.Tracker, tracker_.Value);
                            }
                            else
                            {
                                tracker_date.Text = Vernacular.Catalog.GetString("Never recorded");
                                tracker_date.TextColor = Theme.GetTheme().NoValueTextColor.ToForms();
                                FormattedString s = new FormattedString();
                                Span fixed_text = new Span { Text = string.Format("{0}: ", device.Tracker.Label) };
                                Span value_span = new Span
                                {
                                    Text = Vernacular.Catalog.GetString("None"),
                                    ForegroundColor = Theme.GetTheme().NoValueTextColor.ToForms()
                                };
                                s.Spans.Add(fixed_text);
                                s.Spans.Add(value_span);
                                tracker_val.FormattedText = s;
                            }
                            // The label is always created but is styled and added to the card only
                            // when Tracker2 is set.
                            Label tracker2_val = new Label();
                            NumericItem tracker2_ = null;
                            if (device.Tracker2 != null)
                            {
                                if (device.Tracker2 == MetaData.INHALER_RELIEVER || device.Tracker2 == MetaData.INHALER_PREVENTER)
                                {
                                    tracker2_ = GetPuffsForLatestDay(device.Tracker2);
                                }
                                else
                                {
                                    // Unlike the first tracker, the second shows the latest single
                                    // item's value with no daily summing and gets no date line of
                                    // its own.
                                    tracker2_ = mod_.GetLatestNumericItemForType(device.Tracker2.Tracker);
                                }
                                tracker2_val.FontSize = 16;
                                tracker2_val.TextColor = Theme.GetTheme().PageTextColor;
                                if (tracker2_ != null)
                                {
                                    tracker2_val.FormattedText = GetLatestValueString(device.Tracker2, tracker2_.Value);
                                }
                                else
                                {
                                    FormattedString s = new FormattedString();
                                    Span fixed_text = new Span { Text = string.Format("{0}: ", device.Tracker2.Label) };
                                    Span value_span = new Span
                                    {
                                        Text = Vernacular.Catalog.GetString("None"),
                                        ForegroundColor = Theme.GetTheme().NoValueTextColor.ToForms()
                                    };
                                    s.Spans.Add(fixed_text);
                                    s.Spans.Add(value_span);
                                    tracker2_val.FormattedText = s;
                                }
                            }
                            // Card layout: icon on the left, then a vertical stack of title,
                            // last-recorded date, first value and, when present, second value.
                            e.Children.Add(icon_);
                            sl_.Children.Add(title_);
                            sl_.Children.Add(tracker_date);
                            sl_.Children.Add(tracker_val);
                            if (device.Tracker2 != null)
                            {
                                sl_.Children.Add(tracker2_val);
                            }
                            e.Children.Add(sl_);
                            // Without a MeasureEvent, the card is drawn the same way, but tapping
                            // it runs no handler from this code.
                            if (device.MeasureEvent != null)
                            {
                                e.OnClickEvent += device.MeasureEvent;
                            }
                            // The frame draws a 2-unit outline with rounded corners around each
                            // card before it joins the vertical stack.
                            var f = new Frame
                            {
                                BackgroundColor = Theme.GetTheme().PageLabelBGColor,
                                BorderColor = Theme.GetTheme().DashboardWidgetOutlineColor,
                                HasShadow = false,
                                Padding = new Xamarin.Forms.Thickness(2),
                                Content = e,
                                CornerRadius = 6
                            };
                            content_.Children.Add(f);
                        }
                        
                }
    
                    // The whole stack is assigned in one step, after every card has been built.
                    Content = content_;
            });
        }
        /// <summary>
        /// Each measuring handler builds its page through the page type's Measure with OnMeasure as
        /// the result callback, then pushes it with a right-to-left transition.
        /// </summary>
        private void MeasureBodyAnalyser(object sender, EventArgs args)
        {
            var wei = CompositionPage.Measure(OnMeasure);
            CommonApp.CurrentCommonApp.PushDirect(wei, Direction.RightToLeft);
        }

        private void MeasurePeakFlow(object sender, EventArgs args)
        {
            var add_p = PeakFlowPage.Measure(OnMeasure);
            CommonApp.CurrentCommonApp.PushDirect(add_p, Direction.RightToLeft);
        }

        private void MeasureBloodPressure(object sender, EventArgs args)
        {
            // The mode is set before Measure so the page is created with the first blood pressure
            // variant selected; MeasureBloodPressure2 follows the same order with the second.
            BloodPressurePage.SetBloodPressure1();
            var bp_p = BloodPressurePage.Measure(OnMeasure);
            CommonApp.CurrentCommonApp.PushDirect(bp_p, Direction.RightToLeft);
        }

        private void MeasureBloodPressure2(object sender, EventArgs args)
        {
            BloodPressurePage.SetBloodPressure2();
            var bp_p = BloodPressurePage.Measure(OnMeasure);
            CommonApp.CurrentCommonApp.PushDirect(bp_p, Direction.RightToLeft);
        }

        private void MeasurePUFFClicker(object sender, EventArgs args)
        {
            // Counts batches not marked completed across all preventer and reliever prescriptions;
            // for example one completed batch plus one open batch gives a count of 1.
            List<PrescriptionObject> pros = pr_manager.PrescriptionsOfType(MedicationTypes.PREVENTER);
            pros.AddRange(pr_manager.PrescriptionsOfType(MedicationTypes.RELIEVER));
            int count = 0;
            for (int k = 0; k < pros.Count; k++)
            {
                List<PrescriptionBatchObject> ppos = pr_manager.Batches(pros[k]);
                for (int q = 0; q < ppos.Count; q++)
                {
                    if (!ppos[q].completed)
                    {
                        count++;
                    }
                }
            }
            Xamarin.Forms.View ps;
            // With no open batch at all, a MedicationPage built with null arguments and 0 is
            // pushed instead of the clicker page.
            if (count < 1)
            {
                ps = new MedicationPage(null, null, null, 0);
            }
            else
            {
                ps = PuffClickerPage.Measure(OnMeasure);
            }
            CommonApp.CurrentCommonApp.PushDirect(ps, Direction.RightToLeft);
        }
        private void MeasureGlucose(object sender, EventArgs args)
        {
            var g_p = GlucosePage.Measure(OnMeasure);
            CommonApp.CurrentCommonApp.PushDirect(g_p, Direction.RightToLeft);
        }
        private void MeasureBuddyBand2(object sender, EventArgs args)
        {
            // With no BuddyBand2 service, ActivityPage is pushed; otherwise the pairing or
            // settings view is chosen by whether GetStatus returns null.
            IBuddyBand2 bb2 = CommonApp.CurrentCommonApp.getBuddyBand2();
            if(bb2!=null)
            {
                View p = null;
                if(bb2.GetStatus()==null)
                {
                    // not paired yet
                    p = new BuddyBand2PairingView(() =>
                        {
                            // After pairing completes, five tracker names are reported with the
                            // source "pedometer/buddyband2" before the pairing view is popped.
                            OnMeasure(new List<string>{"Steps","Sleep","Duration","Distance","Calories"},"pedometer/buddyband2");
                            CommonApp.CurrentCommonApp.PopDirect();
                                                      
                                                                  });
                }
                else
                {
                    // The settings view's callback only pops it and reports nothing through
                    // OnMeasure.
                    p=new BuddyBand2SettingsView(()=>{CommonApp.CurrentCommonApp.PopDirect();});
                }
                CommonApp.CurrentCommonApp.PushDirect(p, Direction.RightToLeft);
            }
            else
                CommonApp.CurrentCommonApp.PushDirect(new ActivityPage(null),Direction.RightToLeft);
        }

        /// <summary>
        /// Builds a NumericItem holding the dose count for the most recent day that has any dose of
        /// the tracker's medication type, or returns null when there are no doses.
        /// </summary>
        private NumericItem GetPuffsForLatestDay(MetaData tracker)
        {
            // Only INHALER_PREVENTER maps to the preventer type; any other tracker is counted as
            // reliever.
            string type_ = (tracker == MetaData.INHALER_PREVENTER)?MedicationTypes.PREVENTER:MedicationTypes.RELIEVER;
            DateTime today = DateTime.Today;
            DateTime tomorrow = today.AddDays(1);

            // Each prescription of the type has its batches updated before dose objects are
            // queried.
            foreach (PrescriptionObject t in pr_manager.PrescriptionsOfType(type_))
            {
                pr_manager.UpdateBatches(t);
            }
            // The range runs from DateTime.MinValue to the coming midnight, covering every dose up
            // to the end of today.
            List<JsonItem> items_ = pr_manager.PrescriptionDoseObjectsForTimeframe(type_, DateTime.MinValue, tomorrow);
            // Comparing y to x sorts newest first, so index 0 holds the latest dose.
            items_.Sort((x, y) => DateTime.Compare(y.StartDate, x.StartDate));
            if (items_.Count > 0)
            {
                // Example: a latest dose yesterday at 20:10 gives a window from yesterday 00:00 to
                // today 00:00; Value is the dose count in that window and StartDate stays 20:10.
                today = items_[0].StartDate.Date;
                tomorrow = today.AddDays(1);
                return new NumericItem
                {
                    Value = (double)pr_manager.PrescriptionDosesForDay(type_, today, tomorrow),
                    StartDate = items_[0].StartDate
                };
            }
            return null;
        }
        /// <summary>
        /// Localised page title, also used to build the help page's title.
        /// </summary>
        public string Title { get { return Vernacular.Catalog.GetString("Upload Devices"); } }
        /// <summary>
        /// Each read returns a new delegate; it formats "&lt;Title&gt; Help" before passing it to
        /// localisation and pushes the asthma upload help web page.
        /// </summary>
        public Action HelpAction { get { return () => { CommonApp.CurrentCommonApp.PushDirect(WebFactory.MakeWebPage("help/#/asthma/upload", Vernacular.Catalog.GetString(string.Format("{0} Help", Title)), null, null, null, null, null), Direction.RightToLeft); }; } }
    }
}
