// Frame widgets are used for page layout

using Xamarin.Forms;

namespace Miberio
{
    /// <summary>
    /// A framed row showing an activity indicator followed by a bold label. SpinnerText and
    /// SpinnerRunning are copied into those children whenever either one changes.
    /// </summary>
    public class Activ8SpinnerFrame : Frame
    {
        public static readonly BindableProperty SpinnerTextProperty = BindableProperty.Create("SpinnerText", typeof(string), typeof(Activ8SpinnerFrame), "");
        public string SpinnerText {
            set { SetValue(SpinnerTextProperty, value); OnPropertyChanged(); }
            get { return (string)GetValue(SpinnerTextProperty); }
        }

        /// <summary>
        /// The default is true, so the indicator spins unless it is turned off.
        /// </summary>
        public static readonly BindableProperty SpinnerRunningProperty = BindableProperty.Create("SpinnerRunning", typeof(bool), typeof(Activ8SpinnerFrame), true);
        public bool SpinnerRunning
        {
            set { SetValue(SpinnerRunningProperty, value); OnPropertyChanged(); }
            get { return (bool)GetValue(SpinnerRunningProperty); }
        }


        /// <summary>
        /// The child views are created with the object, so they already exist when the constructor
        /// and OnPropertyChanged use them.
        /// </summary>
        StackLayout inner_ = new StackLayout();
        ActivityIndicator spinner_ = new ActivityIndicator();
        Label spinner_text_ = new Label();

        public Activ8SpinnerFrame()
        {
            ThemeDefinition theme = Theme.GetTheme();
            BorderColor = theme.DashboardWidgetOutlineColor;
            Padding = new Thickness(15);
            HasShadow = false;

            inner_.Orientation = StackOrientation.Horizontal;
            inner_.Spacing = 15;
            inner_.VerticalOptions = LayoutOptions.FillAndExpand;

            spinner_.HorizontalOptions = LayoutOptions.Start;
            spinner_.VerticalOptions = LayoutOptions.Center;
            spinner_.HeightRequest = 40;
            spinner_.Color = Colors.A8_BLUE_X;
            // The constructor copies the defaults, which are running and an empty label. Later
            // changes reach the children only through OnPropertyChanged.
            spinner_.IsRunning = SpinnerRunning;

            spinner_text_.HorizontalOptions = LayoutOptions.StartAndExpand;
            spinner_text_.VerticalOptions = LayoutOptions.FillAndExpand;
            spinner_text_.HorizontalTextAlignment = TextAlignment.Start;
            spinner_text_.VerticalTextAlignment = TextAlignment.Center;
            spinner_text_.FontSize = 18;
            spinner_text_.FontAttributes = FontAttributes.Bold;
            spinner_text_.TextColor = theme.PageTextColor;
            spinner_text_.Text = SpinnerText;

            inner_.Children.Add(spinner_);
            inner_.Children.Add(spinner_text_);

            Content = inner_;
        }

        /// <summary>
        /// These names must match the names given to BindableProperty.Create above, or updates stop
        /// reaching the children.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == "SpinnerText") spinner_text_.Text = SpinnerText;
            if (propertyName == "SpinnerRunning") spinner_.IsRunning = SpinnerRunning;
        }

    }
}
