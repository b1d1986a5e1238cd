/*
 * Scans for glucose meters and lists each matching device on a discovery slide. Picking one stores
 * its identifier on the machine and moves to the Bond state. A device is listed only if its name
 * starts with a fixed nine-character prefix and it advertises the glucose service.
 */
using System;
using Xamarin.Forms;

using Newtonsoft.Json;

using Xamarin.Forms.Xaml;
using SelviTro;

namespace Miberio
{
	public class GlucoseState_Pair : GenericBluetoothState<BlutoothGlucose>
	{
		public GlucoseState_Pair(BlutoothGlucose model) : base(model)
		{
			TitleText = Vernacular.Catalog.GetString ("Pairing with your Meter");
			TopText = Vernacular.Catalog.GetString ("When your meter is shown on the screen, select it. The number shown is the last 4 digits of the serial number on the back of the meter.");
			Content = new GlucoseDiscoverySlide(GlucoseSelected);
		}

		public override void StateStarted() 
		{
			StateMachine.Bluetooth.resetToIdle ();
			StateMachine.Bluetooth.startScanning();
			(Content as GlucoseDiscoverySlide).Clear ();
		}

		public override void OnBluetoothDiscovered (
			Guid uuid,
			String name,
			Guid[] services,
			Byte[] manufacturer,
			Int32 rssi)
		{
			// The base handler runs for every advertisement, including those dropped by the
			// filters below.
			base.OnBluetoothDiscovered (uuid, name, services, manufacturer, rssi);
			if(!name.StartsWith("CareSens ", StringComparison.OrdinalIgnoreCase))
				return;
			if (!services.CheckForService (GlucoseConstants.glucose_svc))
				return;
			(Content as GlucoseDiscoverySlide).AddGlucose (new DiscoveredGlucose {
				Identifier = name.Substring (9),
				Rssi = rssi,
				Guid=uuid
			});
		}

		public void GlucoseSelected (DiscoveredGlucose device)
		{
			if (device == null)
				return;
			Log ("Connecting");
			StateMachine.CurrentDevice = device.Guid;
			// CurrentDevice is set before the reset and the change to the Bond state, so that the
			// Bond state can read it.
			StateMachine.Bluetooth.resetToIdle ();
			State = StateMachine.State_Bond;
		}

	}
}
