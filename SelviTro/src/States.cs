/*
 * Defines the states of the band's connection and setup machine; each state reacts to Bluetooth,
 * timer and settings events and moves on by assigning State. A fresh connection runs CONNECTING
 * and CHECK_VERSION, then ALIGN_STREAM and FETCH_ID on versions above 30, then SETUP_TIME,
 * SETUP_USER, SETUP_ALARM and, on versions 36 and up, SETUP_EXTRA1 and SETUP_SHAKER before
 * SYNCHRONISING. Stored history is read in SYNCHRONISING2, then SUMMARY leads to TRACKING. A
 * settings change after setup reruns the same steps as RESETUP states, which still process
 * incoming data, and then returns to SUMMARY. Every state from CHECK_VERSION on returns to
 * CONNECTING on disconnect.
 */
using System;
using System.Linq;


namespace SelviTro
{
    /// <summary>
    /// States are reached through the state machine's State_ properties; pending flags are set on
    /// the object a property returns just before that object is made current.
    /// </summary>
    public static class States
    {
        /// <summary>
        /// Starting state that only clears the timestamp anchor; its PublicState is never assigned,
        /// so it keeps its type's default value.
        /// </summary>
        public class IDLE: DeviceState<BuddyBand2LikeDevice>, IState {

            public BuddyBand2PublicState PublicState { get; }

            public IDLE(BuddyBand2LikeDevice model)
                : base(model, null)
            {            
            }

            public override void StateStarted()
            {
                base.StateStarted();
                // Clearing the shared anchor means step and sleep records are dropped until a new
                // timestamp record arrives.
                StateMachine.TimeStamp = DateTime.MinValue;
            }
        }

        /// <summary>
        /// Waits three timer ticks, then starts connecting.
        /// </summary>
        public class WAITING: DeviceState<BuddyBand2LikeDevice>, IState {

        	public BuddyBand2PublicState PublicState { get; } = BuddyBand2PublicState.WAITING;

            public WAITING(BuddyBand2LikeDevice model)
                : base(model, null)
            {            
            }

            public override void StateStarted()
            {
                StartTimer(3);
                StateMachine.TimeStamp = DateTime.MinValue;
            }

            public override void OnTimer()
            {
                State = StateMachine.State_CONNECTING;
            }
        }

        public class CONNECTING: BB2State
        {
            public CONNECTING(BuddyBand2LikeDevice model)
                : base(model, BuddyBand2PublicState.CONNECTING)
            {
            }

            public override void StateStarted()
            {
                // Reset runs once on entry; the retries in OnTimer reconnect without resetting
                // again.
                StateMachine.Reset();
                StateMachine.Bluetooth.connectDevice(StateMachine.Device, BuddyBand2Constants.svc1, null, null);
                // If no connection event arrives within CONNECT_TICKS, OnTimer tries again.
                StartTimer(BuddyBand2Constants.CONNECT_TICKS);
            }

            public override void OnBluetoothDeviceNotConnected()
            {
                // A failed attempt waits CONNECT_RETRY_TICKS instead; when that timer fires,
                // OnTimer connects again and restarts the CONNECT_TICKS wait.
                StartTimer(BuddyBand2Constants.CONNECT_RETRY_TICKS);
            }

            public override void OnBluetoothDeviceConnected()
            {
                // Notifications on the read characteristic are switched on before CHECK_VERSION
                // sends its first request.
                StateMachine.Bluetooth.startNotifying(BuddyBand2Constants.read_char);
                State = StateMachine.State_CHECK_VERSION;            
            }

            public override void OnTimer()
            {
                StateMachine.Bluetooth.connectDevice(StateMachine.Device, BuddyBand2Constants.svc1, null, null);
                StartTimer(BuddyBand2Constants.CONNECT_TICKS);
            }
        }

        /// <summary>
        /// Asks for the firmware version and bond state, then chooses the setup path or ends the
        /// service.
        /// </summary>
        public class CHECK_VERSION: BB2State
        {
            public CHECK_VERSION(BuddyBand2LikeDevice model)
                : base(model, BuddyBand2PublicState.CONFIGURING)
            {
            }

            public override void StateStarted()
            {
                // Each setup state clears TimeStamp on entry, so step and sleep records are
                // ignored until a new timestamp record arrives.
                StateMachine.TimeStamp = DateTime.MinValue;
                RequestVersion();
                // The request is resent every RETRY_TICKS until a reply moves the state on; each
                // setup state below uses the same resend pattern.
                StartTimer(BuddyBand2Constants.RETRY_TICKS); 
            }

