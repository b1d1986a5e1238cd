/*
 * View model for reading and setting up the Buddy pedometer through the Pogo adapter. It builds
 * one instance of each state, and the states share LastSteps and the Setup state's buffer through
 * it. Its descriptor carries a script that drives the device exchange and reports progress as
 * messages: 255 2 once started, day slots 1 to 8 with 255 3 to 6 while decoding, 255 10 with the
 * setup byte, and 255 20 at the end.
 */
using Miberio.Interfaces;
using Miberio.Core.Interfaces;
using Xamarin.Forms;
using Miberio.Model.Entities;

namespace Miberio.Core.ViewModels
{
	public class PogoBuddyViewModel : PogoForegroundViewModel
	{
		/// <summary>
		/// The script runs as named states from /start/ to /finish/, each with :init:, :data: and
		/// :sent: handlers, plus :setupinfo: in /setup/. Its own comments lay out scratch ranges:
		/// 0-7 pipe input, 8-15 pipe output, 100-199 memory copy, 200-1200 message buffer.
		/// /receiving/ adds 6 to a counter per pass until it equals 96. decode8 to decode5 call
		/// decode-day eight times with data offsets 10 to 90, day offsets 0 to -7 and slots 8 down
		/// to 1, storing day offset times 288 as value 13. /setup/ sends 255 10, then the setup
		/// states resend scratch from 100 and 106, setup6 first setting 0x04 in byte 101.
		/// </summary>
		private static PogoDescriptor _descriptor = new PogoDescriptor { Pid = 28865, Vid = 3141, Script = "\n\t\t\t# 0-7 pipe input buffer\n\t\t\t# 8-15 pipe output buffer\n\t\t\t# 100-199 memory copy\n\t\t\t# 200-1200 message buffer\n\n\n#define STRIDE_BCD 0x60\n#define WEIGHT_BCD 0x80\n#define STEPS_LO_BCD 0x0000\n#defing STEPS_HI_BCD 0x0001\n#define METRIC 1\n#define DATE_MIN_BCD 0x30\n#define DATE_HOUR_BCD 0x15\n\n\t\t\t{clear-message}\n\t\t\t  200 1000 init-message 200 1000 zero-scratch\n\n\n\t\t\t{nib0}\n\t\t\t0x0f and\n\n\t\t\t{nib1}\n\t\t\t4 rshift 0x0f and\n\n\t\t\t{nib2}\n\t\t\t8 rshift 0x0f and\n\n\t\t\t{nib3}\n\t\t\t12 rshift 0x0f and\n\n\t\t\t{msn}\n\t\t\t  100 add get-scratch nib1\n\n\t\t\t{lsn}\n\t\t\t  100 add get-scratch nib0\n\n\t\t\t{decode-lsn} # data-offset\n\t\t\t  d= # data-offset in c\n\t\t\t  d lsn\n\t\t\t  d msn 10 mul add\n\t\t\t  d 1 add d=\n\t\t\t  d lsn 100 mul add\n\t\t\t  d msn 1000 mul add\n\t\t\t  d 1 add d=\n\t\t\t  extend d lsn extend 1000 extend dmul dadd 100 extend dmul\n\n\t\t\t{decode-msn} # data-offset\n\t\t\t  d= # data-offset in c\n\t\t\t  d msn\n\t\t\t  d 1 add d=\n\t\t\t  d lsn 10 mul add\n\t\t\t  d msn 100 mul add\n\t\t\t  d 1 add d=\n\t\t\t  d lsn 1000 mul add\n\t\t\t  extend d msn extend 1000 extend dmul dadd 100 extend dmul\n\n\t\t\t{decode-day} # data-offset time-offset data-slot\n\t\t\t  a= # data slot in a\n\t\t\t  b= # time offset in b\n\t\t\t  c= # data offset in c\n\t\t\t  a 1 c decode-lsn set-message-d\n\t\t\t  a 2 c 2 add decode-msn set-message-d\n\t\t\t  a 3 c 5 add decode-lsn set-message-d\n\t\t\t  a 4 c 7 add decode-msn set-message-d\n\t\t\t  a 13 b 288 mul set-message\n\n\t\t\t/start/\n\t\t\t :init:\n\t\t\t  8 0 1 pipe\n\t\t\t  clear-message 255 1 1 set-message send\n\t\t\t :sent:\n\t\t\t   [startup] state\n\t\t\t :data:\n\n\t\t\t/startup/\n\t\t\t :init:\n\t\t\t  8 8 zero-scratch 2 15 set-scratch\n\t\t\t  0x2109 0x0200 0 8 8 usbctl\n\t\t\t :data:\n\t\t\t  psize 8 eq not if return endif\n\t\t\t  5 get-scratch 0x0f and\n\t\t\t  dup 2 eq exch 4 eq or if [started] state endif\n\t\t\t  [startup] state\n\n\t\t\t/started/\n\t\t\t :init:\n\t\t\t  clear-message 255 2 1 set-message send\n\t\t\t :sent:\n\t\t\t  [receiving] state\n\t\t\t :data:\n\n\t\t\t/receiving/\n\t\t\t :init:\n\t\t\t  6 get-scratch a= 0 6 from-scratch 6 reverse a 100 add 6 to-scratch a 6 add a=\n\t\t\t  a 96 eq if [received] state endif\n\t\t\t  a dup 8 set-scratch 14 set-scratch\n\t\t\t  0x2109 0x0200 0 8 8 usbctl\n\t\t\t:data:\n\t\t\t psize 8 eq not if return endif\n\t\t\t [receiving] state\n\n\t\t\t/received/\n\t\t\t :init:\n\t\t\t  clear-message 255 3 1 set-message 254 2 100 96 set-message-s send\n\t\t\t :sent:\n\t\t\t  [decode8] state\n\t\t\t :data:\n\n\t\t\t/decode8/\n\t\t\t:init: clear-message 10 0 8 decode-day 30 -1 7 decode-day 255 3 1 set-message send\n\t\t\t:data:\n\t\t\t:sent: [decode7] state\n\n\t\t\t/decode7/\n\t\t\t:init: clear-message 40 -2 6 decode-day  50 -3 5 decode-day  255 4 1 set-message send\n\t\t\t:data:\n\t\t\t:sent: [decode6] state\n\n\t\t\t/decode6/\n\t\t\t:init: clear-message 60 -4 4 decode-day 70 -5 3 decode-day  255 5 1 set-message send\n\t\t\t:data:\n\t\t\t:sent: [decode5] state\n\n\t\t\t/decode5/\n\t\t\t:init: clear-message 80 -6 2 decode-day 90 -7 1 decode-day  255 6 1 set-message send\n\t\t\t:data:\n\t\t\t:sent: [presetup] state\n\n\t\t\t/presetup/\n\t\t\t:init:\n\t\t\tclear-message 255 7 1 set-message 254 2 100 96 set-message-s send\n\t\t\t:sent:\n\t\t\t[setup] state\n\t\t\t:data:\n\n\t\t\t/setup/\n\t\t\t:init:\n\n\t\t\t clear-message 255 10 101 get-scratch  set-message send \n\n\t\t\t:setupinfo:\n\t\t\t [setup2] state\n\t\t\t:sent:\n\t\t\t:data:\n\n\t\t\t/setup2/\n\t\t\t:init:\n\t\t\t8 8 zero-scratch 2 15 set-scratch\n\t\t\t0x2109 0x0200 0 8 8 usbctl\n\t\t\t:data:\n\t\t\tpsize 8 eq not if return endif\n\t\t\t5 get-scratch 0x0f and\n\t\t\tdup 2 eq exch 4 eq or if [setup3] state endif\n\t\t\t[setup2] state\n\n\t\t\t/setup3/\n\t\t\t:init:\n\t\t\t100 6 from-scratch 6 reverse 8 6 to-scratch 0 14 set-scratch 3 15 set-scratch\n\t\t\t0x2109 0x0200 0 8 8 usbctl\n\t\t\t:data:\n\t\t\tpsize 8 eq not if [setup4] state endif\n\n\t\t\t/setup4/\n\t\t\t:init:\n\t\t\t106 6 from-scratch 6 reverse 8 6 to-scratch 6 14 set-scratch 3 15 set-scratch\n\t\t\t0x2109 0x0200 0 8 8 usbctl\n\t\t\t:data:\n\t\t\tpsize 8 eq not if [setup5] state endif\n\n\t\t\t/setup5/\n\t\t\t:init:\n\t\t\t8 8 zero-scratch 2 15 set-scratch\n\t\t\t0x2109 0x0200 0 8 8 usbctl\n\t\t\t:data:\n\t\t\tpsize 8 eq not if return endif\n\t\t\t5 get-scratch 0x0f and\n\t\t\tdup 2 eq exch 4 eq or if [setup6] state endif\n\t\t\t[setup5] state\n\n\t\t\t/setup6/\n\t\t\t:init:\n\t\t\t101 get-scratch 0x04 or 101 set-scratch\n\t\t\t100 6 from-scratch 6 reverse 8 6 to-scratch 0 14 set-scratch 3 15 set-scratch\n\t\t\t0x2109 0x0200 0 8 8 usbctl\n\t\t\t:data:\n\t\t\tpsize 8 eq not if [finish] state endif\n\n\n\t\t\t/finish/\n\t\t\t:init:\n\t\t\t clear-message 255 20 1 set-message send\n\n\t\t\t:data:\n\t\t\t:sent:\n\t\t\t finish\n\n\t\t\t" };

