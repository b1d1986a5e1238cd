/*
 * Shown when a collection ends with fewer than ten samples. Entering it returns Bluetooth to idle,
 * and Next restarts at Waiting, which scans again.
 */
namespace Miberio.Core.ViewModels
{
	public class PulseOxState_Failed : BluetoothPulseOxState
	{
		public PulseOxState_Failed(BluetoothPulseOxViewModel model) : base(model, "Failed")
		{
			TopText = "Collection Failed";
			BottomText = "Collection failed.  Press Next to try again.";
			Button1Label = "Next";
			Button1Style = "Next";
			Image = "pulseox_01.jpg";
		}

		public override void StateStarted()
		{
			base.StateStarted();

			this.Model.Bluetooth.resetToIdle ();
		}

		public override void OnButton1()
		{
			State = this.Model.State_Waiting;
		}
    }
}
