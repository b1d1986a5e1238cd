/*
 * Scans for the oximeter, connects to the first discovered device whose advertised name contains
 * the expected text, then moves to Connecting. A five-second timer swaps in a longer hint about
 * turning Bluetooth on.
 */
using System;

namespace Miberio.Core.ViewModels
{
	public class PulseOxState_Waiting : BluetoothPulseOxState
	{
		public PulseOxState_Waiting(BluetoothPulseOxViewModel model) : base(model, "Waiting")
		{
			TopText = "Looking for your pulse oximeter";
			BottomText = "If the display is upside down, click the button on the Pulse Oximeter.";
			IsBusy = true;
			Image = "pulseox_02.jpg";
		}

		public override void StateStarted()
		{
			base.StateStarted();

			// Setting the text here restores the short hint after the timer of an earlier visit
			// replaced it.
			BottomText = "If the display is upside down, click the button.";
			this.Model.Bluetooth.startScanning();

			this.StartTimer(5);
		}

		public override void OnTimer()
		{
			base.OnTimer();
			BottomText = "If you don't see the Bluetooth symbol in the display, click and hold the button to turn on Bluetooth.";
		}

		/// <summary>
		/// A device that advertises no name is ignored.
		/// </summary>
		public override void OnBluetoothDiscovered(Guid uuid, string name, Guid[] services)
		{
			base.OnBluetoothDiscovered(uuid, name, services);

			if (name == null || !name.Contains ("BerryMed"))
			{
				return;
			}

			this.Model.Bluetooth.connectDevice (uuid, BluetoothPulseOxViewModel.svc1, null);
			State = this.Model.State_Connecting;
		}
    }
}
