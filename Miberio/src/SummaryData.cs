/*
 * Holds per-period sleep summaries, each recording a time span, good, disturbed and awake totals
 * and a quality value, with SummaryData keying zones by StartTime through SaneDateComparer.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;

using NGraphics;


namespace Miberio
{
	public class SummaryZone
	{
		public DateTime		StartTime;
		public DateTime		EndTime;
		public double		TotalGood;
		public double		TotalDisturbed;
		public double		TotalAwake;
		public double		Quality;
	}

	public class SummaryData : SelviTro.SortedList<DateTime, SummaryZone>
	{
		public SummaryData() : base((SummaryZone arg) => arg.StartTime, SelviTro.SaneDateComparer.Default) {}
	}
}
