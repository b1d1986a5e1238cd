/*
 * Plain data holder for one sleep span: its date, start and end times, minute totals per sleep
 * state, a quality score and readings keyed by time.
 */
using System;
using System.Collections.Generic;

namespace Miberio
{
	public class DiscreetSleepSpan {
		public DateTime date;
		public TimeSpan startTime;
		public TimeSpan endTime;
		public int spanMinutes;
		public int goodSleepMins;
		public int disturbedSleepMins;
		public int awakeMins;
		public double spanQuality;
		public Dictionary<TimeSpan, double> sleepRecords = new Dictionary<TimeSpan, double>();
	}

}
