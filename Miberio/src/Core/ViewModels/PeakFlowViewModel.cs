/*
 * Drives a Bluetooth peak flow meter through a set of state objects that all share one
 * BluetoothPeakFlowViewModel. The flow runs from scanning for a meter or finding a saved one,
 * through connecting and waiting for the user, to up to three blows and a results screen. Each
 * state reacts to Bluetooth callbacks and buttons, and moves on by assigning State to another
 * state held by the model. Notifications on char_1 carry test frames, which the shared base state
 * turns into progress, stopped, started and complete hooks that subclasses override. The model's
 * sequence, restart_flag, reconnect_mode, uuid and volume fields pass shared values between
 * states.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static SelviTro.BluetoothExtensions;
using Miberio.Interfaces;
using Miberio.Core.Interfaces;

namespace Miberio.Core.ViewModels
{
	/// <summary>
	/// Base for the peak flow states other than Done: it builds the 18-byte command frames and
	/// decodes incoming characteristic data into virtual hooks. By default a disconnect sends the
	/// flow to State_Error; Connected and Testing override that and reconnect instead.
	/// </summary>
	public class BluetoothPeakFlowState : BluetoothDeviceState
	{
		public BluetoothPeakFlowState (BluetoothPeakFlowViewModel model, string name)
			: base (model, name)
		{
			Image = "bt_peakflow_01.png";
		}

		/// <summary>
		/// Casts the base class's RawModel, so the model given to the constructor must be a
		/// BluetoothPeakFlowViewModel.
		/// </summary>
		public BluetoothPeakFlowViewModel Model {
			get {
				return (BluetoothPeakFlowViewModel)RawModel;
			}
		}

		public override void OnBluetoothDeviceDisconnected()
		{
			base.OnBluetoothDeviceDisconnected ();
			State = Model.State_Error;
		}

		/// <summary>
		/// Called once char_4 has delivered the volume step size; Connecting overrides it to
		/// advance after its setup read.
		/// </summary>
		public virtual void OnVolumeStep()
		{
		}

		/// <summary>
		/// Frame layout: bytes 0 and 1 are fixed, bytes 2–3 are the big-endian sequence, byte 4 is
		/// a zero parameter length, bytes 5–16 stay zero, and byte 17 is the low byte of the sum of
		/// bytes 0–3. For example, sequence 0x0102 gives bytes 1, 9, 1, 2 and checksum 13. The
		/// UInt16 sequence wraps to 0 after 65535 in the default unchecked context.
		/// </summary>
		public void StartTest()
		{
			byte[] cmd = new byte[18];
			cmd[0] = 1;
			cmd[1] = 9;
			cmd[2] = (byte)((Model.sequence >> 8) & 0xff);
			cmd[3] = (byte)((Model.sequence >> 0) & 0xff);
			cmd[4] = 0; // Parameter Length
			cmd[17] = (byte)((cmd[0] + cmd[1] + cmd[2] + cmd[3]) & 0xff); // Checksum
			Model.sequence++;
			Model.Bluetooth.writeCharacteristic (PeakFlowUUIDs.char_0, cmd);
		}

		/// <summary>
		/// Same frame as StartTest with a different command byte; it advances the same shared
		/// sequence counter.
		/// </summary>
		public void StopTest()
		{
			byte[] cmd = new byte[18];
			cmd[0] = 1;
			cmd[1] = 27;
			cmd[2] = (byte)((Model.sequence >> 8) & 0xff);
			cmd[3] = (byte)((Model.sequence >> 0) & 0xff);
			cmd[4] = 0; // Parameter Length
			cmd[17] = (byte)((cmd[0] + cmd[1] + cmd[2] + cmd[3]) & 0xff); // Checksum
			Model.sequence++;
			Model.Bluetooth.writeCharacteristic (PeakFlowUUIDs.char_0, cmd);
		}

		/// <summary>
		/// Sets restart_flag so that the next char_3 notification with bit 7 of byte 1 set starts a
		/// new test.
		/// </summary>
		public void RestartTest()
		{
			StopTest ();
			Model.restart_flag = true;
		}

		/// <summary>
		/// The default reaction to a stop frame is to restart, so a stop reported by the meter
		/// leads back into a fresh test.
		/// </summary>
		public virtual void OnTestStopped()
		{
			RestartTest ();
		}

		public virtual void OnTestStarted()
		{
		}

		public virtual void OnTestProgress(double pef, double fev)
		{
		}

		public virtual void OnTestComplete(double pef, double fev1, bool qr_cough, bool qr_short, bool qr_lowvol)
		{
		}

		/// <summary>
		/// Dispatches on characteristic: char_4 gives the volume step, char_5 is accepted and
		/// ignored, char_1 carries test frames told apart by byte 1, and char_3 releases a pending
		/// restart. Each branch checks the data length before indexing.
		/// </summary>
		public override void OnBluetoothDataReceived (Guid characteristic, byte[] data)
		{
			if (characteristic.Equals (PeakFlowUUIDs.char_4) && data.Length == 1)
			{
				// The byte is in hundredths; for example, 5 gives 0.05, which is later multiplied
				// by volume_counter.
				Model.volume_stepsize = data [0] / 100d;
				OnVolumeStep ();

			} else if (characteristic.Equals (PeakFlowUUIDs.char_5) && data.Length == 1)
			{
			} else if (characteristic.Equals (PeakFlowUUIDs.char_1))
			{
				// Byte 4 is a byte count of two-byte samples starting at byte 5. For example, byte
				// 4 = 6 gives 3 samples, needs a length above 10, and takes the last sample from
				// bytes 9–10. The second value passed on is the running counter times the step
				// size.
				if (data.Length > 4 && data [1] == 9) {
					int count = data [4] / 2;
					if (data.Length > 4 + 2 * count) {
						Model.volume_counter += count;
						// Big-endian count scaled by 60/100; for example, 0x01, 0x2C = 300 gives
						// 180.
						double pef_count = (double)data [5 + 2 * (count-1)] * 256 + data [5 + 2 * (count-1) + 1];
						double pef_litres = 60f*pef_count / 100f; 

						OnTestProgress (pef_litres, Model.volume_counter * Model.volume_stepsize);
					}
				}
				// A frame whose byte 1 matches StopTest's command byte reports the stop.
				if (data.Length > 2 && data [1] == 27) {
					OnTestStopped ();
				} else if (data.Length > 2 && data [1] == 28) {
					// Reset before the started hook so each blow's volume counts from zero.
					Model.volume_counter = 0;
					OnTestStarted ();
				} else if (data.Length > 10 && data [1] == 209) {
					// PEF is scaled as in progress frames; FEV1 is in hundredths, e.g. 0x01, 0x5E
					// = 350 gives 3.5.
					double pef_count = (double)data [7] * 256 + data [8];
					double pef_litres = 60f*pef_count / 100f; 

					double fev1_count = (double)data [9] * 256 + data [10];
					double fev1_litres = fev1_count / 100f; 

					// Each flag is true when its bit in byte 6 is clear: bits 5, 6 and 7 give
					// qr_cough, qr_short and qr_lowvol.
					bool qr_cough = (data[6] & (1 << 5)) == 0;
					bool qr_short = (data[6] & (1 << 6)) == 0;
					bool qr_lowvol = (data[6] & (1 << 7)) == 0;

					OnTestComplete (pef_litres, fev1_litres, qr_cough, qr_short, qr_lowvol);
				}
			} else if (characteristic.Equals (PeakFlowUUIDs.char_3))
			{
				// Clearing the flag before StartTest means a later char_3 frame with the same bit
				// starts no second test.
				if (data.Length > 1 && (data [1] & (1 << 7)) != 0 && Model.restart_flag)
				{
					Model.restart_flag = false;
					StartTest ();
				}
			}
		}
	}

	/// <summary>
	/// Lists meters whose advertised name starts with the seven-character prefix and connects to
	/// the one the user selects. Devices is replaced rather than changed in place, and property
	/// change events follow so bound views refresh.
	/// </summary>
	public class PeakFlowState_Scan : BluetoothPeakFlowState
	{
		public PeakFlowState_Scan(BluetoothPeakFlowViewModel model) : base(model, "scan")
		{
			TopText = "Looking for a Peak Flow Meter";
			BottomText = "Make sure your meter has batteries and is in range.";
			Devices = new List<DiscoveredPeakFlow> ();
			DevicesVisible = false;
			Image = "peakflow_serial.png";
			Slide = typeof(Miberio.PeakFlowDiscoverySlide);
		}

		public List<DiscoveredPeakFlow> Devices {
			get;
			set;
		}

		public DiscoveredPeakFlow Device {
			get;
			set;
		}

		public bool DevicesVisible {
			get;
			set;
		}

		public override void StateStarted ()
		{
			// Cleared before scanning so a re-entered scan starts with an empty list.
			Devices.Clear ();
			base.StateStarted ();
			Model.Bluetooth.startScanning ();
		}

		public override void OnBluetoothDiscovered (Guid uuid, string name, Guid[] services, byte[] manufacturer, int rssi)
		{
			if (!name.StartsWith ("SO-004-"))
			{
				return;
			}

			TopText = "Select your Peak Flow meter";
			BottomText = "Choose the meter below with the correct serial number.  The serial number can be found inside the battery compartment.";
			DevicesVisible = true;
			// Removing any entry with the same uuid keeps one row per meter while repeated
			// advertisements refresh its Rssi; the list is then sorted by ascending Rssi.
			Devices = Devices.Where (d => d.Guid != uuid).ToList ();
			// Identifier is the name after the prefix, e.g. "SO-004-1234" gives "1234"; this is
			// what CurrentDevice saves.
			Devices.Add (new DiscoveredPeakFlow {
				Identifier = name.Substring(7),
				Rssi = rssi,
				Guid = uuid
			});
			Devices = Devices.OrderBy (n => n.Rssi).ToList ();
			OnPropertyChanged ("Devices");
			OnPropertyChanged ("DevicesVisible");
		}

		/// <summary>
		/// The getter returns null; the setter saves the chosen identifier, clears both flags,
		/// resets the link and starts connecting. value must not be null, since its members are
		/// read directly.
		/// </summary>
		public DiscoveredPeakFlow DeviceSelected {
			get {
				return null;
			}
			set {
				TopText = "Connecting...";
				Model.CurrentDevice = value.Identifier;
				Model.restart_flag = false;
				Model.uuid = value.Guid;
				Model.reconnect_mode = false;
				Model.Bluetooth.resetToIdle ();
				Model.Bluetooth.connectDevice (value.Guid, PeakFlowUUIDs.svc1, null);
				State = Model.State_Connecting;
			}
		}
	}

	/// <summary>
	/// Reconnects to the saved meter by scanning for its full name, rebuilt from the prefix and
	/// CurrentDevice, and connects on an exact match.
	/// </summary>
	public class PeakFlowState_Find : BluetoothPeakFlowState
	{
		public string device_id;

		public PeakFlowState_Find(BluetoothPeakFlowViewModel model) : base(model, "scan")
		{
			TopText = "Finding your Peak Flow Meter";
			BottomText = "Make sure your meter has batteries and is in range.\nIf you have a different meter, press 'Change Meter'";
			Button1Label = "Change Meter";
		}

		public override void OnButton1 ()
		{
			// Clearing CurrentDevice makes later models start in Scan as well as this one.
			Model.Bluetooth.resetToIdle ();
			Model.CurrentDevice = null;
			State = Model.State_Scan;
		}

		public override void StateStarted ()
		{
			base.StateStarted ();
			device_id = "SO-004-"+Model.CurrentDevice;
			Model.Bluetooth.startScanning ();
		}

		public override void OnBluetoothDiscovered (Guid uuid, string name, Guid[] services, byte[] manufacturer, int rssi)
		{
			if (!name.Equals (device_id))
			{
				return;
			}

			Model.restart_flag = false;
			Model.reconnect_mode = false;
			Model.uuid = uuid;
			Model.Bluetooth.resetToIdle ();
			Model.Bluetooth.connectDevice (uuid, PeakFlowUUIDs.svc1, null);
			State = Model.State_Connecting;
		}
	}

	/// <summary>
	/// Retries the connection on a timer. After connecting it enables char_1 and char_3
	/// notifications. On a first connection it reads char_4 and char_5 and waits for the char_4
	/// reply before moving to Connected; on a reconnect it goes straight back to Testing.
	/// </summary>
	public class PeakFlowState_Connecting : BluetoothPeakFlowState
	{
		public PeakFlowState_Connecting(BluetoothPeakFlowViewModel model) : base(model, "Connecting")
		{
		}

		public override void StateStarted ()
		{
			if (!Model.reconnect_mode) {
				TopText = "Connecting to your Peak Flow Meter";
				BottomText = "Connecting to your Peak Flow Meter";
			} else {
				TopText = "Reconnecting to your Peak Flow Meter";
				BottomText = "Connecting to your Peak Flow Meter";
			}
			StartTimer (10);
		}

		public override void OnBluetoothDeviceConnected()
		{
			base.OnBluetoothDeviceConnected ();
			StopTimer ();
			Model.Bluetooth.startNotifying (PeakFlowUUIDs.char_1);
			Model.Bluetooth.startNotifying (PeakFlowUUIDs.char_3);
			if (!Model.reconnect_mode)
			{
				Model.Bluetooth.readCharacteristic (PeakFlowUUIDs.char_4);
				Model.Bluetooth.readCharacteristic (PeakFlowUUIDs.char_5);
			}
			else
			{
				State = Model.State_Testing;
			}
		}

		public override void OnTimer()
		{
			// Each timeout resets the link, reconnects to the stored uuid and re-arms the timer;
			// StopTimer on connection ends the retries.
			Model.Bluetooth.resetToIdle ();
			Model.Bluetooth.connectDevice (Model.uuid, PeakFlowUUIDs.svc1, null);
			StartTimer (10);
		}

		public override void OnVolumeStep()
		{
			State = Model.State_Connected;
		}
	}

	/// <summary>
	/// Waits for Next before testing. A disconnect here sets reconnect_mode, which makes Connecting
	/// return directly to Testing.
	/// </summary>
	public class PeakFlowState_Connected : BluetoothPeakFlowState
	{
		public PeakFlowState_Connected(BluetoothPeakFlowViewModel model) : base(model, "Connected")
		{
			TopText = "Get Ready for the test";
			BottomText = "Sit down comfortably.  You will blow up to three times and we will use the best result.  Press next when you are ready.";
			Button1Label = "Next";
		}

		public override void OnBluetoothDeviceDisconnected ()
		{
			Model.reconnect_mode = true;
			Model.Bluetooth.resetToIdle ();
			Model.Bluetooth.connectDevice (Model.uuid, PeakFlowUUIDs.svc1, null);
			State = Model.State_Connecting;
		}

		public override void StateStarted ()
		{
		}

		public override void OnButton1 ()
		{
			State = Model.State_Testing;
		}
	}

	/// <summary>
	/// Runs up to three counted blows, keeping the best PEF and the FEV1 from that same blow. It
	/// feeds live and target values to a graph. The model builds this object once, so tests_to_go
	/// and the bests survive a reconnect, and StateStarted resumes with the remaining count.
	/// </summary>
	public class PeakFlowState_Testing : BluetoothPeakFlowState, PeakFlowGraphViewSource
	{
		int tests_to_go;
		/// <summary>
		/// When true, the next progress value replaces last_pef even if lower, which starts a new
		/// blow's peak.
		/// </summary>
		bool need_reset;
		double best_fev;
		double best_pef;
		double last_pef;
		double last_fev;

		public PeakFlowState_Testing(BluetoothPeakFlowViewModel model) : base(model, "Testing")
		{
			TopText = "3 Tests to go";
			BottomText = "Blow as hard and fast as you can.";
			Button1Label = "Abandon Test";
			tests_to_go = 3;
			SlideEnd = typeof(Miberio.PeakFlowGraphSlide);
			// Targets are read from the user settings only once, when the model constructs this
			// state.
			var us = Model.Authentication.CurrentUserSettings;
			pef_target = us.pef_target;
			fev_target = us.fev1_target;
		}

		public override void StateStarted()
		{
			last_pef = 0;
			last_fev = 0;
			need_reset = true;
			OnPropertyChanged ("Graph");
			if (tests_to_go == 1) {
				TopText = "Last test";
			}
			else
			{
				TopText = string.Format ("{0} tests to go", tests_to_go);
			}
			// Runs on every entry, including a return after reconnecting.
			StartTest ();
		}

		public override void OnButton1 ()
		{
			// Before any counted blow there is nothing to save, so the page is popped; otherwise
			// the best result so far is recorded.
			if (tests_to_go == 3) {
				RawModel.Navigator.PopAsync ();
			} else {
				Finish ();
			}
		}

		public override void OnBluetoothDeviceDisconnected ()
		{
			Model.reconnect_mode = true;
			Model.Bluetooth.resetToIdle ();
			Model.Bluetooth.connectDevice (Model.uuid, PeakFlowUUIDs.svc1, null);
			State = Model.State_Connecting;
		}

		/// <summary>
		/// Records best FEV1 in litres and best PEF in L/min under today's date, then fills the
		/// Done state with both values and switches to it.
		/// </summary>
		public void Finish()
		{
			var date = DateTime.Today;
			Model.HealthData.RecordNewData (BackendDataTypes.PEAKFLOW, PogoNewPeakFlowViewModel.PogoNewPeakflowDeviceType, PogoNewPeakFlowViewModel.PogoNewPeakflowDataPos_FEV, best_fev, 
				date, "L");
			Model.HealthData.RecordNewData (BackendDataTypes.PEAKFLOW, PogoNewPeakFlowViewModel.PogoNewPeakflowDeviceType, PogoNewPeakFlowViewModel.PogoNewPeakflowDataPos_PEF, best_pef, 
				date, "L/min");

			var ds = Model.State_Done;
			ds.Setup (new string[]{ "", "" }, new object[]{ best_pef, best_fev }, new string[]{ "L/min", "L" }, new int[]{ 0, 2 }, new string[]{ "PEF", "FEV₁" },
			           new string[]{  "peakflow_resulticon",  "peakflow_resulticon" }, !Model.Authentication.CurrentUserSettings.ismetric,
			           Model.Authentication.CurrentUserSettings.height_units, Model.Authentication.CurrentUserSettings.weight_units);
			State=ds;
		}

		double pef_target;
		double fev_target;

		public double GetPEF()
		{
			return last_pef;
		}

		public double GetFev1()
		{
			return last_fev;
		}

		public double GetMaxPEF()
		{
			return pef_target;
		}

		public double GetMaxFev1()
		{
			return fev_target;
		}

		public override void OnTestStarted()
		{
		}

		/// <summary>
		/// PEF holds its peak within a blow, while FEV follows the latest value.
		/// </summary>
		public override void OnTestProgress(double pef, double fev)
		{
			if (need_reset || pef>last_pef) {
				last_pef = pef;
			}
			last_fev = fev;
			need_reset = false;
			OnPropertyChanged ("Graph");
		}

		/// <summary>
		/// A cough flag discards the blow: the prompt changes but the count and bests stay the
		/// same. Otherwise the first counted blow sets both bests, and later blows replace them
		/// only with a higher PEF. For example, PEF 300, 280, 320 keeps 320 with the third blow's
		/// FEV1. The third counted blow calls Finish.
		/// </summary>
		public override void OnTestComplete(double pef, double fev1, bool qr_cough, bool qr_short, bool qr_lowvol)
		{
			need_reset = true;
			if (qr_cough)
			{
				if (tests_to_go == 1) {
					TopText = string.Format ("Did you Cough? - Last test");
				} else {
					TopText = string.Format ("Did you Cough? - {0} tests to go", tests_to_go);
				}
				return;
			}

			var reason = string.Empty;
			// The prefix appears only when neither the short flag nor the low-volume flag is
			// raised.
			if (!qr_short && !qr_lowvol)
			{
				reason = "Good Blow - ";
			}
			if (tests_to_go == 3) {
				best_fev = fev1;
				best_pef = pef;
			} else if (pef > best_pef) {
				best_pef = pef;
				best_fev = fev1;
			}
			tests_to_go--;
			if (tests_to_go > 0) {
				if (tests_to_go == 1) {
					TopText = string.Format ("{0}Last test", reason);
				} else {
					TopText = string.Format ("{0}{1} tests to go", reason, tests_to_go);
				}
				Button1Label = "Finish with this result";
				last_fev = fev1;
				last_pef = pef;
				OnPropertyChanged ("Graph");
				return;
			}
			Finish ();
		}
	}

	public class PeakFlowState_Done : ResultsState
	{
		public PeakFlowState_Done(BluetoothPeakFlowViewModel model) : base(model, "Done")
		{
		}
	}

	public class PeakFlowState_Error : BluetoothPeakFlowState
	{
		public PeakFlowState_Error(BluetoothPeakFlowViewModel model) : base(model, "Error")
		{
			TopText = "Can't connect to the meter.";
			BottomText = "Please make sure the batteries are charged and the meter isn't being used by any other device.";
			Button1Label = "Try Again";
			Button1Style = "Next";
			Button2Label = "Try Another Meter";
			Button2Style = "Back";
		}

		public override void OnButton2 ()
		{
			State = Model.State_Scan;
		}

		public override void OnButton1 ()
		{
			State = Model.State_Find;
		}
	}

	/// <summary>
	/// Static initialisers run in textual order, so the Guids are set before svc1 reads them.
	/// </summary>
	public class PeakFlowUUIDs
	{
		public static Guid peakflow_svc = "7F04F3F0-B665-11E3-A5E2-0800200C9A66".AsGuid ();
		public static Guid char_0 = "92B403F0-B665-11E3-A5E2-0800200C9A66".AsGuid ();
		public static Guid char_1 = "7D32C0F0-BEF5-11E3-B1B6-0800200C9A66".AsGuid ();
		public static Guid char_2 = "F9F84150-B667-11E3-A5E2-0800200C9A66".AsGuid ();
		public static Guid char_3 = "2D417C80-B667-11E3-A5E2-0800200C9A66".AsGuid ();
		public static Guid char_4 = "F9F84151-B667-11E3-A5E2-0800200C9A66".AsGuid ();
		public static Guid char_5 = "F9F84152-B667-11E3-A5E2-0800200C9A66".AsGuid ();
		public static Guid char_6 = "F9F84153-B667-11E3-A5E2-0800200C9A66".AsGuid ();
		public static Guid char_7 = "1DCEC130-B668-11E3-A5E2-0800200C9A66".AsGuid ();

		/// <summary>
		/// Used by each connectDevice call here, so connections cover the service and all eight
		/// characteristics.
		/// </summary>
		public static ServiceDescriptor svc1 = new ServiceDescriptor {
			Service = peakflow_svc,
			Characteristics = new Guid [] { char_0, char_1, char_2, char_3, char_4, char_5, char_6, char_7 }
		};

	}

	/// <summary>
	/// Owns one instance of each state, so state fields last as long as the model.
	/// </summary>
	public class BluetoothPeakFlowViewModel : BluetoothForegroundViewModel
	{
		public PeakFlowState_Error State_Error;
		public PeakFlowState_Scan State_Scan;
		public PeakFlowState_Connecting State_Connecting;
		public PeakFlowState_Connected State_Connected;
		public PeakFlowState_Testing State_Testing;
		public PeakFlowState_Done State_Done;
		public PeakFlowState_Find State_Find;

		public double volume_stepsize;
		public double volume_counter;
		/// <summary>
		/// Starts at 0 and is advanced by every frame sent.
		/// </summary>
		public UInt16 sequence;
		public bool restart_flag=false;
		public Guid uuid;
		/// <summary>
		/// True after a drop, which makes Connecting skip the setup reads.
		/// </summary>
		public bool reconnect_mode;

		public BluetoothPeakFlowViewModel(IBluetoothManager bt, INavigator nav, IAuthenticationService auth, IHealthDataService upload) : base(bt, nav, auth, upload, "Peak Flow")
		{
			State_Error = new PeakFlowState_Error (this);
			State_Scan = new PeakFlowState_Scan (this);
			State_Connecting = new PeakFlowState_Connecting (this);
			State_Connected = new PeakFlowState_Connected (this);
			State_Testing = new PeakFlowState_Testing (this);
			State_Done = new PeakFlowState_Done (this);
			State_Find = new PeakFlowState_Find (this);
			sequence = 0;

			// The states are built first because the initial state is one of them: a saved meter
			// selects Find, otherwise Scan.
			if (string.IsNullOrEmpty (CurrentDevice)) {
				CurrentState = State_Scan;
			} else {
				CurrentState = State_Find;
			}
			base.HelpKey = "help_smartone";
		}

		public string CurrentDevice {
			get {
				return Helpers.Settings.PeakFlowDevice;
			}
			set {
				Helpers.Settings.PeakFlowDevice = value;
			}
		}
	}
}
