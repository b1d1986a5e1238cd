/*
 * Shared base state for the thermometer view model: when the device disconnects, any derived state
 * runs the base disconnect handling and then switches the state machine to the model's error
 * state.
 */
namespace Miberio.Core.ViewModels
{
    public class BluetoothThermometerState : BluetoothDeviceState
    {
        #region Constructors

        public BluetoothThermometerState(
            BluetoothThermometerViewModel model, string name)
            : base(model, name)
        {
        }

        #endregion

        #region Properties
        
        public BluetoothThermometerViewModel Model
        {
            get { return (BluetoothThermometerViewModel)this.RawModel; }
        }

        #endregion

        #region Methods

        public override void OnBluetoothDeviceDisconnected()
        {
            base.OnBluetoothDeviceDisconnected();

            // Set after the base call, so the error state is the final state once the disconnect
            // is handled.
            this.State = this.Model.State_Error;
        }

        #endregion
    }
}
