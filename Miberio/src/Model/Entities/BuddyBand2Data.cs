/*
 * Holds a band's settings and its step history, with JSON round-tripping for both. BuddyBand2Data
 * is a flat settings record compared field by field. BuddyBand2DataRecords maps each day to a
 * BuddyBand2DayRecord of per-minute step counts, from which steps, active minutes, distance, speed
 * buckets and energy are derived and cached until the next AddSteps. The FromString methods never
 * throw: bad or empty input yields a fresh default object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Miberio.Model.Entities
{
    /// <summary>
    /// The constructor sets every alarm and sleep time to zero, every flag off, every mask to zero
    /// and both double-tap times to DBLTAP_FAST.
    /// </summary>
    public class BuddyBand2Data
    {
        public BuddyBand2Data()
        {
            Alarm1Enable = false;
            Alarm2Enable = false;
            Alarm3Enable = false;
            Alarm1Time = new TimeSpan();
            Alarm2Time = new TimeSpan();
            Alarm3Time = new TimeSpan();
            SleepOnTime = new TimeSpan();
            SleepOffTime = new TimeSpan();
            SleepEnable = false;
            NotificationMask = 0;
            NotificationEnable = false;
            Alarm1Mask = 0;
            Alarm2Mask = 0;
            Alarm3Mask = 0;
            InactivityThreshold = 0;
            InactivityEnable = false;
            CustomTrackerName = null;
            DblTapMaxTap1Time = BuddyBand2Constants.DBLTAP_FAST;
            DblTapMaxDelayTime = BuddyBand2Constants.DBLTAP_FAST;
        }

        public bool Alarm1Enable { get; set; }
        public bool Alarm2Enable { get; set; }
        public bool Alarm3Enable { get; set; }
        public bool SleepEnable { get; set; }
        public bool NotificationEnable { get; set; }
        public UInt16 NotificationMask { get; set; }
        public UInt16 Alarm1Mask { get; set; }
        public UInt16 Alarm2Mask { get; set; }
        public UInt16 Alarm3Mask { get; set; }
        public TimeSpan Alarm1Time { get; set; }
        public TimeSpan Alarm2Time { get; set; }
        public TimeSpan Alarm3Time { get; set; }
        public TimeSpan SleepOnTime { get; set; }
        public TimeSpan SleepOffTime { get; set; }
        public UInt16 InactivityThreshold { get; set; }
        public bool InactivityEnable { get; set; }
        public string CustomTrackerName { get; set; }
        public UInt16 DblTapMaxTap1Time { get; set; }
        public UInt16 DblTapMaxDelayTime { get; set; }

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Any exception from Json.NET, including for a null string, or a null result such as for
        /// the JSON text null, gives a default object, so callers never get null.
        /// </summary>
        public static BuddyBand2Data FromString(string str)
        {
            try
            {
                BuddyBand2Data obj = JsonConvert.DeserializeObject<BuddyBand2Data>(str);

                if (obj != null)
                    return obj;
            }
            catch (Exception)
            {
            }

            return new BuddyBand2Data();
        }

        /// <summary>
        /// A shallow copy is enough here: every property is a value type or a string, which cannot
        /// be changed in place.
        /// </summary>
        public BuddyBand2Data Copy()
        {
            return (BuddyBand2Data)MemberwiseClone();
        }

        /// <summary>
        /// Combines the field hashes with bitwise OR; fields that Equals finds equal give equal
        /// parts, so equal objects hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return Alarm1Time.GetHashCode() |
                Alarm2Time.GetHashCode() |
                Alarm3Time.GetHashCode() |
                Alarm1Enable.GetHashCode() |
                Alarm2Enable.GetHashCode() |
                Alarm3Enable.GetHashCode() |
                SleepOnTime.GetHashCode() |
                SleepOffTime.GetHashCode() |
                SleepEnable.GetHashCode() |
                NotificationMask.GetHashCode() |
                NotificationEnable.GetHashCode() |
                Alarm1Mask.GetHashCode() |
                Alarm2Mask.GetHashCode() |
                Alarm3Mask.GetHashCode() |
                InactivityThreshold.GetHashCode() |
                InactivityEnable.GetHashCode() |
                (CustomTrackerName ?? string.Empty).GetHashCode() |
    DblTapMaxTap1Time.GetHashCode() |
                DblTapMaxDelayTime.GetHashCode();
        }

        /// <summary>
        /// Compares all 19 properties; CustomTrackerName uses string equality, so null and empty
        /// differ here though they hash the same.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (obj is BuddyBand2Data)
            {
                BuddyBand2Data d = obj as BuddyBand2Data;

                if (d.Alarm1Time != Alarm1Time) return false;
                if (d.Alarm2Time != Alarm2Time) return false;
                if (d.Alarm3Time != Alarm3Time) return false;
                if (d.Alarm1Enable != Alarm1Enable) return false;
                if (d.Alarm2Enable != Alarm2Enable) return false;
                if (d.Alarm3Enable != Alarm3Enable) return false;
                if (d.SleepOnTime != SleepOnTime) return false;
                if (d.SleepOffTime != SleepOffTime) return false;
                if (d.SleepEnable != SleepEnable) return false;
                if (d.NotificationMask != NotificationMask) return false;
                if (d.NotificationEnable != NotificationEnable) return false;
                if (d.Alarm1Mask != Alarm1Mask) return false;
                if (d.Alarm2Mask != Alarm2Mask) return false;
                if (d.Alarm3Mask != Alarm3Mask) return false;
                if (d.InactivityThreshold != InactivityThreshold) return false;
                if (d.InactivityEnable != InactivityEnable) return false;
                if (d.CustomTrackerName != CustomTrackerName) return false;
                if (d.DblTapMaxDelayTime != DblTapMaxDelayTime) return false;
                if (d.DblTapMaxTap1Time != DblTapMaxTap1Time) return false;

                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Step totals per speed band filled by GetSpeedCounts; each field counts steps, not minutes.
    /// </summary>
    public class BuddyBand2Speeds
    {
        public BuddyBand2Speeds()
        {
        }

        public int steps_2mph { get; set; }
        public int steps_25mph { get; set; }
        public int steps_3mph { get; set; }
        public int steps_4mph { get; set; }
        public int steps_45mph { get; set; }
        public int steps_5mph { get; set; }
        public int steps_6mph { get; set; }
    }
    public class BuddyBand2DayRecord
    {
        /// <summary>
        /// Steps per minute of the day, keyed by hour * 60 + minute, from 0 to 1439 for valid
        /// times.
        /// </summary>
        public Dictionary<int, int> Minutes;

        /// <summary>
        /// Cached results; null or -1 means not yet computed, and AddSteps resets all three.
        /// </summary>
        private BuddyBand2Speeds _speeds;
        private int _activity;
        private int _steps;

        /// <summary>
        /// A minute counts as active only with more steps than this; exactly 30 does not count.
        /// </summary>
        public static int StepsPerActiveMinute = 30;
        public BuddyBand2DayRecord()
        {
            Minutes = new Dictionary<int, int>();
            _speeds = null;
            _activity = -1;
            _steps = -1;
        }

        /// <summary>
        /// Counts active minutes once and caches the count; e.g. minutes of 10, 31 and 50 steps
        /// give 2.
        /// </summary>
        public int GetActivity()
        {
            if (_activity >= 0)
                return _activity;

            _activity = 0;
            foreach (int steps in Minutes.Values)
            {
                if (steps > StepsPerActiveMinute)
                    _activity++;
            }

            return _activity;
        }

        /// <summary>
        /// Total steps times stride in centimetres over 100 gives metres, truncated; e.g. 5000
        /// steps at 70 cm give 3500.
        /// </summary>
        public int GetDistance(double stride_cm)
        {
            return (int)(GetSteps() * stride_cm / 100);
        }

        /// <summary>
        /// Each minute's steps become a speed: metres walked in that minute times 60 over 1609 is
        /// miles per hour, and the steps go into the first band the speed exceeds. E.g. 100 steps
        /// at 70 cm is 70 m, about 2.61 mph, so they count toward steps_25mph. The cache ignores
        /// stride, so a later call with another stride gets the same buckets until AddSteps clears
        /// it.
        /// </summary>
        public BuddyBand2Speeds GetSpeedCounts(double stride_cm)
        {
            if (_speeds != null)
                return _speeds;

            _speeds = new BuddyBand2Speeds();

            foreach (int steps in Minutes.Values)
            {
                double meters = steps * stride_cm / 100.0;
                double mph = meters * 60 / 1609;
                if (mph > 6)
                    _speeds.steps_6mph += steps;
                else if (mph > 5)
                    _speeds.steps_5mph += steps;
                else if (mph > 4.5)
                    _speeds.steps_45mph += steps;
                else if (mph > 4)
                    _speeds.steps_4mph += steps;
                else if (mph > 3)
                    _speeds.steps_3mph += steps;
                else if (mph > 2.5)
                    _speeds.steps_25mph += steps;
                else
                    _speeds.steps_2mph += steps;
            }

            return _speeds;
        }

        /// <summary>
        /// Each band's steps are weighted by stride times weight times 10 and a band factor, then
        /// divided by 1,609,000 and truncated. E.g. 70 cm and 80 kg give a weight of 56,000; 1000
        /// steps in the lowest band give 56,000,000, so 34.
        /// </summary>
        public int GetEnergy(double weight_kg, double stride_cm)
        {
            BuddyBand2Speeds speeds = GetSpeedCounts(stride_cm);

            double weight = stride_cm * weight_kg * 10;
            double energy = 0;
            energy += speeds.steps_2mph * weight * 100 / 100;
            energy += speeds.steps_25mph * weight * 125 / 100;
            energy += speeds.steps_3mph * weight * 120 / 100;
            energy += speeds.steps_4mph * weight * 116 / 100;
            energy += speeds.steps_45mph * weight * 125 / 100;
            energy += speeds.steps_5mph * weight * 140 / 100;
            energy += speeds.steps_6mph * weight * 160 / 100;

            energy = energy / 1609000;

            return (int)(energy);
        }

        /// <summary>
        /// A minute seen for the first time is stored as given, even zero; later values replace it
        /// only when positive, so a zero never wipes an earlier count. E.g. 13:05 is key 785.
        /// </summary>
        public void AddSteps(int hour, int minute, int steps)
        {
            int id = hour * 60 + minute;
            _speeds = null;
            _steps = -1;
            _activity = -1;
            if (!Minutes.ContainsKey(id))
            {
                Minutes[id] = steps;
            }
            else
            {
                if (steps > 0)
                    Minutes[id] = steps;
            }
        }

        /// <summary>
        /// Integer division maps each key to its hour, e.g. 785 / 60 = 13.
        /// </summary>
        private int GetStepsForHour(int hour)
        {
            int steps = 0;
            foreach(int mins in Minutes.Keys)
            {
                if ((mins / 60) == hour)
                    steps += Minutes[mins];
            }
            return steps;
        }

        /// <summary>
        /// Always lists all 24 hours as hour=steps joined by |, e.g. 0=0|1=12|...|23=0.
        /// </summary>
        public string GetStepsForUpload()
        {
            string ret = string.Empty;

            for(int i=0;i<24;i++)
            {
                int steps = GetStepsForHour(i);
                if (String.IsNullOrEmpty(ret))
                    ret = String.Format("{0}={1}", i, steps);
                else
                    ret = String.Format("{0}|{1}={2}", ret, i, steps);
            }
            return ret;
        }

        /// <summary>
        /// The cache is used only when above zero, so a day with no steps is summed again on every
        /// call.
        /// </summary>
        public int GetSteps()
        {
            if (_steps > 0)
                return _steps;

            _steps = 0;

            for (int i = 0; i < 24; i++)
            {
                _steps += GetStepsForHour(i);
            }

            return _steps;
        }
    }

    /// <summary>
    /// AddSteps(DateTime, int) strips the time to midnight, while the lookups below use the given
    /// date as the key as is, so they find a day only when passed its midnight value.
    /// </summary>
    public class BuddyBand2DataRecords
    {
        public Dictionary<DateTime, BuddyBand2DayRecord> Records;

        public BuddyBand2DataRecords()
        {
            Records = new Dictionary<DateTime, BuddyBand2DayRecord>();
        }

        public void AddSteps(DateTime date, int steps)
        {
            AddSteps(new DateTime(date.Year, date.Month, date.Day), date.Hour, date.Minute, steps);
        }

        /// <summary>
        /// Creates the day record on first use for that date.
        /// </summary>
        public void AddSteps(DateTime date, int hour, int minute, int steps)
        {
            if (Records.ContainsKey(date))
            {
                Records[date].AddSteps(hour, minute, steps);
            }
            else
            {
                BuddyBand2DayRecord record = new BuddyBand2DayRecord();
                record.AddSteps(hour, minute, steps);
                Records.Add(date, record);
            }
        }

        /// <summary>
        /// Each lookup returns an empty or zero result for a date with no record.
        /// </summary>
        public string GetStepsForUpload(DateTime date)
        {
            if (!Records.ContainsKey(date))
                return String.Empty;

            BuddyBand2DayRecord record = Records[date];

            return record.GetStepsForUpload();
        }

        public int GetEnergy(DateTime date, double weight_kg, double stride_cm)
        {
            if (!Records.ContainsKey(date))
                return 0;

            BuddyBand2DayRecord record = Records[date];

            return record.GetEnergy(weight_kg, stride_cm);
        }

        public BuddyBand2Speeds GetSpeedCounts(DateTime date, double stride_cm)
        {
            if (!Records.ContainsKey(date))
                return new BuddyBand2Speeds();

            BuddyBand2DayRecord record = Records[date];

            return record.GetSpeedCounts(stride_cm);
        }

        public int GetSteps(DateTime date)
        {
            if (!Records.ContainsKey(date))
                return 0;

            BuddyBand2DayRecord record = Records[date];

            return record.GetSteps();
        }
        public int GetActivity(DateTime date)
        {
            if (!Records.ContainsKey(date))
                return 0;

            BuddyBand2DayRecord record = Records[date];

            return record.GetActivity();
        }

        public int GetDistance(DateTime date, double stride_cm)
        {
            if (!Records.ContainsKey(date))
                return 0;

            BuddyBand2DayRecord record = Records[date];

            return record.GetDistance(stride_cm);
        }

        /// <summary>
        /// Json.NET writes the public Records dictionary with each day's public Minutes; the
        /// private caches are not written, and deserialized day records start with the cleared
        /// caches their constructor sets.
        /// </summary>
        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Falls back to an empty collection on a null string, malformed JSON or the JSON text
        /// null.
        /// </summary>
        public static BuddyBand2DataRecords FromString(string value)
        {
            try
            {
                BuddyBand2DataRecords obj = JsonConvert.DeserializeObject<BuddyBand2DataRecords>(value);

                if (obj != null)
                    return obj;
            }
            catch (Exception)
            {
            }

            return new BuddyBand2DataRecords();
        }

        /// <summary>
        /// Removes every day strictly before cutoff; the keys are copied with ToList first because
        /// the dictionary cannot be changed while it is being enumerated.
        /// </summary>
        public void Clean(DateTime cutoff)
        {
            foreach(DateTime dt in Records.Keys.Where(k => DateTime.Compare(k, cutoff) < 0).ToList())
            {
                Records.Remove(dt);
            }
        }
    }
}
