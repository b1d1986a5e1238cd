/*
 * Picker that styles itself from the theme and shows italic hint colouring while nothing is
 * selected, switching to regular input colouring once an item is picked. The constructor sets the
 * starting look from SelectedIndex and hooks SelectedIndexChanged so each change reruns
 * SetFontBasedOnContent. FontFamily, FontSize and FontAttributes here are plain stored values, not
 * bindable properties.
 */
using Xamarin.Forms;

namespace Miberio
{
    public class Activ8Picker : Picker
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

        private string _fontFamily = "";
        public string FontFamily
        {
            get
            {
                return _fontFamily;
            }
            set
            {
                _fontFamily = value;
            }
        }

        /// <summary>
        /// Defaults are an empty family, size 18 and italic attributes, the italic matching the
        /// unselected hint look.
        /// </summary>
        private float _fontSize = 18;
        public float FontSize
        {
            get
            {
                return _fontSize;
            }
            set
            {
                _fontSize = value;
            }
        }

        private FontAttributes _fontAttributes = FontAttributes.Italic;
        public FontAttributes FontAttributes
        {
            get
            {
                return _fontAttributes;
            }
            set
            {
                _fontAttributes = value;
            }
        }

        public Activ8Picker()
        {
            BackgroundColor = Theme.GetTheme().InputBoxBGColor;
            TextColor = Theme.GetTheme().InputBoxTextColor;

            // SelectedIndex is -1 when nothing is picked, as on a freshly built picker with no
            // items, so this normally takes the hint branch.
            if (this.SelectedIndex != -1)
            {
                this.FontAttributes = FontAttributes.None;
                this.TextColor = Theme.GetTheme().InputBoxTextColor;

            }
            else
            {
                this.FontAttributes = FontAttributes.Italic;
                this.TextColor = Theme.GetTheme().HintTextColor;
            }

            this.SelectedIndexChanged += (sender,e) =>
            {
                SetFontBasedOnContent(this);
            };
        }

        /// <summary>
        /// Tests this picker's own SelectedIndex but restyles _sender; the constructor's handler
        /// passes this, so both are the same picker there.
        /// </summary>
        public void SetFontBasedOnContent(Activ8Picker _sender)
        {
            if (this.SelectedIndex != -1)
            {
                _sender.FontAttributes = FontAttributes.None;
                _sender.TextColor = Theme.GetTheme().InputBoxTextColor;

            }
            else
            {

                _sender.FontAttributes = FontAttributes.Italic;
                _sender.TextColor = Theme.GetTheme().HintTextColor;
            }



        }

    }
}
