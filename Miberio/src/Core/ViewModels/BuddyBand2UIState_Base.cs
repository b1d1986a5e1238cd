/*
 * Gives a device state typed access to its BuddyBand2UIViewModel and an empty status-change hook
 * that subclasses can override.
 */
namespace Miberio.Core.ViewModels
{
    public class BuddyBand2UIState_Base : BluetoothDeviceState, IBuddyBand2UIState
    {
        #region Constructors
        public BuddyBand2UIState_Base(BuddyBand2UIViewModel model, string name)
            : base(model, name)
        {

        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// Casts on every access, so a RawModel of any other type throws InvalidCastException.
        /// </summary>
        public BuddyBand2UIViewModel Model => (BuddyBand2UIViewModel)RawModel;

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Does nothing here, so calling it on a state that doesn't override it is harmless.
        /// </summary>
        public virtual void BuddyBand2StatusChanged( )
        { }

        #endregion Public Methods
    }
}
