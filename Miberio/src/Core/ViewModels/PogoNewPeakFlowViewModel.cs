/*
 * Guides a user through reading a peak flow meter attached through a POGO USB adapter, using state
 * objects created once by PogoNewPeakFlowViewModel and switched by assigning State. The reading
 * path runs TakeReadings, TakeReadings2, PlugPogo when the adapter is not ready, then PlugDevice
 * and Setup; answering No at Init runs the same plug-in steps with the Setup flag true, which is
 * handed from state to state. The Setup state sends the current time, records saved readings from
 * decoded packets and, on the final packet, goes to Continue in a setup pass or to Done or
 * NoReadings otherwise.
 */
using System;
using Miberio.Core.Interfaces;
using Miberio.Core;
using Miberio.Interfaces;
using Miberio.Model.Entities;
using System.Linq;
using Miberio.Model.Data;
using Miberio.Model;

namespace Miberio.Core.ViewModels
{
    /*
     * PEF peak flow state classes
     * Wait for the pef to report a packet of data
     */
    public class NewPeakFlowState_Init : NewPeakFlowState
    {
        public NewPeakFlowState_Init(PogoNewPeakFlowViewModel model) : base(model, "Placement")
        {
            TopText = "Check Date and Time";
            BottomText = "Switch on the Peak Flow and check the date and time.  Are they correct?";
            Button1Label = "Yes";
            Button1Style = "Next";
            Button2Label = "No";
            Button2Style = "Back";
            Image = "peakflow_02";
        }

        public override void OnButton1()
        {
            // Yes skips the setup pass and goes straight to taking readings.
            State = Model.State_TakeReadings;
        }

        public override void OnButton2()
        {
            // When the adapter already reports ready, PlugPogo is skipped; either way Setup is
            // true, so the Setup state later sets the clock and then sends the user to Continue
            // instead of showing results.
            if (IsPogoReady())
            {
                Model.State_PlugDevice.Setup = true;
                State = Model.State_PlugDevice;
            }
            else
            {
                Model.State_PlugPogo.Setup = true;
                State = Model.State_PlugPogo;
            }
        }
    }

    public class NewPeakFlowState_Continue : NewPeakFlowState
    {
        public NewPeakFlowState_Continue(PogoNewPeakFlowViewModel model) : base(model, "Continue")
        {
            TopText = "Unplug the Peak flow meter from the POGO";
            BottomText = "Unplug the Peak flow meter from the POGO";
            Button1Label = "Next";
            Button1Style = "Next";
            Image = "peakflow_05";
        }

        public override void OnButton1()
        {
            // After a setup pass this leads back into the normal reading path.
            State = Model.State_TakeReadings;
        }
    }
    public class NewPeakFlowState_TakeReadings : NewPeakFlowState
    {

        public NewPeakFlowState_TakeReadings(PogoNewPeakFlowViewModel model) : base(model, "Take Readings")
        {
            TopText = "Take your readings";
            BottomText = "Turn on the meter, and wait for it to beep.  Sit down, and blow as hard and fast as you can.  You can blow as many times as you like, just wait for the meter to beep each time before blowing.";
            Button1Label = "Next";
            Button1Style = "Next";
            Image = "peakflow_03";
        }

        public override void OnButton1()
        {
            State = Model.State_TakeReadings2;
        }
    }
    public class NewPeakFlowState_TakeReadings2 : NewPeakFlowState
    {

        public NewPeakFlowState_TakeReadings2(PogoNewPeakFlowViewModel model) : base(model, "Take Readings")
        {
            TopText = "Save your reading.";
            BottomText = "Turn off the meter.  This saves your best reading.  Then press next";
            Button1Label = "Next";
            Button1Style = "Next";
            Image = "peakflow_01";
        }

        public override void OnButton1()
        {
            if (IsPogoReady())
            {
                // Setup false marks a reading pass, so the Setup state will end at Done or
                // NoReadings.
                Model.State_PlugDevice.Setup = false;
                State = Model.State_PlugDevice;
            }
            else
            {
                Model.State_PlugPogo.Setup = false;
                State = Model.State_PlugPogo;
            }
        }
    }
    public class NewPeakFlowState_PlugPogo : NewPeakFlowState
    {
        /// <summary>
        /// Set by the caller before switching here and copied into PlugDevice once the adapter is
        /// ready.
        /// </summary>
        public bool Setup = false;

