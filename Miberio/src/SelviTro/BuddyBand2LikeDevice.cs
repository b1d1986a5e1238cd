/*
 * Drives a Bluetooth wristband through connecting, configuring, synchronising and live tracking as
 * a set of state classes, and turns the band's step, sleep, custom and hardware events into
 * batched records. The connection states poll each tick for app authorization, Bluetooth power and
 * location, then connect and start notifications. Each configuration state sends one request on
 * entry, resends it every RETRY_TICKS until the matching reply callback fires, then assigns State
 * to the next step; the reported version decides the path (above 30 adds stream alignment and id
 * fetch, 36 and up adds the extra and shaker steps). BB2DataState holds the record-building logic
 * shared by SYNCHRONISING2, SUMMARY, TRACKING and the RESETUP states, all reading and writing
 * StateMachine.TimeStamp, LastData and SleepMode. Every state from CHECK_VERSION on returns to
 * CONNECTING on disconnect, and settings changes either restart setup at SETUP_TIME or
 * RESETUP_TIME or are held in pending flags until a sync ends.
 */
using System;
using System.Collections.Generic;
using BuddyBand2Constants = Miberio.BuddyBand2Constants;

namespace SelviTro
{
    //*** DataState class
    public class BB2DataState : BB2State
    {
        /// <summary>
        /// When true, every received Bluetooth packet is followed by a flush-and-signal of the
        /// batch; SUMMARY, TRACKING and all RESETUP states pass true, while SYNCHRONISING2 passes
        /// false and signals once when its stream finishes.
        /// </summary>
        private bool signal_;

        /// <summary>
        /// Base for the states that accept band data; signal_mode is kept in signal_ for
        /// OnBluetoothDataReceived, while model and pub go to BB2State.
        /// </summary>
        public BB2DataState(BuddyBand2LikeDevice model, BuddyBand2PublicState pub, bool signal_mode)
               : base(model, pub)
        {
            signal_ = signal_mode;
        }

        /// <summary>
        /// Any data state accepts a reboot request: it sends the reboot command and returns true
        /// without changing state itself.
        /// </summary>
        public override bool Reboot()
        {
            SendReboot();
            return true;
        }

        public override void OnBluetoothDataReceived(Guid characteristic, byte[] data)
        {
            try
            {
                // The base handler runs first; the flush sits in a finally block so records
                // already queued are flushed and signalled even if that handler throws, and the
                // exception still propagates afterwards.
                base.OnBluetoothDataReceived(characteristic, data);
            }
            finally
            {
                if (signal_)
                {
                    StateMachine.Batcher.FlushAndSignal();
                }
            }
        }

        protected override void OnTimeStampReceived(DateTime timestamp)
        {
            // This timestamp is the base for every step and sleep offset below; most pre-sync
            // states clear it to DateTime.MinValue, so minute records are dropped until a new one
            // arrives.
            StateMachine.TimeStamp = timestamp;
        }

