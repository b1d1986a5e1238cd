/*
 * Screen shown when a run collects fewer than ten readings; on entry it resets Bluetooth to idle.
 */
namespace Miberio.Core.ViewModels
{
	public class PulseOx2State_Failed: BluetoothPulseOx2State
	{
		public PulseOx2State_Failed(BluetoothPulseOx2ViewModel model): base(model, "Failed")
		{
			this.TopText = "Collection Failed";
			this.BottomText = "Collection failed.  Press Next to try again.";
			this.Button1Label = "Next";
			this.Button1Style = "Next";
			this.Image = "pulseox_01_new.png";
		}

		public override void StateStarted()
		{
			base.StateStarted();
			this.Model.Bluetooth.resetToIdle();
		}

		public override void OnButton1()
		{
			// Next returns to the waiting state so the user can try again.
			this.State = this.Model.State_Waiting;
		}

	}
}
