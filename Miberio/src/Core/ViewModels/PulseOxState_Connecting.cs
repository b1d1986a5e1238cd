/*
 * Waits for the link to the chosen oximeter. Once connected it starts notifications on the read
 * characteristic and moves on to WaitForPulse; a failed connection sends the flow back to Waiting
 * to scan again.
 */
namespace Miberio.Core.ViewModels
{
	public class PulseOxState_Connecting : BluetoothPulseOxState
	{
		public PulseOxState_Connecting(BluetoothPulseOxViewModel model) : base(model, "Connecting")
		{
			TopText = "Connecting to your pulse oximeter";
			BottomText = "If the display is upside down, click the button.";
			IsBusy = true;
			Image = "pulseox_02.jpg";
		}

		public override void OnBluetoothDeviceConnected()
		{
			base.OnBluetoothDeviceConnected();

			this.Model.Bluetooth.startNotifying (PulseOxConstants.read_char);

			State = this.Model.State_WaitForPulse;
		}

		public override void OnBluetoothDeviceNotConnected()
		{
			State = this.Model.State_Waiting;
		}
    }
}