        protected override void OnStepsReceived(int offset, int count)
        {
            // Steps handling runs in a fixed order: drop if steps tracking is off or there is no
            // timestamp, place the record at TimeStamp plus offset minutes, drop it unless
            // strictly newer than LastData, close any open sleep session, then queue a one-minute
            // steps record.
            if (!StateMachine.IsStepsEnabled())
            {
                return;
            }

            // DateTime.MinValue means no timestamp has arrived since the last clear, so the offset
            // cannot be placed in time.
            if (StateMachine.TimeStamp == DateTime.MinValue)
            {
                Log("Steps ignored (no timestamp)");
                return;
            }

            // Example: TimeStamp 10:00 and offset 5 give 10:05, and the record queued below spans
            // 10:05 to 10:06.
            DateTime when = StateMachine.TimeStamp.AddMinutes(offset);

            // Uses <=, so a second steps record for the same minute as the last accepted step or
            // sleep record is dropped; sleep records use < and accept an equal minute.
            if (when <= StateMachine.LastData)
            {
                Log("ignored {0} - too old - {1:R} < {2:R} (offset {3})", count, when, StateMachine.LastData, offset);
                return;
            }

            // LastData is shared with OnSleepReceived, so accepting a step here also raises the
            // floor for later sleep records.
            StateMachine.LastData = when;

            // A steps record arriving while SleepMode holds a sleep start ends that session, which
            // runs from the stored start to this step's minute.
            if (StateMachine.IsSleepEnabled() && StateMachine.SleepMode != DateTime.MinValue)
            {
                DateTime start_sleep = StateMachine.SleepMode;
                DateTime end_sleep = when;

                // Flushes the batch before querying the data model, so the counts can include
                // sleep samples from this session that were still queued.
                StateMachine.Batcher.Flush();

                // Both counts query Sleep data for this source over the session; asleep is the
                // count for the argument 8D, and awake is the count for 2D minus asleep.
                double asleep = StateMachine.DataModel.CountNumericDataForTracker(
                    "Sleep",
                    start_sleep, end_sleep,
                    8D,
                    StateMachine.GetSource());

                double awake = StateMachine.DataModel.CountNumericDataForTracker(
                    "Sleep",
                    start_sleep, end_sleep,
                    2D,
                    StateMachine.GetSource()) - asleep;

                // Worked example: a session from 22:00 to 06:00 gives total 480 minutes; with
                // asleep 300 and a 2D count of 360, awake is 60, good is 480 - 300 - 60 = 120 and
                // quality is floor(100 * 120 / 480) = 25.
                double total = (end_sleep - start_sleep).TotalMinutes;
                double good = total - asleep - awake;
                double quality = Math.Floor(100D * (good / total));

                Log("Exit sleep mode: {0:R} to {1:R} Total {2} Awake {3} Disturbed {4} Good {5}", start_sleep, end_sleep, total, asleep, awake, good);

                // The summary event has a fresh Guid and spans the whole session; minute values
                // are multiplied by 60, so the example above stores Sleep-End-Total as 28800
                // seconds, the unit the overlap check in OnSleepReceived relies on.
                StateMachine.Batcher.AddEvent(StateMachine.UserId, StateMachine.GetSource(),
                                              Guid.NewGuid(),
                                              start_sleep,
                                              end_sleep,
                                              new Dictionary<string, object>
                                              {
                                                  {"Sleep-End-Good", 60D * good},
                                                  {"Sleep-End-Awake", 60D * asleep},
                                                  {"Sleep-End-Disturbed", 60D * awake},
                                                  {"Sleep-End-Total", 60D * total },
                                                  {"Sleep-End-Quality", quality}
                                              });

                // Clearing SleepMode closes the session, so the next sleep record opens a new one
                // instead of extending this one.
                StateMachine.SleepMode = DateTime.MinValue;
                StateMachine.StatusChanged();
            }

            // The steps record is queued after any sleep summary, and carries calories, duration
            // and distance from the Vitals conversions of the same count.
            Guid sguid = StateMachine.GetStepsGuid(when);

            StateMachine.Batcher.AddEvent(StateMachine.UserId, StateMachine.GetSource(),
                                          sguid,
                                          when, when.AddMinutes(1),
                                          new Dictionary<string, object>
                                          {
                                              {"Steps", count},
                                              {"Calories", StateMachine.Vitals.CaloriesForSteps(count)},
                                              {"Duration", StateMachine.Vitals.ActivityForSteps(count)},
                                              {"Distance", StateMachine.Vitals.MetersForSteps(count)},
                                          });
        }

        protected override void OnSleepReceived(int offset, int count)
        {
            // Sleep handling mirrors steps: gated by sleep tracking and a timestamp, placed at
            // TimeStamp plus offset minutes, opening a session when none is open, then queuing a
            // one-minute Sleep record with the raw count.
            if (!StateMachine.IsSleepEnabled())
            {
                return;
            }

            if (StateMachine.TimeStamp == DateTime.MinValue)
            {
                Log("Sleep ignored (no timestamp)");
                return;
            }

            DateTime when = StateMachine.TimeStamp.AddMinutes(offset);

            // Only strictly older records are dropped, so a sleep record in the same minute as
            // LastData is still stored.
            if (when < StateMachine.LastData)
            {
                Log("ignored - too old - {0:R} < {1:R}", when, StateMachine.LastData);
                return;
            }

            StateMachine.LastData = when;

            // No open session means this is the first sleep minute: a Sleep-Start marker is queued
            // and SleepMode remembers the start for the summary built in OnStepsReceived.
            if (StateMachine.SleepMode == DateTime.MinValue)
            {
                // Flushed first so the latest Sleep-End-Total read below can include summaries
                // still waiting in the batch.
                StateMachine.Batcher.Flush();

                // When no summary exists for this source the result is null and the overlap check
                // is skipped.
                NumericItem last = StateMachine.DataModel.GetLatestNumericItemForSourceAndType(StateMachine.GetSource(), "Sleep-End-Total");

                // A summary whose session ended at this exact minute (its start plus its total,
                // stored in seconds) means this session was already closed. Starting it again
                // would duplicate it.
                if (last != null && last.StartDate.AddSeconds(last.Value) == when)
                {
                    // An overlapped minute is neither recorded nor opens a session, although
                    // LastData has already moved to it.
                    Log("Ignoring overlapped sleep at {0:R}", when);
                    return;
                }

                Log("Entering Sleep Mode at {0:R}", when);

                // The start marker is an instant event (start equals end) carrying the start time
                // as an ISO string under the key time.
                StateMachine.Batcher.AddEvent(StateMachine.UserId, StateMachine.GetSource(),
                                              Guid.NewGuid(),
                                              when,
                                              when,
                                              new Dictionary<string, object>
                                              {
                                                  {"Sleep-Start", new Dictionary<string, string>{ {"time", when.toIsoString() } } }
                                              });

                StateMachine.SleepMode = when;
                StateMachine.StatusChanged();
            }

            // Every accepted sleep minute, including the one that opened the session, is queued as
            // a one-minute record with the count as received.
            Guid sguid = StateMachine.GetSleepGuid(when);

            StateMachine.Batcher.AddEvent(StateMachine.UserId, StateMachine.GetSource(),
                                          sguid,
                                          when, when.AddMinutes(1),
                                          new Dictionary<string, object>
                                          {
                                              {"Sleep", count},
                                          });
        }

