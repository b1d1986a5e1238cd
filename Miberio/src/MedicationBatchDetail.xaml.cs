/*
 * Builds, in code, the scrolling view for one medication batch: a header grid with an image and
 * labels, a hidden doses help frame, a dose-tracking panel, a latest-doses list and a close-batch
 * section. The fields hold the controls that the class can reach after layout; the three help
 * frames and the time alert icon start hidden.
 */
using Miberio;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using Vernacular.Xaml;

namespace Miberio
{
    public partial class MedicationBatchDetail : ScrollView
    {
        private Grid _batch_grid;
        private Image _batch_image;
        private Label _batch_note;
        private Label _name_lbl;
        private Label _strength_lbl;
        private Label _type_lbl;
        /// <summary>
        /// Sits in grid row 4, beside the image that spans all five rows.
        /// </summary>
        private StackLayout _doses_remaining_stack;
        private Activ8ClickableFrame _doses_help_msg;
        private Label _doses_help_msg_last_sentence;
        private Activ8DatePicker _date_picker;
        private Activ8TimePicker _time_picker;
        private Activ8ClickableImage _time_help;
        private Activ8ClickableFrame _time_help_msg;
        private Label _time_help_msg_lbl;
        private BlueButton _decrease_dose_btn;
        private Label _number_of_doses_lbl;
        private Label _dose_unit_lbl;
        private BlueButton _increase_dose_btn;
        private ConfirmationButton _track;
        private StackLayout _doses_stack;
        private BlueButton _edit_doses_btn;
        /// <summary>
        /// EndAndExpand pushes the close-batch section toward the bottom of the stack.
        /// </summary>
        private StackLayout _remove_outer;
        private Activ8ClickableHelpButton _remove_help;
        private Activ8ClickableFrame _remove_help_msg;
        private ConfirmationButton _remove;

