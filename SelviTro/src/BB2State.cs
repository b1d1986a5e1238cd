/*
 * Decodes BuddyBand2 notifications from the Bluetooth read characteristic and builds the command
 * packets written to its write characteristic. OnBluetoothDataReceived picks a handler by the
 * first byte and, for some replies, the length. It keeps a shared 8-bit sequence counter in
 * StateMachine.Sequence in step and passes decoded values to empty virtual hooks that subclasses
 * override. The outgoing builders read StateMachine.Version, Settings, Vitals and the data model
 * to choose packet layout and content. RequestVersion must be answered before the
 * version-dependent builders run, since they branch on the version that the 0x40 reply stores.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using Newtonsoft.Json;
using SQLite;
using BuddyBand2Constants = Miberio.BuddyBand2Constants;

namespace SelviTro
{
    /// <summary>
    /// Base state for a BuddyBand2-like device; all device-specific reactions happen in overrides
    /// of the protected On* hooks, which do nothing here.
    /// </summary>
    public class BB2State : BluetoothDeviceState<BuddyBand2LikeDevice>, IState
    {
        /// <summary>
        /// Externally visible phase of this state; it is set from the constructor argument and
        /// defaults to CONFIGURING.
        /// </summary>
        public BuddyBand2PublicState PublicState { get; protected set; }

        public BB2State(BuddyBand2LikeDevice model, BuddyBand2PublicState pub = BuddyBand2PublicState.CONFIGURING)
            : base(model)
        {
            this.PublicState = pub;
        }


        // Helpers

        private void FakeSequenceNumber()
        {
            // A negative Sequence means the counter is not synchronised, so it is left alone until
            // checkSequenceNumber seeds it again.
            if (StateMachine.Sequence >= 0)
            {
                // Advances the expected counter for replies that the code does not check against a
                // sequence byte, wrapping 0xFF to 0x00, so that the next checked packet is
                // compared against the right value.
                StateMachine.Sequence = (StateMachine.Sequence + 1) & 0xff;
            }
        }

        /// <summary>
        /// Adopts the device's own sequence byte as the counter, but only while synchronised;
        /// unlike checkSequenceNumber it never seeds an unsynchronised counter.
        /// </summary>
        private void UpdateSequenceNumber(int seq)
        {
            if (StateMachine.Sequence >= 0)
            {
                StateMachine.Sequence = seq;
            }
        }

        /// <summary>
        /// Returns true when seq is the next expected value. The first packet after a reset is
        /// always accepted and becomes the reference. Example: Sequence 0xFF with seq 0x00 passes,
        /// because the increment wraps to 0x00.
        /// </summary>
        private Boolean checkSequenceNumber(int seq)
        {
            if (StateMachine.Sequence < 0)
            {
                StateMachine.Sequence = seq;    // first sequence number
            }
            else
            {
                StateMachine.Sequence = (StateMachine.Sequence + 1) & 0xff;
                if (seq != StateMachine.Sequence)
                {
                    Log("***** Sequence Number mismatch got {0:X2} expected {1:X2} *****", seq, StateMachine.Sequence);
                    // Because the counter is reset to -1, the packet after a mismatch is accepted
                    // as the new reference, but this packet is still reported as failed.
                    StateMachine.Sequence = -1; // Don't require resync ...
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Reads year, month, day, hour and minute from bytes 3 to 7 as offsets: year 2000 plus the
        /// byte, while month and day are zero-based. The caller supplies the second. It returns
        /// false instead of throwing when a field is out of range.
        /// </summary>
        private bool TryReadTimeStamp(byte[] data, int second, out DateTime timestamp)
        {
            timestamp = DateTime.MinValue;
            int year = 2000 + data[3];
            // The month is at least 1 because a byte is never negative. A month byte of 0 gives
            // January, 11 gives December, and 12 or more fails the check below.
            int month = 1 + data[4];
            int day = 1 + data[5];
            int hour = data[6];
            int minute = data[7];
            // The month test must come before DaysInMonth, because the short-circuit stops
            // DaysInMonth from throwing on a month above 12.
            if (month > 12 || day > DateTime.DaysInMonth(year, month) || hour > 23 || minute > 59 || second > 59)
            {
                Log("Invalid timestamp received");
                return false;
            }
            // Firmware at version 30 or later sends UTC, while older firmware sends device-local
            // time, which is taken to be the phone's local zone. Both are then normalised to UTC.
            timestamp = new DateTime(year, month, day, hour, minute, second, StateMachine.Version >= 30 ? DateTimeKind.Utc : DateTimeKind.Local);
            timestamp = timestamp.ToUniversalTime();
            return true;
        }

        /// <summary>
        /// Reinterprets a byte as a signed 8-bit value, for example 200 becomes -56 and 127 stays
        /// 127.
        /// </summary>
        private static int u2s(byte v)
        {
            if (v < 128)
                return (int)v;
            else
                return (int)((int)v - 256);
        }

        // Bluetooth 
        public override void OnBluetoothDataReceived(Guid characteristic, byte[] data)
        {
            // Notifications on any other characteristic, and empty payloads, are dropped before
            // anything is logged or the counter changes.
            if (!characteristic.Equals(BuddyBand2Constants.read_char))
                return;
            if (data.Length == 0)
                return;

            dumpMessage(data);

            int cmd = data[0];

            int n = data.Length;
            // The version reply must be exactly four bytes. Version is stored before the hook
            // runs, so overrides and the later packet builders see the new value.
            if (n == 4 && cmd == 0x40)
            {
                FakeSequenceNumber();
                int version = data[3];
                int bond_code = data[2];
                Log("Received Version {0} Bond Code {1}", version, bond_code);

                StateMachine.Version = version;
                OnVersionReceived(version, bond_code);
                return;
            }
            if (cmd == 0x48)
            {
                FakeSequenceNumber();
                Log("Data Stream Finished");
                OnDataStreamFinished();

                return;
            }
            // The acknowledgements for 0x82, 0x46, 0x55, 0x81, 0x83, 0x86 and 0x87 leave the
            // sequence counter untouched and only call their hook.
            if (n >= 2 && cmd == 0x82)
            {
                Log("Setup Time Ack received");
                OnSetupTime();

                return;
            }
            if (n >= 2 && cmd == 0x46)
            {
                Log("Summary 1 Ack received");
                OnSummary1();

                return;
            }
            if (n >= 2 && cmd == 0x55)
            {
                Log("Summary 2 Ack received");
                OnSummary2();

                return;
            }
            // Hardware ID: the six bytes at indexes 3 to 8 are copied out and handed to the state
            // machine before OnHardwareID runs.
            if (n >= 9 && cmd == 0x56)
            {
                FakeSequenceNumber();
                byte[] receivedHardwareId = new byte[6];

                receivedHardwareId[0] = data[3];
                receivedHardwareId[1] = data[4];
                receivedHardwareId[2] = data[5];
                receivedHardwareId[3] = data[6];
                receivedHardwareId[4] = data[7];
                receivedHardwareId[5] = data[8];

                Log("Hardware ID received");

                StateMachine.SetHardwareId(receivedHardwareId);
                OnHardwareID();

                return;
            }
            if (n >= 2 && cmd == 0x81)
            {
                Log("Setup User Ack received");
                OnSetupUser();

                return;
            }
            if (n >= 2 && cmd == 0x83)
            {
                Log("Setup Alarm Ack received");
                OnSetupAlarm();

                return;
            }
            if (n >= 2 && cmd == 0x86)
            {
                Log("Setup Extra1 Ack received");
                OnSetupExtra1();

                return;
            }
            if (n >= 2 && cmd == 0x87)
            {
                Log("Setup Shaker Ack received");
                OnSetupShaker();

                return;
            }
            // Summary data is seven little-endian 16-bit counters at indexes 2 to 15. Example:
            // bytes 0x10 0x27 decode as 16 + 256*39 = 10000. They are only logged here.
            if (n >= 16 && cmd == 0x47)
            {
                FakeSequenceNumber();
                /* Summary Data */
                Log("Summary Data");
                Log("<=2mph: {0}", (data[2] + 256 * data[3]));
                Log("<=2.5mph: {0}", (data[4] + 256 * data[5]));
                Log("<=3mph: {0}", (data[6] + 256 * data[7]));
                Log("<=4mph: {0}", (data[8] + 256 * data[9]));
                Log("<=4.5mph: {0}", (data[10] + 256 * data[11]));
                Log("<=5mph: {0}", (data[12] + 256 * data[13]));
                Log(">5mph: {0}", (data[14] + 256 * data[15]));
                return;
            }
            // The raw-collection start reply re-bases the counter on its own sequence byte and
            // replaces any earlier raw data set with a fresh one.
            if (n >= 2 && cmd == 0x49)
            {
                UpdateSequenceNumber(data[1]);
                StateMachine.RawDataSet = new BuddyBand2RawDataSet();
                StateMachine.StatusChanged();
                Log("Raw collection started");
                return;
            }
            // The end reply carries a 16-bit step total at bytes 2 and 3. An open raw set is
            // finished, and it is discarded when Finish reports false. The status is signalled
            // only if a set was open.
            if (n >= 4 && cmd == 0x50)
            {
                UpdateSequenceNumber(data[1]);
                int steps = (data[2] + 256 * data[3]);
                Log("Raw collection finished steps={0}", steps);
                if (StateMachine.RawDataSet != null && StateMachine.RawDataSet.IsOpen())
                {
                    if (!StateMachine.RawDataSet.Finish())
                    {
                        StateMachine.RawDataSet = null;
                    }
                    StateMachine.StatusChanged();
                }
                return;
            }
            // The battery level in byte 1 is stored and signalled. Sleep mode and the last value
            // are logged only, and only when at least five bytes arrived.
            if (n >= 2 && cmd == 0x51)
            {
                FakeSequenceNumber();
                Log("Battery {0}/5", data[1]);
                if (data.Length >= 5)
                {
                    Log("Sleep Mode: {0} Last Value {1}", data[2], (data[3] + 256 * data[4]));
                }
                StateMachine.Battery = data[1];
                StateMachine.StatusChanged();
                return;
            }
            // Raw samples must pass the sequence check, and a mismatch ends the stream through
            // OnDataStreamFailed.
            if (n >= 2 && cmd == 0x43)
            {
                if (!checkSequenceNumber(data[1]))
                {
                    OnDataStreamFailed();
                    return;
                }

                int i = 2;

                // Samples come in signed triples starting at index 2, and a trailing partial
                // triple is ignored. Example: 9 bytes yield triples at 2-4 and 5-7, while byte 8
                // is skipped. Samples arriving when no set is open are discarded.
                while (i + 3 <= data.Length)
                {
                    if (StateMachine.RawDataSet != null && StateMachine.RawDataSet.IsOpen())
                    {
                        StateMachine.RawDataSet.Add(u2s(data[i]), u2s(data[i + 1]),
                            u2s(data[i + 2]));
                    }

                    i = i + 3;
                }
                return;
            }
            // The sync echo must be exactly six bytes. The int at indexes 2 to 5 is read in host
            // byte order, the same order SendSync uses to write it.
            if (cmd == 0x54 && n == 6)
            {
                FakeSequenceNumber();
                int s = BitConverter.ToInt32(data, 2);
                Log("Sync: {0}", s);
                OnSyncReceived(s);
                return;
            }
            if (n >= 3 && cmd == 0x42)
            {
                // The debug text advances the counter, but a mismatch here is only logged and does
                // not fail the stream.
                checkSequenceNumber(data[1]);
                // Decodes UTF-8 from index 2 and excludes the final byte of the packet, so a
                // three-byte message yields an empty string.
                String s = Encoding.UTF8.GetString(data, 2, data.Length - 3);
                Log("DEBUG {0:X2} {1}", data[1], s);
                if (s.StartsWith("wh:"))
                {
                    // A "wh:" value that is not a valid integer is ignored silently, and no whence
                    // hook runs.
                    try
                    {
                        int wh = System.Convert.ToInt32(s.Substring(3));
                        Log("Whence:d {0}", wh);
                        OnWhenceReceived(wh);
                    }
                    catch (Exception)
                    {

                    }
                }

                return;
            }

            if (n >= 4 && cmd == 0x44)
            {
                // Event and history pages are sequence-checked like raw samples, and a mismatch
                // stops the stream.
                if (!checkSequenceNumber(data[1]))
                {
                    OnDataStreamFailed();
                    return;
                }
                if (data[2] == 0)
                {
                    DateTime ts;
                    // A plain timestamp page needs bytes 3 to 7 and has its seconds fixed at 0.
                    // Short or invalid pages are dropped without calling any hook.
                    if (n < 8 || !TryReadTimeStamp(data, 0, out ts))
                    {
                        return;
                    }
                    Log("timestamp {0:R}", ts);
                    OnTimeStampReceived(ts);
                    return;
                }
                if (data[2] == 1)
                {
                    DateTime te;
                    // A custom event takes its seconds from byte 8. From version 44 a subsecond
                    // byte at index 9 is also required, so the minimum length is 9 or 10.
                    if (n < (StateMachine.Version < 44 ? 9 : 10) || !TryReadTimeStamp(data, data[8], out te))
                    {
                        return;
                    }
                    if (StateMachine.Version < 44)
                    {
                        Log("custom event {0:R}", te);
                        OnCustomEventReceived(te);
                    }
                    else
                    {
                        int sub = data[9];
                        OnCustomEventReceived(te, sub);
                    }
                    return;
                }
                if (data[2] == 2)
                {
                    DateTime te;
                    // Before version 36 a hardware event has the same nine-byte form. From 36 it
                    // needs 13 bytes: subsecond at 9, a little-endian 16-bit iteration at 10 and
                    // 11, and a shaken flag at 12.
                    if (n < (StateMachine.Version < 36 ? 9 : 13) || !TryReadTimeStamp(data, data[8], out te))
                    {
                        return;
                    }
                    if (StateMachine.Version < 36)
                    {
                        Log("hardware event {0:R}", te);
                        OnHardwareEventReceived(te);
                    }
                    else
                    {
                        bool? shaken = null;
                        int sub = data[9];
                        int iter = (256 * data[11]) + data[10];
                        // A shaken byte of 255 means unknown and stays null. Any other value maps
                        // to true when it is nonzero.
                        if (data[12] != 255)
                        {
                            shaken = data[12] != 0;
                        }
                        Log("hardware event {0:R} shaken {1} subsecond {2} iteration {3}", te, shaken, sub, iter);
                        OnHardwareEventReceived(te, sub, iter, shaken);
                    }
                    return;
                }
                // Step pages put 0x4 in the high nibble, and the low nibble selects a 15-minute
                // block. Example: 0x43 starts at minute 45, and bytes 3, 4 and so on become
                // minutes 45, 46 and onward.
                if ((data[2] & 0xf0) == 0x40)
                {
                    // Steps
                    int offset = ((data[2] & 15) * 15);
                    Log("Step Data offset {0} minutes", offset);
                    for (int i = 3; i < data.Length; i++)
                    {
                        // Zero and 255 are both skipped for steps, but the offset still advances,
                        // so later bytes keep their own minute.
                        if (data[i] != 255 && data[i] != 0)
                            OnStepsReceived(offset, data[i]);
                        ++offset;
                    }
                }
                // Sleep pages use 0x8 in the high nibble with the same 15-minute blocks. Only 255
                // is skipped, so a sleep value of 0 is still reported.
                if ((data[2] & 0xf0) == 0x80)
                {
                    // Sleep
                    int offset = ((data[2] & 15) * 15);
                    Log("Sleep Data offset {0} minutes", offset);
                    for (int i = 3; i < data.Length; i++)
                    {
                        if (data[i] != 255)
                            OnSleepReceived(offset, data[i]);
                        ++offset;
                    }
                }
            }
        }

        protected virtual void OnStepsReceived(int offset, int count) { }
        protected virtual void OnSleepReceived(int offset, int count) { }
        protected virtual void OnTimeStampReceived(DateTime timestamp) { }
        protected virtual void OnCustomEventReceived(DateTime timestamp, int subsecond)
        {
        }
        /// <summary>
        /// Older firmware has no subsecond, so the call forwards with 0. Overriding the
        /// two-argument form covers both firmware versions.
        /// </summary>
        protected virtual void OnCustomEventReceived(DateTime timestamp)
        {
            this.OnCustomEventReceived(timestamp, 0);
        }
        /// <summary>
        /// The short form forwards subsecond 0, iteration -1 and shaken null, which marks those
        /// fields as absent for pre-36 firmware.
        /// </summary>
        protected virtual void OnHardwareEventReceived(DateTime timestamp)
        {
            this.OnHardwareEventReceived(timestamp, 0, -1, null);
        }
        protected virtual void OnHardwareEventReceived(DateTime timestamp, int subsecond, int iteration, bool? shaken) { }
        protected virtual void OnDataStreamFailed() { }
        protected virtual void OnSummary1() { }
        protected virtual void OnHardwareID() { }
        protected virtual void OnSummary2() { }
        protected virtual void OnSetupTime() { }
        protected virtual void OnDataStreamFinished() { }
        protected virtual void OnSetupUser() { }
        protected virtual void OnSetupAlarm() { }
        protected virtual void OnSetupExtra1() { }
        protected virtual void OnSetupShaker() { }
        protected virtual void OnVersionReceived(int version, int bond_code) { }
        protected virtual void OnWhenceReceived(int whence) { }
        protected virtual void OnSyncReceived(int s) { }

