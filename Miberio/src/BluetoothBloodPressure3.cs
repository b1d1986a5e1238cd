/*
 * Defines the Bluetooth identifiers for a blood pressure monitor, the state machine that drives
 * pairing and reading it, and the page that hosts that machine. The view creates the machine with
 * itself as delegate. The machine builds one instance of each state, starts in the Bluetooth check
 * state, and shares the stored device record and the data model with every state. At either end of
 * the flow, a finished reading or the user choosing another monitor, the machine is shut down
 * before control goes back through the callback given to the view.
 */
using System;
using System.Text;
using System.Collections.Generic;
using Xamarin.Forms;
using SelviTro;

namespace Miberio
{
	public static class BloodPressure3Constants
	{
		/// <summary>
		/// Passed to the reading screen together with INSTRUCTION_S when the Read state builds its
		/// content.
		/// </summary>
		public const int WARNING_S = 60;
		public const int INSTRUCTION_S = 20;

		public static Guid primary_svc = "7889".AsGuid();
		public static Guid read1_char = "8A82".AsGuid();
		public static Guid read2_char = "8a91".AsGuid();
		public static Guid read3_char = "8a90".AsGuid();
		public static Guid write1_char = "8a81".AsGuid();

		public static Guid di_svc = "180a".AsGuid();
		public static Guid di_serialno_char = "2a25".AsGuid();

		/// <summary>
		/// Pairing and the scan path of reading connect with both descriptors, while the direct
		/// path of reading passes only svc1.
		/// </summary>
		public static ServiceDescriptor svc1 = new ServiceDescriptor()
		{
			Service = primary_svc,
			Characteristics = new Guid[] {read1_char, read2_char, read3_char, write1_char}
		};
		public static ServiceDescriptor svc2 = new ServiceDescriptor()
		{
			Service = di_svc,
			Characteristics = new Guid[] {di_serialno_char}
		};
	}
		
	public class BluetoothBloodPressure3 : BluetoothStateMachine
	{
		/// <summary>
		/// Each *Acked method in the states is called twice, once with false right after the write
		/// and once with true from OnBluetoothDataSent; this flag picks which call advances the
		/// protocol, so false proceeds immediately and true waits for the stack's write
		/// confirmation.
		/// </summary>
		public bool ACK_FROM_STACK = false; 

		public bool useKindleWorkarounds { get; private set; } = false;

		public DateTime Epoch { get;  private set; }

		public DataModel DataModel { get;  private set; }

		private BloodPressure3Device current_device_;	
		public BloodPressure3Device CurrentDevice {
			get => current_device_;
			// Setting also persists the record under the local key the constructor reads back, so
			// a paired monitor survives restarts.
			set
			{
				current_device_ = value;
				DataModel.SetObjectLocalParameter<BloodPressure3Device>("bloodpressure3-device", current_device_);
			}
		}
			
		public bool READ_VIA_SCAN = true;

		public override void RunInForeground(Action a)
		{
			Device.BeginInvokeOnMainThread(a);
		}

		public BluetoothBloodPressure3 (IStateMachineDelegate d)
			: base(CommonApp.CurrentCommonApp.getThreadService(), CommonApp.CurrentCommonApp.getLogger(), CommonApp.CurrentCommonApp.getBluetoothManager(), "Blood Pressure 3", 
				d, true)
		{
			// useKindleWorkarounds is set only on Android, and only when the lowercased platform
			// description contains one vendor substring and one of two model substrings.
			if (Xamarin.Forms.Device.RuntimePlatform == "Android")
			{
				string dev = CommonApp.CurrentCommonApp.getPlatformDescriptionString().ToLower(); 
				if (dev.Contains("amazon"))
				{
					if (dev.Contains("kf") || dev.Contains("kindle fire"))
					{
						useKindleWorkarounds = true;
					}
				}
			}

			DataModel = CommonApp.CurrentCommonApp.getDataModel();

			// Device timestamps and the pairing account id are counted in seconds from this date.
			Epoch = new DateTime(2010, 1, 1);

			// Get any stored device, or default with no device id
			current_device_ = DataModel.GetObjectLocalParameter<BloodPressure3Device>("bloodpressure3-device");

			// Every state field is filled before State is set, so transitions out of the first
			// state find their targets.
			State_HowTo = new BluetoothBloodPressure3State_HowTo(this);
			State_Setup = new BluetoothBloodPressure3State_Setup(this);
			State_Pair = new BluetoothBloodPressure3State_Pair(this);
			State_PutOnStrap = new BluetoothBloodPressure3State_PutOnStrap(this);
			State_Read = new BluetoothBloodPressure3State_Read(this);
			State_Failed = new BluetoothBloodPressure3State_Failed(this);
			State_TooOld = new BluetoothBloodPressure3State_TooOld(this);
			State_WrongUser = new BluetoothBloodPressure3State_WrongUser(this);
			State_BluetoothCheck = new BluetoothBloodPressure3State_BluetoothCheck(this);

			State = State_BluetoothCheck;
		}

		public BluetoothBloodPressure3State State_Setup;
		public BluetoothBloodPressure3State State_Pair;
		public BluetoothBloodPressure3State State_PutOnStrap;
		public BluetoothBloodPressure3State State_Read;
		public BluetoothBloodPressure3State State_Failed;
		public BluetoothBloodPressure3State State_TooOld;
		public BluetoothBloodPressure3State State_WrongUser;
		public BluetoothBloodPressure3State State_HowTo;
		public BluetoothBloodPressure3State_BluetoothCheck State_BluetoothCheck;

		/// <summary>
		/// Hands the request to the view, which shuts this machine down; nothing happens if the
		/// delegate is not that view.
		/// </summary>
		public void Change()
		{
			(GetDelegate() as BluetoothBloodPressure3View)?.Change();
		} 
	}

	public class BluetoothBloodPressure3View : StateMachineView
	{
		private BluetoothBloodPressure3 state_machine_;


		private Action<IList<string>, string> done_action_;
		private Action change_action_;

		public BluetoothBloodPressure3View(Action<IList<string>, string> done_action, Action choose_again)
		{
			state_machine_ = new BluetoothBloodPressure3(this);
			done_action_ = done_action;
			change_action_ = choose_again;
			DefaultTitle = Vernacular.Catalog.GetString("Blood Pressure3", "Page Title");
		}

		public void Change()
		{
			// Shutdown runs before the callback, so the machine is stopped before the caller moves
			// on.
			state_machine_.Shutdown(); 
			change_action_();
		}

		public override void Done()
		{
			state_machine_.Shutdown(); 
			// These key names match those the Read state stores, and the second argument is the
			// prefix that state puts before the serial number in its data key.
			done_action_(new List<string>()
            {
                "Systolic-Blood-Pressure",
                "Diastolic-Blood-Pressure",
                "Pulse"
            },
				"bloodpressure/bloodpressure3");
		}

		protected override void OnRemoved()
		{
			base.OnRemoved();
			// Shuts the machine down when the page is removed, even if neither Done nor Change
			// ran.
			state_machine_.Shutdown();
		}

	}

}
