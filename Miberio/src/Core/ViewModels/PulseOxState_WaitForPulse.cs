/*
 * Waits for the first reading that carries a pulse, then clears the collection statistics and
 * starts Collecting. The connected device id is captured on entry, so a disconnect here can
 * reconnect to the same device.
 */
using System;

namespace Miberio.Core.ViewModels
{
	public class PulseOxState_WaitForPulse : BluetoothPulseOxReadingState
	{
		private Guid _uuid;
		public PulseOxState_WaitForPulse(BluetoothPulseOxViewModel model) : base(model, "WaitForPulse")
		{
			TopText = "Waiting to start the test";
			BottomText = "Waiting for the pulse oximeter to find your pulse.";
			Image = "pulseox_04.jpg";
		}

		public override void StateStarted()
		{
			base.StateStarted();

			this._uuid = this.Model.Bluetooth.getConnectedDevice ();
		}

		public override bool OnChunkReceived(int spo2_low_ind, int long_search_ind, int signal_level, int pulse_wave, int pulse, int spo2, int probe_error_ind, int pulse_ind)
		{
			if (pulse_ind == 0)
			{
				return true;
			}

			// ResetData runs before the switch, so Collecting's entry sees zero banked time when
			// it writes the first countdown.
			this.Model.State_Collecting.ResetData ();
			State = this.Model.State_Collecting;

			return false;
		}

		public override void OnBluetoothDeviceDisconnected()
		{
			this.Model.Bluetooth.connectDevice (this._uuid, BluetoothPulseOxViewModel.svc1, null);

			State = this.Model.State_Connecting;
		}
	}
}