        public NewPeakFlowState_PlugPogo(PogoNewPeakFlowViewModel model) : base(model, "Plug Pogo")
        {
            TopText = "Plug in the POGO";
            BottomText = "Plug the POGO into your headset port, and click the on button";
            Image = "peakflow_06";
        }

        public override void OnPogoReady()
        {
            // Forward the flag before switching, so PlugDevice starts in the right mode.
            Model.State_PlugDevice.Setup = Setup;
            State = Model.State_PlugDevice;
        }
    }
    public class NewPeakFlowState_PlugDevice : NewPeakFlowState
    {
        public bool Setup = false;

        public NewPeakFlowState_PlugDevice(PogoNewPeakFlowViewModel model) : base(model, "Plug Device")
        {
            TopText = "Plug in the Peak Flow meter, and turn it on";
            Image = "peakflow_04";
        }

        public override void StateStarted()
        {
            base.StateStarted();
            // If the meter is already plugged in, start the script now; otherwise OnDeviceReady
            // does the same when the meter appears.
            if (IsDeviceReady())
            {
                BottomText = "Turn on the Peak Flow meter";
                Image = "peakflow_01";
                Model.Pogo.run(new byte[0], 0);
            }
            else
            {
                BottomText = "Plug the Peak Flow meter into the POGO.";
                Image = "peakflow_04";
            }
        }

        public override void OnDeviceReady()
        {
            BottomText = "Turn on the Peak Flow meter";
            Image = "peakflow_01";
            // Same steps as the ready branch of StateStarted, for a meter plugged in after entry.
            Model.Pogo.run(new byte[0], 0);
        }

        public override void OnPogoDataReceived(byte[] data)
        {
            base.OnPogoDataReceived(data);
            var result = data.decodePogoData();
            // Key 1 in the decoded packet is the cue to move on; other packets are ignored here.
            if (result.HasDataKey(1))
            {
                Model.State_Setup.Setup = Setup;
                // Setup selects whether the next state runs a setup pass or a reading pass.
                State = Model.State_Setup;
            }
        }
    }
	
	public class NewPeakFlowState_Setup : NewPeakFlowState {
		public bool Setup = false;
		/// <summary>
		/// Last decoded readings; -1 marks that none arrived during this visit.
		/// </summary>
		double _last_pef = 0, _last_fev = 0;
		public NewPeakFlowState_Setup (PogoNewPeakFlowViewModel model) : base (model, "Setup") {

		}

		public int fromBCD(byte v) {
			// Reads a packed BCD byte: 0x25 is 37, giving 10*2 + 5 = 25, valid while each nibble
			// holds a digit 0 to 9.
			return (byte)(10 * (v / 16) + (v % 16));
		}

		public byte toBCD(int v) {
			// Inverse of fromBCD for 0 to 99: 25 gives 16*2 + 5 = 37, that is 0x25.
			return (byte)(16 * (v / 10) + (v % 10));
		}

		public override void StateStarted() {
			base.StateStarted ();
			DateTime now = DateTime.Now;
			// Reset on every entry because this state object is reused across passes; without it a
			// reading from an earlier pass would count as new.
			_last_fev = -1; _last_pef = -1;

			if (Setup) {
				TopText = "Setting up";
				BottomText = "Setting up the Peak Flow meter";
			}else {
				TopText = "Reading";
				BottomText = "Reading the Peak Flow meter";
			}

			Image = "peakflow_06";

			// send a set current time command
            byte[] args = new byte[6] {
				toBCD(now.Year-2000), toBCD(now.Month), toBCD(now.Day),
				toBCD(now.Hour), toBCD(now.Minute), toBCD(now.Second)
			};
			// The six BCD bytes are year minus 2000, month, day, hour, minute and second, so years
			// 2000 to 2099 fit; the event name matches the :time: handler in the script's sending1
			// state.
			Model.Pogo.runEvent("time", args, 0x40);
		}