            public override void OnBluetoothDeviceDisconnected()
            {
                State = StateMachine.State_CONNECTING;
            }

            public override void OnTimer()
            {
                RequestVersion();
                StartTimer(BuddyBand2Constants.RETRY_TICKS);
            }

            protected override void OnVersionReceived(int version, int bond_code)
            {
				// Base handling runs before the routing below.
				base.OnVersionReceived(version, bond_code);

                // Order matters: version 0 ends the service even if a bond code is set, and a
                // nonzero bond code ends it for any other version; otherwise version 31 goes to
                // ALIGN_STREAM and version 30 straight to SETUP_TIME.
                if (version == 0) {
                    this.Log("BuddyBand2 in boot mode - service disconnecting");
                    Done();
                } else if (bond_code != 0) {
                    this.Log("BuddyBand2 in pair mode - service disconnecting");
                    Done();
                } else if (version > 30) {
                    State = StateMachine.State_ALIGN_STREAM;
                } else {
                    State = StateMachine.State_SETUP_TIME;
                }
            }

            public override bool Reboot()
            {
                SendReboot();
                return true;
            }


        }

        public class ALIGN_STREAM: BB2State
        {
            /// <summary>
            /// Value returned by the latest SendSync; only a sync reply carrying the same value
            /// completes alignment.
            /// </summary>
            private int whence_;

            public ALIGN_STREAM(BuddyBand2LikeDevice model)
                : base(model, BuddyBand2PublicState.CONFIGURING)
            {
            }

            public override bool Reboot()
            {
                SendReboot();
                return true;
            }

            public override void StateStarted()
            {
                StateMachine.TimeStamp = DateTime.MinValue;
                whence_ = SendSync();
                StartTimer(BuddyBand2Constants.RETRY_TICKS);
            }

            public override void OnBluetoothDeviceDisconnected()
            {
                State = StateMachine.State_CONNECTING;
            }

            public override void OnTimer()
            {
                // Each resend replaces whence_, so only a reply matching the most recent request
                // is accepted.
                whence_ = SendSync();
                StartTimer(BuddyBand2Constants.RETRY_TICKS);
            }

            protected override void OnSyncReceived(int s)
            {
                // A reply that does not match is ignored and the timer keeps resending.
                if (s == whence_)
                {
                    this.Log("Data stream in sync");
                    State = StateMachine.State_FETCH_ID;
                }
            }
        }

        /// <summary>
        /// Reached only on versions above 30, after ALIGN_STREAM; moves to SETUP_TIME once
        /// OnHardwareID fires.
        /// </summary>
        public class FETCH_ID : BB2State
        {
            public FETCH_ID(BuddyBand2LikeDevice model)
                : base(model, BuddyBand2PublicState.CONFIGURING)
            {
            }

            public override bool Reboot()
            {
                SendReboot();
                return true;
            }

            public override void StateStarted()
            {
                StateMachine.TimeStamp = DateTime.MinValue;
                RequestHardwareID();
                StartTimer(BuddyBand2Constants.RETRY_TICKS);
            }

            public override void OnBluetoothDeviceDisconnected()
            {
                State = StateMachine.State_CONNECTING;
            }

            public override void OnTimer()
            {
                RequestHardwareID();
                StartTimer(BuddyBand2Constants.RETRY_TICKS);
            }

            protected override void OnHardwareID()
            {
                State = StateMachine.State_SETUP_TIME;
            }
        }

        public class SETUP_TIME: BB2State
        {
            public SETUP_TIME(BuddyBand2LikeDevice model)
                : base(model, BuddyBand2PublicState.CONFIGURING)
            {
            }

            public override bool Reboot()
            {
                SendReboot();
                return true;
            }


            public override void StateStarted()
            {
                StateMachine.TimeStamp = DateTime.MinValue;
                SetupTime();
                StartTimer(BuddyBand2Constants.RETRY_TICKS);
            }

            public override void OnBluetoothDeviceDisconnected()
            {
                State = StateMachine.State_CONNECTING;
            }

            public override void OnTimer()
            {
                SetupTime();
                StartTimer(BuddyBand2Constants.RETRY_TICKS);
            }

            protected override void OnSetupTime()
            {
                State = StateMachine.State_SETUP_USER;
            }