        protected override void OnCustomEventReceived(DateTime timestamp, int subsecond)
        {
            Guid sguid = StateMachine.GetCustomEventGuid(timestamp, subsecond);

            // Custom events are recorded only when a custom tracker id above zero is configured
            // and maps to a non-empty type name; otherwise the event is dropped without a log
            // entry.
            if (StateMachine.Settings.CustomTrackerId > 0)
            {
                string cname = StateMachine.DataModel.GetTypeNameForServerId(StateMachine.Settings.CustomTrackerId);

                if (!string.IsNullOrEmpty(cname))
                {
                    // The event is an instant at the band's timestamp, recording the value 1 under
                    // the tracker's type name.
                    StateMachine.Batcher.AddEvent(StateMachine.UserId, StateMachine.GetSource(),
                                                  sguid,
                                                  timestamp, timestamp,
                                                  new Dictionary<string, object>
                                                  {
                                                      {cname, 1},
                                                  });
                }
            }
        }

        protected override void OnHardwareEventReceived(DateTime timestamp, int subsecond, int iteration, bool? shaken)
        {
            // Three guards drop the event: no current batch Guid, no hardware tracker name, or an
            // empty Guid for this timestamp and subsecond; only the last one is logged.
            Guid bguid = GetBatchGuid();
            if (bguid == Guid.Empty)
            {
                return;
            }

            string htype = GetHardwareTracker();
            if (htype == null)
            {
                return;
            }

            Guid zguid = StateMachine.GetHardwareEventGuid(timestamp, subsecond);
            if (zguid == Guid.Empty)
            {
                Log("Hardware event ignored");
                return;
            }

            Log("Hardware event ({0})", htype);

            // The inner dictionary stays empty when shaken is null, so the tracker still gets a
            // record but without a shaken flag.
            Dictionary<string, object> dict = new Dictionary<string, object>();

            if (shaken != null)
            {
                dict.Add("shaken", shaken);
            }

            // Unlike the other records, this one is nested under the tracker name and tagged with
            // the batch Guid as a string.
            StateMachine.Batcher.AddEvent(StateMachine.UserId,
                                          StateMachine.GetSource(),
                                          zguid,
                                          timestamp, timestamp,
                                          new Dictionary<string, object>
                                          {
                                              { htype, dict },
                                          },
                                          bguid.ToString());
        }

        public override void SendNotification(int ancs)
        {
            // Builds a two-byte write: a fixed first byte, then ancs cast to a byte, so only its
            // low 8 bits are sent (300 becomes 44).
            var b = new byte[2];
            b[0] = 69;
            b[1] = (byte)ancs;

            StateMachine.Bluetooth.writeCharacteristic(BuddyBand2Constants.write_char, b);
        }
    }
}

namespace SelviTro
{
    /// <summary>
    /// Holds one nested class per state; each moves the device on by assigning State one of the
    /// State_ instances exposed by BuddyBand2LikeDevice.
    /// </summary>
    public static class States
    {
        ///
        /// NEW STATE
        ///
        /// <summary>
        /// IDLE - clear the timestamp and do nothing
        /// </summary>
        public class IDLE
               : DeviceState<BuddyBand2LikeDevice>, IState
        {
            public BuddyBand2PublicState PublicState { get; }

            /// <summary>
            /// IDLE only clears the timestamp on entry and handles no timer or Bluetooth events, so
            /// nothing in it moves to another state.
            /// </summary>
            public IDLE(BuddyBand2LikeDevice model) : base(model)
            { }

            public override void StateStarted()
            {
                base.StateStarted();
                StateMachine.TimeStamp = DateTime.MinValue;
            }
        }

