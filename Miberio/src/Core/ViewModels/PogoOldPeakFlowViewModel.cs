/*
 * Sets up a foreground view model that runs a peak-flow reading session through a USB adapter. The
 * static descriptor holds the adapter's vendor and product IDs and a state-machine script that
 * runs on the adapter. The constructor builds the C# state objects, installs that descriptor and
 * starts at State_Init. The script first sends single 0x96 bytes until the bytes 0x96 0x96 0x01
 * 0x2f arrive in order, then reads 1224 bytes into scratch from offset 2000 and decodes them into
 * messages. It then runs sixteen clear steps and eight setup steps and finishes, sending a message
 * tagged 255 with codes 1 to 4 at each phase change.
 */
using Xamarin.Forms;
using Miberio.Core.Interfaces;
using Miberio.Interfaces;

using Miberio.Core;


namespace Miberio.Core.ViewModels
{
	/// <summary>
	/// In the script, cooked maps an index byte to a scratch slot as high nibble times 19, plus low
	/// nibble, plus 2010, so 0x3c maps to 3*19+12+2010 = 2079. Decode reads the pointers a and b
	/// from cooked 0x3c to 0x3f and goes to presetup unless both lie in 0..239. The record count c
	/// wraps around 240 slots: a=3 and b=7 give 7-3+1 = 5, while a=230 and b=5 give 240-(230-5-1) =
	/// 16. Records are read backwards from b, each at cooked index b*4+0x40, and b wraps from 0 to
	/// 239.
	/// </summary>
	public class PogoOldPeakFlowViewModel : PogoForegroundViewModel
	{

