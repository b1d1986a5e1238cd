/*
 * Finds and connects to the scale, then sends the user profile and hands over to the wait state.
 * The id of the first matching device is kept in _known_device, so later visits connect to it
 * directly instead of scanning. The model is marked busy for the whole visit.
 */
using static SelviTro.BluetoothExtensions;
using System;

namespace Miberio.Core.ViewModels
{
    public class ScalesState_Scan : BluetoothSmartScalesState
	{
		Guid _known_device = Guid.Empty;

		public ScalesState_Scan(BluetoothSmartScalesViewModel model) : base(model, "Scan")
		{
			TopText = "Stand on the scales.";
			BottomText = "Remove your shoes and socks, then stand on the Body Analyser.";
            Image = "scales_no_socks.jpg";
		}
        
		public override void StateStarted()
		{
			base.StateStarted();

			if (this._known_device.Equals(Guid.Empty))
			{
				this.Model.Bluetooth.startScanning();
			}
			else
			{
				this.Model.Bluetooth.connectDevice(this._known_device, BluetoothSmartScalesViewModel.svc1, null);
			}

			this.Model.IsBusy = true;
		}

		public override void StateEnded()
		{
			base.StateEnded();
			this.Model.IsBusy = false;
		}

		public override void OnBluetoothDiscovered(Guid uuid, string name, Guid[] services)
		{
			// A device must have a name containing the expected text and must advertise the scale
			// service; anything else is ignored.
			if (name == null || !name.Contains("Electronic Scale") || !services.CheckForService(BluetoothSmartScalesViewModel.svc1.Service))
			{
				return;
			}

			Logger.Log("Found Scales: {0}", uuid);
			this._known_device = uuid;

			this.Model.Bluetooth.connectDevice(uuid, BluetoothSmartScalesViewModel.svc1, null);
		}

		public override void OnBluetoothDeviceConnected()
		{
			// Notifications start before Ping writes the profile, so the read characteristic is
			// already watched when the scale replies.
			this.Model.Bluetooth.startNotifying(ScalesConstants.read_char);
			this.Model.Ping();
			this.State = this.Model.State_Wait;
		}

		public override void OnBluetoothDeviceNotConnected()
		{
			this.Model.Bluetooth.startScanning();
		}
    }
}
