/*
 * Puts an Activ8Entry and a clickable eye image in a two-column grid, making a password field
 * whose characters can be shown or hidden. Setting a bindable property on the outer control raises
 * a change notice under that property's name. OnPropertyChanged catches these notices and copies
 * the matching value into the inner entry. Typing flows the other way: the entry's TextChanged
 * handler restyles the entry and writes its text back into Text. Writing that same text into the
 * entry again does not change it, and this ends the round trip. The image toggles the entry's
 * IsPassword and swaps its own icon to match.
 */
using Xamarin.Forms;

namespace Miberio
{
    public class Activ8PasswordEntry : StackLayout
    {

        Grid grid;
        Activ8ClickableImage image_;
        Activ8Entry entry_;

        /// <summary>
        /// Holds the same text as the inner entry. The default is the empty string.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.Create("Text", typeof(string), typeof(Activ8PasswordEntry), "");

        public string Text
        {
            set { SetValue(TextProperty, value); OnPropertyChanged(); }
            get { return (string)GetValue(TextProperty); }
        }

        public static readonly BindableProperty HorizontalLayoutProperty = BindableProperty.Create("HorizontalLayout", typeof(LayoutOptions), typeof(Activ8PasswordEntry), LayoutOptions.FillAndExpand);
        public static readonly BindableProperty VerticalLayoutProperty = BindableProperty.Create("VerticalLayout", typeof(LayoutOptions), typeof(Activ8PasswordEntry), LayoutOptions.FillAndExpand);
        public static readonly BindableProperty HorizontalTextAlignmentProperty = BindableProperty.Create("HorizontalTextAlignment", typeof(TextAlignment), typeof(Activ8PasswordEntry), TextAlignment.Start);
        /// <summary>
        /// The default font size is the platform's default named size for an Activ8Entry, so the
        /// wrapper starts out matching a plain entry.
        /// </summary>
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create("FontSize", typeof(double), typeof(Activ8PasswordEntry), Device.GetNamedSize(NamedSize.Default, typeof(Activ8Entry)));

        public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create("Placeholder", typeof(string), typeof(Activ8PasswordEntry), "");

        public LayoutOptions HorizontalLayout
        {
            // Storing the value in HorizontalOptionsProperty as well lays out this control itself.
            // The HorizontalOptions change that results is then copied to the entry by
            // OnPropertyChanged.
            set { SetValue(HorizontalLayoutProperty, value); SetValue(View.HorizontalOptionsProperty, value); OnPropertyChanged(); }
            get { return (LayoutOptions)GetValue(HorizontalLayoutProperty); }
        }

        public LayoutOptions VerticalLayout
        {
            // Same pattern as HorizontalLayout, for the vertical axis.
            set { SetValue(VerticalLayoutProperty, value); SetValue(View.VerticalOptionsProperty, value); OnPropertyChanged(); }
            get { return (LayoutOptions)GetValue(VerticalLayoutProperty); }
        }

        public TextAlignment HorizontalTextAlignment
        {
            set { SetValue(HorizontalTextAlignmentProperty, value); OnPropertyChanged(); }
            get { return (TextAlignment)GetValue(HorizontalTextAlignmentProperty); }
        }

        public double FontSize
        {
            set { SetValue(FontSizeProperty, value); OnPropertyChanged(); }
            get { return (double)GetValue(FontSizeProperty); }
        }

        public string Placeholder
        {
            set { SetValue(PlaceholderProperty, value); OnPropertyChanged(); }
            get { return (string)GetValue(PlaceholderProperty); }
        }

        public Activ8PasswordEntry() : base()
        {
            grid = new Grid { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
            // The entry's star column takes whatever width is left after the fixed 40-unit icon
            // column. Because it is the only star column, its weight of 150 does not change the
            // result.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(150, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40, GridUnitType.Absolute) });
            grid.RowDefinitions.Add(new RowDefinition());

            // The icon starts as "eyecross" to match the entry, which starts with IsPassword set
            // to true.
            image_ = new Activ8ClickableImage()
            {
                Source = "eyecross",
                Opacity = 0.7
            };

            image_.OnClickEvent += Image__OnClickEvent;

            entry_ = new Activ8Entry()
            {
                IsPassword = true
            };

            // Runs on every edit, including edits pushed in from Text, so the styling always
            // reflects the current content.
            entry_.TextChanged += (sender, e) => {
                SetFontBasedOnContent(entry_);
            };

            Grid.SetRow(entry_, 0);
            Grid.SetColumn(entry_, 0);

            Grid.SetRow(image_, 0);
            Grid.SetColumn(image_, 1);

            grid.Children.Add(entry_);
            grid.Children.Add(image_);

            Children.Add(grid); 
        }

        /// <summary>
        /// Flips between the two states: "eye" with visible text, and "eyecross" with masked text.
        /// </summary>
        private void Image__OnClickEvent(object sender, System.EventArgs e)
        {
            if (entry_.IsPassword)
            {
                image_.Source = "eye";
                entry_.IsPassword = false;
            }
            else
            {
                image_.Source = "eyecross";
                entry_.IsPassword = true;

            }
        }
        /// <summary>
        /// Enabled with text: plain font and the input colour. Enabled and empty with a
        /// placeholder: italic font and the hint colour. Enabled with neither: the styling is left
        /// as it was. Disabled: plain font and the hint colour. In every case the entry's text is
        /// then copied into Text.
        /// </summary>
        public void SetFontBasedOnContent(Activ8Entry _sender)
        {
            if (_sender.IsEnabled)
            {

                if (!string.IsNullOrEmpty(_sender.Text))
                {
                    _sender.FontAttributes = FontAttributes.None;
                    _sender.TextColor = Theme.GetTheme().InputBoxTextColor;
                }
                else if (!string.IsNullOrEmpty(_sender.Placeholder))
                {
                    _sender.FontAttributes = FontAttributes.Italic;
                    _sender.TextColor = Theme.GetTheme().HintTextColor;
                }

            }
            else
            {
                _sender.FontAttributes = FontAttributes.None;
                _sender.TextColor = Theme.GetTheme().HintTextColor;
            }
            Text = _sender.Text;
        }
        /// <summary>
        /// Forwards only the listed property names to the inner entry. Every other change goes only
        /// to the base class.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == "Text") entry_.Text = this.Text;
            if (propertyName == "Placeholder") entry_.Placeholder = this.Placeholder;
            if (propertyName == "HorizontalOptions") entry_.HorizontalOptions = this.HorizontalOptions;
            if (propertyName == "VerticalOptions") entry_.VerticalOptions = this.VerticalOptions;
            if (propertyName == "FontSize") entry_.FontSize = this.FontSize;
            if (propertyName == "HorizontalTextAlignment") entry_.HorizontalTextAlignment = this.HorizontalTextAlignment;
            // BackgroundColor and HeightRequest are standard view properties, so changes to them
            // arrive here under their own names without any setter in this class.
            if (propertyName == "BackgroundColor") entry_.BackgroundColor = this.BackgroundColor;
            if (propertyName == "HeightRequest") entry_.HeightRequest = this.HeightRequest;
        }
    }
}