        ///
        /// NEW STATE
        ///
        /// <summary>
        /// WAITING - we are trying to connect - wait until we are or we are exiting
        /// </summary>
        public class WAITING
               : DeviceState<BuddyBand2LikeDevice>, IState
        {
            public BuddyBand2PublicState PublicState { get; } = BuddyBand2PublicState.WAITING;

            public WAITING(BuddyBand2LikeDevice model) : base(model)
            { }

            /// <summary>
            /// WAITING clears the timestamp and moves to CONNECTING when its 2-tick timer fires,
            /// without checking any condition first.
            /// </summary>
            public override void StateStarted()
            {
                StartTimer(2);
                StateMachine.TimeStamp = DateTime.MinValue;
            }

            public override void OnTimer()
            {
                State = StateMachine.State_CONNECTING;
            }
        }

        ///
        /// NEW STATE
        ///
        /// <summary>
        /// STEP_1 - connect, wait for app auth, check version
        /// </summary>
        public class CONNECTING
               : BB2State
        {
            /// <summary>
            /// CONNECTING, CONNECTING_AUTHED and CONNECTING_POWERED form a polling chain: each
            /// checks one precondition at once on entry and then every tick, advancing only when it
            /// holds.
            /// </summary>
            public CONNECTING(BuddyBand2LikeDevice model)
                   : base(model, BuddyBand2PublicState.WAIT_FOR_AUTH)
            { }

            public override void StateStarted()
            {
                // Checks immediately instead of waiting a tick, so an already authorized app
                // passes straight through.
                OnTimer();
            }

            public override void OnTimer()
            {
                if (StateMachine.Bluetooth.notAuthorized())
                {
                    StartTimer(1);
                    return;
                }

                State = StateMachine.State_CONNECTING_AUTHED;
            }
        }

        ///
        /// NEW STATE
        ///
        /// <summary>
        /// STEP_1 - connect, wait for bluetooth power
        /// </summary>
        public class CONNECTING_AUTHED
               : BB2State
        {
            /// <summary>
            /// Second gate: rechecks each tick until the Bluetooth adapter is powered.
            /// </summary>
            public CONNECTING_AUTHED(BuddyBand2LikeDevice model)
                   : base(model, BuddyBand2PublicState.WAIT_FOR_POWER)
            { }

            public override void StateStarted()
            {
                OnTimer();
            }

            public override void OnTimer()
            {
                if (StateMachine.Bluetooth.notPowered())
                {
                    StartTimer(1);
                    return;
                }

                State = StateMachine.State_CONNECTING_POWERED;
            }
        }

        ///
        /// NEW STATE
        ///
        /// <summary>
        /// STEP_1 - connect, wait for location if required
        /// </summary>
        public class CONNECTING_POWERED
               : BB2State
        {
            /// <summary>
            /// Third gate: passes at once when location is not required or is enabled, and
            /// otherwise rechecks every tick.
            /// </summary>
            public CONNECTING_POWERED(BuddyBand2LikeDevice model)
                   : base(model, BuddyBand2PublicState.WAIT_FOR_LOCATION)
            { }

            public override void StateStarted()
            {
                OnTimer();
            }

            public override void OnTimer()
            {
                if (StateMachine.Bluetooth.locationRequiredAndNotEnabled())
                {
                    StartTimer(1);
                    return;
                }

                State = StateMachine.State_CONNECTING_REAL;
            }
        }

        ///
        /// NEW STATE
        ///
        /// <summary>
        /// STEP_1 - connect to the device
        /// </summary>
        public class CONNECTING_REAL
               : BB2State
        {
            public CONNECTING_REAL(BuddyBand2LikeDevice model)
                   : base(model, BuddyBand2PublicState.CONNECTING)
            { }

            public override void StateStarted()
            {
                // StateMachine is reset once on entry, before the first connection attempt; timer
                // retries below reconnect without resetting again.
                StateMachine.Reset();

                StateMachine.Bluetooth.connectDevice(StateMachine.Device, BuddyBand2Constants.svc1, null, null);

                StartTimer(BuddyBand2Constants.CONNECT_TICKS);
            }

            public override void OnBluetoothDeviceNotConnected()
            {
                // A failed attempt is retried after CONNECT_RETRY_TICKS rather than the full
                // CONNECT_TICKS; OnTimer then issues the connect again.
                StartTimer(BuddyBand2Constants.CONNECT_RETRY_TICKS);
            }

            public override void OnBluetoothDeviceConnected()
            {
                // Notifications on the read characteristic are started before moving on to the
                // version request.
                StateMachine.Bluetooth.startNotifying(BuddyBand2Constants.read_char);

                State = StateMachine.State_CHECK_VERSION;
            }

            public override void OnTimer()
            {
                // If no connected callback has arrived within CONNECT_TICKS, the connect call is
                // simply issued again and the timer rearmed.
                StateMachine.Bluetooth.connectDevice(StateMachine.Device, BuddyBand2Constants.svc1, null, null);

                StartTimer(BuddyBand2Constants.CONNECT_TICKS);
            }
        }

