/*
 * Turns decoded band records into batched tracker events for the states that receive stored or
 * live data. A timestamp record sets the shared anchor that later step and sleep records offset by
 * whole minutes, and each of those records must fall after the shared LastData mark to be kept. A
 * sleep record opens a session whose start is kept on the state machine, and the next step record
 * closes it, summarising the interval with counts read back from the data model. When built with
 * signalling on, each received Bluetooth packet ends with a flush and signal of the batcher.
 */
using System;
using System.Collections.Generic;

namespace SelviTro
{
    public class BB2DataState : BB2State
    {
        /// <summary>
        /// When true, each received packet is followed by a flush and signal of the batcher; it is
        /// assigned only in the constructor.
        /// </summary>
        private bool signal_;

        public BB2DataState(BuddyBand2LikeDevice model, BuddyBand2PublicState pub, bool signal_mode)
            : base(model,pub) 
        {
            signal_ = signal_mode;
        }

        public override bool Reboot()
        {
            SendReboot();
            return true;
        }

        public override void OnBluetoothDataReceived(Guid characteristic, byte[] data)
        {
            try
            {
                // The finally block runs the flush and signal even when base handling throws, so
                // events batched before the throw are still sent on.
                base.OnBluetoothDataReceived(characteristic, data);
            }
            finally
            {
                if (signal_) {
                    StateMachine.Batcher.FlushAndSignal();
                }
            }
        }

        protected override void OnTimeStampReceived(DateTime timestamp)
        {
            // Step and sleep records carry minute offsets from this value; while it is
            // DateTime.MinValue those records are dropped.
            StateMachine.TimeStamp = timestamp;
        }

        protected override void OnStepsReceived(int offset, int count)
        {
            if (!StateMachine.IsStepsEnabled()) {
                return;
            }

            if (StateMachine.TimeStamp == DateTime.MinValue) {
                this.Log("Steps ignored (no timestamp)");
                return;
            }

            // Offsets are whole minutes: with an anchor of 10:00 and an offset of 15 the record is
            // placed at 10:15.
            var timestamp = StateMachine.TimeStamp.AddMinutes(offset);

            // The test is <=, so a second step record for a minute already stored is dropped;
            // sleep records use < and accept an equal minute.
            if (timestamp <= StateMachine.LastData) {
                this.Log("ignored {0} - too old - {1:R} < {2:R} (offset {3})", count, timestamp, StateMachine.LastData, offset);
                return;
            }
            StateMachine.LastData = timestamp;

            // A step record while SleepMode holds a start time ends the sleep session, which spans
            // from that start to this record's time.
            if (StateMachine.IsSleepEnabled() && StateMachine.SleepMode != DateTime.MinValue) {

                var start = StateMachine.SleepMode;
                var end = timestamp;

                // Flushing first means the counts below, which query the data model, run after the
                // pending batched events are sent on.
                StateMachine.Batcher.Flush();

                double sleepCount = StateMachine.DataModel.CountNumericDataForTracker("Sleep", start, end, 8, StateMachine.GetSource());
                double wakeCount = StateMachine.DataModel.CountNumericDataForTracker("Sleep", start, end, 2, StateMachine.GetSource()) - sleepCount;

                double total = (end - start).TotalMinutes;
                double good = total - sleepCount - wakeCount;
                // Example: a session from 23:00 to 07:00 gives a total of 480 minutes; with counts
                // of 30 and 60 the remainder is 390 and quality is floor(100 × 390 / 480) = 81.
                double quality = Math.Floor(100 * (good /total));

                this.Log("Exit sleep mode: {0:R} to {1:R} Total {2} Awake {3} Disturbed {4} Good {5}", start, end, total, sleepCount, wakeCount, good);
                // Durations are stored in seconds (minutes × 60) while quality stays a percentage;
                // the Sleep-End-Total value is the one OnSleepReceived later reads back.
                StateMachine.Batcher.AddEvent(StateMachine.UserId, StateMachine.GetSource(), Guid.NewGuid(), start, end, new Dictionary<string, object>() {
                            {"Sleep-End-Good", good * 60},
                            {"Sleep-End-Awake", sleepCount * 60},
                            {"Sleep-End-Disturbed", wakeCount * 60},
                            {"Sleep-End-Total", total * 60},
							{"Sleep-End-Quality", quality}
				}, null);

                // Resetting SleepMode to MinValue marks no open session, so the next sleep record
                // opens a new one.
                StateMachine.SleepMode = DateTime.MinValue;
                StateMachine.StatusChanged();
            }

            // Step samples take the id from GetStepsGuid for their timestamp, while session start
            // and end events get a fresh random Guid.
            var guid = StateMachine.GetStepsGuid(timestamp);
            // Calories, duration and distance are all derived from the step count through Vitals.
            StateMachine.Batcher.AddEvent(StateMachine.UserId, StateMachine.GetSource(), guid, timestamp, new Dictionary<string, object>() {
                            {"Steps", count},
							{"Calories", StateMachine.Vitals.CaloriesForSteps(count)},
							{"Duration", StateMachine.Vitals.ActivityForSteps(count)},
							{ "Distance", StateMachine.Vitals.MetersForSteps(count)}
				}, null);
        }

