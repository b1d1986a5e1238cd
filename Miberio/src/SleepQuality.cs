/*
 * Scores one night of sleep by joining the part of yesterday's record after midday with the part
 * of today's record before midday. The sleep spans give the total minutes asleep. Each raw reading
 * is sorted by its value into good, disturbed or awake and counted as one minute. Span minutes
 * without a matching reading are added to good, and all results are returned in hours.
 */
using System.Linq;

namespace Miberio
{
	public class SleepQuality
	{
        public SleepQuality() { }

        public double GoodSleepTime { get; set; }
        public double DisturbedSleepTime { get; set; }
        public double AwakeTime { get; set; }
        public double TotalSleepTime { get; set; }

        public static SleepQuality Calculate(SleepRecord today, SleepRecord yesterday)
        {
            // The comparisons are strict, so a reading or span starting exactly at 12:00 belongs
            // to neither day. Spans are assigned to a day by their start (Item1) only.
            var midday = new System.TimeSpan(12, 0, 0);
            var yesterdayRecord = yesterday.RawData.Where(t => t.Key > midday);
            var todayRecord = today.RawData.Where(t => t.Key < midday);
            var yesterdaySleep = yesterday.SleepSpans.Where(t => t.Item1 > midday);
            var todaySleep = today.SleepSpans.Where(t => t.Item1 < midday);
            var SleepTime = 0.0;

            foreach (var timeSpan in yesterdaySleep)
            {
                SleepTime += timeSpan.Item2.Subtract(timeSpan.Item1).TotalMinutes;
            }

            foreach (var timeSpan in todaySleep)
            {
                SleepTime += timeSpan.Item2.Subtract(timeSpan.Item1).TotalMinutes;
            }

            var good = 0.0;
            var meh = 0.0;
            var bad = 0.0;

            foreach (var value in yesterdayRecord) //Collecting data and gathering length of each sleep quality
            {
                // Values up to 1 count as good, values above 1 and up to 7 count as disturbed, and
                // values above 7 count as awake.
                if (value.Value <= 1)
                {
                    good++;
                }
                else if (value.Value <= 7)
                {
                    meh++;
                }
                else
                {
                    bad++;
                }
            }

            foreach (var value in todayRecord)
            {
                if (value.Value <= 1)
                {
                    good++;
                }
                else if (value.Value <= 7)
                {
                    meh++;
                }
                else
                {
                    bad++;
                }
            }

            // For example, 480 span minutes with 300 good, 80 disturbed and 20 awake readings
            // leaves 80 minutes. Good becomes 380, which gives about 6.33 h good, 1.33 h
            // disturbed, 0.33 h awake and 8 h total.
            var awakeMinutes = SleepTime - (good + meh + bad); //All the time not used in flat description of sleep time
            good += awakeMinutes;

            return new SleepQuality
            {
                GoodSleepTime = good / 60,
                DisturbedSleepTime = meh / 60,
                AwakeTime = bad / 60,
                TotalSleepTime = SleepTime / 60
            };
        }

    }
}
