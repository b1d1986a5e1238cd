/*
 * Finds and connects to the thermometer, then switches to Configure. The first device that
 * advertises the thermometer service is remembered, so later visits reconnect to it directly; a
 * failed connection falls back to scanning.
 */
using static SelviTro.BluetoothExtensions;
using System;

namespace Miberio.Core.ViewModels
{
	public class ThermometerState_Scan : BluetoothThermometerState
	{
		private Guid _known_device = Guid.Empty;
		public ThermometerState_Scan(BluetoothThermometerViewModel model) : base(model, "Scan")
		{
			TopText = "Connecting...";
			BottomText = string.Empty;
			IsBusy = true;
			Image = "thermometer_02.jpg";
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
				this.Model.Bluetooth.connectDevice(this._known_device, BluetoothThermometerViewModel.svc1, null);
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
			// Unlike the scales, no name check is made here: advertising the service is enough.
			if (!services.CheckForService (BluetoothThermometerViewModel.svc1.Service))
			{
				return;
			}

			// Thermometer code just auto connects...
			Logger.Log ("Found Thermometer: {0}", uuid);
			this._known_device = uuid;
            
			this.Model.Bluetooth.connectDevice(uuid, BluetoothThermometerViewModel.svc1, null);
		}

		public override void OnBluetoothDeviceConnected()
		{
			this.State = this.Model.State_Configure;
			this.Model.Bluetooth.startNotifying(ThermometerConstants.read_char);
		}

		public override void OnBluetoothDeviceNotConnected()
		{
			// Scanning restarts even when a device id is remembered, and a newly discovered device
			// then replaces it.
			this.Model.Bluetooth.startScanning();
		}
	}
}