        ///
        /// NEW STATE
        ///
        /// <summary>
        /// STEP_1 - check version
        /// </summary>
        public class CHECK_VERSION
               : BB2State
        {
            /// <summary>
            /// From here on each configuration state follows one pattern: send a request on entry,
            /// resend it every RETRY_TICKS until the matching reply callback fires, and go back to
            /// CONNECTING on disconnect.
            /// </summary>
            public CHECK_VERSION(BuddyBand2LikeDevice model)
                   : base(model, BuddyBand2PublicState.CONFIGURING)
            { }

            public override void StateStarted()
            {
                StateMachine.TimeStamp = DateTime.MinValue; //** make sure ignored until sync complete

                RequestVersion();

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
                base.OnVersionReceived(version, bond_code);

                // Version 0 or a non-zero bond code calls Done instead of configuring; otherwise
                // version 31 and above goes to ALIGN_STREAM, and 30 or below goes straight to
                // SETUP_TIME.
                if (version == 0)
                {
                    Log("BuddyBand2 in boot mode - service disconnecting");
                    Done();
                    return;
                }

                if (bond_code != 0)
                {
                    Log("BuddyBand2 in pair mode - service disconnecting");
                    Done();
                    return;
                }

                if (version > 30)
                {
                    State = StateMachine.State_ALIGN_STREAM;
                }
                else
                {
                    State = StateMachine.State_SETUP_TIME;
                }
            }

            public override bool Reboot()
            {
                SendReboot();

                return true;
            }
        }

        ///
        /// NEW STATE
        ///
        /// <summary>
        /// ALIGN_STREAM - bring the data stream into sync
        /// </summary>
        public class ALIGN_STREAM
               : BB2State
        {
            /// <summary>
            /// Value returned by the latest SendSync; each resend overwrites it, so replies to
            /// earlier requests no longer match.
            /// </summary>
            int whence_;

            public ALIGN_STREAM(BuddyBand2LikeDevice model)
                   : base(model, BuddyBand2PublicState.CONFIGURING)
            { }

            public override bool Reboot()
            {
                SendReboot();

                return true;
            }

            public override void StateStarted()
            {
                StateMachine.TimeStamp = DateTime.MinValue; //** make sure ignored until sync complete

                whence_ = SendSync();

                StartTimer(BuddyBand2Constants.RETRY_TICKS);
            }

            public override void OnBluetoothDeviceDisconnected()
            {
                State = StateMachine.State_CONNECTING;
            }

            public override void OnTimer()
            {
                whence_ = SendSync();

                StartTimer(BuddyBand2Constants.RETRY_TICKS);
            }

            protected override void OnSyncReceived(int s)
            {
                // A reply with any other value leaves this state and its retry timer running.
                if (s == whence_)
                {
                    Log("Data stream in sync");
                    State = StateMachine.State_FETCH_ID;
                }
            }
        }

        ///
        /// NEW STATE
        ///
        /// <summary>
        /// FETCH_ID - obtain id
        /// </summary>
        public class FETCH_ID
               : BB2State
        {
            public FETCH_ID(BuddyBand2LikeDevice model)
                   : base(model, BuddyBand2PublicState.CONFIGURING)
            { }

            public override bool Reboot()
            {
                SendReboot();

                return true;
            }

            public override void StateStarted()
            {
                StateMachine.TimeStamp = DateTime.MinValue; //** make sure ignored until sync complete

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
                // FETCH_ID advances on the hardware-id callback without checking anything here.
                State = StateMachine.State_SETUP_TIME;
            }
        }

