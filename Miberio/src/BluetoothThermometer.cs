/*
 * Drives a Bluetooth thermometer through a fixed series of screens: Bluetooth check, a switch-on
 * prompt, then either a fresh scan or a search for the remembered device, connection, a units
 * write, and waiting for a reading. Each state is a nested class created once in the constructor
 * and reached through the State_ fields, and a state moves on by assigning State. The remembered
 * identifier is shared through CurrentDevice, which also stores it in the data model so a later
 * run can go straight to Find. A disconnect in any thermometer state leads to Error, whose Next
 * button restarts scanning.
 */
using System;
using System.Text;
using System.Collections.Generic;
using SelviTro;

namespace Miberio
{
	public class BluetoothThermometer : BluetoothStateMachine
	{
		public class ThermometerConstants
		{
			// Thermometer bluetooth services and characteristics
			static public Guid svc = BluetoothExtensions.AsGuid ("fe18");
			static public Guid read_char = BluetoothExtensions.AsGuid ("fe10");
			static public Guid write_char = BluetoothExtensions.AsGuid ("fe11");
			/// <summary>
			/// Descriptor passed to connectDevice; both the scan and find filters also require its
			/// service in the advertised list.
			/// </summary>
			static public ServiceDescriptor svc1 = new ServiceDescriptor { Service = svc, Characteristics = new Guid[] { read_char, write_char } };
		}

		public BluetoothThermometer.States.BluetoothCheck State_BluetoothCheck;
		public BluetoothThermometer.States.ThermometerState_Setup State_Setup;
		public BluetoothThermometer.States.ThermometerState_Scan State_Scan;
		public BluetoothThermometer.States.ThermometerState_Find State_Find;
		public BluetoothThermometer.States.ThermometerState_Configure State_Configure;
		public BluetoothThermometer.States.ThermometerState_Wait State_Wait;
		public BluetoothThermometer.States.ThermometerState_Error State_Error;

		public DataModel DataModel { get; private set; }

		/// <summary>
		/// Writing device_ directly, as the constructor does, changes only memory; the
		/// CurrentDevice setter also stores the value.
		/// </summary>
		public string device_ = null;
		public string CurrentDevice { 
			get { return this.device_; } 
			set { 
				device_ = value;
				// Every assignment is saved under the thermometer-device key, including
				// String.Empty from Change Meter, and the constructor reads it back on the next
				// run.
				DataModel.SetLocalParameter ("thermometer-device", device_);
			}
		}

		/// <summary>
		/// Queues the action on the Xamarin.Forms main thread instead of running it inline.
		/// </summary>
		public override void RunInForeground(Action a) {
			Xamarin.Forms.Device.BeginInvokeOnMainThread(a);
		}

		//
		// Statemachine for thermometer
		//
		public BluetoothThermometer(IStateMachineDelegate d) : base(CommonApp.CurrentCommonApp.getThreadService(), CommonApp.CurrentCommonApp.getLogger(), CommonApp.CurrentCommonApp.getBluetoothManager(), "Thermometer", d, true) {
			// The data model must be set before the stored device is read below.
			this.DataModel = CommonApp.CurrentCommonApp.getDataModel();

			// Previously used device if any
			device_ = DataModel.GetLocalParameter("thermometer-device");

			// Create each of the states
			this.State_BluetoothCheck = new BluetoothThermometer.States.BluetoothCheck(this);
			this.State_Setup = new BluetoothThermometer.States.ThermometerState_Setup (this);
			this.State_Scan = new BluetoothThermometer.States.ThermometerState_Scan (this);
			this.State_Find = new BluetoothThermometer.States.ThermometerState_Find (this);
			this.State_Wait = new BluetoothThermometer.States.ThermometerState_Wait (this);
			this.State_Error = new BluetoothThermometer.States.ThermometerState_Error (this);
			// All states exist before State is set, because each transition reads these fields.
			this.State_Configure = new BluetoothThermometer.States.ThermometerState_Configure (this);

			// Start in State_BluetoothCheck
			this.State = this.State_BluetoothCheck;
		}

		public abstract class States {
			protected States() {
			}

			public class BluetoothThermometerState : GenericBluetoothState<BluetoothThermometer> {
				public BluetoothThermometerState(BluetoothThermometer model, string name) : base(model, name) {}

				/// <summary>
				/// Applies to every state derived from this class, so a lost connection during
				/// scan, find, configure or wait ends in Error.
				/// </summary>
				public override void OnBluetoothDeviceDisconnected() {
					base.OnBluetoothDeviceDisconnected();
					this.State = this.StateMachine.State_Error;
				}