		public override void OnPogoDataReceived(byte[] data) {
			base.OnPogoDataReceived (data);
			var result = data.decodePogoData ();
			// pef saved
			if (result.HasDataKey (2)) {
				// Group 2 may carry several saved readings; each is recorded with its own
				// timestamp from the meter, and the last one iterated becomes the result shown.
				foreach (int kidx in result[2].Keys) {
					byte[] indata = (byte[])result [2] [kidx];
					// Bytes 0 to 4 are BCD year since 2000, month, day, hour and minute; seconds
					// are set to zero.
					DateTime dt = new DateTime (2000 + fromBCD (indata [0]), fromBCD (indata [1]), fromBCD (indata [2]), fromBCD (indata [3]), fromBCD (indata [4]), 0);
					double pef1 = fromBCD (indata [5]), pef2 = fromBCD (indata [6]), fev1 = fromBCD (indata [7]), fev2 = fromBCD (indata [8]);
					// Each value spans two BCD bytes: pef2 4 and pef1 50 give 450 L/min; fev2 3
					// and fev1 25 give 3 + 0.25 = 3.25 L.
					double pef = pef2 * 100 + pef1, fev = fev2 + fev1 / 100;
					Logger.Log ("Reading {0} pef={1} fev={2}", dt, pef, fev);

					Model.HealthData.RecordNewData(Miberio.Interfaces.BackendDataTypes.PEAKFLOW, PogoNewPeakFlowViewModel.PogoNewPeakflowDeviceType, PogoNewPeakFlowViewModel.PogoNewPeakflowDataPos_FEV, fev, dt, "L");
					Model.HealthData.RecordNewData(Miberio.Interfaces.BackendDataTypes.PEAKFLOW, PogoNewPeakFlowViewModel.PogoNewPeakflowDeviceType, PogoNewPeakFlowViewModel.PogoNewPeakflowDataPos_PEF, pef, dt, "L/min");
					_last_fev = fev;
					_last_pef = pef;
				}
			}
			// final packet received - by code
			if (result.HasDataKey (3, 1)) {
				// Group 3, key 1 marks the final packet, checked after any group 2 data in the
				// same packet has been recorded.
				if(Setup) {
					// A setup pass moves on to Continue whether or not readings arrived.
					State = Model.State_Continue;
				}else
				{
					// notify of results
					if (_last_fev >= 0) {
						// The arrays all list PEF first, then FEV₁, and must stay in that order
						// together.
						Model.State_Done.Setup (new string[] { string.Empty, string.Empty }, new object[] { _last_pef, _last_fev }, new string[] { "L/min", "L" }, new int[] { 2, 2 }, new string[] { "PEF", "FEV₁" }, new string[] { "peakflow_resulticon", "peakflow_resulticon" }, !Model.Authentication.CurrentUserSettings.ismetric, Model.Authentication.CurrentUserSettings.height_units, Model.Authentication.CurrentUserSettings.weight_units);
						State = Model.State_Done;
					} else {
						// Reached when no group 2 reading arrived since StateStarted.
						State = Model.State_NoReadings;
					}
				}
			}
		}
		
	}	
	
	public class NewPeakFlowState_NoReadings : DeviceState {
		public NewPeakFlowState_NoReadings (PogoNewPeakFlowViewModel model) : base (model, "No Readings")
		{
			TopText = "There are no readings.";
			BottomText = "No readings were taken.  Did you switch off the meter to save the readings?\nPress next to try again.";
			Button1Label = "Next";
			Button1Style = "Next";
			Image = "peakflow_06";
		}
		
		public override void OnButton1() {
			// These states derive from DeviceState, so the typed model comes from casting
			// RawModel.
			State = (RawModel as PogoNewPeakFlowViewModel).State_Init;
		}
	}
	
	public class NewPeakFlowState_Error : DeviceState {
		public NewPeakFlowState_Error (PogoNewPeakFlowViewModel model) : base (model, "Error")
		{
			TopText = "There was an error";
			BottomText = "Something went wrong.  Press next to try again";
			Button1Label = "Next";
			Button1Style = "Next";
			Image = "peakflow_06";
		}

		public override void OnButton1() {
			State = (RawModel as PogoNewPeakFlowViewModel).State_Init;
		}
	}

	public class NewPeakFlowState_Done : ResultsState {
		public NewPeakFlowState_Done (PogoNewPeakFlowViewModel model) : base (model, "Done") {
		}
	}

	public class PogoNewPeakFlowViewModel : PogoForegroundViewModel
    {
        /// <summary>
        /// Device type and data slots passed to RecordNewData for the PEF and FEV₁ readings.
        /// </summary>
        public static int PogoNewPeakflowDeviceType = 6;
        public static int PogoNewPeakflowDataPos_PEF = 1, PogoNewPeakflowDataPos_FEV = 2;