        ///
        /// NEW STATE
        ///
        /// <summary>
        /// STEP_2 - setup time
        /// </summary>
        public class SETUP_TIME
               : BB2State
        {
            public SETUP_TIME(BuddyBand2LikeDevice model)
                   : base(model, BuddyBand2PublicState.CONFIGURING)
            { }

            public override bool Reboot()
            {
                SendReboot();

                return true;
            }

            public override void StateStarted()
            {
                StateMachine.TimeStamp = DateTime.MinValue; //** make sure ignored until sync complete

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
            /// A settings change resends time setup and rearms the timer in place, since time is
            /// already the first setup step.
            /// </summary>
            public override void OnSettingsChanged()
            {
                SetupTime();

                StartTimer(BuddyBand2Constants.RETRY_TICKS);
            }
        }

        ///
        /// NEW STATE
        ///
        /// <summary>
        /// STEP_3 - setup user
        /// </summary>
        public class SETUP_USER
               : BB2State
        {
            public SETUP_USER(BuddyBand2LikeDevice model)
                   : base(model, BuddyBand2PublicState.CONFIGURING)
            { }

            public override bool Reboot()
            {
                SendReboot();

                return true;
            }

            public override void StateStarted()
            {
                StateMachine.TimeStamp = DateTime.MinValue; //** make sure ignored until sync complete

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
                // Later setup states answer a settings change by returning to SETUP_TIME, so the
                // whole sequence is re-sent with the new settings.
                State = StateMachine.State_SETUP_TIME;
            }
        }

        ///
        /// NEW STATE
        ///
        /// <summary>
        /// SETUP_ALARM - setup the alarm
        /// </summary>
        public class SETUP_ALARM
               : BB2State
        {
            public SETUP_ALARM(BuddyBand2LikeDevice model)
                   : base(model, BuddyBand2PublicState.CONFIGURING)
            { }

            public override bool Reboot()
            {
                SendReboot();

                return true;
            }

            public override void StateStarted()
            {
                StateMachine.TimeStamp = DateTime.MinValue; //** make sure ignored until sync complete

                SetupAlarm();

                StartTimer(BuddyBand2Constants.RETRY_TICKS);
            }

            public override void OnBluetoothDeviceDisconnected()
            {
                State = StateMachine.State_CONNECTING;
            }

            protected override void OnSetupAlarm()
            {
                // Versions 36 and up continue to the extra and shaker steps; older bands go
                // straight to synchronising with no pending setup, since configuration was just
                // sent.
                if (StateMachine.Version >= 36)
                {
                    State = StateMachine.State_SETUP_EXTRA1;
                    return;
                }

                // SetPending is called before switching because SYNCHRONISING forwards this flag
                // only later, when its whence reply arrives.
                StateMachine.State_SYNCHRONISING.SetPending(false);
                State = StateMachine.State_SYNCHRONISING;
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

        ///
        /// NEW STATE
        ///
        /// <summary>
        /// SETUP_EXTRA1 - setup extra 1
        /// </summary>
        public class SETUP_EXTRA1
               : BB2State
        {
            public SETUP_EXTRA1(BuddyBand2LikeDevice model)
                   : base(model, BuddyBand2PublicState.CONFIGURING)
            { }

            public override bool Reboot()
            {
                SendReboot();

                return true;
            }

            public override void StateStarted()
            {
                StateMachine.TimeStamp = DateTime.MinValue; //** make sure ignored until sync complete

                SetupExtra1();

                StartTimer(BuddyBand2Constants.RETRY_TICKS);
            }

            public override void OnBluetoothDeviceDisconnected()
            {
                State = StateMachine.State_CONNECTING;
            }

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

        ///
        /// NEW STATE
        ///
        /// <summary>
        /// SETUP_SHAKER - setup shaker
        /// </summary>
        public class SETUP_SHAKER
               : BB2State
        {
            public SETUP_SHAKER(BuddyBand2LikeDevice model)
                   : base(model, BuddyBand2PublicState.CONFIGURING)
            { }

            public override bool Reboot()
            {
                SendReboot();

                return true;
            }

            public override void StateStarted()
            {
                StateMachine.TimeStamp = DateTime.MinValue; //** make sure ignored until sync complete

                SetupShaker();

                StartTimer(BuddyBand2Constants.RETRY_TICKS);
            }

            public override void OnBluetoothDeviceDisconnected()
            {
                State = StateMachine.State_CONNECTING;
            }

            protected override void OnSetupShaker()
            {
                // The shaker step is the last setup step for newer bands and clears the pending
                // flag for the same reason as SETUP_ALARM.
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

        ///
        /// NEW STATE
        ///
        /// <summary>
        /// STEP_4 - synchronise
        /// </summary>
        public class SYNCHRONISING
               : BB2State
        {
            /// <summary>
            /// Records a settings change that arrives mid-sync; it is handed to SYNCHRONISING2,
            /// which finishes the stream before re-running setup.
            /// </summary>
            bool pending_setup_;
            /// <summary>
            /// Value returned by the latest StartStreaming; only a whence reply equal to it
            /// completes the handshake.
            /// </summary>
            int whence_;

            public SYNCHRONISING(BuddyBand2LikeDevice model)
                   : base(model, BuddyBand2PublicState.SYNCHRONISING)
            { }

            public void SetPending(bool p)
            {
                pending_setup_ = p;
            }

            public override void StateStarted()
            {
                // Sequence is set to -1 and data reset on every entry, including re-entry after a
                // failed stream.
                StateMachine.Sequence = -1;
                StateMachine.ResetData();

                // Versions above 30 start streaming once and move on without a whence reply;
                // pending_setup_ is not forwarded on this path, so SYNCHRONISING2 keeps the flag
                // it last held.
                if (StateMachine.Version > 30)
                {
                    Log("Skipping Secondary Sync");

                    StartStreaming();

                    State = StateMachine.State_SYNCHRONISING2;
                    return;
                }

                Log("Doing Secondary Sync");

                StateMachine.TimeStamp = DateTime.MinValue; //** make sure ignored until sync complete

                base.StateStarted();

                // OnTimer sends the first StartStreaming and arms the retry timer, so entry and
                // retries share one path.
                OnTimer();
            }

            public override void OnBluetoothDeviceDisconnected()
            {
                State = StateMachine.State_CONNECTING;
            }

            public override void OnSettingsChanged()
            {
                // A settings change during sync does not interrupt it; it is only noted and acted
                // on after the stream finishes.
                pending_setup_ = true;
            }

            protected override void OnWhenceReceived(int whence)
            {
                if (whence == whence_)
                {
                    Log("Data Stream in sync");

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

        ///
        /// NEW STATE
        ///
        /// <summary>
        /// SYNCHRONISING2 - synchronise
        /// </summary>
        public class SYNCHRONISING2
               : BB2DataState
        {
            /// <summary>
            /// Set by SYNCHRONISING or by settings changes during this state; decides where the
            /// finished stream goes.
            /// </summary>
            bool pending_setup_;

            /// <summary>
            /// Signal mode is off, so packets are not signalled one by one; the batch is flushed
            /// and signalled once in OnDataStreamFinished.
            /// </summary>
            public SYNCHRONISING2(BuddyBand2LikeDevice model)
                   : base(model, BuddyBand2PublicState.SYNCHRONISING, false)
            { }

            public void SetPending(bool p)
            {
                pending_setup_ = p;
            }

            public override void StateStarted()
            {
                // FetchSummary is sent once on entry with no retry timer; leaving depends on the
                // finished or failed stream callbacks or a disconnect.
                FetchSummary();
            }

            public override void OnBluetoothDeviceDisconnected()
            {
                State = StateMachine.State_CONNECTING;
            }

            protected override void OnDataStreamFinished()
            {
                // The batch is flushed before moving on; a pending settings change routes through
                // RESETUP_TIME, whose chain ends in SUMMARY, otherwise the state goes straight to
                // SUMMARY.
                StateMachine.Batcher.FlushAndSignal();

                if (pending_setup_)
                {
                    State = StateMachine.State_RESETUP_TIME;
                }
                else
                {
                    State = StateMachine.State_SUMMARY;
                }

                StateMachine.SetLastSyncTime();
            }

            protected override void OnDataStreamFailed()
            {
                // A failed stream restarts the handshake, carrying the pending flag so a settings
                // change seen here is not lost.
                StateMachine.State_SYNCHRONISING.SetPending(pending_setup_);
                State = StateMachine.State_SYNCHRONISING;
            }

            public override void OnSettingsChanged()
            {
                pending_setup_ = true;
            }
        }

        ///
        /// NEW STATE
        ///
        /// <summary>
        /// SUMMARY - all done, receive summary data, then go to tracking
        /// </summary>
        public class SUMMARY
               : BB2DataState
        {
            public SUMMARY(BuddyBand2LikeDevice model)
                   : base(model, BuddyBand2PublicState.SYNCHRONISING, true)
            { }

            public override void StateStarted()
            {
                // The first summary request is sent on entry without a retry timer; versions above
                // 30 chain a second summary before tracking.
                SetSummary1();
            }

            protected override void OnSummary1()
            {
                if (StateMachine.Version > 30)
                {
                    SetSummary2();
                    return;
                }

                State = StateMachine.State_TRACKING;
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
                // Settings changes after sync run the RESETUP chain, which returns to SUMMARY when
                // done.
                State = StateMachine.State_RESETUP_TIME;
            }

            protected override void OnDataStreamFailed()
            {
                // Stream failures go back to SYNCHRONISING with no pending setup.
                StateMachine.State_SYNCHRONISING.SetPending(false);
                State = StateMachine.State_SYNCHRONISING;
            }
        }

        ///
        /// NEW STATE
        ///
        /// <summary>
        /// TRACKING - receive realtime steps
        /// </summary>
        public class TRACKING
               : BB2DataState
        {
            /// <summary>
            /// TRACKING is the steady state for live data; signal mode is on, so each packet's
            /// records are flushed and signalled as they arrive.
            /// </summary>
            public TRACKING(BuddyBand2LikeDevice model)
                   : base(model, BuddyBand2PublicState.TRACKING, true)
            { }

            public override void StateStarted()
            {
                base.StateStarted();

                // SettingsUpdated is called on every entry into tracking, after the base start-up
                // runs.
                StateMachine.SettingsUpdated();
            }

            public override void OnBluetoothDeviceDisconnected()
            {
                State = StateMachine.State_CONNECTING;
            }

            public override void OnSettingsChanged()
            {
                State = StateMachine.State_RESETUP_TIME;
            }

            protected override void OnDataStreamFailed()
            {
                StateMachine.State_SYNCHRONISING.SetPending(false);
                State = StateMachine.State_SYNCHRONISING;
            }

            public override void OnSummaryChanged()
            {
                State = StateMachine.State_SUMMARY;
            }

            protected override void OnStepsReceived(int offset, int count)
            {
                // Each live steps, custom or hardware event refreshes the last-sync time after the
                // base handler records it; sleep records are not overridden here and do not
                // refresh it.
                base.OnStepsReceived(offset, count);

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

        ///
        /// NEW STATE
        ///
        /// <summary>
        /// RESETUP_TIME - setup time
        /// </summary>
        public class RESETUP_TIME
               : BB2DataState
        {
            /// <summary>
            /// The RESETUP states repeat the setup steps but remain data states with signalling on,
            /// so band data arriving during reconfiguration is still recorded; unlike the SETUP
            /// states, they do not clear the timestamp.
            /// </summary>
            public RESETUP_TIME(BuddyBand2LikeDevice model)
                   : base(model, BuddyBand2PublicState.CONFIGURING, true)
            { }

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
                // As in SETUP_TIME, a settings change resends time setup in place instead of
                // switching state.
                SetupTime();

                StartTimer(BuddyBand2Constants.RETRY_TICKS);
            }
        }

        ///
        /// NEW STATE
        ///
        /// <summary>
        /// RESETUP_USER - setup user
        /// </summary>
        public class RESETUP_USER
               : BB2DataState
        {
            public RESETUP_USER(BuddyBand2LikeDevice model)
                   : base(model, BuddyBand2PublicState.CONFIGURING, true)
            { }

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
                // Moves on to alarm setup; a settings change meanwhile restarts from RESETUP_TIME.
                State = StateMachine.State_RESETUP_ALARM;
            }

            public override void OnSettingsChanged()
            {
                State = StateMachine.State_RESETUP_TIME;
            }
        }

        ///
        /// NEW STATE
        ///
        /// <summary>
        /// RESETUP_ALARM - setup the alarm
        /// </summary>
        public class RESETUP_ALARM
               : BB2DataState
        {
            public RESETUP_ALARM(BuddyBand2LikeDevice model)
                   : base(model, BuddyBand2PublicState.CONFIGURING, true)
            { }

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
                // Same version split as SETUP_ALARM, but bands below 36 end in SUMMARY rather than
                // SYNCHRONISING, because this chain runs after synchronising.
                if (StateMachine.Version >= 36)
                {
                    State = StateMachine.State_RESETUP_EXTRA1;
                    return;
                }

                State = StateMachine.State_SUMMARY;
            }

            public override void OnSettingsChanged()
            {
                State = StateMachine.State_RESETUP_TIME;
            }
        }

        ///
        /// NEW STATE
        ///
        /// <summary>
        /// RESETUP_EXTRA1 - setup extra 1
        /// </summary>
        public class RESETUP_EXTRA1
               : BB2DataState
        {
            public RESETUP_EXTRA1(BuddyBand2LikeDevice model)
                   : base(model, BuddyBand2PublicState.CONFIGURING, true)
            { }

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
                // Version 36 and up continues to the shaker step before returning to SUMMARY.
                State = StateMachine.State_RESETUP_SHAKER;
            }

            public override void OnSettingsChanged()
            {
                State = StateMachine.State_RESETUP_TIME;
            }
        }

        ///
        /// NEW STATE
        ///
        /// <summary>
        /// RESETUP_SHAKER - setup shaker
        /// </summary>
        public class RESETUP_SHAKER
               : BB2DataState
        {
            public RESETUP_SHAKER(BuddyBand2LikeDevice model)
                   : base(model, BuddyBand2PublicState.CONFIGURING, true)
            { }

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
                // The shaker step closes the RESETUP chain by returning to SUMMARY, which re-reads
                // the summaries before tracking resumes.
                State = StateMachine.State_SUMMARY;
            }

            public override void OnSettingsChanged()
            {
                State = StateMachine.State_RESETUP_TIME;
            }
        }
    }
}
