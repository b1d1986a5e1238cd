/*
 * Date picker whose background and text colours come from the current theme when it is built, with
 * an added BorderColor bindable property that defaults to transparent.
 */
using Xamarin.Forms;

namespace Miberio
{
    public class Activ8DatePicker : DatePicker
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

        /// <summary>
        /// Colour of the input box's outline, drawn by the platform renderer.
        /// </summary>
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create("BorderColor", typeof(Color), typeof(Activ8DatePicker), Color.Transparent);

        public Color BorderColor
        {
            // Backed by BorderColorProperty, so it can be bound or styled; the getter casts the
            // stored object back to Color.
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }

        /// <summary>
        /// Theme colours are read once here, at construction.
        /// </summary>
        public Activ8DatePicker() : base() {
            BackgroundColor = Theme.GetTheme().DatePickerBGColor;
            TextColor = Theme.GetTheme().InputBoxTextColor;
        }
    }
}
