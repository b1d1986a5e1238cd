/*
 * Confirmation button with the colours swapped: pink at rest, blue while confirming or pressed.
 * The base constructor has already painted neutral colours, so the new rest colours are applied
 * again here.
 */
using Xamarin.Forms;

namespace Miberio
{
    using static Theme;

    public class NegativeConfirmationButton : NeutralConfirmationButton
    {
        public NegativeConfirmationButton() : base()
        {
            action_BGColor = GetTheme().PinkButtonBGColor;
            action_TextColor = GetTheme().PinkButtonTextColor;
            confirmation_BGColor = GetTheme().BlueButtonBGColor;
            confirmation_TextColor = GetTheme().BlueButtonTextColor;
            BackgroundColor = action_BGColor;
            TextColor = action_TextColor;
        }
    }
}
