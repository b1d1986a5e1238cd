using Xamarin.Forms;
using Miberio.Helpers;

namespace Miberio.Controls
{
    /// <summary>
    /// Button in the colours and font of the MVVM screens.
    /// </summary>
    public class Activ8Button : Button
    {
        public Activ8Button()
        {
            Font = UI.FontMediumBold;
            TextColor = UI.ColorWhite;
            BackgroundColor = UI.ColorPink;
            HeightRequest = UI.HeightButtons;
        }
    }
}