        protected override void OnSleepReceived(int offset, int count)
        {
            if (!StateMachine.IsSleepEnabled()) {
                return;
            }
            if (StateMachine.TimeStamp == DateTime.MinValue) {
                this.Log("Sleep ignored (no timestamp)");
                return;
            }

            var timestamp = StateMachine.TimeStamp.AddMinutes(offset);

            // Unlike steps, a record at exactly LastData is kept, so a sleep sample may share a
            // minute with the previous record.
            if (timestamp < StateMachine.LastData) {
                this.Log("ignored - too old - {0:R} < {1:R}", timestamp, StateMachine.LastData);
                return;
            }
            StateMachine.LastData = timestamp;

            // Only the first sleep record after a closed session opens one; later records in the
            // same session go straight to the per-minute sample.
            if (StateMachine.SleepMode == DateTime.MinValue) {
                StateMachine.Batcher.Flush();

                // The latest stored session total tells a replayed start apart from a new one.
                var sleep = StateMachine.DataModel.GetLatestNumericItemForSourceAndType(StateMachine.GetSource(), "Sleep-End-Total");
                // A session that ended at exactly this time (its start plus its total, stored in
                // seconds) means the record was already closed, so it does not open a new session.
                if (sleep != null && sleep.StartDate.AddSeconds(sleep.Value) == timestamp) {
                    this.Log("Ignoring overlapped sleep at {0:R}", timestamp);
                    return;
                }

                this.Log("Entering Sleep Mode at {0:R}", timestamp);
                StateMachine.Batcher.AddEvent(StateMachine.UserId, StateMachine.GetSource(), Guid.NewGuid(), timestamp, new Dictionary<string, object>() {
						{"Sleep-Start", new Dictionary<string, string>() {
							{"time", timestamp.toIsoString()}
						}}
				}, null);

                // Storing the start time both marks the session as open and gives the closing step
                // record its start.
                StateMachine.SleepMode = timestamp;
                StateMachine.StatusChanged();
            }
            var guid = StateMachine.GetSleepGuid(timestamp);
            StateMachine.Batcher.AddEvent(StateMachine.UserId, StateMachine.GetSource(), guid, timestamp, new Dictionary<string, object>() {
				{"Sleep", count}
			}, null);
        }

        protected override void OnCustomEventReceived(DateTime timestamp, int subsecond)
        {
            var guid = StateMachine.GetCustomEventGuid(timestamp, subsecond);

            // Custom events are recorded only when a tracker id above zero is configured and maps
            // to a non-empty type name; otherwise the event is dropped.
            if (StateMachine.Settings.CustomTrackerId > 0) {
                var name = StateMachine.DataModel.GetTypeNameForServerId(StateMachine.Settings.CustomTrackerId);
                if (!string.IsNullOrEmpty(name)) {
                    StateMachine.Batcher.AddEvent(StateMachine.UserId, StateMachine.GetSource(), guid, timestamp, new Dictionary<string, object>() {
                        {name, 1}}, null);
                }
            }
        }

        protected override void OnHardwareEventReceived(DateTime timestamp, int subsecond, int iteration, bool? shaken)
        {
            // The event is dropped unless a batch id, a hardware tracker name and a non-empty
            // event id are all available; the batch id goes with the event as the last AddEvent
            // argument.
            var batch = GetBatchGuid();
            if (batch == Guid.Empty) {
                return;
            }

            var tracker = GetHardwareTracker();
            if (tracker == null) {
                return;
            }
            
            var guid = StateMachine.GetHardwareEventGuid(timestamp, subsecond);
            if (guid == Guid.Empty) {
                this.Log("Hardware event ignored");
                return;
            }
            this.Log("Hardware event ({0})", tracker);

            var values = new Dictionary<string, object>();
            // The shaken flag is added only when the band reported it, so the tracker value may be
            // an empty dictionary.
            if (shaken.HasValue) {
                values.Add("shaken", shaken);
            }

            StateMachine.Batcher.AddEvent(StateMachine.UserId, StateMachine.GetSource(), guid, timestamp, new Dictionary<string, object>() {
						{tracker, values}
			}, batch.ToString()); 
        }

        public override void SendNotification(int ancs)
        {
            // id always 'E' == 69
            byte[] notify = { 69, (byte)ancs };
            // Two-byte packet: the id byte, then the notification code cut to its low 8 bits by
            // the byte cast.
            StateMachine.Bluetooth.writeCharacteristic(BuddyBand2Constants.write_char, notify);
        }

    }

}
