namespace Miberio.Core.ViewModels
{
    /// <summary>
    /// A step of the pulse oximeter screen, with typed access to its view model.
    /// </summary>
    public class BluetoothPulseOxState : BluetoothDeviceState
    {
        public BluetoothPulseOxState(BluetoothPulseOxViewModel model, string name) : base(model, name)
        {
        }

        public BluetoothPulseOxViewModel Model
        {
            get { return (BluetoothPulseOxViewModel) RawModel; }
        }
    }
}
