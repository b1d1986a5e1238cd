/*
 * Pairs a Bluetooth blood glucose meter and wraps the pairing flow in a view. The view builds the
 * state machine, which creates all its states and restores the saved device id, and then starts it
 * in the Bluetooth check state. The bond state connects and reads two device-info characteristics
 * in turn. It then subscribes to a custom characteristic and writes the clock to it, and on a
 * reply there it saves the device and moves on to waiting for a measurement. A disconnect while
 * bonding leads to the bond-failure state.
 */
using System;
using Xamarin.Forms;
using SelviTro;
using System.Collections.Generic;
using System.Text;
using Vernacular;

namespace Miberio
{
	public class GlucoseState_Bond: GenericBluetoothState<BlutoothGlucose>
	{
		public GlucoseState_Bond( BlutoothGlucose model): base(model, null)
		{
			TitleText = "Pairing with your Meter";			
			TopText = "Initialising.";			
		}

		public override void StateStarted ()
		{
			// The shared Bluetooth link is reset first so the connect starts from idle; the three
			// descriptors list the services and characteristics the connection asks for.
			StateMachine.Bluetooth.resetToIdle ();
			StateMachine.Bluetooth.connectDevice (StateMachine.CurrentDevice, GlucoseConstants.svc1, GlucoseConstants.svc2, GlucoseConstants.svc3);
		}

		public override void OnBluetoothDeviceConnected ()
		{
			Log ("Connected.  Reading Version");
			// Starts a chain in which each reply handled in OnBluetoothDataReceived triggers the
			// next step: revision, then serial, then notifications.
			StateMachine.Bluetooth.readCharacteristic (GlucoseConstants.revision_char);
		}

		public override void OnBluetoothDataReceived (Guid characteristic, byte [] data)
		{
			// Builds a hex dump for the log with a leading space before each byte, so bytes 0x0A
			// and 0xFF give " 0A FF", and empty data gives an empty string.
			string hex = "";
			for (int p = 0; p < data.Length; p++) {
				hex = String.Format ("{0} {1:X2}", hex, data [p]);
			}

			Log ("received data from {0} -> {1}", characteristic, hex);

			if (characteristic.Equals (GlucoseConstants.revision_char)) {
				Log ("Got revision, reading serial");
				StateMachine.Bluetooth.readCharacteristic (GlucoseConstants.serial_char);
				return;
			}

			if (characteristic.Equals (GlucoseConstants.serial_char)) {
				Log ("Got serial, enabling RCAP");
                // The clock is not sent here; it is written from OnBluetoothDescriptorWrite.
                StateMachine.Bluetooth.startNotifying (GlucoseConstants.custom_time_char);
				return;
			}

			// Data on the custom time characteristic ends bonding without its content being
			// inspected; data from any other characteristic is only logged.
			if (characteristic.Equals (GlucoseConstants.custom_time_char)) {
                Finished();
				return;
			}
		}

		void ClearData() 
		{
			byte [] clear = new byte [2];
			clear [0] = 0x02;
			clear [1] = 0x01;
			StateMachine.Bluetooth.writeCharacteristic (GlucoseConstants.rcap_char, clear);
		}

		void setTime()
		{
			// Eleven bytes: four fixed header bytes, then the local time fields, one byte each
			// except the year, which takes two.
			byte [] b = new byte [11];

			DateTime now = DateTime.Now;

			b [0] = 0xC0;
			b [1] = 0x03;
			b [2] = 0x01;
			b [3] = 0x00;
			// The year is split low byte first, then high byte.
			b [4] = (byte) (now.Year & 0xFF);
			b [5] = (byte) ((now.Year >> 8) & 0xFF);
			b [6] = (byte) now.Month;
			b [7] = (byte) now.Day;
			b [8] = (byte) now.Hour;
			b [9] = (byte) now.Minute;
			b [10] = (byte) now.Second;

			StateMachine.Bluetooth.writeCharacteristic (GlucoseConstants.custom_time_char, b);
		}

		void Finished()
		{
            // Saves the device under the key the state machine's constructor reads, so later runs
            // start with this meter already known.
            StateMachine.DataModel.SetObjectLocalParameter<Guid> ("glucose-device", StateMachine.CurrentDevice, -1L, (WConnection) null);
			State = StateMachine.State_WaitForMeasure;
		}

		/// <summary>
		/// Runs on any completed descriptor write in this state; the characteristic argument is not
		/// checked.
		/// </summary>
		public override void OnBluetoothDescriptorWrite (Guid characteristic)
		{
			Log ("Custom Time enabled, setting time");
			setTime ();
		}
			
