// Frame widgets are used for page layout

using System;
using Xamarin.Forms;

namespace Miberio
{
    /// <summary>
    /// Bordered frame with an image above a centred bold title, both set through bindable
    /// properties.
    /// </summary>
    public class Activ8TitleFrame : Frame
    {
        /// <summary>
        /// The name string given to BindableProperty.Create must match the one checked in
        /// OnPropertyChanged, or changes to this property stop reaching the label.
        /// </summary>
        public static readonly BindableProperty TitleTextProperty = BindableProperty.Create("TitleText", typeof(string), typeof(Activ8TitleFrame), "");
        public string TitleText {
            set { SetValue(TitleTextProperty, value); OnPropertyChanged(); }
            get { return (string)GetValue(TitleTextProperty); }
        }

        public static readonly BindableProperty TitleImageProperty = BindableProperty.Create("TitleImage", typeof(string), typeof(Activ8TitleFrame), "");
        public string TitleImage
        {
            set { SetValue(TitleImageProperty, value); OnPropertyChanged(); }
            get { return (string)GetValue(TitleImageProperty); }
        }

        public static readonly BindableProperty ImageHeightRequestProperty = BindableProperty.Create("ImageHeightRequest", typeof(string), typeof(Activ8TitleFrame), "100");
        public string ImageHeightRequest
        {
            set { SetValue(ImageHeightRequestProperty, value); OnPropertyChanged(); }
            get { return (string)GetValue(ImageHeightRequestProperty); }
        }

        /// <summary>
        /// These children are built once per frame and reused, so property changes update them in
        /// place rather than replacing them.
        /// </summary>
        StackLayout inner_ = new StackLayout();
        Image image_ = new Image();
        Label lbl_ = new Label();

        public Activ8TitleFrame()
        {
            ThemeDefinition theme = Theme.GetTheme();
            Padding = new Thickness(10);
            Margin = new Thickness(0);
            BorderColor = theme.DashboardWidgetOutlineColor;
            BackgroundColor = theme.PageBGColor;
            HasShadow = false;

            // The defaults are empty strings here, so image and title start blank until the
            // properties are set.
            image_.Source = TitleImage;
            // With the default "100", the image asks for a height of 100.
            image_.HeightRequest = Convert.ToDouble(ImageHeightRequest);

            lbl_.HorizontalTextAlignment = TextAlignment.Center;
            lbl_.VerticalTextAlignment = TextAlignment.Start;
            lbl_.FontSize = 18;
            lbl_.FontAttributes = FontAttributes.Bold;
            lbl_.TextColor = theme.PageTextColor;
            lbl_.Text = TitleText;

            // StackLayout stacks vertically by default, which puts the image above the title.
            inner_.Children.Add(image_);
            inner_.Children.Add(lbl_);

            Content = inner_;
        }

        /// <summary>
        /// Only the three names below are forwarded to the child views; any other property change
        /// affects just the frame.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == "TitleText") lbl_.Text = TitleText;
            if (propertyName == "TitleImage") image_.Source = TitleImage;
            // The string is parsed again on each change, under the same rules as in the
            // constructor.
            if (propertyName == "ImageHeightRequest") image_.HeightRequest = Convert.ToDouble(ImageHeightRequest);
        }
    }
}
