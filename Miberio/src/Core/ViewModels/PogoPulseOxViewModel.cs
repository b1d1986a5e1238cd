/*
 * Takes a pulse oximeter reading through a POGO adapter, using a state machine owned by
 * PogoPulseOxViewModel. The view model installs a descriptor whose script collects samples on the
 * adapter and sends messages back to the app. The states react to those messages. Data key (1,2)
 * carries the finger flag: PlugDevice clears the samples and moves to Pause, Pause moves to Read
 * when the finger is in, and Read falls back to Pause when it is out. Read appends the samples in
 * key (1,1) until SecondsToGo reaches zero. SetupDone then averages the middle third, records SpO2
 * and pulse, and fills the Done state.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Miberio.Core.Interfaces;
using Miberio.Core.Helpers;
using Miberio.Interfaces;
using Miberio.Interfaces.Helpers;
using Autofac;

using Miberio.Core;


namespace Miberio.Core.ViewModels
{
	/// <summary>
	/// One sample. AddData fills Pulse from the even byte and SpO2 from the odd byte of each byte
	/// pair.
	/// </summary>
	public class PogoPulseOxReading {

		
		public double SpO2 = 0;
		public double Pulse = 0;

	}

	public class PogoPulseOxState_PlugPogo : PogoPulseOxState {

		public PogoPulseOxState_PlugPogo(PogoPulseOxViewModel model) : base(model,"Plug Pogo") 
		{
			TopText = "Plug in the POGO";
			BottomText = "Plug the POGO into your headset port, and click the on button";
			Image = "usb_pulseox_02.jpg";
		}

		public override void OnPogoReady () 
		{
			State = Model.State_PlugDevice;
		}
	}

	public class PogoPulseOxState_PlugDevice : PogoPulseOxState {

		public PogoPulseOxState_PlugDevice(PogoPulseOxViewModel model) : base(model,"Plug Device") 
		{
		}

		/// <summary>
		/// Handles a device that is already attached on entry: the script is started here instead
		/// of waiting for OnDeviceReady.
		/// </summary>
		public override void StateStarted ()
		{
			base.StateStarted ();
			if (IsDeviceReady ()) {
				BottomText = "Turn on the Pulse Oximeter";
				Model.Pogo.run(new byte[]{ },0);
			} else {
				BottomText = "Plug the Pulse Oximeter into the POGO.";
			}
			Image = "usb_pulseox_02.jpg";
		}

		public override void OnDeviceReady () 
		{
			BottomText = "Turn on the Pulse Oximeter";
			Image = "usb_pulseox_01.jpg";
			Model.Pogo.run(new byte[]{ },0);
		}

		/// <summary>
		/// The script's finger byte starts at 255, so a value of 0 or 1 means the oximeter is
		/// reporting. The sample list is created fresh here before Pause, and the other states rely
		/// on this, because Data is allocated only by ResetData.
		/// </summary>
		public override void OnPogoDataReceived (byte[] data)
		{
			base.OnPogoDataReceived (data);
			var decoded = PogoExtensions.decodePogoData (data);
			if (decoded.HasDataKey(1,2)) {
				int finger = Convert.ToInt16 (decoded.GetDataKey(1,2));
				if (finger == 0 || finger == 1) {
					Model.ResetData ();
					State = Model.State_Pause;
				}
			}
		}
	}

	public class PogoPulseOxState_Read : PogoPulseOxState {

		public PogoPulseOxState_Read(PogoPulseOxViewModel model) : base(model,"Reading") 
		{
			TopText = "Reading the Pulse Oximeter";
			BottomText = "Reading the Pulse Oximeter";
			Image = "usb_pulseox_01.jpg";
		}

		public override void StateStarted ()
		{
			base.StateStarted ();
		}

		/// <summary>
		/// A finger value of 0 sets Pause, but the method keeps going, so the samples in the same
		/// message are still added and the timeout check still runs. Once SecondsToGo is zero or
		/// less, SetupDone runs before the switch to Done. Otherwise the countdown text is updated.
		/// </summary>
		public override void OnPogoDataReceived (byte[] data)
		{
			base.OnPogoDataReceived (data);
			var decoded = PogoExtensions.decodePogoData (data);
			if (decoded.HasDataKey(1,2)) {
				int finger = Convert.ToInt16 (decoded.GetDataKey(1,2));
				if (finger == 0) {
					State = Model.State_Pause;
				}
			}
			Model.AddData (decoded);
			int seconds = Model.SecondsToGo ();
			if (seconds <= 0) {
				Model.SetupDone ();
				State = Model.State_Done;
				return;
			}
			BottomText = string.Format ("{0}s to go...", seconds);
		}
	}

	public class PogoPulseOxState_Pause : PogoPulseOxState {

		public PogoPulseOxState_Pause(PogoPulseOxViewModel model) : base(model,"Pause") 
		{
			TopText = "Waiting for the Pulse Oximeter to find your pulse.";
			BottomText = "Make sure your finger is securely in the Pulse Oximeter";
			Image = "usb_pulseox_01.jpg";
		}

		/// <summary>
		/// Samples that arrive while paused are kept and count toward the total used by
		/// SecondsToGo. A finger value of 1 resumes Read.
		/// </summary>
		public override void OnPogoDataReceived (byte[] data)
		{
			base.OnPogoDataReceived (data);
			var decoded = PogoExtensions.decodePogoData (data);
			if (decoded.HasDataKey(1,2)) {
				int finger = Convert.ToInt16 (decoded.GetDataKey(1,2));
				if (finger == 1) {
					State = Model.State_Read;
				}
			}
			Model.AddData (decoded);
		}
	}

	/// <summary>
	/// This state derives from DeviceState, not PogoPulseOxState, so it reaches the view model by
	/// casting RawModel. Pressing Next restarts the flow at PlugPogo.
	/// </summary>
	public class PogoPulseOxState_Error : DeviceState {

		public PogoPulseOxState_Error(PogoPulseOxViewModel model) : base(model,"Error") 
		{
			TopText = "There was an error";
			BottomText = "Something went wrong.  Press next to try again";
			Image = "usb_pulseox_01.jpg";
			Button1Label = "Next";
			Button1Style = "Next";
		}

		public override void OnButton1 ()
		{
			State = (RawModel as PogoPulseOxViewModel).State_PlugPogo;
		}
	}

	/// <summary>
	/// The screen stays empty until SetupDone calls Setup with the averaged values.
	/// </summary>
	public class PogoPulseOxState_Done : ResultsState {

		public PogoPulseOxState_Done(PogoPulseOxViewModel model) : base(model,"Done") 
		{
		}
	}


	public class PogoPulseOxViewModel : PogoForegroundViewModel
	{

		/// <summary>
		/// The USB vendor and product ids plus the script that runs on the adapter. As the script
		/// lays it out, scratch holds the finger flag at 98, a sample buffer from 2100, and two
		/// 1000-byte message buffers at 100 and 1100. Cell 99 switches between the two buffers so
		/// one can fill while the other is sent. :data: ignores packets that are not 9 bytes long.
		/// If bytes 5 and 6 are both zero it sets the flag to 0. Otherwise it sets the flag to 1
		/// and appends byte 5 and then byte 6, which AddData reads as pulse then SpO2. :sent: packs
		/// the samples into key (1,1) and the flag into key (1,2), then resets the counter c.
		/// :timeout2: writes a 9-byte packet and rearms the timer with 20.
		/// </summary>
		static PogoDescriptor _descriptor = new PogoDescriptor{
			Vid = 0x1064,
			Pid = 0xEA60,
			Script = @"
				# 0-63 pipe input buffer
				# 64-79 pipe output
				#
				# c sample counter
				#
				#
				# 98 finger state 0: out 1: in
				# 99 message state (0=init 1: sending 1 2 empty, 2:sending 2 1 empty, 3: sending 1 filling 2, 4: sending 2 filling 1)
				# 100-1099 message buffer 1
				# 1100-2099 message buffer 2
				# 2100-2700 sample buffer
				#

				{store-w} # d loc ->
				 exch #  loc d
				 dup #  loc d d
				 0xff and #  loc d dl
				 exch #  loc dl d
				 8 rshift 0xff and #  loc dl dh
				 rot # dl dh loc
				 dup # dl dh loc loc
				 rot # dl loc loc dh
				 exch # dl loc dh loc
				 1 add # dl loc dh loc+1
				 set-scratch # dl loc
				 set-scratch


				{store-d} # dl dh loc ->
				dup # dl dh loc loc
				rot # dl loc loc dh
				exch # dl loc dh loc
				2 add # dl loc dh loc+2
				store-w # dl loc
				store-w

				{load-w} # loc
				dup # loc loc
				get-scratch # loc dl
				exch # dl loc
				1 add # dl loc+1
				get-scratch # dl dh
				8 lshift or # d



				{load-d} # loc
				dup # loc loc
				load-w # loc dl
				exch # dh loc
				2 add # dh loc+2
				load-w # dh dl

				{init-message2}
				 100 1000 init-message 100 1000 zero-scratch 0 99 set-scratch

				{flush-message} # called when message sent by app
				 99 get-scratch 0 eq if # filling 1: send 1 and switch to 2
				  send 1100 1000 init-message 1100 1000 zero-scratch 1 99 set-scratch return
				 endif
				 99 get-scratch 1 eq if # go to 3: 2 has data and 1 sending
				  3 99 set-scratch return
				 endif
				 99 get-scratch 2 eq if # go to 4: 1 has data and 2 sending
				  4 99 set-scratch return
				 endif

				{sent-message} # called when sent event received by app
				 99 get-scratch 0 eq if
				 endif
				 99 get-scratch 1 eq if
				  init-message2 return
				 endif
				 99 get-scratch 2 eq if
				  init-message2 return
				 endif
				 99 get-scratch 3 eq if
				  send 100 1000 init-message 100 1000 zero-scratch 2 99 set-scratch
				 endif
				 99 get-scratch 4 eq if
				  send 1100 1000 init-message 1100 1000 zero-scratch 1 99 set-scratch
				 endif

				/start/
				 :init:
				  init-message2
				  1 2 -1 set-message
				  flush-message
				  64 0 1 pipe


				  0x4100 0xffff 0 64 0 usbctl
				  0x4103 0x0800 0 64 0 usbctl
				  64 16 zero-scratch 0x80 73 set-scratch 0x20 77 set-scratch
				  0x4113 0x0000 0 64 16 usbctl
				  64 16 zero-scratch 0x11 68 set-scratch 0x13 69 set-scratch
				  0x4119 0x0000 0 64 6 usbctl
				  64 16 zero-scratch 0xc2 65 set-scratch 0x01 66 set-scratch
				  0x411e 0x0000 0 64 4 usbctl
				  0x4112 0x0500 0 64 0 usbctl

				  255 98 set-scratch

				  20 timer2
				  0 c=

				 :sent:
				  sent-message
				  1 1 2100 c set-message-s
				  1 2 98 get-scratch set-message
				  0 c=
				  flush-message

				 :data:
				   psize 9 eq not if return endif

				   5 get-scratch 0x7f and 1 get-scratch 0x08 and 0x08 eq if 0x80 or endif 5 set-scratch
				   6 get-scratch 0x7f and 1 get-scratch 0x10 and 0x10 eq if 0x80 or endif 6 set-scratch

				   5 get-scratch 0 eq 6 get-scratch 0 eq and not d=
				   d 98 set-scratch

				   d 0 eq not if
                    5 get-scratch c 2100 add set-scratch c 1 add c=
				    6 get-scratch c 2100 add set-scratch c 1 add c=
				   endif

				 :timeout2:

				  0x7d 64 set-scratch
				  0x81 65 set-scratch
				  0xa1 66 set-scratch
				  0x80 67 set-scratch
				  0x80 68 set-scratch
				  0x80 69 set-scratch
				  0x80 70 set-scratch
				  0x80 71 set-scratch
				  0x80 72 set-scratch

				  1 64 9 usbwrite
				  20 timer2

			"
		};


		/// <summary>
		/// Device type and data-position ids passed to RecordNewData, one position for SpO2 and one
		/// for pulse.
		/// </summary>
		public static int PogoPulseOxDeviceType = 7;
		public static int PogoPulseOxDataPos_SPO2 = 1;
		public static int PogoPulseOxDataPos_Pulse = 2;

		public PogoPulseOxState_PlugPogo State_PlugPogo; 
		public PogoPulseOxState_PlugDevice State_PlugDevice;
		public PogoPulseOxState_Pause State_Pause;
		public PogoPulseOxState_Read State_Read;
		public PogoPulseOxState_Done State_Done;
		public PogoPulseOxState_Error State_Error;

		/// <summary>
		/// Null until ResetData runs. AddData, SecondsToGo and SetupDone all dereference it.
		/// </summary>
		List<PogoPulseOxReading> Data;
		public PogoPulseOxViewModel(IPogoManager bt, INavigator nav, IAuthenticationService auth, IHealthDataService upload) : base(bt,nav,auth,upload,"Pogo PulseOx")
		{
			State_PlugDevice = new PogoPulseOxState_PlugDevice(this);
			State_PlugPogo = new PogoPulseOxState_PlugPogo(this);
			State_Pause = new PogoPulseOxState_Pause(this);
			State_Read = new PogoPulseOxState_Read(this);
			State_Done = new PogoPulseOxState_Done(this);
			State_Error = new PogoPulseOxState_Error(this);

			Descriptor = _descriptor;
			CurrentState = State_PlugPogo;

			HelpKey = "help_uploaddevices";
		}

		/// <summary>
		/// Counts each 60 samples as one elapsed second out of 45. For example, 1500 samples gives
		/// 25 seconds, so 20 to go. At 2700 or more samples it returns 0.
		/// </summary>
		public int SecondsToGo() {
			int seconds = Data.Count/60;
			if (seconds > 45)
				return 0;
			return 45-seconds;
		}

		public void ResetData() {
			Data = new List<PogoPulseOxReading>();
		}

		/// <summary>
		/// Reads only key (1,1), turning each byte pair into one reading. An odd trailing byte is
		/// dropped, so 9 bytes give 4 readings. Messages without that key add nothing.
		/// </summary>
		public void AddData(Dictionary<int,Dictionary<int,Object>> decoded) {
			if (!decoded.HasDataKey(1,1))
				return;

			var maindata = (byte[])decoded.GetDataKey(1,1);
			var len = maindata.Length;

			for (var i = 0; i < len/2; i++) {
				var reading = new PogoPulseOxReading {
					SpO2 = maindata[i*2+1],
					Pulse = maindata[i*2],
				};

				Data.Add(reading);
			}

		}

		/// <summary>
		/// Averages only the readings from index size/3 through 2*size/3 inclusive, dropping the
		/// first and last thirds. For example, size 9 uses indices 3 to 6, which is 4 readings.
		/// With no data, rsize stays 0 and both results are 0 instead of a division by zero.
		/// </summary>
		public void SetupDone() {

			double spo2 = 0.0;
			double pulse = 0.0;
			int size = Data.Count;
			int rsize = 0;
			for (var i = 0; i < size; i++) {
				if (i >= size/3 && i <= 2*size/3) {
					var reading = Data[i];
					spo2 += reading.SpO2;
					pulse += reading.Pulse;
					rsize++;
				}
			}

			double resultSpo2 = 0.0;
			double resultPulse = 0.0;
			if (rsize > 0) {
				resultSpo2 = spo2 / rsize;
				resultPulse = pulse / rsize;
			}

			var today = DateTime.Today;

			// Both values are stored under today's date with the same device type, told apart by
			// their data position and unit.
			HealthData.RecordNewData(BackendDataTypes.PULSEOX,PogoPulseOxDeviceType,
				PogoPulseOxDataPos_SPO2,resultSpo2,today,"%");
			HealthData.RecordNewData(BackendDataTypes.PULSEOX,PogoPulseOxDeviceType,
				PogoPulseOxDataPos_Pulse,resultPulse,today,"bpm");

			// The arrays run in parallel, with index 0 for SpO2 and index 1 for pulse.
			State_Done.Setup (new string[]{ string.Empty, "BPM" }, new Object[]{ resultSpo2, resultPulse }, 
				new string[]{ "%", string.Empty}, new int[]{ 1,0 }, new string[]{ "Oxygen saturation\n(SpO₂)", "Pulse rate" }, 
				new string[]{ "pulseox_resulticon", "pulseox_resulticon"}, false, string.Empty, string.Empty );

		}
	}

}
