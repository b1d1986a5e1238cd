/*
 * An Editor with theme colours that switches to italic hint styling when it is empty and to normal
 * styling once it holds text. The styling is rechecked on every text change.
 */
using Xamarin.Forms;

namespace Miberio
{
    public class Activ8Editor : Editor
    {
        public Activ8Editor() : base()
        {
            BackgroundColor = Theme.GetTheme().InputBoxBGColor;

            // At construction Text is normally empty, so this usually picks the italic hint style.
            if (!string.IsNullOrEmpty(Text))
            {
                FontAttributes = FontAttributes.None;
                TextColor = Theme.GetTheme().InputBoxTextColor;
            }
            else
            {
                FontAttributes = FontAttributes.Italic;
                TextColor = Theme.GetTheme().HintTextColor;
            }

            TextChanged += (object sender, TextChangedEventArgs e) =>
            {
                SetFontBasedOnContent(this);
            };
        }

        /// <summary>
        /// Read from the theme on each access rather than stored.
        /// </summary>
        public Color BorderColor
        { get { return Theme.GetTheme().TopMenuBGColor; } }
        public void SetFontBasedOnContent(Activ8Editor _sender)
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
