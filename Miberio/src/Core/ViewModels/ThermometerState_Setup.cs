/*
 * Asks the user to switch the thermometer on. Entering it returns Bluetooth to idle so that Scan
 * starts from idle, and Next moves to Scan.
 */
namespace Miberio.Core.ViewModels
{
    public class ThermometerState_Setup : BluetoothThermometerState
	{
		public ThermometerState_Setup(BluetoothThermometerViewModel model) : base(model, "Setup")
		{
			Button1Label = "Next";
			Button1Style = "Next";
            TopText = "Switch on the thermometer";
			BottomText = "Press any button on the thermometer to switch it on, then press next.";
			Image = "thermometer_01.jpg";
		}

		public override void StateStarted ()
		{
			base.StateStarted ();

			this.Model.Bluetooth.resetToIdle ();
		}

		public override void OnButton1 ()
		{
			State = this.Model.State_Scan;
		}
    }
}
