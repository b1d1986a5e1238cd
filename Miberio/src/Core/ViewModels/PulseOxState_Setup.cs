/*
 * First oximeter screen: it only asks the user to switch the device on, and Next moves to Waiting,
 * which starts the scan.
 */
namespace Miberio.Core.ViewModels
{
    public class PulseOxState_Setup : BluetoothPulseOxState
	{
		public PulseOxState_Setup(BluetoothPulseOxViewModel model) : base(model, "Setup")
		{
			TopText = "Turn on the Pulse Oximeter";
			BottomText = "Place your finger in the pulse oximeter and press the button to switch it on.  Once on tap next.";
			Button1Label = "Next";
			Button1Style = "Next";
			Image = "pulseox_01.jpg";
		}

		public override void OnButton1()
		{
			State = this.Model.State_Waiting;
		}
    }
}
