/*
 * Scans for devices, lists each recognised advertisement, connects to the one the user picks, and
 * then routes to firmware upgrade or pairing. StateStarted resets the selection and the list and
 * starts scanning; OnBluetoothDiscovered fills the list; DeviceSelected starts the connection;
 * OnBluetoothDeviceConnected builds the hardware settings and chooses the next state. The selected
 * device is kept in a field shared by these handlers.
 */
using System;
using SelviTro;

namespace Miberio
{
	public class BuddyBand2UIState_NotConnected : GenericBluetoothState<BuddyBand2UI>
	{
		public BuddyBand2UIState_NotConnected(BuddyBand2UI model) : base(model, null)
		{
			TitleText = Vernacular.Catalog.Format(Vernacular.Catalog.GetString("Looking for your {0}"), StateMachine.UIDelegate.DeviceName());
            TopText = Vernacular.Catalog.Format(Vernacular.Catalog.GetString("Your {0} will appear here when it has been found."), StateMachine.UIDelegate.DeviceName());
			BottomText = Vernacular.Catalog.Format(Vernacular.Catalog.GetString("If your {0} doesn't appear, then press its silver button to wake it up."), StateMachine.UIDelegate.DeviceName());
			Image = StateMachine.UIDelegate.IdentifyImage();

			Button1Label = Vernacular.Catalog.Format(Vernacular.Catalog.GetString("My {0} isn't appearing"), StateMachine.UIDelegate.DeviceName());

			// The slide calls DeviceSelected when a row is picked; StateStarted and
			// OnBluetoothDiscovered cast Content back to this type.
			Content = new BuddyBand2DiscoverySlide(DeviceSelected);
		}

		public override void OnButton1()
		{
			State = (DeviceState)StateMachine.State_ConnectInstructions;
		}

		/// <summary>
		/// Set only by DeviceSelected and reset to null on each start; the connect and reconnect
		/// handlers read it.
		/// </summary>
		DiscoveredBuddyBand2 discovered_device_;

		public override void StateStarted()
		{
			base.StateStarted();
			discovered_device_ = null;
			StateMachine.Bluetooth.startScanning();
			StateMachine.UIDelegate.ClearActiveDevice();
            (Content as BuddyBand2DiscoverySlide).Clear();
		}
			
		public void DeviceSelected(DiscoveredBuddyBand2 band)
		{
			// Null arrives when the list selection is cleared; it is ignored rather than used to
			// connect.
			if (band == null)
				return;
			discovered_device_ = band;
			StateMachine.Bluetooth.connectDevice(discovered_device_.BluetoothID, BuddyBand2Constants.svc1, null, null);

           
			TitleText = Vernacular.Catalog.Format(Vernacular.Catalog.GetString("Connecting to your {0}"), StateMachine.UIDelegate.DeviceName());
			TopText = "";
			Button1Label = null;
			BottomText = "";
			Image = StateMachine.UIDelegate.ConnectingImage();
		}

		public override void OnBluetoothDeviceConnected()
		{
			base.OnBluetoothDeviceConnected();

			var device = new BuddyBand2HardwareSettings
            {
                DeviceType = discovered_device_.DeviceType,
                BluetoothID = discovered_device_.BluetoothID,
                HardwareID = discovered_device_.HardwareID
            };
			
			StateMachine.Bluetooth.startNotifying(BuddyBand2Constants.read_char);
			StateMachine.CurrentDevice = device;

			// Bit 7 of the advertised mode byte selects the upgrade path, which is set up with the
			// current release for this device type; for example, mode 0x85 goes to upgrade and
			// 0x05 goes to pairing.
			if((discovered_device_.Mode & (1<<7)) != 0)
			{
                var release = CommonApp.CurrentCommonApp.getFirmwareChecker().GetCurrentReleaseVersion(discovered_device_.DeviceType);
                StateMachine.State_Upgrade.Setup(release.Item1, device);
				State = (DeviceState)StateMachine.State_Upgrade;
			}
			else
			{
				State = (DeviceState)StateMachine.State_Pair1;
			}
		}	

		public override void OnBluetoothDeviceNotConnected()
		{
			// A failed connection is retried against the same selected device.
			StateMachine.Bluetooth.connectDevice(discovered_device_.BluetoothID, BuddyBand2Constants.svc1, null, null);
		}

		public override void OnBluetoothDiscovered(Guid uuid, String name, Guid[] services, byte[] manufacturer, int rssi)
		{
           
			// The delegate decides from the manufacturer data whether the advertisement is a
			// supported device; null means the advertisement is skipped.
			var device = StateMachine.UIDelegate.CheckDevice(manufacturer);
			if(device == null)
			{
				Log(Vernacular.Catalog.Format(Vernacular.Catalog.GetString("Not a {0}"), StateMachine.UIDelegate.DeviceName()));
				return;
			}

			device.Rssi = rssi;
			// The manufacturer data needs at least four bytes here; the low seven bits of byte 3
			// form the number shown in the list, so 0x85 gives "5", while Mode keeps the whole
			// byte.
			device.Identifier = (manufacturer[3]&127).ToString();
			device.BluetoothID = uuid;
			device.Mode = manufacturer[3];
			device.Icon = BuddyBand2Comms.deviceIcon(device.DeviceType);

			device.DeviceName = BuddyBand2Comms.deviceName(device.DeviceType);

			Image = null;
			TitleText = Vernacular.Catalog.Format(Vernacular.Catalog.GetString("Select your {0}"), StateMachine.UIDelegate.DeviceName());
            TopText = Vernacular.Catalog.GetString("The list below shows all the devices that are in range.");
            BottomText = Vernacular.Catalog.Format(Vernacular.Catalog.GetString("Select the entry in the list with the same 2-digit number as your {0}"), StateMachine.UIDelegate.DeviceName());
			Button1Label = null;
			(Content as BuddyBand2DiscoverySlide).AddBuddyBand(device);
		}
	}
}