		public NewPeakFlowState_Init State_Init;
        public NewPeakFlowState_PlugPogo State_PlugPogo;
        public NewPeakFlowState_PlugDevice State_PlugDevice;
        public NewPeakFlowState_TakeReadings State_TakeReadings;
		public NewPeakFlowState_TakeReadings2 State_TakeReadings2;
		public NewPeakFlowState_Setup State_Setup;
		public NewPeakFlowState_Continue State_Continue;
		public NewPeakFlowState_Done State_Done;
		public NewPeakFlowState_Error State_Error;
		public NewPeakFlowState_NoReadings State_NoReadings;

		public PogoNewPeakFlowViewModel(IPogoManager bt, INavigator nav, IAuthenticationService auth, IHealthDataService upload) : 
			base (bt, nav, auth, upload, "New Peak Flow") {

			// instantiate possible peak flow states
			State_Init = new NewPeakFlowState_Init (this);
			// Created once and reused; values for each pass are reset in StateStarted or through
			// the Setup flags.
			State_PlugDevice = new NewPeakFlowState_PlugDevice (this);
			State_PlugPogo = new NewPeakFlowState_PlugPogo (this);
			State_TakeReadings = new NewPeakFlowState_TakeReadings (this);
			State_Setup = new NewPeakFlowState_Setup (this);
			State_Continue = new NewPeakFlowState_Continue (this);
			State_Done = new NewPeakFlowState_Done (this);
			State_Error = new NewPeakFlowState_Error (this);
			State_TakeReadings2 = new NewPeakFlowState_TakeReadings2(this);
			State_NoReadings = new NewPeakFlowState_NoReadings (this);

			// The static _descriptor is initialised before any instance constructor runs, so it is
			// set by the time this assignment executes.
			Descriptor = _descriptor;
			
			// start off in idle state
			CurrentState = State_Init;
            HelpKey = "help_pf";
		}
		
		// device metadata
		static PogoDescriptor _descriptor = new PogoDescriptor() {
			Vid = 0x4BC,
			Pid = 0x5500,
			Script = @"


        {initm}
            200 1000 init-message 200 1000 zero-scratch

        {read-init}
            0 c=

        {read-byte}
            c 0 eq if 
                dup 0x7b eq if
                    drop 110 a= 1 c=
                    return
                endif
                0x4f eq if
                    [message] event
                endif
                return
            endif

            c 1 eq if
                dup 0x7d eq if
                    drop 0 c=
                    [packet] event
                    return
                endif
                a set-scratch a 1 add a=
            endif


        {read-data}
            psize 0 eq if return endif
            0 get-scratch 0x0f and b= 1 d=
            forever
                d b gt if 0 break endif
                d get-scratch
                read-byte
                d 1 add d=
            end

        {get-message}
            110 a 110 sub

        {request}
            8 8 zero-scratch 3 8 set-scratch 9 set-scratch 0x7b 10 set-scratch 0x7d 11 set-scratch 2 8 8 usbwrite

        {set-time}
                0x7b 63 set-scratch
                0x2a 62 set-scratch
                0x7d 70 set-scratch
                7 61 set-scratch
                2 61 8 usbwrite
                2 68 set-scratch
                2 68 8 usbwrite

        /start/
            :init:
                8 0 1 pipe
                8 8 zero-scratch 0x80 8 set-scratch 0x25 9 set-scratch 3 12 set-scratch 0x2109 0x0300 0 8 5 usbctl
                1 30 set-scratch initm
                [readtime] state
                
        /readtime/
            :init:
                read-init
                0x2e request 20 timer
            :timeout:
                [readtime] state
            :data:
                read-data
            :packet:
                1 1 get-message  set-message-s
            :message:
                [sending1] state
            
        /sending1/
            :init:
                send 0 timer
            :data:
                read-data
            :sent:
            :time:
                set-time
            :packet:
            :message:
                [readdata] state

        /readdata/
            :init:
                read-init 
                3 1 1 set-message
                0x2f request 70 timer
            :timeout:
                [sending2] state
            :data:
                read-data
            :packet:
                2 30 get-scratch get-message  set-message-s
                30 get-scratch 1 add 30 set-scratch
            :message:
                [sending2] state

        /sending2/
            :init:
                send 0 timer 0x2d request
            :data:
            :sent:
                finish

			"		};
	}
	
}
