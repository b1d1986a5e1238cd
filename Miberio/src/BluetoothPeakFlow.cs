/*
 * Drives a Bluetooth LE peak flow meter through a state machine. It checks the radio, finds or
 * picks a meter, connects, runs up to three blows and saves the best one. The outer class holds
 * one object per state plus shared fields: the command sequence number, the restart and reconnect
 * flags, and the chosen meter's identifier, which is persisted through the data model. Every state
 * except BluetoothCheck derives from PeakFlowState, whose data handler parses notifications and
 * calls virtual hooks that the states override. Bluetooth events and button presses reach the
 * current state, which assigns State to hand control to the next one.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SelviTro;

namespace Miberio
{
	public class BluetoothPeakFlow : BluetoothStateMachine
	{
		/// <summary>
		/// Volume of one progress step, set from the one-byte pfchar_4152 value divided by 1000;
		/// multiplied by volume_counter to give the running volume.
		/// </summary>
		public double volume_stepsize;
		/// <summary>
		/// Number of progress samples counted in the current test; reset to 0 when the meter
		/// reports that a test has started (code 28).
		/// </summary>
		public double volume_counter;
		/// <summary>
		/// Goes into bytes 2 and 3 of each command and is incremented after every write; as a
		/// UInt16 it wraps to 0 after 65535 in the default unchecked context.
		/// </summary>
		public UInt16 sequence;
		/// <summary>
		/// Armed by RestartTest so that the next timer tick or ready status starts a test;
		/// whichever comes first clears it, so only one StartTest follows.
		/// </summary>
		public bool restart_flag;
		/// <summary>
		/// Platform identifier of the chosen meter, reused by every reconnect and by the Connecting
		/// retry timer.
		/// </summary>
		public Guid uuid;
		/// <summary>
		/// True while a dropped link is being restored mid-session, so Connecting skips the setup
		/// reads and goes straight back to Testing.
		/// </summary>
		public bool reconnect_mode;

		/// <summary>
		/// GATT identifiers and the three service descriptors that are always passed together to
		/// connectDevice; svc1 lists the meter characteristics that the states write, read and
		/// subscribe to.
		/// </summary>
		public class PeakFlowUUIDs
		{
			
			public static Guid peakflow_svc = "7F04F3F0-B665-11E3-A5E2-0800200C9A66".AsGuid ();
			public static Guid pfchar_0 = "92B403F0-B665-11E3-A5E2-0800200C9A66".AsGuid ();
			public static Guid pfchar_1 = "7D32C0F0-BEF5-11E3-B1B6-0800200C9A66".AsGuid ();
			public static Guid pfchar_2 = "F9F84150-B667-11E3-A5E2-0800200C9A66".AsGuid ();
			public static Guid pfchar_3 = "2D417C80-B667-11E3-A5E2-0800200C9A66".AsGuid ();
			public static Guid pfchar_4151 = "F9F84151-B667-11E3-A5E2-0800200C9A66".AsGuid ();
			public static Guid pfchar_4152 = "F9F84152-B667-11E3-A5E2-0800200C9A66".AsGuid ();
			public static Guid pfchar_4153 = "F9F84153-B667-11E3-A5E2-0800200C9A66".AsGuid ();
			public static Guid pfchar_7 = "1DCEC130-B668-11E3-A5E2-0800200C9A66".AsGuid ();
			public static Guid battery_svc = ("180f").AsGuid ();
			public static Guid bchar_0 = ("2a19").AsGuid ();
			public static Guid device_info_svc = ("180a").AsGuid ();
			public static Guid hwchar_0 = ("2a27").AsGuid ();
			public static Guid fwchar_0 = ("2a26").AsGuid ();
			public static Guid srchar_0 = ("2a28").AsGuid ();
			public static ServiceDescriptor svc3 = new ServiceDescriptor {
				Service = device_info_svc,
				Characteristics = new Guid[] {
					hwchar_0,
					fwchar_0,
					srchar_0
				}
			};
			public static ServiceDescriptor svc2 = new ServiceDescriptor {
				Service = battery_svc,
				Characteristics = new Guid[] {
					bchar_0
				}
			};
			public static ServiceDescriptor svc1 = new ServiceDescriptor {
				Service = peakflow_svc,
				Characteristics = new Guid[] {
					pfchar_0,
					pfchar_1,
					pfchar_2,
					pfchar_3,
					pfchar_4151,
					pfchar_4152,
					pfchar_4153,
					pfchar_7
				}
			};
		}

		/// <summary>
		/// Restores the last chosen meter from the "pf-device" local parameter and builds one
		/// instance of each state before starting in BluetoothCheck. DataModel must be assigned
		/// before anything uses CurrentDevice, because its setter writes back to the data model.
		/// </summary>
		public BluetoothPeakFlow (IStateMachineDelegate d) : base (CommonApp.CurrentCommonApp.getThreadService (), 
			CommonApp.CurrentCommonApp.getLogger (), 
			CommonApp.CurrentCommonApp.getBluetoothManager (), "Peak Flow", d,true)
		{
		
			DataModel = CommonApp.CurrentCommonApp.getDataModel ();
			device_ = DataModel.GetLocalParameter ("pf-device", null);

			State_BluetoothCheck = new States.BluetoothCheck (this);
			State_Error = new States.Error (this);
			State_Scan = new States.Scan (this);
			State_Connected = new States.Connected (this);
			State_Connecting = new States.Connecting (this);
			State_Testing = new States.Testing (this);
			State_Find = new States.Find (this);
			State_NoBlow = new States.NoBlow (this);

			State = State_BluetoothCheck;
		}

		/// <summary>
		/// Queues the action on the Xamarin.Forms main thread instead of running it on the caller's
		/// thread.
		/// </summary>
		public override void RunInForeground (System.Action a)
		{
			Xamarin.Forms.Device.BeginInvokeOnMainThread (a);
		}

		public override void Shutdown ()
		{
			base.Shutdown ();
			State_Find = null;
			State_Testing = null;

			State_BluetoothCheck = null;
			State_Error = null;
			State_Scan = null;
			State_Connected = null;
			State_Connecting = null;
		}

		public DataModel DataModel { get; private set; }

		public abstract class States
		{

			protected States ()
			{
			}
				
			/// <summary>
			/// Shared base for the meter states. It builds and sends commands and decodes each
			/// notification, then calls the virtual hooks below, which subclasses override to
			/// change state.
			/// </summary>
			public new class PeakFlowState : GenericBluetoothState<BluetoothPeakFlow>
			{
				public PeakFlowState (BluetoothPeakFlow model) : base (model)
				{
					Image = "peakflow_generic.png";
				}

				/// <summary>
				/// A state that doesn't override this goes to Error on disconnect; Connected and
				/// Testing override it to reconnect instead.
				/// </summary>
				public override void OnBluetoothDeviceDisconnected ()
				{
					base.OnBluetoothDeviceDisconnected ();

					State = StateMachine.State_Error;
				}

				public virtual void OnVolumeStep ()
				{

				}

				/// <summary>
				/// Writes an 18-byte frame to pfchar_0: byte 0 is 1, byte 1 the command code 9,
				/// bytes 2 and 3 the sequence high and low bytes, byte 17 a checksum, and every
				/// other byte 0. For sequence 0x0102 the checksum is (1 + 9 + 1 + 2) &amp; 0xFF =
				/// 13.
				/// </summary>
				public void StartTest ()
				{
					Log ("Starting Test");

					byte[] buf = new byte[18];
					buf [0] = (byte)0x1;
					buf [1] = (byte)9;
					buf [2] = (byte)((StateMachine.sequence >> 8) & 0xFF);
					buf [3] = (byte)((StateMachine.sequence >> 0) & 0xFF);
					buf [4] = 0;
					buf [17] = (byte)((buf [0] + buf [1] + buf [2] + buf [3]) & 0xFF);
					StateMachine.sequence++;
					StateMachine.Bluetooth.writeCharacteristic (PeakFlowUUIDs.pfchar_0, buf);
				}

				/// <summary>
				/// Same frame as StartTest with command code 27, the code that
				/// OnBluetoothDataReceived treats as "test stopped" when the meter sends it back.
				/// </summary>
				public void StopTest ()
				{
					Log ("Stopping Test");
					byte[] buf = new byte[18];
					buf [0] = (byte)0x1;
					buf [1] = (byte)27;
					buf [2] = (byte)((StateMachine.sequence >> 8) & 0xFF);
					buf [3] = (byte)((StateMachine.sequence >> 0) & 0xFF);
					buf [4] = 0;
					buf [17] = (byte)((buf [0] + buf [1] + buf [2] + buf [3]) & 0xFF);
					StateMachine.sequence++;
					StateMachine.Bluetooth.writeCharacteristic (PeakFlowUUIDs.pfchar_0, buf);

				}

				/// <summary>
				/// Stops the current test, arms restart_flag and sets a two-second timer; the new
				/// test is then sent by OnTimer or by a ready status on pfchar_3, whichever arrives
				/// first.
				/// </summary>
				public void RestartTest ()
				{
					Log ("Restarting Test");
					StopTest ();
					StateMachine.restart_flag = true;
					StartTimer (2);
				}

				/// <summary>
				/// By default a stopped test leads to NoBlow, which offers a retry.
				/// </summary>
				public virtual void OnTestStopped ()
				{
					State = StateMachine.State_NoBlow;
				}

				public virtual void OnTestStarted ()
				{
					Log ("Test has started");
					BottomText = Vernacular.Catalog.GetString ("Blow as hard and fast as you can.", null);
				}

				/// <summary>
				/// Second half of RestartTest: it starts a test only if the flag hasn't already
				/// been consumed by the status handler.
				/// </summary>
				public override void OnTimer ()
				{
					if (StateMachine.restart_flag == true) {
						StateMachine.restart_flag = false;
						StartTest ();
					}
				}

				public virtual void OnTestProgress (double pef, double fev)
				{
				}

				public virtual void OnTestComplete (double pef, double fev1, bool qr_cough, bool qr_short, bool qr_lowvol)
				{
					Log ("Test has completed: PEF={0} Fev1={1}", pef, fev1);
				}


				/// <summary>
				/// Dispatches on characteristic and length, and each length check comes before any
				/// indexing so short packets are skipped. One-byte pfchar_4152 sets the step size
				/// and fires OnVolumeStep; pfchar_1 carries test frames keyed by byte 1; pfchar_3
				/// carries status; the revision characteristics are only logged.
				/// </summary>
				public override void OnBluetoothDataReceived (Guid characteristic, Byte[] data)
				{
					if (characteristic.Equals (PeakFlowUUIDs.pfchar_4152) && data.Length == 1) {

						// Example: a byte of 25 gives a step of 0.025.
						StateMachine.volume_stepsize = ((double)data [0]) / 1000;
						Log ("Step Size {0}", StateMachine.volume_stepsize);
						OnVolumeStep ();
						return;
					}

					if (characteristic.Equals (PeakFlowUUIDs.pfchar_4151) && data.Length == 1) {
						Log ("Protocol Name {0}", data [0]);
						return;
					}

					if (characteristic.Equals (PeakFlowUUIDs.bchar_0) && data.Length == 1) {
						Log ("Battery {0}", data [0]);
					}

					if (characteristic.Equals (PeakFlowUUIDs.pfchar_1) && data.Length > 1) {

						Log ("Received Data on {0} = {1}", characteristic, data [1]);


						// Progress frame (code 9): byte 4 is a byte count, halved to n big-endian
						// 16-bit samples starting at byte 5. The length test makes sure the last
						// pair is present.
						if (data.Length > 4 && data [1] == 9 && data.Length >= 5 + 2 * (((int)data [4]) / 2)) {
							int n = ((int)data [4]) / 2;
							// Each sample adds one step, so 40 samples with a step of 0.025 report
							// a volume of 1.0.
							StateMachine.volume_counter += n;
							// Only the newest sample is used. With byte 4 = 6, n = 3 and the pair
							// sits at bytes 9 and 10; bytes 0x01 0x90 give 400, so pef = 60 * 400
							// / 100 = 240.
							double pef_p = (data [5 + 2 * (n - 1)]) * 256 + (data [5 + 2 * (n - 1) + 1]);
							double pef = 60 * pef_p / 100;
							Log ("Progress n={0} pef={1} fev={2}", n, pef, StateMachine.volume_counter * StateMachine.volume_stepsize);
							OnTestProgress (pef, StateMachine.volume_counter * StateMachine.volume_stepsize);
						}		

						// Code 27 ends a test without a result; unless a state overrides
						// OnTestStopped, the flow moves to NoBlow.
						if (data.Length > 2 && data [1] == 27) {
							Log ("test stopped");
							OnTestStopped ();
							return;
						}

						// Code 28 marks a new test, so the step total starts again from 0.
						if (data.Length > 2 && data [1] == 28) {
							StateMachine.volume_counter = 0;
							Log ("test started");
							OnTestStarted ();
							return;
						}

						// Result frame (code 0xd1): PEF comes from bytes 7–8 with the same scaling
						// as progress, FEV1 from bytes 9–10 divided by 100, and the quality flags
						// from byte 6.
						if (data.Length > 10 && data [1] == 0xd1) {
							// Result Data
							Log ("test complete");
							
							double pef_p = data [7] * 256 + data [8];
							double pef = 60 * pef_p / 100;
							
							// Example: bytes 0x01 0x2C give 300, so fev1 = 3.00.
							double fev1_p = data [9] * 256 + data [10];
							double fev1 = (double)fev1_p / 100;

							// Each flag is true when its bit is clear: byte 6 = 0xE0 makes all
							// three false, and 0x00 makes all three true.
							bool qr_cough = ((data [6] & 0x20) == 0);
							bool qr_short = ((data [6] & 0x40) == 0);
							bool qr_lowvol = ((data [6] & 0x80) == 0);
		
							OnTestComplete (pef, fev1, qr_cough, qr_short, qr_lowvol);

						}
					}

					if (characteristic.Equals (PeakFlowUUIDs.pfchar_3) && data.Length > 1) {

						Log ("Received Status on {0} = {1}:{2}", characteristic, data [0], data [1]);

						// If the top bit of status byte 1 is set while a restart is pending, the
						// next test starts at once instead of waiting for the timer.
						if ((data [1] & 0x80) != 0) {
							if (StateMachine.restart_flag == true) {
								StateMachine.restart_flag = false;
								StartTest ();

							}
						}
					}

					if (characteristic.Equals (PeakFlowUUIDs.hwchar_0) && data.Length > 0) {
						// Only the first byte is shown, as a single character; the firmware and
						// software revisions below show their first three bytes.
						Log ("Received Hardware Revision on {0} = {1}", characteristic, ((char)data [0]).ToString ());
					}

					if (characteristic.Equals (PeakFlowUUIDs.fwchar_0) && data.Length > 2) {
						Log ("Received Firmware Revision on {0} = {1}{2}{3}", characteristic, ((char)data [0]).ToString (), ((char)data [1]).ToString (), ((char)data [2]).ToString ());
					}

					if (characteristic.Equals (PeakFlowUUIDs.srchar_0) && data.Length > 2) {
						Log ("Received Software Revision on {0} = {1}{2}{3}", characteristic, ((char)data [0]).ToString (), ((char)data [1]).ToString (), ((char)data [2]).ToString ());
					}

				}

			}

			public new class BluetoothCheck : BluetoothCheckStatusState<BluetoothPeakFlow>
			{
				public BluetoothCheck (BluetoothPeakFlow model) : base (model)
				{
				}

				/// <summary>
				/// With a meter stored, Find searches for it by name; with none stored, the user
				/// picks one in Scan.
				/// </summary>
				public override void OnBluetoothRunning ()
				{
					// YES - we have it - next state
					if (string.IsNullOrEmpty (StateMachine.CurrentDevice)) {
						State = StateMachine.State_Scan;
					} else {				
						State = StateMachine.State_Find;
					}
				}


			}

			/// <summary>
			/// Reached from any state that keeps the base disconnect handling. Try Again searches
			/// for the stored meter again, and the second button lets the user pick a meter in
			/// Scan.
			/// </summary>
			public new class Error : PeakFlowState
			{
				public Error (BluetoothPeakFlow model) : base (model)
				{
					TopText = Vernacular.Catalog.GetString ("Can't connect to the meter.", null);
					BottomText = Vernacular.Catalog.GetString ("Please make sure the batteries are charged and the meter isn't being used by any other device.", null);

					Button1Label = Vernacular.Catalog.GetString ("Try Again", null);
					Button2Label = Vernacular.Catalog.GetString ("Try Another Meter", null);
				}

				public override void OnButton1 ()
				{					
					State = StateMachine.State_Find;
				}

				public override void OnButton2 ()
				{
					State = StateMachine.State_Scan;
				}
			}
				

			/// <summary>
			/// Lists advertising meters for the user to choose from; the choice becomes
			/// CurrentDevice and is connected.
			/// </summary>
			public new class Scan : PeakFlowState
			{

				public Scan (BluetoothPeakFlow model) : base (model)
				{
					TopText = Vernacular.Catalog.GetString ("Looking for a Peak Flow Meter", null);
					BottomText = Vernacular.Catalog.GetString ("Make sure your meter has batteries and is in range.", null);
					Image = Vernacular.Catalog.GetString ("peakflow_serial.png", null);
					Content = new PeakFlowDiscoverySlide (PeakFlowSelected);
				}

				/// <summary>
				/// Ignores a null pick. Otherwise it stores the identifier, which CurrentDevice
				/// persists, and clears both flags so Connecting runs first-time setup. It then
				/// resets the adapter to idle before connecting with all three descriptors.
				/// </summary>
				public void PeakFlowSelected (DiscoveredPeakFlow device)
				{
					
					if (device == null)
						return;
					TopText = Vernacular.Catalog.GetString ("Connecting...", null);
					StateMachine.CurrentDevice = device.Identifier;
					StateMachine.restart_flag = false;
					StateMachine.uuid = device.Guid;
					StateMachine.reconnect_mode = false;
					StateMachine.Bluetooth.resetToIdle ();
					StateMachine.Bluetooth.connectDevice (device.Guid, PeakFlowUUIDs.svc1, PeakFlowUUIDs.svc2, PeakFlowUUIDs.svc3);
					State = StateMachine.State_Connecting;
				}


				public override void StateStarted ()
				{
					((Content as PeakFlowDiscoverySlide)).Clear ();
					base.StateStarted ();
					StateMachine.Bluetooth.startScanning ();
				}

				public override void OnBluetoothDiscovered (Guid uuid, string name, Guid[] services, byte[] manufacturer, int rssi)
				{
					// Only names that begin with "SO-004-" under ordinal comparison are listed;
					// the seven-character prefix is cut off, so "SO-004-1234" is listed as "1234".
					if (name.StartsWith ("SO-004-", StringComparison.Ordinal) == false)
						return;

					TopText = Vernacular.Catalog.GetString ("Select your Peak Flow meter", null);
					BottomText = Vernacular.Catalog.GetString ("Choose the meter below with the correct serial number.  The serial number can be found inside the battery compartment.", null);
					Image = null;

					(Content as PeakFlowDiscoverySlide).AddPeakFlow (new DiscoveredPeakFlow () {
						Identifier = name.Substring (7), 
						Rssi = rssi,
						Guid = uuid
					});
				}
			}

			public new class Connecting : PeakFlowState
			{
				public Connecting (BluetoothPeakFlow model) : base (model)
				{	
				}

				/// <summary>
				/// The 30-second timer is the connect timeout handled by OnTimer.
				/// </summary>
				public override void StateStarted ()
				{
				
					if (StateMachine.reconnect_mode == false) {
						TopText = Vernacular.Catalog.GetString ("Connecting to your Peak Flow Meter", null);
					} else {
						TopText = Vernacular.Catalog.GetString ("Reconnecting to your Peak Flow Meter", null);
					}
					StartTimer (30);
				}

				/// <summary>
				/// Stops the timeout, subscribes to test data and status, and reads the battery and
				/// revision values. On a first connection it also reads the protocol byte and the
				/// step size, and the step-size reply moves on to Connected through OnVolumeStep.
				/// When reconnecting, the earlier step size is kept and testing resumes directly.
				/// </summary>
				public override void OnBluetoothDeviceConnected ()
				{
					base.OnBluetoothDeviceConnected ();

					StopTimer ();

					StateMachine.Bluetooth.startNotifying (PeakFlowUUIDs.pfchar_1);
					StateMachine.Bluetooth.startNotifying (PeakFlowUUIDs.pfchar_3);

					StateMachine.Bluetooth.readCharacteristic (PeakFlowUUIDs.bchar_0);
					StateMachine.Bluetooth.readCharacteristic (PeakFlowUUIDs.hwchar_0);
					StateMachine.Bluetooth.readCharacteristic (PeakFlowUUIDs.fwchar_0);
					StateMachine.Bluetooth.readCharacteristic (PeakFlowUUIDs.srchar_0);

					if (StateMachine.reconnect_mode == false) {
						StateMachine.Bluetooth.readCharacteristic (PeakFlowUUIDs.pfchar_4151);
						StateMachine.Bluetooth.readCharacteristic (PeakFlowUUIDs.pfchar_4152);
					} else {
						State = StateMachine.State_Testing;
					}


				}

				/// <summary>
				/// On timeout it resets the adapter, reconnects to the same meter and rearms the
				/// timer, so it retries every 30 seconds while this state stays current.
				/// </summary>
				public override void OnTimer ()
				{
					StateMachine.Bluetooth.resetToIdle ();
					StateMachine.Bluetooth.connectDevice (StateMachine.uuid, PeakFlowUUIDs.svc1, PeakFlowUUIDs.svc2, PeakFlowUUIDs.svc3);
					StartTimer (30);
				}

				public override void OnVolumeStep ()
				{
					State = StateMachine.State_Connected;
				}


			}

			/// <summary>
			/// Waits for the user to press Next; a drop here reconnects instead of showing Error.
			/// </summary>
			public new class Connected : PeakFlowState
			{
				public Connected (BluetoothPeakFlow model) : base (model)
				{
					TopText = Vernacular.Catalog.GetString ("Get ready for the test", null);
					BottomText = Vernacular.Catalog.GetString ("Sit down comfortably.  You will blow up to three times and we will use the best result.  Press next when you are ready.", null);
					Button1Label = Vernacular.Catalog.GetString ("Next", null);
				}

				public override void OnBluetoothDeviceDisconnected ()
				{
					Log ("Bluetooth disconnected");
					// The flag makes Connecting skip the setup reads and return straight to
					// Testing once the link is back.
					StateMachine.reconnect_mode = true;
					StateMachine.Bluetooth.resetToIdle ();
					StateMachine.Bluetooth.connectDevice (StateMachine.uuid, PeakFlowUUIDs.svc1, PeakFlowUUIDs.svc2, PeakFlowUUIDs.svc3);
					State = StateMachine.State_Connecting;
				}

				public override void StateStarted ()
				{
				}


				public override void OnButton1 ()
				{
					State = StateMachine.State_Testing;
				}

			}

			/// <summary>
			/// Runs up to three blows and saves the one with the highest PEF. PeakFlowAnimation
			/// reads the live and target values through the getters below.
			/// </summary>
			public new class Testing : PeakFlowState, PeakFlowAnimationSource
			{

				/// <summary>
				/// Blows left, starting at 3; a blow flagged as a cough doesn't count down.
				/// </summary>
				int tests_to_go;
				/// <summary>
				/// When true, the next progress value replaces last_pef instead of being compared
				/// with it.
				/// </summary>
				bool need_reset;
				double best_fev;
				double best_pef;
				double last_pef;
				double last_fev;
				double pef_target;
				double fev_target;
				bool retest_state;

				public Testing (BluetoothPeakFlow model) : base (model)
				{
					TopText = Vernacular.Catalog.GetString ("3 Tests to go", null);					
					BottomText = Vernacular.Catalog.GetString ("Please wait - preparing device...", null);
					Button1Label = Vernacular.Catalog.GetString ("Abandon Test", null);
					if (!retest_state) {
						tests_to_go = 3;
					}

					Content = new PeakFlowAnimation (this);
					Image = null;

					// Returned as the graph maxima by GetMaxPEF and GetMaxFev1; 400 and 3 are
					// passed to the data model lookup as defaults.
					pef_target = StateMachine.DataModel.GetLatestNumericValueForType ("Pef-target", 400);
					fev_target = StateMachine.DataModel.GetLatestNumericValueForType ("Fev1-target", 3);
				}

				/// <summary>
				/// Called by NoBlow before it re-enters this state, so StateStarted keeps the
				/// values from the failed attempt.
				/// </summary>
				public void SetRetestState ()
				{
					retest_state = true;
				}


				public double GetPEF ()
				{
					return last_pef;
				}

				public double GetFev1 ()
				{
					return last_fev;
				}

				public double GetMaxPEF ()
				{
					return pef_target;
				}

				public double GetMaxFev1 ()
				{
					return fev_target;
				}

				public int GetTestCount ()
				{
					return tests_to_go;
				}

				void RefreshGraph ()
				{
					(this.Content as PeakFlowAnimation).Invalidate ();
				}

				public override void StateStarted ()
				{
					// A fresh entry clears the live values; after SetRetestState they are kept.
					// The flag is cleared either way, then the header shows the remaining count
					// and a test command is sent.
					if (!retest_state) {
						last_pef = 0;
						last_fev = 0;
						need_reset = true;
					}
					retest_state = false;
					RefreshGraph ();

					if (tests_to_go == 1) {
						TopText = Vernacular.Catalog.GetString ("Last test", null);
					} else {
						TopText = string.Format (Vernacular.Catalog.GetPluralString ("{0} test to go", "{0} tests to go", tests_to_go, null), tests_to_go);
					}

					BottomText = Vernacular.Catalog.GetString ("Blow as hard and fast as you can.", null);
					StartTest ();
				}

				public override void OnButton1 ()
				{

					// Once at least one blow has been counted (fewer than 3 left), the best result
					// is saved; otherwise the session ends without saving.
					if (tests_to_go < 3) {
						Finish ();
						return;
					}

					Done ();
				}

				void Finish ()
				{
					DateTime now = System.DateTime.Now;
					var device_type = "peakflow/smartone";

					// Stores best_pef and best_fev as a new record with a fresh identifier, using
					// the current time for both timestamps.
					StateMachine.DataModel.SetData (
						device_type,
						Guid.NewGuid (),
						now,
						now,
						null,
						new Dictionary<String,Object> () {
							{ "Peak-Flow", best_pef },
							{ "Forced-Exhalation-Volume", best_fev }
						}
					);
					Done ();

				}

				public override void OnBluetoothDeviceDisconnected ()
				{
					Log ("Bluetooth disconnected");
					// Same reconnect path as in Connected; tests_to_go and the best values live in
					// this object, so the count carries on after the link returns.
					StateMachine.reconnect_mode = true;
					StateMachine.Bluetooth.resetToIdle ();
					StateMachine.Bluetooth.connectDevice (StateMachine.uuid, PeakFlowUUIDs.svc1, PeakFlowUUIDs.svc2, PeakFlowUUIDs.svc3);
					State = StateMachine.State_Connecting;
				}

				public override void OnTestProgress (double pef, double fev)
				{

					// Keeps the highest PEF since the last reset and the latest volume. Example:
					// after a reset, progress values of 200 then 180 leave last_pef at 200.
					if (need_reset || (pef > last_pef)) {
						last_pef = pef;
					} 
					last_fev = fev;
					need_reset = false;
					RefreshGraph ();
				}

				public override void OnTestComplete (double pef, double fev1, bool qr_cough, bool qr_short, bool qr_lowvol)
				{
					need_reset = true;
					if (tests_to_go == 0) {
						BottomText = Vernacular.Catalog.GetString ("Complete", null);
					} else {
						BottomText = Vernacular.Catalog.GetString ("Please wait - preparing device...", null);
					}

					// A cough returns before any counting, so that blow is neither counted nor
					// compared.
					if (qr_cough) {
						if (tests_to_go == 1) {
							TopText = Vernacular.Catalog.GetString ("Did you Cough? - Last test", null);
						} else {
							TopText = string.Format (Vernacular.Catalog.GetPluralString ("Did you Cough? - {0} test to go", "Did you Cough? - {0} tests to go", tests_to_go, null), tests_to_go);
						}
						return;
					}

					string prefix = "";
					// The "Good Blow" prefix is added only when neither the short flag nor the
					// low-volume flag is set.
					if ((qr_short == false) && (qr_lowvol == false)) {
						prefix = "Good Blow - ";
					}	
	
					// The first counted blow sets both best values; after that, both are replaced
					// only by a higher PEF. Example: with a best of 300, a blow of 280 is ignored
					// and one of 320 replaces both.
					if (tests_to_go == 3) {
						best_fev = fev1;
						best_pef = pef;
					} else {
						if (pef > best_pef) {
							best_pef = pef;
							best_fev = fev1;	
						}
					}
					// Once the count reaches 0, Finish saves the best blow and ends the session.
					tests_to_go--;
					if (tests_to_go > 0) {
						if (tests_to_go == 1) {
							TopText = prefix + Vernacular.Catalog.GetString ("Last test", null);
						} else {
							TopText = prefix + string.Format (Vernacular.Catalog.GetString ("{0} tests to go", "More than 1"), tests_to_go);
						}
						Button1Label = Vernacular.Catalog.GetString ("Finish now and save", null);
						last_fev = fev1;
						last_pef = pef;
						RefreshGraph ();

					} else {
						Finish ();
					}
				}
			}

			/// <summary>
			/// Scans for the stored meter by exact name and connects without asking the user.
			/// </summary>
			public new class Find : PeakFlowState
			{
				public Find (BluetoothPeakFlow model) : base (model)
				{
					TopText = Vernacular.Catalog.GetString ("Finding your Peak Flow Meter", null);
					BottomText = Vernacular.Catalog.GetString ("Make sure your meter has batteries and is in range.\nIf you have a different meter, press 'Change Meter'", null);
					Button1Label = Vernacular.Catalog.GetString ("Change Meter", null);
				}

				public override void OnButton1 ()
				{
					StateMachine.Bluetooth.resetToIdle ();
					// Persists an empty identifier through CurrentDevice, so BluetoothCheck later
					// sends the flow to Scan.
					StateMachine.CurrentDevice = string.Empty;
					State = StateMachine.State_Scan;
				}

				public override void StateStarted ()
				{
					base.StateStarted ();
					StateMachine.Bluetooth.startScanning ();
				}

				public override void OnBluetoothDiscovered (Guid uuid, string name, Guid[] services, byte[] manufacturer, int rssi)
				{
					// Exact match on the prefix plus the stored identifier.
					if (name.Equals ("SO-004-" + StateMachine.CurrentDevice) == false)
						return;

					StateMachine.restart_flag = false;
					StateMachine.reconnect_mode = false;
					StateMachine.uuid = uuid;
					StateMachine.Bluetooth.resetToIdle ();
					StateMachine.Bluetooth.connectDevice (uuid, PeakFlowUUIDs.svc1, PeakFlowUUIDs.svc2, PeakFlowUUIDs.svc3);
					State = StateMachine.State_Connecting;

				}

			}

			/// <summary>
			/// Shown when a test stops without a result; Try Again goes back to Testing without
			/// clearing its values.
			/// </summary>
			public new class NoBlow : PeakFlowState
			{


				public NoBlow (BluetoothPeakFlow model) : base (model)
				{
					TopText = Vernacular.Catalog.GetString ("No breath was detected by the peak flow meter", null);
					BottomText = Vernacular.Catalog.GetString ("Make sure that the turbine is fully fitted and the correct way", null);

					Button1Label = Vernacular.Catalog.GetString ("Try Again", null);
					Button2Label = Vernacular.Catalog.GetString ("Abandon test", null);
					Image = Vernacular.Catalog.GetString ("peakflow_connecting.png", null);
				}
			
				public override void OnButton1 ()
				{
					StateMachine.State_Testing.SetRetestState ();
					State = StateMachine.State_Testing;
				}

				public override void OnButton2 ()
				{
					// Uses Testing's button logic: it saves if a blow has been counted and
					// otherwise just ends.
					StateMachine.State_Testing.OnButton1 ();
				}

				public override void StateStarted ()
				{
					// The label matches what Testing.OnButton1 will do: abandon while all 3 blows
					// remain, save otherwise.
					if (StateMachine.State_Testing.GetTestCount () == 3) {
						Button2Label = Vernacular.Catalog.GetString ("Abandon test", null);
					} else {
						Button2Label = Vernacular.Catalog.GetString ("Finish and save", null);
					}
				}
			}



				
		}

		#region StateMachine setup

		public States.BluetoothCheck State_BluetoothCheck;

		public States.Error State_Error;

		public States.Scan State_Scan;

		public States.Connected State_Connected;

		public States.Connecting State_Connecting;

		public States.Testing State_Testing;

		public States.NoBlow State_NoBlow;

		public States.Find State_Find;

		/// <summary>
		/// Backing field for CurrentDevice; writing it directly skips persistence.
		/// </summary>
		public string device_;

		/// <summary>
		/// Every set writes the value to the "pf-device" local parameter, the same one the
		/// constructor reads.
		/// </summary>
		public string CurrentDevice {
			set { 
				device_ = value; 
				DataModel.SetLocalParameter ("pf-device", device_); 
			}
			get { 
				return device_;
			}
		}


		#endregion
	}
}