        /// <summary>
        /// Builds the layout in code; fields must be created before StyleId and styling use them.
        /// </summary>
        private void InitializeComponent()
        {
            _batch_grid = new Grid();
            _batch_image = new Image();
            _batch_note = new Label();
            _name_lbl = new Label();
            _strength_lbl = new Label();
            _type_lbl = new Label();
            _doses_remaining_stack = new StackLayout();
            _doses_help_msg = new Activ8ClickableFrame();
            _doses_help_msg_last_sentence = new Label();
            _date_picker = new Activ8DatePicker();
            _time_picker = new Activ8TimePicker();
            _time_help = new Activ8ClickableImage();
            _time_help_msg = new Activ8ClickableFrame();
            _time_help_msg_lbl = new Label();
            _decrease_dose_btn = new BlueButton();
            _number_of_doses_lbl = new Label();
            _dose_unit_lbl = new Label();
            _increase_dose_btn = new BlueButton();
            _track = new ConfirmationButton();
            _doses_stack = new StackLayout();
            _edit_doses_btn = new BlueButton();
            _remove_outer = new StackLayout();
            _remove_help = new Activ8ClickableHelpButton();
            _remove_help_msg = new Activ8ClickableFrame();
            _remove = new ConfirmationButton();

            _batch_grid.StyleId = "_batch_grid";
            _batch_image.StyleId = "_batch_image";
            _batch_note.StyleId = "_batch_note";
            _name_lbl.StyleId = "_name_lbl";
            _strength_lbl.StyleId = "_strength_lbl";
            _type_lbl.StyleId = "_type_lbl";
            _doses_remaining_stack.StyleId = "_doses_remaining_stack";
            _doses_help_msg.StyleId = "_doses_help_msg";
			_doses_help_msg_last_sentence.StyleId = "_doses_help_msg_last_sentence";
			_date_picker.StyleId = "_date_picker";
            _time_picker.StyleId = "_time_picker";
            _time_help.StyleId = "_time_help";
            _time_help_msg.StyleId = "_time_help_msg";
            _time_help_msg_lbl.StyleId = "_time_help_msg_lbl";
            _decrease_dose_btn.StyleId = "_decrease_dose_btn";
            _number_of_doses_lbl.StyleId = "_number_of_doses_lbl";
            _dose_unit_lbl.StyleId = "_dose_unit_lbl";
            _increase_dose_btn.StyleId = "_increase_dose_btn";
			_track.StyleId = "_track";
            _doses_stack.StyleId = "_doses_stack";
            _edit_doses_btn.StyleId = "_edit_doses_btn";
            _remove_outer.StyleId = "_remove_outer";
            _remove_help.StyleId = "_remove_help";
            _remove_help_msg.StyleId = "_remove_help_msg";
            _remove.StyleId = "_remove";
            BackgroundColor = (Color)Application.Current.Resources["PageBGColor"];
            var medicationStack = new StackLayout { Padding = new Thickness(10), Spacing = 10 };

            _batch_grid.RowSpacing = 5;
            _batch_grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
            _batch_grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            _batch_grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(23) });
            _batch_grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(23) });
            _batch_grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(21) });
            _batch_grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(18) });
            _batch_grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });

            Grid.SetColumn(_batch_image, 0);
            Grid.SetRow(_batch_image, 0);
            Grid.SetRowSpan(_batch_image, 5);
            _batch_image.WidthRequest = 50;
            _batch_image.HorizontalOptions = LayoutOptions.Start;
            _batch_grid.Children.Add(_batch_image);

            Grid.SetColumn(_batch_note, 1);
            Grid.SetRow(_batch_note, 0);
            _batch_note.FontAttributes = FontAttributes.Bold;
            _batch_note.FontSize = 18;
            _batch_note.TextColor = (Color)Application.Current.Resources["PageHeaderTextColor"];
            _batch_grid.Children.Add(_batch_note);

            Grid.SetColumn(_name_lbl, 1);
            Grid.SetRow(_name_lbl, 1);
            _name_lbl.FontAttributes = FontAttributes.Bold;
            _name_lbl.FontSize = 18;
            _name_lbl.TextColor = (Color)Application.Current.Resources["PageHeaderTextColor"];
            _batch_grid.Children.Add(_name_lbl);

            Grid.SetColumn(_strength_lbl, 1);
            Grid.SetRow(_strength_lbl, 2);
            _strength_lbl.FontAttributes = FontAttributes.Bold;
            _strength_lbl.FontSize = 16;
            _strength_lbl.TextColor = (Color)Application.Current.Resources["PageHeaderTextColor"];
            _batch_grid.Children.Add(_strength_lbl);

            Grid.SetColumn(_type_lbl, 1);
            Grid.SetRow(_type_lbl, 3);
            _type_lbl.FontSize = 14;
            _type_lbl.TextColor = (Color)Application.Current.Resources["PageTextColor"];
            _batch_grid.Children.Add(_type_lbl);

            Grid.SetColumn(_doses_remaining_stack, 1);
            Grid.SetRow(_doses_remaining_stack, 4);
            _doses_remaining_stack.Orientation = StackOrientation.Horizontal;
            _batch_grid.Children.Add(_doses_remaining_stack);

            var medicationFrame = new Activ8ClickableFrame { Margin = new Thickness(0), Padding = new Thickness(10), Content = _batch_grid };
            medicationStack.Children.Add(medicationFrame);

            _doses_help_msg.Padding = 15;
            _doses_help_msg.IsVisible = false;
            var batchStack = new StackLayout { Spacing = 10 };

            var guideMsg = new Label { HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.Center, FontSize = 16, TextColor = (Color)Application.Current.Resources["PageTextColor"] };
            guideMsg.SetValue(Catalog.MessageProperty, "The number of doses remaining should be used as a guide only");
            var stockedMsg = new Label { HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.Center, FontSize = 16, TextColor = (Color)Application.Current.Resources["PageTextColor"] };
            stockedMsg.SetValue(Catalog.MessageProperty, "Always make sure you are well stocked with your medications");
            var dosesVaryMsg = new Label { HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.Center, FontSize = 16, TextColor = (Color)Application.Current.Resources["PageTextColor"] };
            dosesVaryMsg.SetValue(Catalog.MessageProperty, "Be aware that the actual number of doses in your medication may vary between batches");

            _doses_help_msg_last_sentence.SetValue(Catalog.MessageProperty, "You should also consider any doses that you have forgotten to track or not yet synchronised using a PUFFClicker");
            _doses_help_msg_last_sentence.HorizontalTextAlignment = TextAlignment.Center;
            _doses_help_msg_last_sentence.VerticalTextAlignment = TextAlignment.Center;
            _doses_help_msg_last_sentence.HorizontalOptions = LayoutOptions.StartAndExpand;
            _doses_help_msg_last_sentence.VerticalOptions = LayoutOptions.Center;
            _doses_help_msg_last_sentence.FontSize = 16;
            _doses_help_msg_last_sentence.TextColor = (Color)Application.Current.Resources["PageTextColor"];
            batchStack.Children.Add(guideMsg);
            batchStack.Children.Add(stockedMsg);
            batchStack.Children.Add(dosesVaryMsg);
            batchStack.Children.Add(_doses_help_msg_last_sentence);

            _doses_help_msg.Content = batchStack;
            medicationStack.Children.Add(_doses_help_msg);

            var trackMedicationFrame = new Frame { BorderColor = (Color)Application.Current.Resources["BlueButtonBGColor"], BackgroundColor = (Color)Application.Current.Resources["BlueButtonBGColor"], HasShadow = false, Padding = new Thickness(2), CornerRadius = 6};
            var trackMedicationStack = new StackLayout { BackgroundColor = (Color)Application.Current.Resources["BlueButtonBGColor"], Spacing = 0 };
            var trackNewDoseLbl = new Label { Margin = new Thickness(0, 5, 0, 7), FontSize = 18, FontAttributes = FontAttributes.Bold, HorizontalOptions = LayoutOptions.FillAndExpand, HorizontalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Center, TextColor = (Color)Application.Current.Resources["BlueButtonTextColor"] };
            trackNewDoseLbl.SetValue(Catalog.MessageProperty, "Track a new dose");
            trackMedicationStack.Children.Add(trackNewDoseLbl);

            var dateOuterStack = new StackLayout { BackgroundColor = (Color)Application.Current.Resources["PageBGColor"], Padding = 10, Spacing = 15 };
            var dateStack = new StackLayout { Orientation = StackOrientation.Horizontal };

            _date_picker.Format = "dd/MM/yyyy";
            _date_picker.HorizontalOptions = LayoutOptions.FillAndExpand;
            dateStack.Children.Add(_date_picker);

            _time_picker.HorizontalOptions = LayoutOptions.FillAndExpand;
            dateStack.Children.Add(_time_picker);

            _time_help.IsVisible = false;
            _time_help.HorizontalOptions = LayoutOptions.End;
            _time_help.Source = ImageSource.FromFile("alert_icon");
            _time_help.WidthRequest = 25;
            dateStack.Children.Add(_time_help);

            dateOuterStack.Children.Add(dateStack);

            _time_help_msg.Padding = 15;
            _time_help_msg.IsVisible = false;

            _time_help_msg_lbl.SetValue(Catalog.MessageProperty, "Medication doses cannot be tracked in the future");
            _time_help_msg_lbl.TextColor = (Color)Application.Current.Resources["PageTextColor"];
            _time_help_msg_lbl.FontSize = 16;
            _time_help_msg_lbl.HorizontalTextAlignment = TextAlignment.Center;
            _time_help_msg.Content = _time_help_msg_lbl;
            dateOuterStack.Children.Add(_time_help_msg);

            var numberOfDosesStack = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.Center };
            _decrease_dose_btn.Text = " - ";
            _decrease_dose_btn.FontSize = 24;
            _decrease_dose_btn.FontAttributes = FontAttributes.Bold;
            _decrease_dose_btn.Margin = new Thickness(0, 0, 15, 0);
            numberOfDosesStack.Children.Add(_decrease_dose_btn);

            _number_of_doses_lbl.FontSize = 20;
            _number_of_doses_lbl.TextColor = (Color)Application.Current.Resources["PageTextColor"];
            _number_of_doses_lbl.FontAttributes = FontAttributes.Bold;
            _number_of_doses_lbl.VerticalOptions = LayoutOptions.Center;
            numberOfDosesStack.Children.Add(_number_of_doses_lbl);

			_dose_unit_lbl.FontSize = 20;
			_dose_unit_lbl.VerticalOptions = LayoutOptions.Center;
			_dose_unit_lbl.TextColor = (Color)Application.Current.Resources["PageTextColor"];
			_dose_unit_lbl.FontAttributes = FontAttributes.Bold;
            numberOfDosesStack.Children.Add(_dose_unit_lbl);

            _increase_dose_btn.Text = " + ";
            _increase_dose_btn.FontSize = 24;
            _increase_dose_btn.FontAttributes = FontAttributes.Bold;
            _increase_dose_btn.Margin = new Thickness(15, 0, 0, 0);
            numberOfDosesStack.Children.Add(_increase_dose_btn);

            dateOuterStack.Children.Add(numberOfDosesStack);

            _track.ActionText = "Track Dose";
            _track.ConfirmationText = "Dose tracked";
            _track.HorizontalOptions = LayoutOptions.FillAndExpand;
            _track.FontAttributes = FontAttributes.Bold;
            dateOuterStack.Children.Add(_track);

            trackMedicationStack.Children.Add(dateOuterStack);

            trackMedicationFrame.Content = trackMedicationStack;
            medicationStack.Children.Add(trackMedicationFrame);

            medicationStack.Children.Add(new Activ8DividingBar());

            var latestDoses = new Label { HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Center, FontSize = 18, TextColor = (Color)Application.Current.Resources["PageTextColor"], FontAttributes = FontAttributes.Bold };
            latestDoses.SetValue(Catalog.MessageProperty, "Latest doses");
            medicationStack.Children.Add(latestDoses);

            _doses_stack.Padding = new Thickness(5, 0);
            medicationStack.Children.Add(_doses_stack);

            _edit_doses_btn.SetValue(Catalog.MessageProperty, "Edit doses");
            _edit_doses_btn.Margin = new Thickness(0, 10, 0, 0);
            medicationStack.Children.Add(_edit_doses_btn);

            _remove_outer.Orientation = StackOrientation.Vertical;
            _remove_outer.HorizontalOptions = LayoutOptions.FillAndExpand;
            _remove_outer.VerticalOptions = LayoutOptions.EndAndExpand;
            _remove_outer.Children.Add(new Activ8DividingBar());

            var closeBatchLabel = new Label { TextColor = (Color)Application.Current.Resources["PageHeaderTextColor"], FontSize = 18, FontAttributes = FontAttributes.Bold };
            closeBatchLabel.SetValue(Catalog.MessageProperty, "Close batch");
            _remove_outer.Children.Add(closeBatchLabel);

            var removeStack = new StackLayout { Orientation = StackOrientation.Horizontal };

            var removeConfirmationMsg = new Label { HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.Center, FontSize = 16, TextColor = (Color)Application.Current.Resources["PageTextColor"]};
            removeConfirmationMsg.SetValue(Catalog.MessageProperty, "Close this batch of medication if you have finished with it.");
            removeStack.Children.Add(removeConfirmationMsg);
            removeStack.Children.Add(_remove_help);

            _remove_outer.Children.Add(removeStack);

            _remove_help_msg.Padding = 15;
            _remove_help_msg.IsVisible = false;
            var removeBatchMsg = new Label { HorizontalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.Center, FontSize = 16, TextColor = (Color)Application.Current.Resources["PageTextColor"]};
            removeBatchMsg.SetValue(Catalog.MessageProperty, "When closed, this batch will no longer show in your list of Current Medications");
            _remove_help_msg.Content = removeBatchMsg;
            _remove_outer.Children.Add(_remove_help_msg);

            _remove.ActionText = "Close batch";
            _remove.ConfirmationText = "Batch closed";
            _remove.VerticalOptions = LayoutOptions.EndAndExpand;
            _remove.Margin = new Thickness(0, 20, 0, 0);
            _remove_outer.Children.Add(_remove);
            medicationStack.Children.Add(_remove_outer);

            Content = medicationStack;
        }
    }
}
