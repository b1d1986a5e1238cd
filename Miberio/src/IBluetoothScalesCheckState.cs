/*
 * Slide state that adds only a next-button handler to GetSlide.
 */
using Xamarin.Forms;

namespace Miberio
{
    public interface IBluetoothScalesCheckState : IUIState
    {
        void OnNextButton();
    }
}
