/*
 * Guides a pulse oximeter through setup: the user switches it on and taps Next, then the app scans
 * and connects to the first discovered device whose name contains the oximeter label. Once
 * connected it subscribes to read_char and hands over to State_Collecting, and a failed connection
 * returns to scanning.
 */
using System;
using Miberio.Core;
using Miberio.Interfaces;
using Miberio.Core.Interfaces;

namespace Miberio.Core.ViewModels
{
	public class PulseOx2State_Setup: BluetoothPulseOx2State
	{
		public PulseOx2State_Setup(BluetoothPulseOx2ViewModel model): base(model, "Setup")
		{
			TopText = "Turn on the Pulse Oximeter";
			BottomText = "Place your finger in the pulse oximeter and press the button to switch it on.  Once on tap next.";
			Button1Label = "Next";
			Button1Style = "Next";
			Image = "pulseox_01_new.png";
		}

		public override void OnButton1 ()
		{
			State = Model.State_Waiting;
		}
	}


	public class PulseOx2State_Waiting: BluetoothPulseOx2State
	{
		public PulseOx2State_Waiting(BluetoothPulseOx2ViewModel model): base(model, "Waiting")
		{
			TopText = "Looking for your pulse oximeter";
			BottomText = "If the display is upside down, click the button on the Pulse Oximeter.";
			IsBusy = true;
			Image = "pulseox_01_new.png";
		}

		public override void StateStarted ()
		{
			base.StateStarted ();
			// Replaces the constructor's longer hint each time the state starts.
			BottomText = "If the display is upside down, click the button.";
			Model.Bluetooth.startScanning ();
		}

		public override void OnBluetoothDiscovered (Guid uuid, string name, Guid[] services)
		{
			base.OnBluetoothDiscovered (uuid, name, services);

			// This is a substring match, so the first advertised name containing the label wins.
			if (!name.Contains ("My Oximeter"))
			{
				return;
			}

			Model.Bluetooth.connectDevice (uuid, BluetoothPulseOx2ViewModel.svc1, null);

			State = Model.State_Connecting;
		}
	}

	public class PulseOx2State_Connecting: BluetoothPulseOx2State
	{
		public PulseOx2State_Connecting(BluetoothPulseOx2ViewModel model): base(model, "Connecting")
		{
			TopText = "Connecting to your pulse oximeter";
			BottomText = "If the display is upside down, click the button.";
			IsBusy = true;
			Image = "pulseox_01_new.png";
		}

		public override void OnBluetoothDeviceConnected()
		{
			base.OnBluetoothDeviceConnected ();

			Model.Bluetooth.startNotifying (PulseOx2Constants.read_char);
			State = Model.State_Collecting;
		}

		/// <summary>
		/// Going back to Waiting runs its StateStarted, which scans again.
		/// </summary>
		public override void OnBluetoothDeviceNotConnected ()
		{
			State = Model.State_Waiting;
		}
	}
}