		public PogoBuddyState_PlugPogo State_PlugPogo;
		public PogoBuddyState_PlugDevice State_PlugDevice;
		public PogoBuddyState_Downloading State_Downloading;
		public PogoBuddyState_Read State_Read;
		public PogoBuddyState_Units State_Units;
		public PogoBuddyState_Done State_Done;
		public PogoBuddyState_Error State_Error;
		public PogoBuddyState_Setup State_Setup;
		public PogoBuddyState_Wait State_Wait;
		/// <summary>
		/// Read passes BuddyDeviceType and the BuddyDataPos values to RecordNewData as the device
		/// type and the positions of steps, calories, distance and duration.
		/// </summary>
		public static int BuddyDeviceType = 2;
		public static int BuddyDataPos_Steps = 1;
		public static int BuddyDataPos_Calories = 2;
		public static int BuddyDataPos_Distance = 3;
		public static int BuddyDataPos_Duration = 4;
		/// <summary>
		/// Set by Read from the day with offset 0; it keeps its earlier value, 0 at first, if no
		/// such day arrives.
		/// </summary>
		public double LastSteps;


		public PogoBuddyViewModel(IPogoManager bt, INavigator nav, IAuthenticationService auth, IHealthDataService upload) : base(bt, nav, auth, upload, "Buddy Pedometer")
		{
			State_PlugDevice = new PogoBuddyState_PlugDevice(this);
			State_PlugPogo = new PogoBuddyState_PlugPogo(this);
			State_Downloading = new PogoBuddyState_Downloading(this);
			State_Read = new PogoBuddyState_Read(this);
			State_Setup = new PogoBuddyState_Setup(this);
			State_Units = new PogoBuddyState_Units(this);
			State_Done = new PogoBuddyState_Done(this);
			State_Error = new PogoBuddyState_Error(this);
			State_Wait = new PogoBuddyState_Wait(this);

			// Every instance shares the one static descriptor and its script.
			Descriptor = _descriptor;
			// Each session starts by asking for the Pogo to be plugged in, and Error returns here
			// too.
			CurrentState = State_PlugPogo;

			HelpKey = "help_bstep";
		}
	}
}
