/*
 * Sets up the view model for reading a Buddy Step device through a Pogo. It creates the nine state
 * objects, each given this view model, points Descriptor at a shared static descriptor and starts
 * in State_PlugPogo. The descriptor's script is a stack-based program of routines in braces and
 * states in slashes, each with :init:, :sent: and :data: handlers. Its states run start, startup,
 * started, receiving and received, then decode8 down to decode5, then presetup, setup, setup2 to
 * setup6 and finish.
 */
using Miberio;
using Miberio.Core.Interfaces;
using Miberio.Interfaces;
using Miberio.Helpers;

namespace Miberio.Core.ViewModels
{
	public class PogoBuddyStepViewModel : PogoForegroundViewModel
	{
		/// <summary>
		/// Public static and not read-only, so any code can change these values for every instance.
		/// </summary>
		public static int BuddyDeviceType = 2;
		/// <summary>
		/// The message positions 1 to 4 that the script's decode-day routine writes match these
		/// BuddyDataPos values in number.
		/// </summary>
		public static int BuddyDataPos_Steps = 1;
		public static int BuddyDataPos_Calories = 2;
		public static int BuddyDataPos_Distance = 3;
		public static int BuddyDataPos_Duration = 4;
      
		/// <summary>
		/// Each state object is created once in the constructor with this view model.
		/// </summary>
		public PogoBuddyStepState_PlugPogo    State_PlugPogo    ;
		public PogoBuddyStepState_PlugDevice  State_PlugDevice  ;
		public PogoBuddyStepState_Downloading State_Downloading ;
		public PogoBuddyStepState_Read        State_Read        ;
		public PogoBuddyStepState_Units       State_Units       ;
		public PogoBuddyStepState_Done        State_Done        ;
		public PogoBuddyStepState_Error       State_Error       ;
      	public PogoBuddyStepState_Setup       State_Setup       ;
        public PogoBuddyStepState_Wait        State_Wait        ;