            /// <summary>
            /// Time is the first setup step, so a settings change here resends the request and
            /// restarts the timer instead of changing state.
            /// </summary>
            public override void OnSettingsChanged()
            {
                SetupTime();
                StartTimer(BuddyBand2Constants.RETRY_TICKS);
            }
            
        }

        public class SETUP_USER: BB2State
        {
            public SETUP_USER(BuddyBand2LikeDevice model)
                : base(model, BuddyBand2PublicState.CONFIGURING)
            {
            }

            public override bool Reboot()
            {
                SendReboot();
                return true;
            }

            public override void StateStarted()
            {
                StateMachine.TimeStamp = DateTime.MinValue;
                SetupUser();
                StartTimer(BuddyBand2Constants.RETRY_TICKS);
            }

            public override void OnBluetoothDeviceDisconnected()
            {
                State = StateMachine.State_CONNECTING;
            }

            public override void OnTimer()
            {
                SetupUser();
                StartTimer(BuddyBand2Constants.RETRY_TICKS);
            }

            protected override void OnSetupUser()
            {
                State = StateMachine.State_SETUP_ALARM;
            }

            public override void OnSettingsChanged()
            {
                // A settings change restarts setup from SETUP_TIME so each step is sent again with
                // the new settings.
                State = StateMachine.State_SETUP_TIME;
            }

        }

        public class SETUP_ALARM: BB2State
        {
            public SETUP_ALARM(BuddyBand2LikeDevice model)
                : base(model, BuddyBand2PublicState.CONFIGURING)
            {
            }

            public override bool Reboot()
            {
                SendReboot();
                return true;
            }

            public override void StateStarted()
            {
                StateMachine.TimeStamp = DateTime.MinValue;
                SetupAlarm();
                StartTimer(BuddyBand2Constants.RETRY_TICKS);
            }

            public override void OnBluetoothDeviceDisconnected()
            {
                State = StateMachine.State_CONNECTING;
            }


            protected override void OnSetupAlarm()
            {
                // Versions 36 and up have two extra setup steps; version 35, for example, skips
                // them and goes straight to synchronising.
                if (StateMachine.Version >= 36) {
                    State = StateMachine.State_SETUP_EXTRA1;
                } else {
                	// Setup has just run with current settings, so the flag is set false before
                	// the switch; SYNCHRONISING hands it on to SYNCHRONISING2, which reruns setup
                	// when it is true.
                	StateMachine.State_SYNCHRONISING.SetPending(false);
                    State = StateMachine.State_SYNCHRONISING;
                }
            }

            public override void OnTimer()
            {
                SetupAlarm();
                StartTimer(BuddyBand2Constants.RETRY_TICKS);
            }

            public override void OnSettingsChanged()
            {
                State = StateMachine.State_SETUP_TIME;
            }
        }

        public class SETUP_EXTRA1 : BB2State
        {
            public SETUP_EXTRA1(BuddyBand2LikeDevice model)
                : base(model, BuddyBand2PublicState.CONFIGURING)
            {
            }

            public override bool Reboot()
            {
                SendReboot();
                return true;
            }

            public override void StateStarted()
            {
                StateMachine.TimeStamp = DateTime.MinValue;
                SetupExtra1();
                StartTimer(BuddyBand2Constants.RETRY_TICKS);
            }

            public override void OnBluetoothDeviceDisconnected()
            {
                State = StateMachine.State_CONNECTING;
            }

            /// <summary>
            /// Extra step for versions 36 and up; its reply leads to SETUP_SHAKER.
            /// </summary>
            protected override void OnSetupExtra1()
            {
                State = StateMachine.State_SETUP_SHAKER;
            }

            public override void OnTimer()
            {
                SetupExtra1();
                StartTimer(BuddyBand2Constants.RETRY_TICKS);
            }

            public override void OnSettingsChanged()
            {
                State = StateMachine.State_SETUP_TIME;
            }
        }

        public class SETUP_SHAKER : BB2State
        {
            public SETUP_SHAKER(BuddyBand2LikeDevice model)
                : base(model, BuddyBand2PublicState.CONFIGURING)
            {
            }

            public override bool Reboot()
            {
                SendReboot();
                return true;
            }

            public override void StateStarted()
            {
                StateMachine.TimeStamp = DateTime.MinValue;
                SetupShaker();
                StartTimer(BuddyBand2Constants.RETRY_TICKS);
            }

