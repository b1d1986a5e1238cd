/*
 * Slide state that adds display text and a callback for Bluetooth running.
 */
using Xamarin.Forms;

namespace Miberio
{
    public interface IBluetoothCheckState : IUIState
    {
        string Text { get; }
        void OnBluetoothRunning();
    }
}
