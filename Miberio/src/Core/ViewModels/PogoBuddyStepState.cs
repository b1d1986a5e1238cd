/*
 * Handles a buddy step's device state: losing the device or its USB link runs the base handling,
 * then moves the state to the model's error state.
 */
namespace Miberio.Core.ViewModels
{
	public class PogoBuddyStepState : PogoDeviceState
	{
		public PogoBuddyStepState (PogoBuddyStepViewModel model, string name) : base(model, name)
		{
		}

		public PogoBuddyStepViewModel Model{ get { return (PogoBuddyStepViewModel)RawModel; } }

		public override void OnPogoDisconnected ()
		{
			base.OnPogoDisconnected ();

			State = Model.State_Error;
		}

		/// <summary>
		/// Runs only the base USB-disconnect handling, without the error transition.
		/// </summary>
		public void DefaultUSBDisconnected() {
			base.OnPogoUSBDisconnected ();
		}

		public override void OnPogoUSBDisconnected ()
		{
			DefaultUSBDisconnected ();

			State = Model.State_Error;
		}
	}
}