            public override void OnBluetoothDeviceDisconnected()
            {
                State = StateMachine.State_CONNECTING;
            }

            protected override void OnSetupShaker()
            {
            	// As in SETUP_ALARM, setup is complete, so no re-setup is pending.
            	StateMachine.State_SYNCHRONISING.SetPending(false);
                State = StateMachine.State_SYNCHRONISING;
            }

            public override void OnTimer()
            {
                SetupShaker();
                StartTimer(BuddyBand2Constants.RETRY_TICKS);
            }

            public override void OnSettingsChanged()
            {
                State = StateMachine.State_SETUP_TIME;
            }
        }

        public class SYNCHRONISING: BB2State
        {
            /// <summary>
            /// Set when settings change while history is being synchronised, so setup can rerun
            /// once the stream is finished.
            /// </summary>
            bool pending_setup_ = false;
            public SYNCHRONISING(BuddyBand2LikeDevice model)
                : base(model, BuddyBand2PublicState.SYNCHRONISING)
            {
            }

			public void SetPending(bool p)
			{
				pending_setup_ = p;
			}

            /// <summary>
            /// Value from the latest StartStreaming; OnWhenceReceived only accepts a reply that
            /// matches it.
            /// </summary>
            int whence_;

            public override void StateStarted()
            {
                // ResetData runs on every entry, including a return after a failed stream.
                StateMachine.Sequence = -1; // device is about to increment sequence to zero
                StateMachine.ResetData();

                // On versions above 30 the StartStreaming return value is not checked and the
                // state moves straight to SYNCHRONISING2.
                if (StateMachine.Version > 30) {
                    this.Log("Skipping Secondary Sync");
                    StartStreaming();
                    State = StateMachine.State_SYNCHRONISING2;
                } else {
                    this.Log("Doing Secondary Sync");
                    StateMachine.TimeStamp = DateTime.MinValue;
                    base.StateStarted();
                    // Calling OnTimer directly sends the first StartStreaming and starts the retry
                    // timer.
                    OnTimer();
                }
            }

            public override void OnBluetoothDeviceDisconnected()
            {
                State = StateMachine.State_CONNECTING;
            }

			public override void OnSettingsChanged()
			{
				pending_setup_ = true;
			}
				
            protected override void OnWhenceReceived(int whence)
            {
                // A reply that does not match is ignored; the timer keeps resending until one
                // does.
                if (whence == whence_)
                {
                    this.Log("Data Stream in sync");
					// The pending flag is handed on before the switch so SYNCHRONISING2 knows
					// whether to rerun setup when the stream ends.
					StateMachine.State_SYNCHRONISING2.SetPending(pending_setup_);
                    State = StateMachine.State_SYNCHRONISING2;
                }
            }

            public override void OnTimer()
            {
                whence_ = StartStreaming();
                StartTimer(BuddyBand2Constants.RETRY_TICKS);
            }
        }

        /// <summary>
        /// Reads the stored history as a data state without signalling per packet; the batcher is
        /// flushed and signalled once when the stream finishes.
        /// </summary>
        public class SYNCHRONISING2: BB2DataState
        {
            bool pending_setup_ = false;
            public SYNCHRONISING2(BuddyBand2LikeDevice model)
                : base(model, BuddyBand2PublicState.SYNCHRONISING, false)
            {
            }

			public void SetPending(bool p)
			{
				pending_setup_ = p;
			}

            public override void StateStarted()
            {
                FetchSummary();
            }

            public override void OnBluetoothDeviceDisconnected()
            {
                State = StateMachine.State_CONNECTING;
            }


            protected override void OnDataStreamFinished()
            {
                // One flush and signal covers the whole stream, since packets in this state are
                // not signalled one by one.
                StateMachine.Batcher.FlushAndSignal();
                // Pending settings go to RESETUP_TIME, whose chain ends in SUMMARY, so both
                // branches continue through SUMMARY.
                if (pending_setup_) {
                    State = StateMachine.State_RESETUP_TIME;
                } else {
                    State = StateMachine.State_SUMMARY;
                }
                StateMachine.SetLastSyncTime();
            }

            protected override void OnDataStreamFailed()
            {
				// A failed stream restarts synchronising and keeps the pending flag, so a settings
				// change seen here is not lost.
				StateMachine.State_SYNCHRONISING.SetPending(pending_setup_);
                State = StateMachine.State_SYNCHRONISING;

            }