#pragma warning disable 1998
        public virtual void OnSettingsChanged()
        {
        }

        public virtual void OnSummaryChanged()
        {
        }

        public virtual void SendNotification(int ancs)
        {
        }

        public virtual Boolean Reboot()
        {
            return false;
        }

#pragma warning restore 1998

        // State machine

        private DateTime SetupStreaming()
        {
            StateMachine.Batcher.FlushAndSignal();

            /*
             * The last data uploaded in a timestamp page is typically a "steps" or "sleep value"
             * with a timestamp and without a "step" value, so the actual last step you have uploaded is a little earlier.
             */


            JsonItem latest_sleep_start = null;
            NumericItem latest_sleep_end = null;
            NumericItem latest_steps = null;
            NumericItem latest_sleep = null;
            JsonItem latest_event = null;

            // All five lookups run in one data-model action against this device's source. A null
            // result means that type has no stored item.
            StateMachine.DataModel.RunAction(-1, null, "BB2 sync", true, (db) =>
            {
                latest_sleep_start = StateMachine.DataModel.GetLatestJsonItemForSourceAndType(StateMachine.GetSource(), "Sleep-Start", -1, db);

                latest_sleep_end = StateMachine.DataModel.GetLatestNumericItemForSourceAndType(StateMachine.GetSource(), "Sleep-End-Good", -1, db);

                latest_steps = StateMachine.DataModel.GetLatestNumericItemForSourceAndType(StateMachine.GetSource(), "Steps", -1, db);
                latest_sleep = StateMachine.DataModel.GetLatestNumericItemForSourceAndType(StateMachine.GetSource(), "Sleep", -1, db);
                latest_event = StateMachine.DataModel.GetLatestJsonItemForSourceExcludingTypes(StateMachine.GetSource(), new HashSet<string> { "Sleep-Start" }, -1, db);
            });

            // Sleep mode is on only when a Sleep-Start exists and is newer than the latest
            // Sleep-End-Good, or when no end exists at all. MinValue means off.
            StateMachine.SleepMode = DateTime.MinValue;
            if (latest_sleep_start != null)
            {
                if (latest_sleep_end != null)
                {
                    if (latest_sleep_start.StartDate > latest_sleep_end.StartDate)
                    {
                        StateMachine.SleepMode = latest_sleep_start.StartDate;
                    }
                }
                else
                {
                    StateMachine.SleepMode = latest_sleep_start.StartDate;
                }
            }

            /*
             * Choose a start time for uploading - this must match source sleep or steps upload point (whichever later).
             * This is so back fill functions will not find gaps that do not exist.
             */
            DateTime latest = DateTime.MinValue;
            // The start point is the later of the newest Sleep and Steps items. It stays MinValue
            // when neither exists, which StartStreaming treats as a request for all history.
            if (latest_sleep != null)
            {
                latest = latest_sleep.StartDate;
            }
            if (latest_steps != null && latest_steps.StartDate > latest)
            {
                latest = latest_steps.StartDate;
            }
            StateMachine.LastData = latest;

            // We may need to quit the timestamp session if event comes before last data
            if (latest_event == null)
            {
                return latest;
            }
            if (latest_sleep == null && latest_steps == null)
            {
                return latest_event.StartDate;
            }
            // We're OK, because the downloads create hardware event at this point.
            if (latest.AddMinutes(20) > latest_event.StartDate)
            {
                return latest;
            }
            return latest_event.StartDate;
        }

        /// <summary>
        /// Sends the 0x44 history request starting at the time SetupStreaming chose and returns the
        /// matching osal_time value for that start.
        /// </summary>
        protected int StartStreaming()
        {
            DateTime timestamp = SetupStreaming();
            Log("Sleep mode is {0}", StateMachine.SleepMode != DateTime.MinValue ? "On" : "Off");

            byte yr, mn, dy, hr, mi;

            // Version 1 firmware, and a device with no stored history, get an all-zero start,
            // which is logged as syncing from the beginning.
            if (StateMachine.Version == 1 || timestamp == DateTime.MinValue)
            {
                // Sync from start
                Log("Sync forever");
                yr = mn = dy = hr = mi = 0;
            }
            else
            {
                // The request uses the same clock as the device's timestamps: UTC from version 30,
                // local time before that. The fields use the zero-based month and day encoding
                // that TryReadTimeStamp reads back.
                if (StateMachine.Version >= 30)
                {
                    timestamp = timestamp.ToUniversalTime();
                }
                else
                {
                    timestamp = timestamp.ToLocalTime();
                }
                Log("Sync from {0:R} (local {0})", timestamp, timestamp);
                yr = (byte)(timestamp.Year - 2000);
                mn = (byte)(timestamp.Month - 1);
                dy = (byte)(timestamp.Day - 1);
                hr = (byte)timestamp.Hour;
                mi = (byte)timestamp.Minute;
            }
            byte[] p = new byte[6];
            p[0] = 0x44;
            p[1] = yr;
            p[2] = mn;
            p[3] = dy;
            p[4] = hr;
            p[5] = mi;

            // Seconds are passed as 0 because the request has no seconds field, so the returned
            // value matches what the device receives.
            int osal_time = BuddyBand2TimeStamp.osal_time(yr, mn, dy, hr, mi, 0);
            Log("Whence is {0}", osal_time);

            StateMachine.Bluetooth.writeCharacteristic(BuddyBand2Constants.write_char, p);

            return osal_time;
        }

        protected void SendReboot()
        {
            byte[] p = new byte[1];
            p[0] = 0x84;
            StateMachine.Bluetooth.writeCharacteristic(BuddyBand2Constants.write_char, p);

            Log("Sent reboot");
        }

        protected int SendSync()
        {
            byte[] data = new byte[5];
            // The nonce is the tick count modulo int.MaxValue, so it is never negative. The
            // device's 0x54 reply echoes it to OnSyncReceived, which lets a caller match the reply
            // to this request.
            int seq = (int)(DateTime.UtcNow.Ticks % int.MaxValue);
            byte[] seq_bytes = BitConverter.GetBytes(seq);
            data[0] = 0x54;
            data[1] = seq_bytes[0];
            data[2] = seq_bytes[1];
            data[3] = seq_bytes[2];
            data[4] = seq_bytes[3];
            StateMachine.Bluetooth.writeCharacteristic(BuddyBand2Constants.write_char, data);

            Log("Sent Sync {0}", seq);
            return seq;
        }

        /// <summary>
        /// Builds the 0x81 user profile. Weight, height and age are clamped to the
        /// BuddyBand2Constants limits, and multi-byte fields are written little-endian.
        /// </summary>
        protected void SetupUser()
        {
            BuddyBand2Settings settings = StateMachine.Settings;
            BuddyBand2Vitals vitals = StateMachine.Vitals;

            // Weight is sent in tenths after clamping. Example: 72.5 becomes 725, which is written
            // as low byte 0xD5 and high byte 0x02.
            int weight = (int)(10 * Math.Min(BuddyBand2Constants.MAX_WEIGHT, Math.Max(BuddyBand2Constants.MIN_WEIGHT, vitals.Weight)));
            int height = (int)Math.Min(BuddyBand2Constants.MAX_HEIGHT, Math.Max(BuddyBand2Constants.MIN_HEIGHT, vitals.Height));
            int age = Math.Min(BuddyBand2Constants.MAX_AGE, Math.Max(BuddyBand2Constants.MIN_AGE, vitals.Age));

            int steps_l = (vitals.StepTarget & 0xff);
            int steps_h = ((vitals.StepTarget >> 8) & 0xff);

            // Both double-tap figures are scaled from the step target with integer division.
            // Example: a target of 10000 gives 8000 steps and 3600 meters, while 5000 gives 4000
            // and 1800.
            int dbl_tap_steps = (8000 * vitals.StepTarget) / 10000;
            int dbl_tap_steps_l = (dbl_tap_steps & 0xff);
            int dbl_tap_steps_h = ((dbl_tap_steps >> 8) & 0xff);
            int dbl_tap_distance_meters = ((36 * 100) * vitals.StepTarget) / 10000;
            int dbl_tap_distance_meters_l = (dbl_tap_distance_meters & 0xff);
            int dbl_tap_distance_meters_h = ((dbl_tap_distance_meters >> 8) & 0xff);

            int w_l = (weight) & 0xff;
            int w_h = (weight >> 8) & 0xff;

            byte[] p = null;
            // The packet length follows the firmware version: 14 bytes up to version 1, 15 at
            // version 2, and 17 from version 3. The three branches cover every integer, so p is
            // always allocated.
            if (StateMachine.Version <= 1)
            {
                p = new byte[14];
            }
            else if (StateMachine.Version == 2)
            {
                p = new byte[15];
            }
            else if (StateMachine.Version >= 3)
            {
                p = new byte[17];
            }
            p[0] = 0x81;
            p[1] = (byte)age;
            p[2] = (byte)height;
            p[3] = (byte)w_l;
            p[4] = (byte)w_h;
            p[5] = (byte)vitals.Stride;
            p[6] = (byte)(vitals.Metric ? 1 : 0);
            p[7] = (byte)steps_l;
            p[8] = (byte)steps_h;
            p[9] = (byte)dbl_tap_distance_meters_l;
            p[10] = (byte)dbl_tap_distance_meters_h;
            p[11] = (byte)dbl_tap_steps_l;
            p[12] = (byte)dbl_tap_steps_h;
            p[13] = (byte)(vitals.Male ? 1 : 0);
            if (StateMachine.Version > 1)
            {
                // Version 2 and later firmware get a flag that is 1 when any custom tracker id is
                // set.
                p[14] = settings.CustomTrackerId == 0 ? (byte)0 : (byte)1;
            }
            if (StateMachine.Version > 2)
            {
                p[15] = (byte)settings.DblTapMaxTap1Time;
                p[16] = (byte)settings.DblTapMaxDelayTime;
            }

            StateMachine.Bluetooth.writeCharacteristic(BuddyBand2Constants.write_char, p);
        }

        /// <summary>
        /// Sends today's walking-speed step counts and activity minutes as eight little-endian
        /// 16-bit values. Only the low 16 bits of each value are sent, so a count of 70000 arrives
        /// as 4464.
        /// </summary>
        protected void SetSummary1()
        {
            byte[] p = new byte[17];
            BuddyBand2Speeds Speeds = new BuddyBand2Speeds();
            DateTime now = DateTime.Now;
            DateTime today = DateTime.Now.Date;

            string[] steptypes = new string[]
            {
                "pedometer/buddyband2",
                "puffclicker/puffclicker1"
            };
            // The window runs from local midnight to now and counts steps from both listed step
            // sources.
            Speeds.Initialise(StateMachine.DataModel, StateMachine.Vitals, today, now, steptypes);

            Log("SetSummary:");
            Log("speeds.steps_2mph: " + Speeds.steps_2mph);
            Log("speeds.steps_25mph: " + Speeds.steps_25mph);
            Log("speeds.steps_3mph: " + Speeds.steps_3mph);
            Log("speeds.steps_4mph: " + Speeds.steps_4mph);
            Log("speeds.steps_45mph: " + Speeds.steps_45mph);
            Log("speeds.steps_5mph: " + Speeds.steps_5mph);
            Log("speeds.steps_6mph: " + Speeds.steps_6mph);
            Log("activity: " + Speeds.activity_minutes);

            int steps_2mph_l = (Speeds.steps_2mph) & 0xff;
            int steps_25mph_l = (Speeds.steps_25mph) & 0xff;
            int steps_3mph_l = (Speeds.steps_3mph) & 0xff;
            int steps_4mph_l = (Speeds.steps_4mph) & 0xff;
            int steps_45mph_l = (Speeds.steps_45mph) & 0xff;
            int steps_5mph_l = (Speeds.steps_5mph) & 0xff;
            int steps_6mph_l = (Speeds.steps_6mph) & 0xff;

            int steps_2mph_h = (Speeds.steps_2mph >> 8) & 0xff;
            int steps_25mph_h = (Speeds.steps_25mph >> 8) & 0xff;
            int steps_3mph_h = (Speeds.steps_3mph >> 8) & 0xff;
            int steps_4mph_h = (Speeds.steps_4mph >> 8) & 0xff;
            int steps_45mph_h = (Speeds.steps_45mph >> 8) & 0xff;
            int steps_5mph_h = (Speeds.steps_5mph >> 8) & 0xff;
            int steps_6mph_h = (Speeds.steps_6mph >> 8) & 0xff;

            int activity_minutes_l = (Speeds.activity_minutes) & 0xff;
            int activity_minutes_h = (Speeds.activity_minutes >> 8) & 0xff;

            p[0] = 0x46;
            p[1] = (byte)steps_2mph_l;
            p[2] = (byte)steps_2mph_h;
            p[3] = (byte)steps_25mph_l;
            p[4] = (byte)steps_25mph_h;
            p[5] = (byte)steps_3mph_l;
            p[6] = (byte)steps_3mph_h;
            p[7] = (byte)steps_4mph_l;
            p[8] = (byte)steps_4mph_h;
            p[9] = (byte)steps_45mph_l;
            p[10] = (byte)steps_45mph_h;
            p[11] = (byte)steps_5mph_l;
            p[12] = (byte)steps_5mph_h;
            p[13] = (byte)steps_6mph_l;
            p[14] = (byte)steps_6mph_h;
            p[15] = (byte)activity_minutes_l;
            p[16] = (byte)activity_minutes_h;

            StateMachine.Bluetooth.writeCharacteristic(BuddyBand2Constants.write_char, p);
        }

        /// <summary>
        /// Only a PUFFCLICKER device type maps to a hardware tracker name. Every other type returns
        /// null, which makes SetSummary2 leave bytes 3 and 4 at zero.
        /// </summary>
        protected String GetHardwareTracker()
        {
            switch (StateMachine.Settings.DeviceType)
            {
                case FirmwareDeviceType.PUFFCLICKER:
                    return "Prescription-Dose";
            }
            return null;
        }

        /// <summary>
        /// Sends two little-endian 16-bit counts for today. Bytes 1 and 2 hold the custom tracker
        /// total, and bytes 3 and 4 hold the hardware tracker count for the current batch. Each
        /// stays zero when its source is not configured.
        /// </summary>
        protected void SetSummary2()
        {
            byte[] p = new byte[5];

            p[0] = 0x55;
            p[1] = 0;
            p[2] = 0;
            p[3] = 0;
            p[4] = 0;

            if (StateMachine.Settings.CustomTrackerId > 0)
            {
                String type = StateMachine.DataModel.GetTypeNameForServerId(StateMachine.Settings.CustomTrackerId, -1);
                DateTime now = DateTime.Now;
                DateTime today = DateTime.Now.Date;
                // The summed total is truncated to an int before its low 16 bits are packed.
                int summary = (int)StateMachine.DataModel.SummedNumericDataForTracker(type, today, now, -1);
                Log("Current count for BB2 Custom tracker {0} -> {1}", type, summary);

                int summary_l = (summary & 0xff);
                int summary_h = ((summary >> 8) & 0xff);

                p[1] = (byte)summary_l;
                p[2] = (byte)summary_h;
            }
            String hardware = GetHardwareTracker();
            if (hardware != null)
            {
                Guid batch = GetBatchGuid();
                // Counting only runs when Settings.Description parses as a batch Guid, and the
                // count is limited to items related to that batch.
                if (batch != Guid.Empty)
                {
                    DateTime now = DateTime.Now;
                    DateTime today = DateTime.Now.Date;
                    int summary = StateMachine.DataModel.CountJsonDataForTrackerByRelatedToGuid(hardware, today, now, batch.ToString(), -1);
                    Log("Current count for Hardware Tracker {0} -> {1}", hardware, summary);

                    int summary_l = (summary & 0xff);
                    int summary_h = ((summary >> 8) & 0xff);

                    p[3] = (byte)summary_l;
                    p[4] = (byte)summary_h;
                }
            }

            StateMachine.Bluetooth.writeCharacteristic(BuddyBand2Constants.write_char, p);
        }

        protected void FetchSummary()
        {
            // Firmware before version 3 is never asked for the summary. Later firmware answers
            // with the 0x47 reply decoded in OnBluetoothDataReceived.
            if (StateMachine.Version >= 3)
            {
                byte[] p = new byte[1];
                p[0] = 0x47;
                StateMachine.Bluetooth.writeCharacteristic(BuddyBand2Constants.write_char, p);
            }
        }

        protected void RequestVersion()
        {
            byte[] p = new byte[1];
            p[0] = 0x40;
            StateMachine.Bluetooth.writeCharacteristic(BuddyBand2Constants.write_char, p);

            Log("Requested Version");
        }

        protected void RequestHardwareID()
        {
            byte[] p = new byte[1];
            p[0] = 0x56;
            StateMachine.Bluetooth.writeCharacteristic(BuddyBand2Constants.write_char, p);

            Log("Requested ID");
        }

        /// <summary>
        /// Sets the device clock. Before version 30 it sends seven bytes of local time. From
        /// version 30 it sends UTC plus the local offset in minutes, shifted by 1440 to keep it
        /// positive.
        /// </summary>
        protected void SetupTime()
        {
            if (StateMachine.Version < 30)
            {
                byte[] p = new byte[7];
                DateTime now = DateTime.Now;
                p[0] = 0x82;
                p[1] = (byte)(now.Year - 2000);
                p[2] = (byte)(now.Month - 1);
                p[3] = (byte)(now.Day - 1);
                p[4] = (byte)now.Hour;
                p[5] = (byte)now.Minute;
                p[6] = (byte)now.Second;
                StateMachine.Bluetooth.writeCharacteristic(BuddyBand2Constants.write_char, p);
            }
            else
            {
                byte[] p = new byte[9];
                DateTime now = DateTime.UtcNow;
                // Example: UTC-5 gives -300 + 1440 = 1140, sent as 0x74 then 0x04, and UTC+1 gives
                // 1500, sent as 0xDC then 0x05. The offset is taken for the current instant, so it
                // reflects daylight saving.
                int timezone = (int)TimeZoneInfo.Local.GetUtcOffset(now).TotalMinutes + 1440;
                int tz_lo = (timezone & 0xff);
                int tz_hi = ((timezone >> 8) & 0xff);
                p[0] = 0x82;
                p[1] = (byte)(now.Year - 2000);
                p[2] = (byte)(now.Month - 1);
                p[3] = (byte)(now.Day - 1);
                p[4] = (byte)now.Hour;
                p[5] = (byte)now.Minute;
                p[6] = (byte)now.Second;
                p[7] = (byte)tz_lo;
                p[8] = (byte)tz_hi;
                StateMachine.Bluetooth.writeCharacteristic(BuddyBand2Constants.write_char, p);
            }
        }

        /// <summary>
        /// Builds the 18-byte 0x83 packet. A disabled alarm keeps its time but sends a mask of 0,
        /// disabled sleep sends all four sleep bytes as 0, and disabled inactivity sends a
        /// threshold of 0.
        /// </summary>
        protected void SetupAlarm()
        {
            BuddyBand2Settings settings = StateMachine.Settings;
            byte[] p = new byte[18];

            int alarm1_minutes = settings.Alarm1Time.Minutes;
            int alarm1_hours = settings.Alarm1Time.Hours;
            int alarm2_minutes = settings.Alarm2Time.Minutes;
            int alarm2_hours = settings.Alarm2Time.Hours;
            int alarm3_minutes = settings.Alarm3Time.Minutes;
            int alarm3_hours = settings.Alarm3Time.Hours;

            int sleep_on_minute = settings.SleepOnTime.Minutes;
            int sleep_on_hour = settings.SleepOnTime.Hours;
            int sleep_off_minute = settings.SleepOffTime.Minutes;
            int sleep_off_hour = settings.SleepOffTime.Hours;
            int inactivity_threshold = settings.InactivityEnable ? settings.InactivityThreshold : 0;
            int inactivity_threshold_l = (inactivity_threshold & 0xff);
            int inactivity_threshold_h = ((inactivity_threshold >> 8) & 0xff);

            Log("Inactivity {0} Alarm 1 {1}:{2}", inactivity_threshold, alarm1_hours, alarm1_minutes);

            p[0] = 0x83;
            p[1] = (byte)alarm1_hours;
            p[2] = (byte)alarm1_minutes;
            p[3] = (byte)(settings.Alarm1Enable ? settings.Alarm1Mask : 0);
            p[4] = (byte)alarm2_hours;
            p[5] = (byte)alarm2_minutes;
            p[6] = (byte)(settings.Alarm2Enable ? settings.Alarm2Mask : 0);
            p[7] = (byte)alarm3_hours;
            p[8] = (byte)alarm3_minutes;
            p[9] = (byte)(settings.Alarm3Enable ? settings.Alarm3Mask : 0);
            p[10] = (byte)(settings.SleepEnable ? sleep_on_hour : 0);
            p[11] = (byte)(settings.SleepEnable ? sleep_on_minute : 0);
            p[12] = (byte)(settings.SleepEnable ? sleep_off_hour : 0);
            p[13] = (byte)(settings.SleepEnable ? sleep_off_minute : 0);
            // Bytes 14 and 15 are always sent as zero.
            p[14] = (byte)0;
            p[15] = (byte)0;

            p[16] = (byte)inactivity_threshold_l;
            p[17] = (byte)inactivity_threshold_h;

            StateMachine.Bluetooth.writeCharacteristic(BuddyBand2Constants.write_char, p);
        }

        /// <summary>
        /// Reads the batch id from Settings.Description. An empty or whitespace value, or text that
        /// does not parse as a Guid, yields Guid.Empty, which the callers treat as "no batch".
        /// </summary>
        protected Guid GetBatchGuid()
        {
            Guid batch = Guid.Empty;
            try
            {
                if (!String.IsNullOrWhiteSpace(StateMachine.Settings.Description))
                {
                    batch = Guid.Parse(StateMachine.Settings.Description);
                }
            }
            catch
            {
            }
            return batch;
        }

        /// <summary>
        /// Sends the fixed shaker parameters from BuddyBand2Constants. The two integral limits are
        /// 16-bit little-endian, and the other parameters are single bytes truncated by the cast.
        /// </summary>
        protected void SetupShaker()
        {
            byte[] p = new byte[10];

            p[0] = 0x87;
            p[1] = (byte)BuddyBand2Constants.SHAKER_FILTER_SHIFT;
            p[2] = (byte)BuddyBand2Constants.SHAKER_MIN_SHAKES;
            p[3] = (byte)BuddyBand2Constants.SHAKER_TIME_WINDOW;
            p[4] = (byte)(BuddyBand2Constants.SHAKER_MIN_INTEGRAL & 0xff);
            p[5] = (byte)((BuddyBand2Constants.SHAKER_MIN_INTEGRAL >> 8) & 0xff);
            p[6] = (byte)(BuddyBand2Constants.SHAKER_MAX_INTEGRAL & 0xff);
            p[7] = (byte)((BuddyBand2Constants.SHAKER_MAX_INTEGRAL >> 8) & 0xff);
            p[8] = (byte)BuddyBand2Constants.SHAKER_COUNT_SAMPLES;
            p[9] = (byte)BuddyBand2Constants.SHAKER_HYSTERESIS;

            StateMachine.Bluetooth.writeCharacteristic(BuddyBand2Constants.write_char, p);
        }

        /// <summary>
        /// Builds the 16-byte 0x86 packet with four schedule alarm slots and feature flags. Slots
        /// without a schedule entry, and all slots when no batch is set, stay at 00:00 with a zero
        /// mask.
        /// </summary>
        protected void SetupExtra1()
        {
            byte[] p = new byte[16];

            byte alarm1_mask = (byte)0;
            byte alarm2_mask = (byte)0;
            byte alarm3_mask = (byte)0;
            byte alarm4_mask = (byte)0;

            int alarm1_minutes = 0;
            int alarm1_hours = 0;
            int alarm2_minutes = 0;
            int alarm2_hours = 0;
            int alarm3_minutes = 0;
            int alarm3_hours = 0;
            int alarm4_minutes = 0;
            int alarm4_hours = 0;

            bool steps = StateMachine.IsStepsEnabled();
            byte step_flag = 0;
            byte dbl_tap_type_flag = 0;

            // Find out if we have to send any alarms
            Guid batch = GetBatchGuid();
            // A valid batch sets step_flag to 1 even when its schedule is empty.
            if (batch != Guid.Empty)
            {
                step_flag = 1;
                // Only the first four schedule entries fill the slots, and any further entries are
                // not sent.
                List<PrescriptionAlarm> schedule = PrescriptionUtils.ScheduleForBatch(StateMachine.DataModel, batch);
                if (schedule.Count > 0)
                {
                    alarm1_hours = schedule[0].Hour;
                    alarm1_minutes = schedule[0].Minute;
                    alarm1_mask = (byte)schedule[0].DayMask;
                }
                if (schedule.Count > 1)
                {
                    alarm2_hours = schedule[1].Hour;
                    alarm2_minutes = schedule[1].Minute;
                    alarm2_mask = (byte)schedule[1].DayMask;
                }
                if (schedule.Count > 2)
                {
                    alarm3_hours = schedule[2].Hour;
                    alarm3_minutes = schedule[2].Minute;
                    alarm3_mask = (byte)schedule[2].DayMask;
                }
                if (schedule.Count > 3)
                {
                    alarm4_hours = schedule[3].Hour;
                    alarm4_minutes = schedule[3].Minute;
                    alarm4_mask = (byte)schedule[3].DayMask;
                }
            }

            p[0] = 0x86;
            p[1] = (byte)alarm1_hours;
            p[2] = (byte)alarm1_minutes;
            p[3] = alarm1_mask;
            p[4] = (byte)alarm2_hours;
            p[5] = (byte)alarm2_minutes;
            p[6] = alarm2_mask;
            p[7] = (byte)alarm3_hours;
            p[8] = (byte)alarm3_minutes;
            p[9] = alarm3_mask;
            p[10] = (byte)alarm4_hours;
            p[11] = (byte)alarm4_minutes;
            p[12] = alarm4_mask;
            // The inverse of the steps setting is sent: 0 when steps are enabled and 1 when they
            // are disabled. Byte 15 is always sent as 0.
            p[13] = (byte)(steps ? 0 : 1);
            p[14] = step_flag;
            p[15] = dbl_tap_type_flag;

            StateMachine.Bluetooth.writeCharacteristic(BuddyBand2Constants.write_char, p);
        }
    }
}
