/*
 * Holds the monitor's fixed Bluetooth identifiers, the state machine that owns every pairing and
 * reading state, and the view that hosts that machine. BluetoothBloodPressure builds all its
 * states once and starts in the Bluetooth check state. It keeps the paired device in the data
 * model so the device is still known in a later session. The view creates the machine with itself
 * as delegate, and the machine reaches back to it through Change. The view shuts the machine down
 * on Change, Done and removal before it calls its own callbacks.
 */
using System;
using System.Collections.Generic;
using SelviTro;
using Vernacular;
using Xamarin.Forms;

namespace Miberio
{
	public class BloodPressureContants
	{
		public BloodPressureContants()
		{
		}

		public static int BloodPressureDeviceType = 10;
		public static int BloodPressureDataPos_Systolic = 5;
		public static int BloodPressureDataPos_Diastolic = 6;
		public static int PulseDeviceType = 7;
		public static int PulseDataPos_Pulse = 2;

		/// <summary>
		/// AsGuid expands each short identifier to a full Guid. The states compare incoming
		/// characteristic ids against these values with Equals.
		/// </summary>
		public static Guid svc = BluetoothExtensions.AsGuid("7809");
		public static Guid read1_char = BluetoothExtensions.AsGuid("8A82");
		public static Guid read2_char = BluetoothExtensions.AsGuid("8a91");
		public static Guid read3_char = BluetoothExtensions.AsGuid("8a90");
		public static Guid write1_char = BluetoothExtensions.AsGuid("8a92");
		public static Guid write2_char = BluetoothExtensions.AsGuid("8a81");

		/// <summary>
		/// Static initializers run in textual order, so svc1 must stay below the Guid fields it
		/// copies. If it were moved above them, it would capture Guid.Empty values.
		/// </summary>
		public static ServiceDescriptor svc1 = new ServiceDescriptor() { Service         = svc,
			                                                             Characteristics = new Guid[] { read1_char, read2_char, read3_char, write1_char, write2_char } };
	}

	public class BluetoothBloodPressure : BluetoothStateMachine
	{
	    /// <summary>
	    /// Base date for every time value sent to or read from the monitor, counted in whole
	    /// seconds. It is set once, in the constructor.
	    /// </summary>
	    public DateTime Epoch { get; private set; }
	    public DataModel DataModel { get; private set; }
		/// <summary>
		/// The setter also writes the value, including null, to the data model under
		/// "bloodpressure-device". Every assignment through this property is therefore persisted.
		/// </summary>
		public BloodPressureDevice CurrentDevice { get { return current_device_;}
			                                       set { current_device_ = value;
			                                             DataModel.SetObjectLocalParameter<BloodPressureDevice>("bloodpressure-device", current_device_); } }
		
		// states
		public BluetoothBloodPressureState State_Setup;
		public BluetoothBloodPressureState State_Pair_WaitingForPress;
		public BluetoothBloodPressureState State_Pair_Waiting;
		public BluetoothBloodPressureState State_Pair_Waiting1;
		public BluetoothBloodPressureState State_Pair_Waiting2;
		public BluetoothBloodPressureState State_Pair_Confirm;
		public BluetoothBloodPressureState State_Read_Strap;
		public BluetoothBloodPressureState State_Read_Waiting;
		public BluetoothBloodPressureState State_Read_Reading1;
		public BluetoothBloodPressureState State_Read_Reading2;
		public BluetoothBloodPressureState State_Read_Reading3;
		public BluetoothBloodPressureState State_Read_Reading4;
		public BluetoothBloodPressureState State_Failed;
		public BluetoothBloodPressureState State_TooOld;
		public BloodPressureState_BluetoothCheck State_BluetoothCheck;

		/// <summary>
		/// Queues the action on the UI thread and returns without waiting for it to run.
		/// </summary>
		public override void RunInForeground(Action a)
		{
			Device.BeginInvokeOnMainThread(a);
		}

		private BloodPressureDevice current_device_;