			public override void OnSettingsChanged()
			{
				// Settings are not sent mid-stream; the flag defers them until the stream
				// finishes.
				pending_setup_ = true;
			}

        }

        /// <summary>
        /// Sends SetSummary1 and, on versions above 30, SetSummary2 after the first reply, then
        /// moves to TRACKING; each packet received here is flushed and signalled.
        /// </summary>
        public class SUMMARY: BB2DataState
        {
            public SUMMARY(BuddyBand2LikeDevice model)
                : base(model, BuddyBand2PublicState.SYNCHRONISING, true)
            {
            }

            public override void StateStarted()
            {
                SetSummary1();
            }

            protected override void OnSummary1()
            {
                // Version 31, for example, waits for OnSummary2 before tracking, while version 30
                // goes to TRACKING now.
                if (StateMachine.Version > 30) {
                    SetSummary2();
                } else {
                    State = StateMachine.State_TRACKING;
                }
            }

            protected override void OnSummary2()
            {
                State = StateMachine.State_TRACKING;
            }

            public override void OnBluetoothDeviceDisconnected()
            {
                State = StateMachine.State_CONNECTING;
            }

            public override void OnSummaryChanged()
            {
                State = StateMachine.State_SUMMARY;
            }

            public override void OnSettingsChanged()
            {
                // Settings changes go through the full re-setup, whose chain returns to SUMMARY.
                State = StateMachine.State_RESETUP_TIME;
            }
				

           protected override void OnDataStreamFailed()
            {
                 // A failed stream resynchronises without rerunning setup, since no settings
                 // change is pending here.
                 StateMachine.State_SYNCHRONISING.SetPending(false);
                State = StateMachine.State_SYNCHRONISING;

            }

        }

        /// <summary>
        /// Steady connected state: data keeps flowing through the inherited handlers with a flush
        /// and signal after each packet.
        /// </summary>
        public class TRACKING: BB2DataState
        {
            public TRACKING(BuddyBand2LikeDevice model)
                : base(model, BuddyBand2PublicState.TRACKING, true)
            {
            }

            public override void StateStarted()
            {
                base.StateStarted();
                // SettingsUpdated is called after base startup on each entry into tracking.
                StateMachine.SettingsUpdated();
            }

            public override void OnBluetoothDeviceDisconnected()
            {
                State = StateMachine.State_CONNECTING;
            }

            public override void OnSettingsChanged()
            {
                // Settings changes rerun setup through the RESETUP states, which end in SUMMARY
                // and come back here.
                State = StateMachine.State_RESETUP_TIME;
            }

           protected override void OnDataStreamFailed()
            {
                 StateMachine.State_SYNCHRONISING.SetPending(false);
                State = StateMachine.State_SYNCHRONISING;

            }

            // the criteria for a sync - any piece of data from the band
            // summary data is not counted because it arrives unbidden mid-stream and timing is hard

            public override void OnSummaryChanged()
            {
                // A summary change leaves tracking for SUMMARY, which returns here once its
                // replies arrive.
                State = StateMachine.State_SUMMARY;
            }

            protected override void OnStepsReceived(int offset, int count)
            {
                base.OnStepsReceived(offset, count);
                // The sync time is updated after the base has batched the record; sleep records do
                // not update it, since OnSleepReceived is not overridden here.
                StateMachine.SetLastSyncTime();
            }


            protected override void OnCustomEventReceived(DateTime timestamp, int subsecond)
            {
                base.OnCustomEventReceived(timestamp, subsecond);
                StateMachine.SetLastSyncTime();
            }

            protected override void OnHardwareEventReceived(DateTime timestamp, int subsecond, int iteration, bool? shaken)
            {
                base.OnHardwareEventReceived(timestamp, subsecond, iteration, shaken);
                StateMachine.SetLastSyncTime();
            }
        }

        /// <summary>
        /// The RESETUP states repeat the setup steps as data states that signal per packet, so
        /// records arriving during reconfiguration are still batched; unlike the first setup they
        /// leave TimeStamp unchanged, keeping the offset anchor.
        /// </summary>
        public class RESETUP_TIME: BB2DataState
        {
            public RESETUP_TIME(BuddyBand2LikeDevice model)
                : base(model, BuddyBand2PublicState.CONFIGURING, true)
            {
            }

            public override void StateStarted()
            {
                SetupTime();
                StartTimer(BuddyBand2Constants.RETRY_TICKS);
            }

