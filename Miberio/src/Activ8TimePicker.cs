/*
 * Time picker whose background and text colours are taken from the theme's input-box colours once,
 * when it is constructed; HorizontalAlignment is a plain stored value.
 */
using Xamarin.Forms;

namespace Miberio
{
    public class Activ8TimePicker : TimePicker
    {
        private TextAlignment _horizontalAlignment;
        public TextAlignment HorizontalAlignment
        {
            get
            {
                return _horizontalAlignment;
            }
            set
            {
                _horizontalAlignment = value;
            }
        }

        public Activ8TimePicker() : base()
        {
            BackgroundColor = Theme.GetTheme().InputBoxBGColor;
            TextColor = Theme.GetTheme().InputBoxTextColor;
        }
    }
}