				/// <summary>
				/// Writes a seven-byte frame to write_char. Byte 4 is 0 when body temperature's
				/// preferred units are metric and 1 otherwise, and byte 5 is the XOR of bytes 3 and
				/// 4; since byte 3 is 0, metric gives 0,0 and other units give 1,1. Configure waits
				/// for the write to complete before moving on.
				/// </summary>
				public void Ping() {
					var setting = new byte[] { 0xf5, 0x11, 0x02, 0x00, 0x00, 0x00, 0xff };
					var units = MetaData.BODY_TEMPERATURE.PreferredUnits();
					bool is_celsius = (units == ExtendedUnits.METRIC);
					setting [0] = 0xf5;
					setting [1] = 0x11;
					setting [2] = 2;
					setting [3] = 0x00;
					setting [4] = (byte)(is_celsius ? 0 : 1);
					setting [5] = (byte)(setting [3] ^ setting [4]);
					setting [6] = 0xff;

					StateMachine.Bluetooth.writeCharacteristic (ThermometerConstants.write_char, setting);
				}
			}				

			// BluetoothCheck for Thermometer
			public class BluetoothCheck : BluetoothCheckStatusState<BluetoothThermometer> {
				public BluetoothCheck(BluetoothThermometer model) : base(model, null) {}

				public override void OnBluetoothRunning ()
				{
					// Setup is reached only once Bluetooth reports it is running.
					this.State = this.StateMachine.State_Setup;
				}
			}

			// Setup for Thermometer
			public class ThermometerState_Setup : BluetoothThermometerState {
				public ThermometerState_Setup(BluetoothThermometer model) : base(model, "Setup") {
					Button1Label = Vernacular.Catalog.GetString ("Next");
					TopText = Vernacular.Catalog.GetString ("Switch on the thermometer");
					BottomText = Vernacular.Catalog.GetString ("Press any button on the thermometer to switch it on, then press next.");
					this.Image = "thermometer_01.png";
				}
				public override void StateStarted ()
				{
					base.StateStarted ();
					// Resetting to idle on entry drops any scan or connection left from an earlier
					// pass.
					StateMachine.Bluetooth.resetToIdle ();
				}

				/// <summary>
				/// A null or empty identifier means no device is remembered, so a full scan is
				/// needed; otherwise Find looks only for that device.
				/// </summary>
				public override void OnButton1 ()
				{
					if (string.IsNullOrEmpty (this.StateMachine.CurrentDevice)) 
					{
						this.State = this.StateMachine.State_Scan;
					}
					else
					{
						this.State = this.StateMachine.State_Find;
					}
				}
			}

			// Scanning for Thermometer
			public class ThermometerState_Scan : BluetoothThermometerState {
				public ThermometerState_Scan(BluetoothThermometer model) : base(model, "Scan") {
					TopText = Vernacular.Catalog.GetString ("Looking for a Thermometer");
					BottomText = "";
					this.Image = "";
					// The slide calls ThermometerSelected when the user picks an entry.
					Content = new ThermometerDiscoverySlide (ThermometerSelected);
				}

				/// <summary>
				/// The list is cleared on each entry so results from an earlier scan don't remain.
				/// </summary>
				public override void StateStarted() {
					(this.Content as ThermometerDiscoverySlide).Clear ();
					base.StateStarted();
					StateMachine.Bluetooth.startScanning ();
				}

				/// <summary>
				/// Keeps only devices advertising the thermometer service whose name starts with
				/// JXB_TTM_ in any letter case; the eight-character prefix is stripped, so
				/// JXB_TTM_1A2B is listed as 1A2B.
				/// </summary>
				public override void OnBluetoothDiscovered (Guid uuid, string name, System.Guid[] services, byte[] manufacturer, int rssi)
				{
					if (!services.CheckForService(ThermometerConstants.svc1.Service))
					{
						return;
					}
					if (!name.StartsWith("JXB_TTM_", StringComparison.InvariantCultureIgnoreCase))
					{
						return;
					}
					Log ("Found Thermometer: {0}", name);
					this.Image = null;
					(this.Content as ThermometerDiscoverySlide).AddThermometer (new DiscoveredThermometer {
						Identifier = name.Substring(8),
						Rssi = rssi,
						Guid = uuid
					});
				}

				/// <summary>
				/// The identifier is stored, and so persisted, before connecting, which lets a
				/// later run use Find; a null selection is ignored.
				/// </summary>
				public void ThermometerSelected(DiscoveredThermometer device) {					
					if (device == null)
						return;
					Log ("Connecting");
					this.StateMachine.CurrentDevice = device.Identifier;
					StateMachine.Bluetooth.resetToIdle ();
					StateMachine.Bluetooth.connectDevice (device.Guid, ThermometerConstants.svc1);
				}

				public override void OnBluetoothDeviceConnected ()
				{
					// Notifications on read_char must start before Configure so that readings
					// reach Wait.
					StateMachine.Bluetooth.startNotifying (ThermometerConstants.read_char);
					this.State = this.StateMachine.State_Configure;
				}

				public override void OnBluetoothDeviceNotConnected ()
				{
					// A failed connection falls back to scanning; the list is not cleared here.
					StateMachine.Bluetooth.startScanning ();
				}
			}

			// Find Thermometer
			public class ThermometerState_Find : BluetoothThermometerState {
				public ThermometerState_Find(BluetoothThermometer model) : base(model, "Scan") {
					TopText = Vernacular.Catalog.GetString ("Connecting to your Thermometer");
					BottomText = Vernacular.Catalog.GetString ("If you have a different Thermometer, press 'Change Meter'");
					Button1Label = Vernacular.Catalog.GetString ("Change Meter");
					this.Image = "thermometer_02.png";
				}

