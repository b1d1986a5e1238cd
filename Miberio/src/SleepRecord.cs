/*
 * Holds sleep readings keyed by time of day, plus a list of sleep spans that merges a new span
 * with the spans it meets. AddRecord overwrites any reading already stored at the same time.
 * AddSleepSpan rebuilds the list from a copy, keeps the spans that do not meet the new one, and
 * grows the new span over those that do.
 */
using System;
using System.Linq;

namespace Miberio
{
    public class SleepRecord
    {

		public SleepRecord ()
		{
		}

		public System.Collections.Generic.Dictionary<TimeSpan, double> RawData = new System.Collections.Generic.Dictionary<TimeSpan, double> ();

		public void AddRecord(TimeSpan time, int sleep)
		{
			// The indexer replaces any earlier reading at this time, and the int is stored as a
			// double.
			RawData[time] = sleep;
		}

		public System.Collections.Generic.List<Tuple<TimeSpan, TimeSpan>> SleepSpans = new System.Collections.Generic.List<Tuple<TimeSpan, TimeSpan>> ();

		public void AddSleepSpan(TimeSpan start, int minutes)
		{
			// Example: a start of 22:00 with 90 minutes gives an end of 23:30.
			var end = start.Add (new TimeSpan (0, minutes, 0));
			// Working from a copy lets SleepSpans be replaced by a fresh list while the loop runs.
			var spansCopy = SleepSpans.ToList ();
			SleepSpans = new System.Collections.Generic.List<Tuple<TimeSpan, TimeSpan>> ();
			foreach (var span in spansCopy) 
			{
				// Touching ends count as overlap, and a new span that fully contains an old one is
				// merged with it too. Example: 22:00–23:00 merged with 22:30–23:30 gives
				// one span, 22:00–23:30.
				if (start <= span.Item2 && end >= span.Item1)
				{
					// The start and end widen as the loop goes, so each later span is compared
					// against the merged range.
					start = TSMin (start, span.Item1);
					end = TSMax (end, span.Item2);
				}
				else
				{
					SleepSpans.Add (span);
				}
			}
			// The merged span is always appended last, so the list is not kept in time order.
			SleepSpans.Add (new Tuple<TimeSpan, TimeSpan> (start, end));
		}

		public TimeSpan TSMin(TimeSpan t1, TimeSpan t2)
		{
			// Comparing ticks gives the earlier or later TimeSpan exactly.
			return new TimeSpan (Math.Min (t1.Ticks, t2.Ticks));
		}

		public TimeSpan TSMax(TimeSpan t1, TimeSpan t2)
		{
			return new TimeSpan (Math.Max (t1.Ticks, t2.Ticks));
		}
    }
}
