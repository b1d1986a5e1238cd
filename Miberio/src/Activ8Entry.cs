/*
 * Text entry that shows real text in the theme's input colour and regular font, and its
 * placeholder hint in the hint colour and italics. The constructor sets the starting look, then
 * hooks TextChanged so every edit reruns SetFontBasedOnContent.
 */
using Xamarin.Forms;

namespace Miberio
{
    public class Activ8Entry : Entry
    {
        /// <summary>
        /// Colour of the input box's outline, drawn by the platform renderer.
        /// </summary>
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create("BorderColor", typeof(Color), typeof(Activ8Entry), Color.Transparent);

        public Color BorderColor
        {
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }

        public Activ8Entry()
        {
            BackgroundColor = Theme.GetTheme().InputBoxBGColor;


            // A new entry has no text yet, so this normally picks the italic hint look.
            if (!string.IsNullOrEmpty(this.Text))
            {
                this.FontAttributes = FontAttributes.None;
                this.TextColor = Theme.GetTheme().InputBoxTextColor;
            }
            else
            {
                this.FontAttributes = FontAttributes.Italic;
                this.TextColor = Theme.GetTheme().HintTextColor;
            }

            // TextChanged event needed for logic to add Activ8Entrys programatically also adds Hint switching
            this.TextChanged += (sender, e) =>
            {
                SetFontBasedOnContent(this);
            };
        }

        /// <summary>
        /// Empty text with no placeholder leaves the previous font and colour as they were; the
        /// constructor's handler always passes this entry as _sender.
        /// </summary>
        public void SetFontBasedOnContent(Activ8Entry _sender)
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

    }
}