		/// <summary>
		/// Static, so every instance shares one descriptor and script. In the script, startup,
		/// setup2 and setup5 loop until a reply passes the test for 2 or 4. Receiving re-enters
		/// itself after each 8-byte reply until counter a equals 96. Setup3, setup4 and setup6 move
		/// on when a reply's size is not 8, and setup waits for a :setupinfo: event. Each decode
		/// state calls decode-day twice, with data slots from 8 down to 1 and time offsets from 0
		/// down to -7. It then sends and moves on when :sent: fires. Decode-day also writes
		/// position 13 as the time offset times 288.
		/// </summary>
		private static PogoDescriptor _descriptor = new PogoDescriptor() {
			Pid = 28865,
			Vid = 3141,
			Script = @"
			# 0-7 pipe input buffer
			# 8-15 pipe output buffer
			# 100-199 memory copy
			# 200-1200 message buffer


#define STRIDE_BCD 0x60
#define WEIGHT_BCD 0x80
#define STEPS_LO_BCD 0x0000
#defing STEPS_HI_BCD 0x0001
#define METRIC 1
#define DATE_MIN_BCD 0x30
#define DATE_HOUR_BCD 0x15

			{clear-message}
			  200 1000 init-message 200 1000 zero-scratch


			{nib0}
			0x0f and

			{nib1}
			4 rshift 0x0f and

			{nib2}
			8 rshift 0x0f and

			{nib3}
			12 rshift 0x0f and

			{msn}
			  100 add get-scratch nib1

			{lsn}
			  100 add get-scratch nib0

			{decode-lsn} # data-offset
			  d= # data-offset in c
			  d lsn
			  d msn 10 mul add
			  d 1 add d=
			  d lsn 100 mul add
			  d msn 1000 mul add
			  d 1 add d=
			  extend d lsn extend 1000 extend dmul dadd 100 extend dmul

			{decode-msn} # data-offset
			  d= # data-offset in c
			  d msn
			  d 1 add d=
			  d lsn 10 mul add
			  d msn 100 mul add
			  d 1 add d=
			  d lsn 1000 mul add
			  extend d msn extend 1000 extend dmul dadd 100 extend dmul

			{decode-day} # data-offset time-offset data-slot
			  a= # data slot in a
			  b= # time offset in b
			  c= # data offset in c
			  a 1 c decode-lsn set-message-d
			  a 2 c 2 add decode-msn set-message-d
			  a 3 c 5 add decode-lsn set-message-d
			  a 4 c 7 add decode-msn set-message-d
			  a 13 b 288 mul set-message

			/start/
			 :init:
			  8 0 1 pipe
			  clear-message 255 1 1 set-message send
			 :sent:
			   [startup] state
			 :data:

			/startup/
			 :init:
			  8 8 zero-scratch 2 15 set-scratch
			  0x2109 0x0200 0 8 8 usbctl
			 :data:
			  psize 8 eq not if return endif
			  5 get-scratch 0x0f and
			  dup 2 eq exch 4 eq or if [started] state endif
			  [startup] state

			/started/
			 :init:
			  clear-message 255 2 1 set-message send
			 :sent:
			  [receiving] state
			 :data:

			/receiving/
			 :init:
			  6 get-scratch a= 0 6 from-scratch 6 reverse a 100 add 6 to-scratch a 6 add a=
			  a 96 eq if [received] state endif
			  a dup 8 set-scratch 14 set-scratch
			  0x2109 0x0200 0 8 8 usbctl
			:data:
			 psize 8 eq not if return endif
			 [receiving] state

			/received/
			 :init:
			  clear-message 255 3 1 set-message 254 2 100 96 set-message-s send
			 :sent:
			  [decode8] state
			 :data:

			/decode8/
			:init: clear-message 10 0 8 decode-day 30 -1 7 decode-day 255 3 1 set-message send
			:data:
			:sent: [decode7] state

			/decode7/
			:init: clear-message 40 -2 6 decode-day  50 -3 5 decode-day  255 4 1 set-message send
			:data:
			:sent: [decode6] state

			/decode6/
			:init: clear-message 60 -4 4 decode-day 70 -5 3 decode-day  255 5 1 set-message send
			:data:
			:sent: [decode5] state

			/decode5/
			:init: clear-message 80 -6 2 decode-day 90 -7 1 decode-day  255 6 1 set-message send
			:data:
			:sent: [presetup] state

			/presetup/
			:init:
			clear-message 255 7 1 set-message 254 2 100 96 set-message-s send
			:sent:
			[setup] state
			:data:

			/setup/
			:init:

			 clear-message 255 10 101 get-scratch  set-message send 

			:setupinfo:
			 [setup2] state
			:sent:
			:data:

			/setup2/
			:init:
			8 8 zero-scratch 2 15 set-scratch
			0x2109 0x0200 0 8 8 usbctl
			:data:
			psize 8 eq not if return endif
			5 get-scratch 0x0f and
			dup 2 eq exch 4 eq or if [setup3] state endif
			[setup2] state

			/setup3/
			:init:
			100 6 from-scratch 6 reverse 8 6 to-scratch 0 14 set-scratch 3 15 set-scratch
			0x2109 0x0200 0 8 8 usbctl
			:data:
			psize 8 eq not if [setup4] state endif

			/setup4/
			:init:
			106 6 from-scratch 6 reverse 8 6 to-scratch 6 14 set-scratch 3 15 set-scratch
			0x2109 0x0200 0 8 8 usbctl
			:data:
			psize 8 eq not if [setup5] state endif

			/setup5/
			:init:
			8 8 zero-scratch 2 15 set-scratch
			0x2109 0x0200 0 8 8 usbctl
			:data:
			psize 8 eq not if return endif
			5 get-scratch 0x0f and
			dup 2 eq exch 4 eq or if [setup6] state endif
			[setup5] state

			/setup6/
			:init:
			101 get-scratch 0x04 or 101 set-scratch
			100 6 from-scratch 6 reverse 8 6 to-scratch 0 14 set-scratch 3 15 set-scratch
			0x2109 0x0200 0 8 8 usbctl
			:data:
			psize 8 eq not if [finish] state endif


			/finish/
			:init:
			 clear-message 255 20 1 set-message send

			:data:
			:sent:
			 finish

			"
		};

		public double LastSteps;

		public PogoBuddyStepViewModel (IPogoManager bt, INavigator nav, IAuthenticationService auth, IHealthDataService upload) : base(bt, nav, auth, upload, "Buddy Step")
		{
			// All states are built before CurrentState is assigned, so the starting state already
			// exists.
			State_PlugDevice = new PogoBuddyStepState_PlugDevice (this);
			State_PlugPogo = new PogoBuddyStepState_PlugPogo (this);
			State_Downloading = new PogoBuddyStepState_Downloading (this);
			State_Read = new PogoBuddyStepState_Read (this);
			State_Setup = new PogoBuddyStepState_Setup (this);
			State_Units = new PogoBuddyStepState_Units (this);
			State_Done = new PogoBuddyStepState_Done (this);
			State_Error = new PogoBuddyStepState_Error (this);
            State_Wait = new PogoBuddyStepState_Wait(this);
			Descriptor = _descriptor;
			CurrentState = State_PlugPogo;
			HelpKey = "help_bstep2";
		} 
	}
}
