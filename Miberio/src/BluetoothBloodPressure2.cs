/*
 * Runs a Bluetooth blood pressure reading as a state machine. A Bluetooth check leads to QR
 * identification, a manual scan, or, with a remembered device, the fit or setup screens; setup
 * connects and enables notifications; the read state starts the measurement, follows cuff pressure
 * and stores systolic, diastolic and pulse. States reach each other through fields of
 * BluetoothBloodPressure2, which also persists the chosen device in the data model so later runs
 * skip identification. BluetoothBloodPressure2View owns the machine and shuts it down before
 * calling its done or change callback.
 */
using System;
using System.Net.Http;
using System.Collections.Generic;
using System.Text;
using SelviTro;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace Miberio
{
	/// <summary>
	/// Identity of the chosen monitor, persisted as a local parameter; IsBlue holds 1 or 0.
	/// </summary>
	public class BloodPressure2Device
	{
		public string Identifier { get; set; }
		public int IsBlue { get; set; }
	}

	public class BluetoothBloodPressure2State_BluetoothCheck : BluetoothCheckStatusState<BluetoothBloodPressure2>
	{

		public BluetoothBloodPressure2State_BluetoothCheck (BluetoothBloodPressure2 model) : base (model, null)
		{
		}

		/// <summary>
		/// Without a remembered device, camera permission is awaited on a worker task and the state
		/// is switched back on the main thread: QR if allowed, otherwise manual scan. A remembered
		/// device goes straight to setup without scan mode.
		/// </summary>
		public override void OnBluetoothRunning ()
		{
			if (StateMachine.CurrentDevice == null) {
				if (CommonApp.CurrentCommonApp.hasCamera ()) {
					System.Threading.Tasks.Task.Run (async() => {

						CommonApp.CameraPermState result = await CommonApp.CurrentCommonApp.RequestCameraPermission (true);
						var p = result;
						Device.BeginInvokeOnMainThread (() => {
							if (p == CommonApp.CameraPermState.ALLOWED) {
								State = StateMachine.State_QR;
							} else
								State = StateMachine.State_PrepForScan;
						});
					});
				} else
					State = StateMachine.State_PrepForScan;
			} else
				StateMachine.JumpToSetup (false);
		}
	}

	public class BluetoothBloodPressure2State_QR : GenericState<BluetoothBloodPressure2>
	{

		public BluetoothBloodPressure2State_QR (BluetoothBloodPressure2 model) : base (model, "QR Code")
		{
			SlidePadding = new Thickness (0);
			Content = new BloodPressure2QRCode (this, FoundBP2);
		}

		public override void OnButton1 ()
		{
			State = StateMachine.State_PrepForScan;
		}

		/// <summary>
		/// Called with the scanned serial; a BLUE prefix in any case marks the device blue.
		/// Assigning CurrentDevice persists it, and the timer then moves on to setup.
		/// </summary>
		public void FoundBP2 (string serial)
		{
			bool blue = serial.StartsWith ("BLUE", StringComparison.OrdinalIgnoreCase);
			StateMachine.CurrentDevice = new BloodPressure2Device () {
				Identifier = serial,
				IsBlue = blue ? 1 : 0
			};
			StartTimer (2);
		}

		public override void OnTimer ()
		{
			StateMachine.JumpToSetup (false);
		}
	}

	public class BluetoothBloodPressure2State_PrepForScan : GenericBluetoothState<BluetoothBloodPressure2>
	{

		public BluetoothBloodPressure2State_PrepForScan (BluetoothBloodPressure2 model) : base (model, "Scan Start")
		{
			Content = new BloodPressure2Identify (this);
		}

		public override void StateStarted ()
		{
			StateMachine.Bluetooth.resetToIdle ();
		}

		/// <summary>
		/// Scan mode makes setup list nearby monitors instead of waiting for a remembered one.
		/// </summary>
		public override void OnButton1 ()
		{
			StateMachine.JumpToSetup (true);
		}

		/// <summary>
		/// Forgets the device and hands control back through the view's change callback.
		/// </summary>
		public override void OnButton2 ()
		{
			StateMachine.CurrentDevice = null;
			StateMachine.Change ();
		}
	}

	public class BluetoothBloodPressure2State_Fit : GenericBluetoothState<BluetoothBloodPressure2>
	{
		public bool ScanMode;

		public BluetoothBloodPressure2State_Fit (BluetoothBloodPressure2 model) : base (model, "Cuff Fit")
		{
			Content = new BloodPressure2Fit (this);
		}

		/// <summary>
		/// With a remembered device and no scan mode, scanning runs during the fit instructions, so
		/// the monitor can connect and jump straight to reading.
		/// </summary>
		public override void StateStarted ()
		{
			StateMachine.Bluetooth.resetToIdle ();
			if (!ScanMode && StateMachine.CurrentDevice != null) {
				StateMachine.Bluetooth.startScanning ();
			}
			(Content as BloodPressure2Fit).SetButtonVisibility (true);
		}

		public override void OnButton1 ()
		{
			StateMachine.State_Setup.ScanMode = ScanMode;
			State = StateMachine.State_Setup;
		}

		public override void OnBluetoothDiscovered (Guid uuid, string name, Guid[] services, byte[] manufacturer, int rssi)
		{
			if (string.IsNullOrEmpty (name) || !name.Equals (StateMachine.CurrentDevice.Identifier)) {
				return;
			}
			StateMachine.Bluetooth.connectDevice (uuid, BloodPressure2Contants.svc1);
			(Content as BloodPressure2Fit).SetButtonVisibility (false);
		}

		/// <summary>
		/// Notifications on the fff6 characteristic are enabled before the read state writes its
		/// start command, since every reply arrives through them.
		/// </summary>
		public override void OnBluetoothDeviceConnected ()
		{
			StateMachine.Bluetooth.startNotifying (BloodPressure2Contants.readwrite6_char);
			State = StateMachine.State_Read;
		}
	}

	public class BluetoothBloodPressure2State_Setup : GenericBluetoothState<BluetoothBloodPressure2>
	{
		public bool ScanMode;

		public BluetoothBloodPressure2State_Setup (BluetoothBloodPressure2 model) : base (model, "Instructions and Scan")
		{
			Content = new BloodPressure2TakeReading (this);
		}

		/// <summary>
		/// Scanning restarts on each entry and the content is reset for the current ScanMode.
		/// </summary>
		public override void StateStarted ()
		{
			StateMachine.Bluetooth.startScanning ();
			(Content as BloodPressure2TakeReading).Reset (ScanMode);
		}

		public override void OnButton1 ()
		{
			StateMachine.CurrentDevice = null;
			StateMachine.Bluetooth.resetToIdle ();
			StateMachine.Change ();
		}

		public override void OnBluetoothDeviceNotConnected ()
		{
			base.OnBluetoothDeviceNotConnected ();
			StateMachine.Bluetooth.startScanning ();
		}

		/// <summary>
		/// The timer delays the read state after connecting; a finished result arriving meanwhile
		/// is forwarded by OnBluetoothDataReceived below.
		/// </summary>
		public override void OnBluetoothDeviceConnected ()
		{
			StateMachine.Bluetooth.startNotifying (BloodPressure2Contants.readwrite6_char);
			StartTimer (5);
		}

		public override void OnTimer ()
		{
			State = StateMachine.State_Read;
		}

		public override void OnBluetoothDataReceived (Guid characteristic, byte[] data)
		{
			dumpMessage (data);
			// A 9-byte message with type 204 is a finished result or error, so the read state's
			// handler decodes it.
			if (data.Length == 9 && data [3] == 204) {
				StateMachine.State_Read.OnBluetoothDataReceived (characteristic, data);
			}
		}

		/// <summary>
		/// In scan mode, names exactly 15 characters long starting with BLUECS80 or PINKCS80, in
		/// any case, are listed with a color icon and signal strength, and the choice returns
		/// through MonitorSelected. Otherwise only the remembered device's name triggers a
		/// connection.
		/// </summary>
		public override void OnBluetoothDiscovered (Guid uuid, string name, Guid[] services, byte[] manufacturer, int rssi)
		{
			if (ScanMode) {
				if (string.IsNullOrWhiteSpace (name))
					return;

				bool found = false;
				bool blue = false;

				if (name.Length != 15)
					return;
				if (name.StartsWith ("BLUECS80", StringComparison.OrdinalIgnoreCase)) {
					found = true;
					blue = true;
				}
				if (name.StartsWith ("PINKCS80", StringComparison.OrdinalIgnoreCase)) {
					found = true;
					blue = false;
				}
				if (!found)
					return;

				Image = null;
				Log ("Found Blood Pressure Monitor: {0}", name);
				(Content as BloodPressure2TakeReading).AddBloodPressure2 (new DiscoveredBloodPressure2x () {
					IsBlue = blue ? 1 : 0,
					Icon = blue ? "device_icon_bloodpressure2_blue.png" : "device_icon_bloodpressure2_pink.png",
					Identifier = name,
					IdentifierText = "Select " + name,
					Rssi = rssi,
					Guid = uuid
				});
			} else {
				if (string.IsNullOrEmpty (name) || !name.Equals (StateMachine.CurrentDevice.Identifier)) {
					return;
				}
				StateMachine.Bluetooth.connectDevice (uuid, BloodPressure2Contants.svc1);
			}
		}

		void SendStop ()
		{
			byte[] bloodPressureStartCmd = new byte[] {
				0xbe,
				0xb0,
				0x01,
				0xc1,
				0x68
			};
			StateMachine.Bluetooth.writeCharacteristic (BloodPressure2Contants.readwrite6_char, bloodPressureStartCmd);
		}

		/// <summary>
		/// The CurrentDevice setter persists the choice; OnBluetoothDeviceConnected continues once
		/// the connection succeeds.
		/// </summary>
		public void MonitorSelected (DiscoveredBloodPressure2x device)
		{
			Log ("Connecting");
			StateMachine.CurrentDevice = new BloodPressure2Device () {
				Identifier = device.Identifier,
				IsBlue = device.IsBlue
			};
			StateMachine.Bluetooth.connectDevice (device.Guid, BloodPressure2Contants.svc1);
		}
	}

	/// <summary>
	/// Feeds the gauge: the three getters expose fields updated by OnBluetoothDataReceived, and
	/// each update invalidates the content so it redraws.
	/// </summary>
	public class BluetoothBloodPressure2State_Read : GenericBluetoothState<BluetoothBloodPressure2>, IBloodPressure2AnimationSource
	{

		private int current_pressure_;
		private int hi_pressure_;
		private int lo_pressure_;
		private enum BPMonState
		{
			STATE_WAITING,
			STATE_INFLATING,
			STATE_MEASURING,
		}
		;

		private BPMonState state_;

		public BluetoothBloodPressure2State_Read (BluetoothBloodPressure2 model) : base (model, "Reading BP")
		{
			Content = new BloodPressure2AnimationContainer (this);
		}

		/// <summary>
		/// Each entry resets the readings, with -1 hiding the high/low arc. The timer fails the
		/// read if the monitor never answers; SendStart comes last so replies find the state
		/// already reset.
		/// </summary>
		public override void StateStarted ()
		{
			state_ = BPMonState.STATE_WAITING;
			current_pressure_ = 0;
			hi_pressure_ = lo_pressure_ = -1;
			UpdateAnimation ();
			UpdateTopLine ();
			StartTimer (60);
			SendStart ();
		}

		void SendStart ()
		{
			byte[] bloodPressureStartCmd = new byte[] {
				0xbe,
				0xb0,
				0x01,
				0xc0,
				0x36
			};
			StateMachine.Bluetooth.writeCharacteristic (BloodPressure2Contants.readwrite6_char, bloodPressureStartCmd);
		}

		void UpdateAnimation ()
		{
			(Content as BloodPressure2AnimationContainer).Invalidate ();
		}

		void UpdateTopLine ()
		{
			switch (state_) {
			case BPMonState.STATE_INFLATING:
				(Content as BloodPressure2AnimationContainer).SetText (Vernacular.Catalog.GetString ("Inflating the cuff"));
				break;
			case BPMonState.STATE_WAITING:
				(Content as BloodPressure2AnimationContainer).SetText (Vernacular.Catalog.GetString ("Waiting for the monitor to start"));
				break;
			case BPMonState.STATE_MEASURING:
				(Content as BloodPressure2AnimationContainer).SetText (Vernacular.Catalog.GetString ("Measurement in progress"));
				break;
			}

		}

		public int GetPressure ()
		{
			return current_pressure_;
		}

		public int GetHiPressure ()
		{
			return hi_pressure_;
		}


		public int GetLoPressure ()
		{
			return lo_pressure_;
		}

		/// <summary>
		/// Timeout and disconnection both use ErrorCode 0, shown as a lost connection.
		/// </summary>
		public override void OnTimer ()
		{
			StateMachine.State_Failed.ErrorCode = 0;
			StateMachine.Bluetooth.resetToIdle ();
			State = StateMachine.State_Failed;
		}

		public override void OnBluetoothDeviceDisconnected ()
		{
			base.OnBluetoothDeviceDisconnected ();
			StateMachine.State_Failed.ErrorCode = 0;
			State = StateMachine.State_Failed;
		}

		public override void OnBluetoothDataReceived (Guid characteristic, byte[] data)
		{
			dumpMessage (data);
			// Messages must start with D0 C2 and have data[2] equal to total length minus 4; an
			// 8-byte message has data[2] == 4.
			if (data.Length < 3 || data [0] != 0xD0 || data [1] != 0xC2 || data [2] + 4 != data.Length) {
				Log ("Invalid Message");
				return;
			}
			// Type 203 is a live sample: bytes 4 and 5 form a big-endian pressure (0x00, 0x96
			// gives 150) and byte 6 is a heartbeat flag. Each sample restarts the timer, so the
			// read fails if samples stop.
			if (data [3] == 203 && data.Length == 8) {
				int pressure = 256 * data [4] + data [5];
				bool vibration = data [6] != 0;
				Log ("Pressure {0} Heartbeat {1} State {2}", pressure, vibration, Enum.GetName (typeof(BPMonState),state_));
				StartTimer (15);
				switch (state_) {
				case BPMonState.STATE_WAITING:
					state_ = BPMonState.STATE_INFLATING;
					current_pressure_ = pressure;
					UpdateAnimation ();
					UpdateTopLine ();
					StartTimer (15);
					break;
				case BPMonState.STATE_INFLATING:
					// The first fall in pressure ends inflation.
					if (pressure < current_pressure_) {
						state_ = BPMonState.STATE_MEASURING;
						UpdateTopLine ();
					}
					current_pressure_ = pressure;
					UpdateAnimation ();
					break;
				case BPMonState.STATE_MEASURING:
					// The first heartbeat fixes the high reading; from then on every sample, that
					// one included, becomes the low, so the gauge arc shows once pressure falls
					// further. Example: 142 with a heartbeat, then 138, give high 142 and low 138.
					if (vibration && hi_pressure_ < 0) {
						hi_pressure_ = pressure;
					}
					if (hi_pressure_ >= 0) {
						lo_pressure_ = pressure;
					}
					current_pressure_ = pressure;
					UpdateAnimation ();
					break;
				}
			}

			// The final message does not use state_, which lets Setup forward it early. Zeros in
			// bytes 5 to 7 mean byte 4 is an error code; otherwise bytes 4, 5 and 6 are systolic,
			// diastolic and pulse, and byte 7 is only logged.
			if (data [3] == 204 && data.Length == 9) {
				if (data [5] == 0 && data [6] == 0 && data [7] == 0) {
					int error = data [4];
					Log ("Error code {0}", error);
					StateMachine.State_Failed.ErrorCode = error;
					State = StateMachine.State_Failed;
					return;
				}
				int sys = data [4];
				int dia = data [5];
				int pulse = data [6];
				bool afin = data [7] != 0;
				Log ("Result BP {0}/{1} Pulse {2} Anomaly {3}", (object)sys, (object)dia, (object)pulse, (object)afin);
				DateTime ts = DateTime.Now;
				// One record with a new id and the current time for both timestamps, keyed by the
				// names the view passes to its done callback.
				StateMachine.DataModel.SetData ("bloodpressure/bloodpressure2", Guid.NewGuid (), ts, ts, null, new Dictionary<string, object> {
					{ "Systolic-Blood-Pressure", sys },
					{ "Diastolic-Blood-Pressure", dia },
					{ "Pulse", pulse },
				});

				Done ();
			}
		}
	}

	public class BluetoothBloodPressure2State_Failed : GenericBluetoothState<BluetoothBloodPressure2>
	{
		public int ErrorCode;

		/// <summary>
		/// Code 0 is the lost-connection case set by the read state; 1 to 7 have their own text,
		/// and other codes are shown as an unlocalized number.
		/// </summary>
		private string GetErrorString ()
		{
			if (ErrorCode == 0) {
				return Vernacular.Catalog.GetString ("Connection to the device has been lost");
			} else if (ErrorCode == 1) {
				return Vernacular.Catalog.GetString ("An abnormal sensor oscillation occurred");
			} else if (ErrorCode == 2) {
				return Vernacular.Catalog.GetString ("No heartbeat was detected");
			} else if (ErrorCode == 3) {
				return Vernacular.Catalog.GetString ("An abnormal result was obtained");
			} else if (ErrorCode == 4) {
				return Vernacular.Catalog.GetString ("The cuff is too loose or is leaking");
			} else if (ErrorCode == 5) {
				return Vernacular.Catalog.GetString ("The cuff is blocked");
			} else if (ErrorCode == 6) {
				return Vernacular.Catalog.GetString ("A large pressure fluctuation occurred during measurement");
			} else if (ErrorCode == 7) {
				return Vernacular.Catalog.GetString ("Pressure exceeded the upper limit");
			} else {
				return string.Format ("Error code {0}", ErrorCode);
			}
		}

		public override void StateStarted ()
		{
			(Content as BloodPressure2Error).SetErrorText (GetErrorString ());
			StateMachine.Bluetooth.resetToIdle ();
		}

		public BluetoothBloodPressure2State_Failed (BluetoothBloodPressure2 model) : base (model, "Failed")
		{
			Content = new BloodPressure2Error ();
			Button1Label = Vernacular.Catalog.GetString ("Next", "Button");
		}

		/// <summary>
		/// Retries through the fit or setup screen with the remembered device.
		/// </summary>
		public override void OnButton1 ()
		{
			StateMachine.JumpToSetup (false);
		}
	}

	public class BluetoothBloodPressure2State_TurnOff : GenericBluetoothState<BluetoothBloodPressure2>
	{
		public bool ScanMode;

		public BluetoothBloodPressure2State_TurnOff (BluetoothBloodPressure2 model) : base (model, "Turn Off")
		{
			Content = new BloodPressure2TurnOff ();
			Button1Label = Vernacular.Catalog.GetString ("View Result");
		}

		public override void StateStarted ()
		{
			StateMachine.Bluetooth.resetToIdle ();
		}

		public override void OnButton1 ()
		{
			Done ();
		}
	}

	/// <summary>
	/// Service fff0 and its fff6 characteristic; every connectDevice call passes svc1, and fff6
	/// carries both written commands and notifications.
	/// </summary>
	public class BloodPressure2Contants
	{
		public BloodPressure2Contants ()
		{
		}

		public static Guid svc = BluetoothExtensions.AsGuid ("fff0");
		public static Guid readwrite6_char = BluetoothExtensions.AsGuid ("fff6");
		public static ServiceDescriptor svc1 = new ServiceDescriptor () {
			Service = svc,
			Characteristics = new Guid[]{ readwrite6_char }
		};
	}

	public class BluetoothBloodPressure2 : BluetoothStateMachine
	{
		public BluetoothBloodPressure2State_Setup State_Setup;
		public BluetoothBloodPressure2State_Fit State_Fit;
		public BluetoothBloodPressure2State_Read State_Read;
		public BluetoothBloodPressure2State_Failed State_Failed;
		public BluetoothBloodPressure2State_PrepForScan State_PrepForScan;
		public BluetoothBloodPressure2State_BluetoothCheck State_BluetoothCheck;
		public BluetoothBloodPressure2State_TurnOff State_TurnOff;
		public BluetoothBloodPressure2State_QR State_QR;


		public DataModel DataModel { get; private set; }
		public BloodPressure2Device device_;
		/// <summary>
		/// Every assignment, null included, is written under bloodpressure2-device, which is what
		/// lets later runs skip identification.
		/// </summary>
		public BloodPressure2Device CurrentDevice { 
			get { 
				return device_; 
			} 
			set { 
				device_ = value; 
				DataModel.SetObjectLocalParameter<BloodPressure2Device> ("bloodpressure2-device", device_); 
			} 
		}

		/// <summary>
		/// The bloodpressure2-skip-check parameter bypasses the fit screen; either target receives
		/// the scan mode before it starts.
		/// </summary>
		public void JumpToSetup (bool _scanmode)
		{
			if (DataModel.GetBoolLocalParameter ("bloodpressure2-skip-check", false))
			{
				State_Setup.ScanMode = _scanmode;
				State = State_Setup;
			}
			else
			{
				State_Fit.ScanMode = _scanmode;
				base.State = State_Fit;
			}
		}

		/// <summary>
		/// Does nothing unless the delegate is a BluetoothBloodPressure2View.
		/// </summary>
		public void Change ()
		{
			(GetDelegate () as BluetoothBloodPressure2View)?.Change ();
		}

		public override void RunInForeground (Action a)
		{
			Device.BeginInvokeOnMainThread (a);
		}

		/// <summary>
		/// DataModel is set before the saved device is read, and the field is assigned directly so
		/// loading does not write it back. Every state is built before the initial state, since
		/// transitions read the other state fields.
		/// </summary>
		public BluetoothBloodPressure2 (IStateMachineDelegate d) : base (CommonApp.CurrentCommonApp.getThreadService (), CommonApp.CurrentCommonApp.getLogger (), CommonApp.CurrentCommonApp.getBluetoothManager (), "Blood Pressure 2", d, true)
		{
			DataModel = CommonApp.CurrentCommonApp.getDataModel ();

			device_ = DataModel.GetObjectLocalParameter<BloodPressure2Device> ("bloodpressure2-device");

			State_Setup = new BluetoothBloodPressure2State_Setup (this);
			State_Fit = new BluetoothBloodPressure2State_Fit (this);
			State_Read = new BluetoothBloodPressure2State_Read (this);
			State_Failed = new BluetoothBloodPressure2State_Failed (this);
			State_PrepForScan = new BluetoothBloodPressure2State_PrepForScan (this);
			State_BluetoothCheck = new BluetoothBloodPressure2State_BluetoothCheck (this);
			State_TurnOff = new BluetoothBloodPressure2State_TurnOff (this);
			State_QR = new BluetoothBloodPressure2State_QR (this);

			State = State_BluetoothCheck;
		}
	}

	public class BluetoothBloodPressure2View : StateMachineView
	{
		BluetoothBloodPressure2 state_machine_;
		Action<IList<string>, string> done_action_;
		Action change_action_;

		public BluetoothBloodPressure2View (Action<IList<string>, string> done_action, Action choose_again)
		{
			// The view passes itself as the delegate, which Change in the machine relies on.
			state_machine_ = new BluetoothBloodPressure2 (this);
			done_action_ = done_action;
			change_action_ = choose_again;
			DefaultTitle = Vernacular.Catalog.GetString ("Blood Pressure2", "Page Title");
		}

		public void Change ()
		{
			state_machine_.Shutdown ();
			change_action_ ();
		}

		public override void Done ()
		{
			state_machine_.Shutdown ();
			done_action_ (new List<string> (){ "Systolic-Blood-Pressure", "Diastolic-Blood-Pressure", "Pulse" }, "bloodpressure");
		}

		/// <summary>
		/// Removing the view shuts the machine down even when neither Done nor Change ran.
		/// </summary>
		protected override void OnRemoved ()
		{
			base.OnRemoved ();
			state_machine_.Shutdown ();
		}
	}

}
