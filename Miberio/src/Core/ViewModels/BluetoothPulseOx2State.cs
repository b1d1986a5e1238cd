/*
 * Pulse oximeter device state that, after the base class handles a disconnect, switches its State
 * to the view model's failed state.
 */
namespace Miberio.Core.ViewModels
{
    public class BluetoothPulseOx2State : BluetoothDeviceState
    {
        public BluetoothPulseOx2State(BluetoothPulseOx2ViewModel model, string name) : base(model, name)
        {
        }

        public BluetoothPulseOx2ViewModel Model
        {
            get { return (BluetoothPulseOx2ViewModel) RawModel; }
        }

        public override void OnBluetoothDeviceDisconnected()
        {
            base.OnBluetoothDeviceDisconnected();

            // This runs after the base call, so it is the last State assignment this handler
            // makes.
            State = Model.State_Failed;
        }
    }
}
