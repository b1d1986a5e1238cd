/*
 * Same shape as IBluetoothScalesCheckState: GetSlide plus a next-button handler.
 */
using Xamarin.Forms;

namespace Miberio
{
    public interface IBuddyBand2CheckState : IUIState
    {
        void OnNextButton();
    }
}
