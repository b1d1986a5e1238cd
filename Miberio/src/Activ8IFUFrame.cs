/*
 * Builds a bordered, theme-coloured card with an icon, an "Instructions For Use" heading, a
 * sentence naming the device, and a row of one or two buttons labelled "Read" and "Watch". Two
 * bindable properties drive it. Changing DeviceName rewrites the sentence, and changing
 * RightBtnVisible hides or shows the right button and then rebuilds the button grid through
 * InitBtnCointainer. Clicks on the inner clickable frames are relayed through OnClickLeft and
 * OnClickRight as this frame's own OnClickEventLeft and OnClickEventRight events. The visual tree
 * is created once in the constructor and only rearranged afterwards.
 */
using System;
using Xamarin.Forms;
using System.Runtime.CompilerServices;

namespace Miberio
{
	public class Activ8IFUFrame : Frame
    {
		/// <summary>
		/// Raised with this frame as sender when the "Read" button is clicked; OnClickLeft does the
		/// relaying.
		/// </summary>
		public event EventHandler OnClickEventLeft;
        /// <summary>
        /// Raised with this frame as sender when the "Watch" button is clicked.
        /// </summary>
        public event EventHandler OnClickEventRight;

		public static readonly BindableProperty DeviceNameProperty =
			BindableProperty.Create("DeviceName", typeof(string), typeof(Activ8IFUFrame), "");


        /// <summary>
        /// Defaults to true, which matches the right button's initial IsVisible, so the
        /// constructor's first grid layout shows both buttons.
        /// </summary>
        public static readonly BindableProperty RightBtnVisibleProperty =
            BindableProperty.Create("RightBtnVisible", typeof(bool), typeof(Activ8IFUFrame), true);
      


        public string DeviceName
        {
            get { return (String)GetValue(DeviceNameProperty); }
            // Both setters notify by name so the OnPropertyChanged override can react; these
            // strings must match the names it compares against.
            set { SetValue(DeviceNameProperty, value); OnPropertyChanged("DeviceName"); }
        }

        public Boolean RightBtnVisible
        {
            get { return (Boolean)GetValue(RightBtnVisibleProperty); }
            set { SetValue(RightBtnVisibleProperty, value); OnPropertyChanged("RightBtnVisible"); }
        }

        StackLayout inner_ = new StackLayout();
		StackLayout horizontal_ = new StackLayout();
		Image title_icon_ = new Image();
		Label heading_ = new Label();
		Label main_text_ = new Label();

		Grid btn_containter_ = new Grid();
		Activ8ClickableFrame left_btn_ = new Activ8ClickableFrame();
        Activ8ClickableFrame right_btn_ = new Activ8ClickableFrame();

        StackLayout left_inner_ = new StackLayout();
        Frame left_frame_ = new Frame();
        Image left_image_ = new Image();
        Label left_label_ = new Label();

        StackLayout right_inner_ = new StackLayout();
        Image right_image_ = new Image();
        Label right_label_ = new Label();

