/*
 * Shared base state for the smart-scales view model: when the device disconnects, any state
 * derived from it runs the base disconnect handling and then moves to the model's error state.
 */
namespace Miberio.Core.ViewModels
{
    public class BluetoothSmartScalesState : BluetoothDeviceState
    {
        #region Constructors

        public BluetoothSmartScalesState(
            BluetoothSmartScalesViewModel model, string name)
            : base(model, name)
        {
        }

        #endregion

        #region Properties
        
        public BluetoothSmartScalesViewModel Model
        {
            // The cast fails at run time if RawModel holds a different view model type.
            get { return (BluetoothSmartScalesViewModel)this.RawModel; }
        }

        #endregion

        #region Methods

        public override void OnBluetoothDeviceDisconnected()
        {
            base.OnBluetoothDeviceDisconnected();

            this.State = this.Model.State_Error;
        }

        #endregion
    }
}
