/*
 * Bluetooth device state for the buddy band screen that exposes its model with the buddy band view
 * model type and an overridable status hook.
 */
namespace Miberio.Core.ViewModels {
    public class BuddyBandUIState_Base : BluetoothDeviceState, IBuddyBandUIState
    {
        public BuddyBandUIState_Base(BuddyBandUIViewModel model, string name) : base(model, name)
        {
        }

        public BuddyBandUIViewModel Model
        {
            get
            {
                // The explicit cast throws InvalidCastException if RawModel holds an incompatible
                // object; null passes through.
                return (BuddyBandUIViewModel)RawModel;
            }
        }
        /// <summary>
        /// Empty by default, so states that don't override it ignore status changes.
        /// </summary>
        public virtual void BuddyBandStatusChanged()
        {
        }
    }
}