				public override void StateStarted() {
					base.StateStarted();		
					StateMachine.Bluetooth.startScanning ();
				}

				/// <summary>
				/// Forgets the stored device, saving the empty value, and starts a fresh scan.
				/// </summary>
				public override void OnButton1() {
					StateMachine.Bluetooth.resetToIdle ();
					this.StateMachine.CurrentDevice = String.Empty;
					this.State = this.StateMachine.State_Scan;
				}

				public override void OnBluetoothDiscovered (Guid uuid, string name, Guid[] services, byte[] manufacturer, int rssi)
				{
					if (!services.CheckForService(ThermometerConstants.svc1.Service))
					{
						return;
					}
					// Rebuilds the full advertised name from the stored identifier; unlike Scan
					// this comparison is case-sensitive, so only an exact match connects.
					if (!name.Equals("JXB_TTM_" + this.StateMachine.CurrentDevice))
					{
						return;
					}
					Log ("Found Thermometer: {0}", uuid);
					StateMachine.Bluetooth.resetToIdle ();
					StateMachine.Bluetooth.connectDevice (uuid, ThermometerConstants.svc1);
				}

				public override void OnBluetoothDeviceConnected() {
					StateMachine.Bluetooth.startNotifying (ThermometerConstants.read_char);
					this.State = this.StateMachine.State_Configure;
				}

				public override void OnBluetoothDeviceNotConnected() {
					// Keeps searching after a failed connection until the user presses Change
					// Meter.
					StateMachine.Bluetooth.startScanning ();
				}
			}

			// Configure Thermometer
			public class ThermometerState_Configure : BluetoothThermometerState {
				public ThermometerState_Configure(BluetoothThermometer model) : base(model, "Configure") {
					TopText = Vernacular.Catalog.GetString ("Setting up"); 
					BottomText = Vernacular.Catalog.GetString ("Setting up your thermometer for body temperature");
					this.Image = "thermometer_02.png";
				}

				public override void StateStarted() {
					base.StateStarted();
					// The units frame is written each time this state starts.
					Ping ();
				}

				public override void OnBluetoothDataSent(Guid uuid) {
					// Any completed write moves on; the uuid is not checked.
					this.State = this.StateMachine.State_Wait;
				}
			}
				
			// Wait for data from thermometer
			public class ThermometerState_Wait : BluetoothThermometerState {
				public ThermometerState_Wait(BluetoothThermometer model) : base(model, "Wait") {
					TopText = Vernacular.Catalog.GetString ("Measure your temperature");
					this.Image = "thermometer_03.png";
				}

				/// <summary>
				/// Frames shorter than nine bytes are ignored. Bytes 3-4, 5-6 and 7-8 each hold a
				/// little-endian 16-bit value in tenths of a degree: bytes 5 and 6 of 110 and 1
				/// give 110 + 256 = 366, so body is 36.6.
				/// </summary>
				public override void OnBluetoothDataReceived(Guid characteristic, byte[] data) {
					Log ("Received {0} bytes data", data.Length);
						if (data.Length < 9) {
						return;
					}

					double room = data [7] + data [8] * 256;
					double body = data [5] + data [6] * 256;
					double surface = data [3] + data [4] * 256;

					room /= 10.0;
					body /= 10.0;
					surface /= 10.0;

					Log ("Room={0} Surface={1} Body={2}", room, surface, body);

					// Body readings below 32 or above 45 are rejected with a retry message and
					// nothing is stored; the state stays in Wait for the next frame.
					if (body < 32 || body > 45) {
						BottomText = Vernacular.Catalog.GetString ("Value is out of range.  Please try again");
						return;
					}

					// Local time serves as both timestamps; the keys match the field names
					// BluetoothThermometerView passes to its done action.
					var timestamp = DateTime.Now;
					StateMachine.DataModel.SetData ("thermometer", Guid.NewGuid (), timestamp, timestamp, null,
						new Dictionary<string,object>{ { "Temperature", body }, {"Room Temperature", room }});

					Done ();
				}

				public override void StateStarted() {
					base.StateStarted();
					BottomText = Vernacular.Catalog.GetString ("Place the thermometer against your temple and click the 'Scan' button");
				}

				public override void StateEnded() {
					base.StateEnded();
				}
			}

			public class ThermometerState_Error : BluetoothThermometerState {
				public ThermometerState_Error(BluetoothThermometer model) : base(model, "Error") {
					TopText = Vernacular.Catalog.GetString ("Reading Error");
					BottomText = Vernacular.Catalog.GetString ("Something went wrong.  Press Next to try again.");
					Button1Label = Vernacular.Catalog.GetString ("Next");
					this.Image = "thermometer_01.png";
				}

				public override void StateStarted() {
					base.StateStarted();
					// Idling on entry stops any connection attempt; Next then always goes to Scan,
					// not Find, even with a remembered device.
					StateMachine.Bluetooth.resetToIdle ();
				}

				public override void OnButton1()
				{
					this.State = this.StateMachine.State_Scan;
				}
			}
		}
	}
}