		/// <summary>
		/// Device script and USB vendor/product IDs used to find the adapter. The script is a stack
		/// language run on the adapter side. Its scratch layout is listed at the top. States in
		/// slashes handle :init:, :data:, :timeout: and :sent: events, and each [name] state call
		/// moves to another state.
		/// </summary>
		static PogoDescriptor _descriptor = new PogoDescriptor{
			Pid = 0x6001,
			Vid = 0x0403,
			Script = @"
				# 0-63 pipe input buffer
				# 64-72 write buffer
				# 70-74 read 4 buffer
				# 75-80 time
				# 100-1999 message-buffer
				# 2000-3224 raw data

				{clear-message}
				 100 1500 init-message 100 1500 zero-scratch

				{cooked}
				 dup 4 rshift 0x0f and 19 mul exch 0x0f and add 2010 add get-scratch

				{read-ping}
				  psize 2 gt not if return endif
				  2 psize 1 sub 1 loop
				     71 get-scratch 70 set-scratch
				     72 get-scratch 71 set-scratch
				     73 get-scratch 72 set-scratch
				     0 index get-scratch 73 set-scratch
				     70 get-scratch 0x96 eq
				     71 get-scratch 0x96 eq and
				     72 get-scratch 0x01 eq and
				     73 get-scratch 0x2f eq and
				     if [probed] event endif
				  end

				{read-count}
				 psize 2 gt not if return endif
				 a psize 2 sub sub a= a 0 gt not if 10 timer endif

				{send-96}
				 0x96 64 set-scratch 2 64 1 usbwrite

				{send-4}
				 64 4 to-scratch 2 64 4 usbwrite

				/start/
				 :init:
				  64 0 1 pipe
				  0x4000 0      0 64 0 usbctl
				  0x4002 0      0 64 0 usbctl
				  0x4001 0x0303 0 64 0 usbctl
				  0x4000 2      0 64 0 usbctl
				  0x4000 1      0 64 0 usbctl
				  0x4003 0x4138 0 64 0 usbctl
				  0x4004 8      0 64 0 usbctl
				  0x4003 0x04e2 0 64 0 usbctl
				  0x4000 1      0 64 0 usbctl
				 [probe] state
				:data:

				/probe/
				:init:
				 50 timer
				 64 8 zero-scratch
				 0x96 64 set-scratch
				 2 64 1 usbwrite
				:data:
				 read-ping
				:timeout:
				 2 64 1 usbwrite
				 50 timer
				:probed:
				 [fetch] state



				/fetch/
				 :init:
				  
				  64 8 zero-scratch
				  0x55 64 set-scratch
				  0x0d 65 set-scratch
				  0x0a 66 set-scratch
				  0x3d 67 set-scratch
				  2 64 4 usbwrite
				  0 a=
				  clear-message 255 1 1 set-message send
				 :data:
				  psize 2 gt not if return endif
				  a 2000 add 2 psize 2 sub copy-scratch
				  psize 2 sub a add a=
				  a 1224 eq if [decode] state endif
				 :timeout:
				 :sent:

				/decode/
				 :init:
				  0x3c cooked 8 lshift 0x3d cooked or a=
				  0x3e cooked 8 lshift 0x3f cooked or b=

				  clear-message

				  201 1 a set-message 201 2 b set-message

				  a 239 gt a -1 gt not or b 239 gt or b -1 gt not or if [presetup] state endif

				  b a 1 sub gt if b a sub 1 add else 240 a b sub 1 sub sub endif c=
				  c 0 eq if [presetup] endif
				  201 3 c set-message
				  0
				  forever
				    b 4 mul 0x40 add d=
				    c 2 d cooked extend 5 extend dmul set-message-d
				    c 1 d 1 add cooked extend 500 extend dmul  set-message-d
				    d 2 add cooked 8 lshift d 3 add cooked or sub dup
				    c 13 rot set-message
				    c 1 sub c= c 0 eq if 0 break endif
				    b 0 eq if 239 b= else b 1 sub b= endif
				  end

				drop

				   [presetup] state

				 :data:

				/presetup/
				 :init:
				  255 2 1 set-message send
				 :sent:
				  [clear1] state
				 :data:

				/clear1/ :init: 50 timer  4 a= send-96 :data: read-count :read-flushed: [clear2] state :timeout: [read-flushed] event
				/clear2/ :init: 50 timer  4 a= 0x64 0x00 0x3c 0xff send-4 :data: read-count :read-flushed: [clear3] state :timeout: [read-flushed] event
				/clear3/ :init: 50 timer  4 a= send-96 :data: read-count :read-flushed: [clear4] state :timeout: [read-flushed] event
				/clear4/ :init: 50 timer  4 a= 0x63 0x00 0x3c 0x3d send-4 :data: read-count :read-flushed: [clear5] state :timeout: [read-flushed] event
				/clear5/ :init: 50 timer  4 a= send-96 :data: read-count :read-flushed: [clear6] state :timeout: [read-flushed] event
				/clear6/ :init: 50 timer  4 a= 0x64 0x00 0x3d 0xff send-4 :data: read-count :read-flushed: [clear7] state :timeout: [read-flushed] event
				/clear7/ :init: 50 timer  4 a= send-96 :data: read-count :read-flushed: [clear8] state :timeout: [read-flushed] event
				/clear8/ :init: 50 timer  4 a= 0x63 0x00 0x3d 0x3d send-4 :data: read-count :read-flushed: [clear9] state :timeout: [read-flushed] event
				/clear9/ :init: 50 timer  4 a= send-96 :data: read-count :read-flushed: [clear10] state :timeout: [read-flushed] event
				/clear10/ :init: 50 timer  4 a= 0x64 0x00 0x3e 0xff send-4 :data: read-count :read-flushed: [clear11] state :timeout: [read-flushed] event
				/clear11/ :init: 50 timer  4 a= send-96 :data: read-count :read-flushed: [clear12] state :timeout: [read-flushed] event
				/clear12/ :init: 50 timer  4 a= 0x63 0x00 0x3e 0x3d send-4 :data: read-count :read-flushed: [clear13] state :timeout: [read-flushed] event
				/clear13/ :init: 50 timer  4 a= send-96 :data: read-count :read-flushed: [clear14] state :timeout: [read-flushed] event
				/clear14/ :init: 50 timer  4 a= 0x64 0x00 0x3f 0xff send-4 :data: read-count :read-flushed: [clear15] state :timeout: [read-flushed] event
				/clear15/ :init: 50 timer  4 a= send-96 :data: read-count :read-flushed: [clear16] state :timeout: [read-flushed] event
				/clear16/ :init: 50 timer  4 a= 0x63 0x00 0x3f 0x3d send-4 :data: read-count :read-flushed: [preclear] state :timeout: [read-flushed] event

				/preclear/
				 :init:
				  0 timer clear-message 255 3 1 set-message
				  send
				 :sent:
				  [setup1] state
				 :data:

				/setup1/ :init: 50 timer 4 a= send-96 :data: read-count :read-flushed: [setup2] state :timeout: [read-flushed] event
				/setup2/ :init: 50 timer 4 a= 0x64 0x00 0x21 400 10 div send-4 :data: read-count :read-flushed: [setup3] state :timeout: [read-flushed] event
				/setup3/ :init: 50 timer 4 a= send-96 :data: read-count :read-flushed: [setup4] state :timeout: [read-flushed] event
				/setup4/ :init: 50 timer 4 a= 0x63 0x00 0x21 0x3d send-4 :data: read-count :read-flushed: [setup5] state :timeout: [read-flushed] event
				/setup5/ :init: 50 timer 4 a= send-96 :data: read-count :read-flushed: [setup6] state :timeout: [read-flushed] event
				/setup6/ :init: 50 timer 4 a= 0x64 0x00 0x22 400 10 div send-4 :data: read-count :read-flushed: [setup7] state :timeout: [read-flushed] event
				/setup7/ :init: 50 timer 4 a= send-96 :data: read-count :read-flushed: [setup8] state :timeout: [read-flushed] event
				/setup8/ :init: 50 timer 4 a= 0x63 0x00 0x22 0x3d send-4 :data: read-count :read-flushed: [alldone] state :timeout: [read-flushed] event




				/alldone/
				 :init:
				  0 timer clear-message 255 4 1 set-message send
				 :data:
				 :sent:
				  finish

			"
		};


