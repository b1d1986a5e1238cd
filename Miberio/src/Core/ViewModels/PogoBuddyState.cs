/*
 * Ties a PogoBuddyViewModel to device-state handling: both disconnect callbacks run the base
 * handling first and then switch State to the model's error state.
 */
namespace Miberio.Core.ViewModels
{
    public class PogoBuddyState : PogoDeviceState
    {
        public PogoBuddyState(PogoBuddyViewModel model, string name)
           : base(model, name)
        {

        }

        public PogoBuddyViewModel Model
        {
            get { return (PogoBuddyViewModel)RawModel; }
        }

        public override void OnPogoDisconnected() {
            base.OnPogoDisconnected();
            State = Model.State_Error;
        }   

        /// <summary>
        /// Runs only the base USB-disconnect handling, without the error transition.
        /// </summary>
        public void DefaultUSBDisconnected()
        {
            base.OnPogoUSBDisconnected();
        }

        public override void OnPogoUSBDisconnected()
        {
            DefaultUSBDisconnected();
            State = Model.State_Error;
        }


    }
}
