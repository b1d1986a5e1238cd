/*
 * Shown after the wait state rejects a reply. Entering it returns Bluetooth to idle, and Next goes
 * back to Scan, which reconnects to the remembered scale or scans again.
 */
namespace Miberio.Core.ViewModels
{
    public class ScalesState_Error : BluetoothSmartScalesState
	{
		public ScalesState_Error(BluetoothSmartScalesViewModel model) : base(model, "Error")
		{
            TopText = "Reading Error";
			BottomText = "It looks like you are wearing socks.  If your feet are bare, try wiping them.  Press next to try again.  Don't Slip!";
			Button1Label = "Next";
			Button1Style = "Next";
            Image = "scales_no_socks.jpg";
		}

		public override void StateStarted ()
		{
			base.StateStarted ();

			this.Model.Bluetooth.resetToIdle ();
		}

		public override void OnButton1 ()
		{
			this.State = this.Model.State_Scan;
		}
    }
}