		/// <summary>
		/// Device type and data positions are passed with each reading, so they must keep the
		/// values the backend expects.
		/// </summary>
		public static int PogoOldPeakflowDeviceType = 6;
		/// <summary>
		/// Each clear and setup step in the script sets a=4 and then sends either one 0x96 byte or
		/// a four-byte command. read-count subtracts each packet's length minus 2 from a, and once
		/// a reaches zero it starts a 10 timer. Either that timer or the step's own 50 timer raises
		/// read-flushed, which moves to the next step.
		/// </summary>
		public static int PogoOldPeakflowDataPos_PEF = 1;
		/// <summary>
		/// PEF and FEV must keep distinct positions, because each position places one value within
		/// a reading.
		/// </summary>
		public static int PogoOldPeakflowDataPos_FEV = 2;

		/// <summary>
		/// State_TakeReadings is declared with the Init state type and is never assigned in the
		/// constructor, so it stays null.
		/// </summary>
		public OldPeakFlowState_Init State_Init; 
		public OldPeakFlowState_PlugPogo State_PlugPogo;
		public OldPeakFlowState_PlugDevice State_PlugDevice;
		public OldPeakFlowState_Init State_TakeReadings;
		/// <summary>
		/// Only this readings state is built in the constructor, so any code that needs a readings
		/// state object must use this field rather than State_TakeReadings.
		/// </summary>
		public OldPeakFlowState_TakeReadings2 State_TakeReadings2;
		public OldPeakFlowState_Read State_Read;
		public OldPeakFlowState_Setup State_Setup;
		public OldPeakFlowState_Clear State_Clear;
		public OldPeakFlowState_Done State_Done;
		public OldPeakFlowState_Error State_Error;
		/// <summary>
		/// State_Error and State_NoReadings are built next to the other states. This keeps every
		/// failure or empty-result path inside the same model that the states share.
		/// </summary>
		public OldPeakFlowState_NoReadings State_NoReadings;

		/// <summary>
		/// Hold the last peak expiratory flow and FEV values. Both start at zero until a reading is
		/// stored.
		/// </summary>
		public double LastPef = 0.0;
		public double LastFev = 0.0;

		/// <summary>
		/// Builds every state object before CurrentState is set, because states refer to each other
		/// through this model.
		/// </summary>
		public PogoOldPeakFlowViewModel(IPogoManager bt, INavigator nav, IAuthenticationService auth, IHealthDataService upload) : base(bt,nav,auth,upload,"Peak Flow")
		{
			// Each state gets this model as its owner and reaches the other states through these
			// fields. So every field a state switches to must be assigned here before CurrentState
			// starts the machine.
			State_Init = new OldPeakFlowState_Init(this);
			State_PlugDevice = new OldPeakFlowState_PlugDevice(this);
			State_PlugPogo = new OldPeakFlowState_PlugPogo(this);
			State_Setup = new OldPeakFlowState_Setup(this);
			State_Read = new OldPeakFlowState_Read(this);
			State_Clear = new OldPeakFlowState_Clear(this);
			State_Done = new OldPeakFlowState_Done(this);
			State_Error = new OldPeakFlowState_Error(this);
			State_TakeReadings2 = new OldPeakFlowState_TakeReadings2(this);
			// Ten state objects are built here. The eleventh field, State_TakeReadings, is the one
			// left without an object.
			State_NoReadings = new OldPeakFlowState_NoReadings(this);

			// The descriptor must be assigned before any state runs, so that the adapter gets this
			// device's script.
			Descriptor = _descriptor;
			// CurrentState is assigned last, after every state field and the descriptor are in
			// place. The first state to run therefore sees the full state set and this device's
			// script.
			CurrentState = State_Init;

			HelpKey = "help_uploaddevices";
		}


	}
}
