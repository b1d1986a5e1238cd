/*
 * Builds a scrolling detail view for one prescription: a header with its icon, name, strength and
 * type, then one tappable card for each batch that is not completed. The constructor stores the
 * page and the prescription, fills the header, and then calls PopulateBatches. PopulateBatches
 * reads the batches from the page's pr_manager and builds the cards on the main thread. Tapping a
 * card, or the Add button, calls back into MedicationSummaryPage so it can open that batch or
 * start a new one.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Vernacular;
using SelviTro;

namespace Miberio
{
  public partial class MedicationSummaryDetailBatches : ScrollView
  {
    /// <summary>
    /// The prescription being shown; its type picks the icon and help text, and its notify value is
    /// the low-dose threshold for every card.
    /// </summary>
    PrescriptionObject pr_obj;
    /// <summary>
    /// Supplies pr_manager for batch and image lookups, and the navigation methods that the click
    /// handlers call.
    /// </summary>
    MedicationSummaryPage main_page;

    public string Title { get { return Catalog.GetString("Current Batches"); } }

    public MedicationSummaryDetailBatches(MedicationSummaryPage _main_page, PrescriptionObject _pr_obj)
    {
      main_page = _main_page;
      pr_obj = _pr_obj;

      bool carer_exists = CommonApp.CurrentCommonApp.getDataModel().GetCarers().Count > 0;
      bool carees_exists = CommonApp.CurrentCommonApp.getDataModel().GetCarees().Count > 0;

      // The named controls used below (_med_icon, _name_lbl and the others) are created by
      // InitializeComponent, so every use of them comes after this call.
      Resources = Theme.GetResourceDictionary();

      InitializeComponent();

      _med_icon.Source = GetIconForMedication(pr_obj);

      _name_lbl.Text = string.Format("{0}", _pr_obj.name);
      _strength_lbl.Text = string.Format("{0}", _pr_obj.strength);
      _type_lbl.Text = _pr_obj.type;

      // Any type other than preventer or reliever gets an extra help sentence about forgotten
      // doses.
      if(pr_obj.type != MedicationTypes.PREVENTER && pr_obj.type != MedicationTypes.RELIEVER)
      {
        _doses_help_msg_last_sentence.Text = "You should also consider any doses that you have forgotten to track";
      }

      PopulateBatches();

      string my_app = CommonApp.CurrentCommonApp.getAppName();

      // Edit permission shows the add/remove area; otherwise it is hidden only when carers exist
      // and no carees do, and in any other case the XAML default stays.
      if(CommonApp.CurrentCommonApp.HasEditMedicationPermission())
      {
        _add_remove_outer.IsVisible = true;
      }
      else if(carer_exists && !carees_exists)
      {
        _add_remove_outer.IsVisible = false;
      }

      _add.Clicked += (sender, e) => {
        // The page runs the new-batch flow itself; this view only forwards the click.
        _main_page.BatchPage0SetupNew();
      };

      // help
      _doses_help.OnClickEvent += (sender, e) => {
        _doses_help_msg.IsVisible = !_doses_help_msg.IsVisible; // toggle visibility when help is tapped
      };

      // Tapping the message itself toggles it too, so the user can dismiss it from either place.
      _doses_help_msg.OnClickEvent += (sender, e) => { // also toggle visibility when you tap the message box
        _doses_help_msg.IsVisible = !_doses_help_msg.IsVisible;
      };
    }

    /// <summary>
    /// Returns plain strings that convert implicitly to ImageSource file names. Names are matched
    /// case-insensitively through ToLower, so "Seretide" gives preventer_purple. Other preventers
    /// get preventer, relievers get reliever, and every other type gets generic_medication.
    /// </summary>
    private ImageSource GetIconForMedication(PrescriptionObject pr_obj)
    {
      if(pr_obj.type == MedicationTypes.PREVENTER)
      {
        if(pr_obj.name.ToLower() == "seretide")
          return "preventer_purple";
        else if(pr_obj.name.ToLower() == "flixotide")
          return "preventer_orange";
        else
          return "preventer";
      }
      else if(pr_obj.type == MedicationTypes.RELIEVER)
      {
        return "reliever";
      }

      return "generic_medication";
    }

    /// <summary>
    /// Building the handler in a separate method gives each card's closure its own pbo, so each tap
    /// opens the batch that the card was built for.
    /// </summary>
    private EventHandler BatchClickAction(PrescriptionBatchObject pbo)
    {
      return (sender, e) => {
        main_page.BatchDetailNew(pbo);
      };
    }

    private void PopulateBatches()
    {
      // The batch list is fetched on the calling thread; only the view construction is queued to
      // the main thread.
      var _pr_obj_batches = main_page.pr_manager.Batches(pr_obj);

      // do UI construction on main thread
      Device.BeginInvokeOnMainThread(() => {

        // do we have any non-completed batches?
        bool non_completed_batch_exists = false;
        // First pass: it stops at the first non-completed batch. If none exist, the "no batches"
        // message is shown and the card container is hidden.
        for(int i = _pr_obj_batches.Count - 1; i > -1; --i) // reverse sort, because it is simpler
        {
          var pbo = _pr_obj_batches[i];
          if(!pbo.completed)
          {
            non_completed_batch_exists = true;
            break;
          }
        }

        if(!non_completed_batch_exists)
        {
          _no_batches.IsVisible = true;
          _batch_stack_outer.IsVisible = false;
        }

        // Second pass builds one card per non-completed batch, walking the list from its last
        // entry to its first, so cards appear in reverse list order.
        for(int i = _pr_obj_batches.Count - 1; i > -1; --i) // reverse sort, because it is simpler
        {
          var pbo = _pr_obj_batches[i];

          if(!pbo.completed)
          {

            // Column 0 (auto width) holds captions and column 1 (star) holds values. Rows: note
            // 23, picture auto, added 20, latest dose 20, remaining 20, hint 25.
            var batch_grid = new Grid
            {
              VerticalOptions = LayoutOptions.Start,
              HorizontalOptions = LayoutOptions.FillAndExpand,
              RowSpacing = 5,
            };
            batch_grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            batch_grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            batch_grid.RowDefinitions.Add(new RowDefinition{ Height = new GridLength(23) }); // batch note
            batch_grid.RowDefinitions.Add(new RowDefinition{ Height = GridLength.Auto }); // pic
            batch_grid.RowDefinitions.Add(new RowDefinition{ Height = new GridLength(20) }); // started
            batch_grid.RowDefinitions.Add(new RowDefinition{ Height = new GridLength(20) }); // last dose
            batch_grid.RowDefinitions.Add(new RowDefinition{ Height = new GridLength(20) }); // doses left 
            batch_grid.RowDefinitions.Add(new RowDefinition{ Height = new GridLength(25) }); // track a dose hint

            var batch_stack_outer = new Activ8ClickableFrame
            {
              Margin = new Thickness(0, 5, 0, 5),
              Padding = new Thickness(10,10,10,10),
              Content = batch_grid
            };

            // 1 - pic
            var _batch_img = new Image
            {
              HorizontalOptions = LayoutOptions.FillAndExpand,
            };
            // Arguments are left, right, top, bottom, so the picture spans both columns in row 1.
            batch_grid.Children.Add(_batch_img, 0, 2, 1, 2);

            ImageItem img_item = main_page.pr_manager.GetImage(_pr_obj_batches[i]); // image item

            if(img_item != null)
            {
              // The image loads asynchronously. ContinueWith may run off the UI thread, so Source
              // is set through BeginInvokeOnMainThread. A faulted task or a null result leaves the
              // image empty.
              CommonApp.CurrentCommonApp.getDataModel().GetImageFromGuid(img_item).ContinueWith(arg => {
                if(!arg.IsFaulted && arg.Result != null)
                  Device.BeginInvokeOnMainThread(() => _batch_img.Source = ImageSource.FromStream(() => new System.IO.MemoryStream(arg.Result)));
              });
            }   

            // 2 - batch note
            Label _batch_note;
            batch_grid.Children.Add(_batch_note = new Label() { 
              Text = string.Format("{0}", pr_obj.batches[i].batch_note),
              TextColor = Theme.GetTheme().PageHeaderTextColor,
              FontSize = 18,
              HorizontalTextAlignment = TextAlignment.Center,
              FontAttributes = FontAttributes.Bold,
            }, 0, 2, 0, 1);

            // An empty note collapses row 0 to zero height, so the card has no blank band at the
            // top.
            if(String.IsNullOrEmpty(_batch_note.Text))
            {
              batch_grid.RowDefinitions[0].Height = new GridLength(0);
            }

            // 3 - started on
            Label _start_lbl;
            batch_grid.Children.Add(_start_lbl = new Label() { 
              Text = "Batch Added:",
              TextColor = Theme.GetTheme().PageTextColor,
              HorizontalOptions = LayoutOptions.Start,
              VerticalTextAlignment = TextAlignment.End,
              FontSize = 14
            }, 0, 1, 2, 3);

            // date
            DateTime start_date = _pr_obj_batches[i].start_date.ToLocalTime();
            // The start date is converted to local time and shown as day, short month and year.
            Label _start_date_lbl;
            batch_grid.Children.Add(_start_date_lbl = new Label() { 
              Text = string.Format("{0}", start_date.ToString("dd MMM yyyy")),
              TextColor = Theme.GetTheme().PageTextColor,
              FontSize = 16,
              VerticalTextAlignment = TextAlignment.End,
              HorizontalTextAlignment = TextAlignment.End,
              FontAttributes = FontAttributes.Bold
            }, 1, 2, 2, 3);

            // 4 - last dose taken
            int number_of_doses_taken = _pr_obj_batches[i].taken_doses.Count;
            // Kept as "Never taken" when the batch has no taken doses.
            string label_text = "Never taken";

            // calculate number remaining
            int doses_taken = _pr_obj_batches[i].total_doses - number_of_doses_taken;
            if(doses_taken < 0)
              doses_taken = 0;

            // setup last_dose
            if(number_of_doses_taken > 0)
            {
          // The last entry of taken_doses is treated as the latest dose; its local start time is
          // shown with hours and minutes.
          int n = _pr_obj_batches[i].taken_doses.Count - 1;
          DateTime start_date_taken = _pr_obj_batches[i].taken_doses[n].StartDate.ToLocalTime();
          label_text =  string.Format("{0}", start_date_taken.ToString("HH:mm dd MMM yyyy"));

            }

            Label _last_dose_lbl;
            batch_grid.Children.Add(_last_dose_lbl = new Label() { 
              Text = "Latest Dose:",
              TextColor = Theme.GetTheme().PageTextColor,
              HorizontalOptions = LayoutOptions.StartAndExpand,
              FontSize = 14
            }, 0, 1, 3, 4);
            Label _last_dose_date_lbl;
            // With no doses taken, the value uses the no-value colour and is not bold.
            batch_grid.Children.Add(_last_dose_date_lbl = new Label() { 
              Text = label_text,
              TextColor = number_of_doses_taken > 0 ? Theme.GetTheme().PageTextColor : Theme.GetTheme().NoValueTextColor_X,
              FontSize = 16,
              HorizontalOptions = LayoutOptions.EndAndExpand,
              HorizontalTextAlignment = TextAlignment.End,
              FontAttributes = number_of_doses_taken > 0 ? FontAttributes.Bold : FontAttributes.None
            }, 1, 2, 3, 4);

            // 5 - doses remaining
            Label _doses_remaining_lbl;
            batch_grid.Children.Add(_doses_remaining_lbl = new Label() { 
              Text = "Doses Remaining:",
              TextColor = Theme.GetTheme().PageTextColor,
              HorizontalOptions = LayoutOptions.StartAndExpand,
              VerticalOptions = LayoutOptions.Center,
              FontSize = 14
            }, 0, 1, 4, 5);

            var doses_stacklayout = new StackLayout { 
              Orientation = StackOrientation.Horizontal,
              HorizontalOptions = LayoutOptions.EndAndExpand,
            };

            batch_grid.Children.Add(doses_stacklayout, 1, 2, 4, 5);

            Label _doses_remaining_x_y;
            // Shows remaining over total, e.g. 30/120.
            doses_stacklayout.Children.Add(_doses_remaining_x_y = new Label() { 
              Text = string.Format("{0}/{1}", doses_taken, _pr_obj_batches[i].total_doses.ToString()),
              TextColor = Theme.GetTheme().PageTextColor,
              HorizontalOptions = LayoutOptions.End,
              HorizontalTextAlignment = TextAlignment.End,
              VerticalOptions = LayoutOptions.Center,
              FontAttributes = FontAttributes.Bold,
              FontSize = 16
            }); // immediately add to stack layout

      // low doses indicators
      if(doses_taken <= pr_obj.notify)
      {
        // A count at or below notify turns red and adds the low_med icon. With notify 20, a
        // remaining count of 20 already warns.
        _doses_remaining_x_y.TextColor = Colors.A8_CAREPLANRED_X;
        doses_stacklayout.Children.Add(new Image{ Source = "low_med", HorizontalOptions = LayoutOptions.End, HeightRequest = 24 });
      }

            // Hint row in column 1, row 5: the "track a dose" label, then the tap icon.
            var tap_msg_stacklayout = new StackLayout {

              Orientation = StackOrientation.Horizontal,
              HorizontalOptions = LayoutOptions.End,
              Margin = new Thickness(0, 10, 5, 0)
            };

            var tap_msg_img = new Image{
              Source = "tap",
              HeightRequest = 24,
              Opacity = 0.6
            };

            var tap_img_label = new Label { 
              Text = "track a dose",
              TextColor = Theme.GetTheme().HintTextColor,
              VerticalTextAlignment = TextAlignment.Center,
              FontSize = 12
            };

            tap_msg_stacklayout.Children.Add(tap_img_label);
            tap_msg_stacklayout.Children.Add(tap_msg_img);
            batch_grid.Children.Add(tap_msg_stacklayout, 1, 2, 5, 6);

            // Tapping anywhere on the card's frame opens that batch through the page.
            batch_stack_outer.OnClickEvent += BatchClickAction(_pr_obj_batches[i]); // click action for the frame

            // Cards are appended to the container in the order this loop visits them.
            _batch_stack_outer.Children.Add(batch_stack_outer);
          }
        }
    });
    }
  }
}