		public BluetoothBloodPressure(IStateMachineDelegate d) : base(CommonApp.CurrentCommonApp.getThreadService(), 
	                                                         CommonApp.CurrentCommonApp.getLogger(), 
	                                                         CommonApp.CurrentCommonApp.getBluetoothManager(), "Blood Pressure", d, true) 
		{
	        // DataModel is set before the stored device is loaded. The field is assigned directly,
	        // not through the property, so loading does not write the value back to the data
	        // model.
	        DataModel		= CommonApp.CurrentCommonApp.getDataModel();
	        Epoch			= new DateTime(2010, 1, 1);
			current_device_ = DataModel.GetObjectLocalParameter<BloodPressureDevice>("bloodpressure-device");
		
			// Every state is built up front and held in these fields, because the states move
			// between each other by reading these fields.
			State_Setup							  = new BluetoothBloodPressureState_Setup(this);
			State_Pair_WaitingForPress			  = new BluetoothBloodPressureState_Pair_WaitingForPress(this);
			State_Pair_Waiting					  = new BluetoothBloodPressureState_Pair_Waiting(this);	
			State_Pair_Waiting1					  = new BluetoothBloodPressureState_Pair_Waiting1(this);
			State_Pair_Waiting2					  = new BluetoothBloodPressureState_Pair_Waiting2(this);
			State_Pair_Confirm					  = new BluetoothBloodPressureState_Pair_Confirm(this);
			State_Read_Strap					  = new BluetoothBloodPressureState_Read_Strap(this);
			State_Read_Waiting					  = new BluetoothBloodPressureState_Read_Waiting(this);
			State_Read_Reading1					  = new BluetoothBloodPressureState_Read_Reading1(this);
			State_Read_Reading2					  = new BluetoothBloodPressureState_Read_Reading2(this);
			State_Read_Reading3					  = new BluetoothBloodPressureState_Read_Reading3(this);
			State_Read_Reading4					  = new BluetoothBloodPressureState_Read_Reading4(this);
			State_Failed							= new BluetoothBloodPressureState_Failed(this);
			State_TooOld							= new BluetoothBloodPressureState_TooOld(this);
			State_BluetoothCheck					= new BloodPressureState_BluetoothCheck(this);

			// The first state is assigned only after every state field has been set.
			State									= State_BluetoothCheck;
		}

        /// <summary>
        /// Writes a five-byte packet to write2_char: 0x22 followed by four zero bytes. Both the
        /// pairing flow and the reading flow send it after their time write.
        /// </summary>
        public void Send22()
        {
			byte[] wdata = new byte[5];
			wdata[0] = 0x22;
			Bluetooth.writeCharacteristic(BloodPressureContants.write2_char, wdata);
        }

		public void Change()
		{
			// Does nothing when the delegate is not a BluetoothBloodPressureView.
			BluetoothBloodPressureView view  = GetDelegate() as BluetoothBloodPressureView;
			if ( view != null ) {
				view.Change();
			}
		}

	}

	public class BluetoothBloodPressureView : StateMachineView
	{
		private BluetoothBloodPressure   state_machine_;
		private Action<IList<String>, String> done_action_;
		private Action						  change_action_;

		public BluetoothBloodPressureView(Action<IList<String>, String> done_action, Action choose_again)
		{
			// The view passes itself as the machine's delegate, and that is how the machine's
			// Change finds this view.
			state_machine_	= new BluetoothBloodPressure(this);
			done_action_	= done_action;
			change_action_	= choose_again;
			DefaultTitle	= Catalog.GetString("Blood Pressure", "Page Title");
		}

		public void Change()
		{
			// In Change, Done and OnRemoved, Shutdown comes before anything else, so the machine
			// stops before the caller moves on.
			state_machine_.Shutdown();
			change_action_();
		}

		public override void Done()
		{
			state_machine_.Shutdown();
			// The three names match the keys that Read_Reading4 stores, and "bloodpressure"
			// matches the data type it stores them under.
			done_action_(new List<String>() { "Systolic-Blood-Pressure", "Diastolic-Blood-Pressure", "Pulse" }, "bloodpressure");
		}

		protected override void OnRemoved()
		{
			base.OnRemoved();
    		state_machine_.Shutdown();
		}
	}

}
