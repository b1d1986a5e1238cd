/*
 * Finds and connects to the scales, then starts the measurement. The first time, it scans and
 * accepts a device whose name and service match. That device's identifier is remembered, so later
 * entries connect to it directly. Once connected, it enables notifications, sends Ping, and moves
 * to the Wait state.
 */
using System;
using Xamarin.Forms;

using Newtonsoft.Json;

using Xamarin.Forms.Xaml;
using SelviTro;

namespace Miberio
{
	public class ScalesState_Scan : GenericBluetoothState<BluetoothSmartScales>
	{

		/// <summary>
		/// The identifier stays in this field across visits, because the state instance is reused
		/// by the machine.
		/// </summary>
		private Guid _known_device = Guid.Empty;

		public ScalesState_Scan (BluetoothSmartScales model) : base (model)
		{
			TopText = Vernacular.Catalog.GetString ("Stand on the scales.");
			BottomText = Vernacular.Catalog.GetString (
				"Remove your shoes and socks, then stand on the Body Analyser.");
			Image = "scales_no_socks.png";
		}

		public override void StateStarted ()
		{
			base.StateStarted ();

			if (this._known_device.Equals (Guid.Empty))
				StateMachine.Bluetooth.startScanning ();
			else
				StateMachine.Bluetooth.connectDevice (_known_device, BluetoothSmartScales.svc1);
		}

		public bool IsScale(string name, Guid[] services, Byte[] manufacturer)
		{
            // Two name forms are accepted: one containing "Electronic Scale", or exactly 10
            // characters starting with "Scale-", such as a 6-character prefix plus 4 more. Either
            // form also needs the scales service.
            if (name != null && name.Contains("Electronic Scale") && services.CheckForService(BluetoothSmartScales.svc1.Service)) {
                return true;
            }
            if (name != null && name.StartsWith("Scale-", StringComparison.OrdinalIgnoreCase) && name.Length == 10 && services.CheckForService(BluetoothSmartScales.svc1.Service))
            {
                return true;
            }
            return false;
		}

		public override void OnBluetoothDiscovered (
			Guid uuid,
			String name,
			Guid[] services,
			Byte[] manufacturer,
			Int32 rssi)
		{
			if (!IsScale (name, services, manufacturer))
				return;
			Log ("Found Scales: {0}", uuid);
			// The device is remembered before connecting so that a later StateStarted skips
			// scanning.
			_known_device = uuid;
			StateMachine.Bluetooth.connectDevice (uuid, BluetoothSmartScales.svc1);
		}

		public override void OnBluetoothDeviceConnected ()
		{
			// Notifications are enabled before Ping so that the scales' reply is received by the
			// Wait state.
			StateMachine.Bluetooth.startNotifying (ScalesConstants.read_char);
			StateMachine.Ping ();
			State = StateMachine.State_Wait;
		}

		public override void OnBluetoothDeviceNotConnected()
		{
			// A failed connection falls back to scanning, even when a device was remembered.
			StateMachine.Bluetooth.startScanning ();
		}

	}
}