		public override void OnBluetoothDeviceDisconnected ()
		{
			// A disconnect at any step of bonding, even after the clock write, counts as a failed
			// bond.
			State = StateMachine.State_BondFail;
		}
	}

	/// <summary>
	/// Bluetooth ids for the glucose flow, grouped into the three service descriptors that the bond
	/// state passes to connectDevice.
	/// </summary>
	public static class GlucoseConstants
	{
		public static Guid glucose_svc = "1808".AsGuid ();
		public static Guid measure_char = "2a18".AsGuid ();
		public static Guid context_char = "2a34".AsGuid ();
		public static Guid rcap_char = "2a52".AsGuid ();

		public static Guid devinfo_svc = "180a".AsGuid ();
		public static Guid revision_char = "2a28".AsGuid ();
		public static Guid serial_char = "2a25".AsGuid ();

		public static Guid custom_svc = "fff0".AsGuid ();
		public static Guid custom_time_char = "fff1".AsGuid ();

		public static ServiceDescriptor svc1 = new ServiceDescriptor 
		{ 
			Service = glucose_svc, 
			Characteristics = new Guid [] {measure_char, rcap_char, context_char} 
		};
		public static ServiceDescriptor svc2 = new ServiceDescriptor 
		{ 
			Service = devinfo_svc, 
			Characteristics = new Guid [] {serial_char, revision_char} 
		};
		public static ServiceDescriptor svc3 = new ServiceDescriptor 
		{ 
			Service = custom_svc, 
			Characteristics = new Guid [] {custom_time_char} 
		};

	}



	/// <summary>
	/// Holds the states and the device id they share; each state gets this instance and changes
	/// state by assigning one of these fields to State.
	/// </summary>
	public class BlutoothGlucose: BluetoothStateMachine 
	{
		public DataModel DataModel
		{
			get;
			private set;
		}

		public GlucoseState_BluetoothCheck State_BluetoothCheck;
		public GlucoseState_Pair State_Pair;
		public GlucoseState_PairPrep State_PairPrep;
		public GlucoseState_Bond State_Bond;
		public GlucoseState_BondFail State_BondFail;
		public GlucoseState_WaitForMeasure State_WaitForMeasure;

        public bool DeleteOnPair {
            get;
            set;
        }

        private Guid current_device_;
        public Guid CurrentDevice {
            get { return current_device_; }
            set { current_device_ = value; }
        }

        public BlutoothGlucose (IStateMachineDelegate d) : base(CommonApp.CurrentCommonApp.getThreadService(), CommonApp.CurrentCommonApp.getLogger(), CommonApp.CurrentCommonApp.getBluetoothManager(), "Glucose", d, true)
		{
			DataModel = CommonApp.CurrentCommonApp.getDataModel ();

            State_BluetoothCheck = new GlucoseState_BluetoothCheck (this);
			State_Pair = new GlucoseState_Pair (this);
			State_PairPrep = new GlucoseState_PairPrep (this);
			State_Bond = new GlucoseState_Bond (this);
			State_BondFail = new GlucoseState_BondFail (this);
			State_WaitForMeasure = new GlucoseState_WaitForMeasure (this);

            // Restores the id saved by the bond state's Finished.
            current_device_ = DataModel.GetObjectLocalParameter<Guid> ("glucose-device", -1L, (RConnection) null);
		}

		public override void RunInForeground (Action a)
		{
			// Actions are queued to the Xamarin.Forms UI thread rather than run immediately.
			Device.BeginInvokeOnMainThread (a);
		}
			    
	}



	public class BlueoothGlucoseView: StateMachineView 
	{
		BlutoothGlucose state_machine_;
		Action<IList<string>,string> done_action_;
		
		public BlueoothGlucoseView (Action<IList<string>,string> done_action)
		{
			DefaultTitle = Catalog.GetString ("Blood Glucose");

			state_machine_ = new BlutoothGlucose (this);
			done_action_ = done_action;

			state_machine_.State = state_machine_.State_BluetoothCheck;
		}

		public override void Done ()
		{
			// Stops the state machine before handing the measurement names and device type to the
			// caller.
			state_machine_.Shutdown ();

			done_action_ (new List<string>{"Blood-Glucose-mmol/L", "Blood-Ketone"}, "glucometer/caresens-dual");
		}

		protected override void OnRemoved ()
		{
			base.OnRemoved ();
			// Also shuts down when the view is removed, so Bluetooth work stops even if Done was
			// never reached.
			state_machine_.Shutdown ();
		}


	}
}
