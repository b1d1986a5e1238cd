/*
 * Runs a Bluetooth thermometer measurement as a set of state objects that
 * BluetoothThermometerViewModel creates once and switches between by assigning State. The Wait
 * state parses each notification into three temperatures and rejects implausible body values. It
 * records body and room readings in the health data service under today's date, then hands the
 * body value to the shared Done results state. The Error state resets the Bluetooth link and sends
 * the user back to Scan, and ThermometerConstants holds the service and characteristic IDs, device
 * type and data slots used for recording.
 */
using System;
using Miberio.Core.Interfaces;
using static SelviTro.BluetoothExtensions;
using Miberio.Interfaces;
using Miberio.Model.Entities;
using System.Linq;

namespace Miberio.Core.ViewModels {
	/*
	 * Thermometer state classes
	 * Wait for the thermometer to find a reading and report it
	 */
	public class ThermometerState_Wait : BluetoothThermometerState {
		public ThermometerState_Wait (BluetoothThermometerViewModel model) : base (model, "Wait")
		{
			TopText = "Measure your temperature";
			Image = "thermometer_03.jpg";
		}

		public override void OnBluetoothDataReceived(Guid characteristic, byte[] data) {
			Logger.Log ("Received {0} bytes data", data.Length);
			//{2 F8 1C 00 A2 03 6A 00 E0 00 00 03 08 02 02 E0 01 FF 00 00 00}
			const int b3 = 3, b5 = 5, b7 = 7;
			// Each value is a little-endian 16-bit count in tenths of a degree: bytes 0x6A, 0x01
			// give 106 + 256 = 362, which becomes 36.2 after the division below. The packet needs
			// at least nine bytes, or indexing throws IndexOutOfRangeException.
			double r7 = data[b7] + (256 * data[b7+1]);
			double r5 = data[b5] + (256 * data[b5+1]);
			double r3 = data[b3] + (256 * data[b3+1]);
			r7 /= 10;
			r5 /= 10;
			r3 /= 10;
			Logger.Log("Room={0} Surface={1} Body={2}", r7, r3, r5);

			// validate body reading.  should report "---" on error, but instead it reports small numbers (10.3, 13.4 seen, others maybe possible too)
			if (r5 < 32 || r5 > 45) {
				// Values outside 32 to 45 inclusive record nothing and leave the state unchanged,
				// so the next packet is parsed afresh.
				BottomText = "Value is out of range.  Please try again";
				return;
			}

			// strip time bits from the date
			DateTime key = DateTime.Today;
			// DateTime.Today is midnight, so all readings on one day share the same key; body and
			// room go to separate data slots of the same device type.
			Model.HealthData.RecordNewData (Miberio.Interfaces.BackendDataTypes.TEMPERATURE, ThermometerConstants.ThermometerDeviceType, ThermometerConstants.ThermometerDataPos_Body, r5, key, "℃");
			Model.HealthData.RecordNewData (Miberio.Interfaces.BackendDataTypes.TEMPERATURE, ThermometerConstants.ThermometerDeviceType, ThermometerConstants.ThermometerDataPos_Room, r7, key, "℃");

			var st = Model.State_Done;
			bool metric = !Model.Authentication.CurrentUserSettings.ismetric;
            // Setup takes parallel arrays with one entry each here, so only the body temperature
            // is shown; the room temperature is recorded but not displayed.
            st.Setup(new string[] { string.Empty }, new object[] { r5 }, new string[] { "℃" }, new int[] { 1 }, new string[] { "Temperature" }, new string[] { "thermometer_resulticon" }, metric, Model.Authentication.CurrentUserSettings.height_units, Model.Authentication.CurrentUserSettings.weight_units);
			State = st;
		}

		public override void StateStarted() {
			base.StateStarted ();
			BottomText = "Place the thermometer against your temple and click the 'Scan' button";
			// Paired with StateEnded below, which clears IsBusy again.
			Model.IsBusy = true;
		}

		public override void StateEnded () {
			base.StateEnded ();
			Model.IsBusy = false;
		}
	};

	public class ThermometerState_Error : BluetoothThermometerState {
		public ThermometerState_Error (BluetoothThermometerViewModel model) : base (model, "Error")
		{
			TopText = "Reading Error";
			BottomText = "Something went wrong.  Press Next to try again.";
			Button1Label = "Next";
			Button1Style = "Next";
			Image = "thermometer_01.jpg";
		}

		public override void StateStarted() {
			base.StateStarted();
			// Resetting on entry, before the user can press Next, leaves the link idle when Scan
			// takes over.
			Model.Bluetooth.resetToIdle();
		}

		public override void OnButton1() {
			State = Model.State_Scan;
		}
	};

	public class ThermometerState_Done : ResultsState {
		public ThermometerState_Done (BluetoothThermometerViewModel model) : base (model, "Done") {
		}
	}

	public class ThermometerConstants {
		public static Guid svc = "fe18".AsGuid();
		public static Guid read_char = "fe10".AsGuid();
		public static Guid write_char = "fe11".AsGuid();

		public static int ThermometerDeviceType = 15;
		/// <summary>
		/// Slot numbers passed to RecordNewData to tell the body reading from the room reading
		/// under device type 15.
		/// </summary>
		public static int ThermometerDataPos_Body = 1, ThermometerDataPos_Room = 2;
	}

	public class BluetoothThermometerViewModel : BluetoothForegroundViewModel {

		public ThermometerState_Setup State_Setup;
		public ThermometerState_Scan State_Scan;
		public ThermometerState_Configure State_Configure;
		public ThermometerState_Wait State_Wait;
		public ThermometerState_Error State_Error;
		public ThermometerState_Done State_Done;

		public BluetoothThermometerViewModel (IBluetoothManager bt, INavigator nav, IAuthenticationService auth, IHealthDataService upload) : 
			base (bt, nav, auth, upload, "Smart Thermometer") {

			// instantiate possible thermometer states
			State_Setup = new ThermometerState_Setup (this);
			// Every state is created once and reused, so values that must change per visit are set
			// in StateStarted or in handlers, not in constructors.
			State_Scan = new ThermometerState_Scan (this);
			State_Wait = new ThermometerState_Wait (this);
			State_Error = new ThermometerState_Error (this);
			State_Done = new ThermometerState_Done (this);
			State_Configure = new ThermometerState_Configure (this);

			// start off in idle state
			CurrentState = State_Setup;
            HelpKey = "help_therm";
		}

		public void Ping() {
			// F5 11 02 00 00 00 FF
			byte[] data = new byte[7];
			data [0] = 0xF5;
			data [1] = 0x11;
			data [2] = 0x02;
			data [3] = 0x00;
			data [4] = 0x00;
			data [5] = 0x00;
			data [6] = 0xff;
			// The seven-byte command goes to the write characteristic, not the read one.
			Bluetooth.writeCharacteristic (ThermometerConstants.write_char, data);
		}

		/// <summary>
		/// Static descriptor pairing the service with its read and write characteristics.
		/// </summary>
		public static ServiceDescriptor svc1 = new ServiceDescriptor () {
			Service = ThermometerConstants.svc,
			Characteristics = new Guid[] {
				ThermometerConstants.read_char,
				ThermometerConstants.write_char
			}
		};
	}
}