        public Activ8IFUFrame():base()
        {
            BorderColor = Theme.GetTheme().DashboardWidgetOutlineColor;
            BackgroundColor = Theme.GetTheme().PageBGColor;

            Padding = 15;
            HasShadow = false;
            inner_.Spacing = 10;

            horizontal_.Orientation = StackOrientation.Horizontal;
            horizontal_.Spacing = 15;
            title_icon_.HeightRequest = 30;
            title_icon_.Source = ImageSource.FromFile("labelling_instructions");

            heading_.HorizontalTextAlignment = TextAlignment.Start;
            heading_.VerticalTextAlignment = TextAlignment.Center;
            heading_.FontSize = 18;
            heading_.FontAttributes = FontAttributes.Bold;
            heading_.TextColor = Theme.GetTheme().PageTextColor;
            heading_.Text = "Instructions For Use";


            horizontal_.Children.Add(title_icon_);
            horizontal_.Children.Add(heading_);


            main_text_.HorizontalTextAlignment = TextAlignment.Start;
            main_text_.VerticalTextAlignment = TextAlignment.Start;
            main_text_.FontSize = 18;
            main_text_.TextColor = Theme.GetTheme().PageTextColor;
            // Built here from the property's default empty string; the OnPropertyChanged override
            // rebuilds the same sentence whenever DeviceName is set.
            main_text_.Text = "Follow these instructions to understand how to use your " + DeviceName + " safely and effectively.";


            // One auto-height row and two equal star columns, so with both buttons visible each
            // takes half the width.
            btn_containter_.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            btn_containter_.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            btn_containter_.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            btn_containter_.Padding = 0;
            btn_containter_.Margin = 0;


            left_btn_.BorderColor = Theme.GetTheme().NeutralButtonBGColor;
            left_btn_.BackgroundColor = Theme.GetTheme().NeutralButtonBGColor;
            left_btn_.Margin = 0;
            // Only the inner frame's click is subscribed; OnClickLeft forwards it to this frame's
            // subscribers.
            left_btn_.OnClickEvent += OnClickLeft;

            left_inner_.Orientation = StackOrientation.Horizontal;
            left_inner_.Padding = 5;

            left_frame_.BackgroundColor = Color.White;
            left_frame_.HasShadow = false;
            left_frame_.Padding = 3;

            left_image_.HeightRequest = 30;
            left_image_.Source = ImageSource.FromFile("labelling_instructions");


            left_label_.HorizontalOptions = LayoutOptions.FillAndExpand;
            left_label_.HorizontalTextAlignment = TextAlignment.Center;
            left_label_.VerticalTextAlignment = TextAlignment.Center;
            left_label_.FontSize = 18;
            left_label_.FontAttributes = FontAttributes.Bold;
            left_label_.TextColor = Theme.GetTheme().NeutralButtonTextColor;
            left_label_.Text = "Read";

            left_frame_.Content = left_image_;
            left_inner_.Children.Add(left_frame_);
            left_inner_.Children.Add(left_label_);
            left_btn_.Content = left_inner_;
            AccessibilityEffect.SetAccessibilityLabel(left_btn_, "Read");

            right_btn_.BorderColor = Theme.GetTheme().NeutralButtonBGColor;
            right_btn_.BackgroundColor = Theme.GetTheme().NeutralButtonBGColor;
            right_btn_.Margin = 0;
            right_btn_.OnClickEvent += OnClickRight;


            right_inner_.Orientation = StackOrientation.Horizontal;
            right_inner_.Padding = 5;

            right_image_.HeightRequest = 30;
            right_image_.Source = ImageSource.FromFile("youtube");


            right_label_.HorizontalOptions = LayoutOptions.FillAndExpand;
            right_label_.HorizontalTextAlignment = TextAlignment.Center;
            right_label_.VerticalTextAlignment = TextAlignment.Center;
            right_label_.FontSize = 18;
            right_label_.FontAttributes = FontAttributes.Bold;
            right_label_.TextColor = Theme.GetTheme().NeutralButtonTextColor;
            right_label_.Text = "Watch";

            right_inner_.Children.Add(right_image_);
            right_inner_.Children.Add(right_label_);
            right_btn_.Content = right_inner_;
            AccessibilityEffect.SetAccessibilityLabel(right_btn_, "Watch");

            // Must run after both buttons are configured, because it places them in the grid
            // according to the right button's current visibility.
            InitBtnCointainer();


            inner_.Children.Add(horizontal_);
            inner_.Children.Add(main_text_);
            inner_.Children.Add(btn_containter_);
            Content = inner_;
        }
        /// <summary>
        /// Clears the grid and re-adds the buttons. With the right button visible, left goes in
        /// column 0 and right in column 1; otherwise left alone spans both columns and fills the
        /// width.
        /// </summary>
        void InitBtnCointainer()
        {
            btn_containter_.Children.Clear();
            if (right_btn_.IsVisible)
            {
                btn_containter_.Children.Add(left_btn_, 0, 0);
                // Resetting the span to 1 undoes a span of 2 left over from an earlier hidden
                // state, which would otherwise make the left button overlap the right one.
                Grid.SetColumnSpan(left_btn_, 1);
                btn_containter_.Children.Add(right_btn_, 1, 0);
            }
            else
            {
                btn_containter_.Children.Add(left_btn_, 0, 0);
                Grid.SetColumnSpan(left_btn_, 2);
            }

        }
        /// <summary>
        /// After the base notification, refreshes the sentence on DeviceName. On RightBtnVisible it
        /// copies the value to the right button before rebuilding the grid, so InitBtnCointainer
        /// sees the new visibility.
        /// </summary>
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == "DeviceName")
            {
                main_text_.Text = "Follow these instructions to understand how to use your " + DeviceName + " safely and effectively.";
            }
            if (propertyName == "RightBtnVisible")
            {
                right_btn_.IsVisible = RightBtnVisible;
                InitBtnCointainer();
            }
        }

        /// <summary>
        /// Relays the inner button's click with this frame as sender rather than the inner frame;
        /// with no subscribers nothing happens.
        /// </summary>
        public virtual void OnClickLeft(object o, EventArgs e)
        {
            if (OnClickEventLeft != null)
            {
                this.OnClickEventLeft(this, e);
            }
        }
        /// <summary>
        /// Same relay for the right "Watch" button.
        /// </summary>
        public virtual void OnClickRight(object o, EventArgs e)
        {
            if (OnClickEventRight != null)
            {
                this.OnClickEventRight(this, e);
            }
        }
    }
}