            public override void OnBluetoothDeviceDisconnected()
            {
                State = StateMachine.State_CONNECTING;
            }

            public override void OnTimer()
            {
                SetupTime();
                StartTimer(BuddyBand2Constants.RETRY_TICKS);
            }

            protected override void OnSetupTime()
            {
                State = StateMachine.State_RESETUP_USER;
            }

            public override void OnSettingsChanged()
            {
                // As in SETUP_TIME, a settings change here resends the time rather than changing
                // state.
                SetupTime();
                StartTimer(BuddyBand2Constants.RETRY_TICKS);
            }
        }

        public class RESETUP_USER: BB2DataState
        {
            public RESETUP_USER(BuddyBand2LikeDevice model)
                : base(model, BuddyBand2PublicState.CONFIGURING, true)
            {
            }

            public override void StateStarted()
            {
                SetupUser();
                StartTimer(BuddyBand2Constants.RETRY_TICKS);
            }

            public override void OnBluetoothDeviceDisconnected()
            {
                State = StateMachine.State_CONNECTING;
            }

            public override void OnTimer()
            {
                SetupUser();
                StartTimer(BuddyBand2Constants.RETRY_TICKS);
            }

            protected override void OnSetupUser()
            {
                State = StateMachine.State_RESETUP_ALARM;
            }

            public override void OnSettingsChanged()
            {
                // Any settings change during re-setup restarts it at RESETUP_TIME so each step
                // carries the newest settings.
                State = StateMachine.State_RESETUP_TIME;
            }

        }

        public class RESETUP_ALARM: BB2DataState
        {
            public RESETUP_ALARM(BuddyBand2LikeDevice model)
                : base(model, BuddyBand2PublicState.CONFIGURING, true)
            {
            }

            public override void StateStarted()
            {
                SetupAlarm();
                StartTimer(BuddyBand2Constants.RETRY_TICKS);
            }

            public override void OnBluetoothDeviceDisconnected()
            {
                State = StateMachine.State_CONNECTING;
            }

            public override void OnTimer()
            {
                SetupAlarm();
                StartTimer(BuddyBand2Constants.RETRY_TICKS);
            }

            protected override void OnSetupAlarm()
            {
                // Same version split as SETUP_ALARM, but versions below 36 return straight to
                // SUMMARY instead of synchronising.
                if (StateMachine.Version >= 36) {
                    State = StateMachine.State_RESETUP_EXTRA1;
                } else {
                    State = StateMachine.State_SUMMARY;
                }
            }

            public override void OnSettingsChanged()
            {
                State = StateMachine.State_RESETUP_TIME;
            }
        }

        public class RESETUP_EXTRA1 : BB2DataState
        {
            public RESETUP_EXTRA1(BuddyBand2LikeDevice model)
                : base(model, BuddyBand2PublicState.CONFIGURING, true)
            {
            }

            public override void StateStarted()
            {
                SetupExtra1();
                StartTimer(BuddyBand2Constants.RETRY_TICKS);
            }

            public override void OnBluetoothDeviceDisconnected()
            {
                State = StateMachine.State_CONNECTING;
            }

            public override void OnTimer()
            {
                SetupExtra1();
                StartTimer(BuddyBand2Constants.RETRY_TICKS);
            }


            protected override void OnSetupExtra1()
            {
                State = StateMachine.State_RESETUP_SHAKER;
            }

            public override void OnSettingsChanged()
            {
                State = StateMachine.State_RESETUP_TIME;
            }
        }

        public class RESETUP_SHAKER : BB2DataState
        {
            public RESETUP_SHAKER(BuddyBand2LikeDevice model)
                : base(model, BuddyBand2PublicState.CONFIGURING, true)
            {
            }

            public override void StateStarted()
            {
                SetupShaker();
                StartTimer(BuddyBand2Constants.RETRY_TICKS);
            }

            public override void OnBluetoothDeviceDisconnected()
            {
                State = StateMachine.State_CONNECTING;
            }

            public override void OnTimer()
            {
                SetupShaker();
                StartTimer(BuddyBand2Constants.RETRY_TICKS);
            }

            protected override void OnSetupShaker()
            {
                // Re-setup ends by going back to SUMMARY, which then returns to TRACKING.
                State = StateMachine.State_SUMMARY;
            }

            public override void OnSettingsChanged()
            {
                State = StateMachine.State_RESETUP_TIME;
            }
        }
    }
}
