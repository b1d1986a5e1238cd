/*
 * Maps chart x coordinates to dates and back, holds the axis and unit settings that concrete
 * sources fill in, and formats axis labels and captions. x counts buckets of bucketSize hours from
 * the factory's reference date: x = 0 is that date and negative x lies in the past. The
 * constructor sets defaults that subclasses then overwrite. UpdateDynamicMinMax widens the
 * observed y range as chunks are built. SortedHospitalItem keeps hospital items ordered by Date,
 * so visitHospitalisation can take a date range by index.
 */
using System;
using System.Collections.Generic;
using NGraphics;
using Vernacular;
using SelviTro;

namespace Miberio.Graph
{

	/// <summary>
	/// Items are keyed by their Date and ordered with SaneDateComparer.
	/// </summary>
	public class SortedHospitalItem : SelviTro.SortedList<DateTime, HospitalItem>
	{
		public SortedHospitalItem () : base (
			((HospitalItem arg) => arg.Date), SaneDateComparer.Default)
		{
		}
		public SortedHospitalItem (List<HospitalItem> sorted_list) : base (sorted_list,
			((HospitalItem arg) => arg.Date), SaneDateComparer.Default)
		{
		}
	}

	public abstract class DataSourceBase
	{
		public Factory Factory{get; private set;}
		public DateTime ReferenceDate{ get; private set;}
		public DataModel DataModel { get; private set; }
		public double xMaxValue { get; protected set; }
		public double xMinValue { get; protected set; }
		public double xVisible { get; protected set; }
		public double yStaticMinValue { get; protected set; }
		public double yStaticMaxValue { get; protected set; }
		public double? yAbsoluteMinValue { get; protected set; }
		public double? yAbsoluteMaxValue { get; protected set; }
		public double yDynamicMinValue { get; protected set; }
		public double yDynamicMaxValue { get; protected set; }
		public double chunkSize { get; protected set; }
		public string metricUnits { get; protected set; }
		public string userUnits { get; protected set; }
		public string metricFormat { get; protected set; }
		public string userUnitsFormat { get; protected set; }
		public string representativeLabel { get; protected set; }
		public Func<double, double> userUnitsConverter { get; protected set; }
		public Func<double, double> metricConverter { get; protected set; }
		public string title { get; protected set; }
		public double bucketSize { get; protected set; }
		public double avgSize { get; protected set; }
		public bool alwaysConstrain { get; protected set; }
		public bool simplex { get; protected set; }
		public string MinimalLabelOverride { get;  set; }
		protected Color targetColor = NGraphics.Colors.Red;


		string fmtLabel1;
		string fmtLabel2;
		string fmtLabelMinimal;
		bool captionDateOnly;

		public DataSourceBase (Factory factory, double avg_size, double bucket_size,
		                       double visible, bool label_date_only, bool caption_date_only)
		{
			this.Factory = factory;
			this.DataModel = factory.DataModel;
			this.ReferenceDate = factory.ReferenceDate;
			this.bucketSize = bucket_size;
			this.avgSize = avg_size;
			this.xVisible = visible;
			this.captionDateOnly = caption_date_only;

			// Total days are converted to hours, then to buckets, and rounded up and negated so
			// the whole history lies left of 0. Example: 100 days with 7-hour buckets gives 2400 /
			// 7 ≈ 342.9, so xMinValue is -343.
			this.xMinValue = -Math.Ceiling (factory.TotalDays * 24 / bucketSize);
			this.xMaxValue = 0;
			this.chunkSize = 1;
			this.simplex = true;
			this.alwaysConstrain = false;
			// NaN marks static bounds that are not set until a subclass fills them.
			this.yStaticMaxValue = double.NaN;
			this.yStaticMinValue = double.NaN;
			// The maximum starts at 0 and the minimum at 1e50, so the first real value replaces
			// the minimum. Data that is only negative leaves the maximum at 0.
			this.yDynamicMaxValue = 0;
			this.yDynamicMinValue = 1e50;
			this.yAbsoluteMinValue = null;
			this.yAbsoluteMaxValue = null;
			// The defaults are identity converters, empty unit strings and one-decimal "F1"
			// formatting.
			this.userUnitsConverter = (double v) => v;
			this.metricConverter = (double v) => v;
			this.metricUnits = this.userUnits = "";
			this.metricFormat = this.userUnitsFormat = "F1";

			if (label_date_only) {
				this.fmtLabel1 = Catalog.GetString ("m","X axis date, top line");
				this.fmtLabel2 = Catalog.GetString ("yyyy", "X axis date, bottom line");
				this.fmtLabelMinimal = Catalog.GetString ("d/M", "minimal X axis date no time");
			} else {
				this.fmtLabel1 = Catalog.GetString ("m","X axis date/time, top line");
				this.fmtLabel2 = Catalog.GetString ("t","X axis date/time, bottom line");
				this.fmtLabelMinimal = Catalog.GetString ("d/M HH:mm", "minimal X axis date with time");
			}
			this.representativeLabel = "";

			// Formats the 27th of every month of a fixed year with both label formats and keeps
			// the longest string, giving a label of maximal width for these formats.
			for (int m = 0; m < 12; m++) {
				DateTime d = new DateTime (2000, m + 1, 27);
				string l1 = d.ToString (fmtLabel1);
				string l2 = d.ToString (fmtLabel2);
				if (l1.Length > representativeLabel.Length)
					this.representativeLabel = l1;
				if (l2.Length > representativeLabel.Length)
					this.representativeLabel = l2;
			}
		}
			
		/// <summary>
		/// As above, with the x axis starting at start_date when one is given.
		/// </summary>
		public DataSourceBase (Factory factory, double avg_size, double bucket_size,
		                       double visible, bool label_date_only, bool caption_date_only, DateTime? start_date)
			: this (factory, avg_size, bucket_size, visible, label_date_only, caption_date_only)
		{
			// Example: a start 48 hours before the reference date with 24-hour buckets gives
			// xMinValue = -2.
			if (start_date.HasValue)
				this.xMinValue = -Math.Ceiling ((this.ReferenceDate - start_date.Value).TotalHours / bucketSize);
		}

		protected double getMultiplier ()
		{
			// A NaN avgSize falls back to a multiplier of 1.
			if (!double.IsNaN (avgSize))
				return avgSize;
			return 1.0;
		}

		protected void UpdateDynamicMinMax (double value)
		{
			// NaN and infinite values are skipped, so they never reach the dynamic bounds.
			if (!double.IsNaN (value) && !double.IsInfinity (value)) {
				yDynamicMaxValue = Math.Max (yDynamicMaxValue, value);
				yDynamicMinValue = Math.Min (yDynamicMinValue, value);
			}
		}

		public DateTime dateForX (double x)
		{
			// Example: x = -2 with 24-hour buckets is 48 hours before ReferenceDate.
			return ReferenceDate.AddHours (x * bucketSize);
		}

		public double xForDate (DateTime date)
		{
			// This inverts dateForX, but the input is converted to local time first while
			// ReferenceDate is used as is.
			return (date.ToLocalTime () - ReferenceDate).TotalHours / bucketSize;
		}

		public void labelForX (double x, Action<string,string> receiver)
		{
			DateTime d = dateForX (x);
			receiver (d.ToString (fmtLabel1), d.ToString (fmtLabel2));
		}

		public string minimalLabelForX (double x)
		{
			DateTime d = dateForX (x);
			// A non-empty MinimalLabelOverride replaces the default minimal format.
			if (string.IsNullOrEmpty(MinimalLabelOverride))
				return d.ToString (fmtLabelMinimal);
			else
				return d.ToString ( MinimalLabelOverride);
		}

		public string captionForX (Datum x)
		{
			// Date-only captions compare calendar days. Equal days show one date, the same month
			// shows a day range with a shared month and year, and anything else shows two full
			// dates.
			if (captionDateOnly) {
				DateTime fromd = dateForX (x.x).Date;
				DateTime tod = dateForX (x.x_end).Date;
				if (fromd == tod)
					return fromd.ToString (Catalog.GetString ("d MMM yyyy", "Graph Caption date (no time)"));
				else if (fromd.Year == tod.Year && fromd.Month == tod.Month)
					return string.Format (
						Catalog.GetString ("{0:%d} → {1:%d} {0:MMM yyyy}", "Graph Caption date range (same month)"),
						fromd, tod
					);
				else
					return string.Format (
						Catalog.GetString ("{0:%d MMM yyyy} → {1:%d MMM yyyy}", "Graph Caption date range (different month)"),
						fromd, tod
					);
			} else {
				DateTime fromd = dateForX (x.x);
				DateTime tod = dateForX (x.x_end);
				// Exactly equal instants show one timestamp, the same day shows a time range, and
				// anything else shows two full date-times.
				if (fromd == tod)
					return fromd.ToString (Catalog.GetString ("d MMM HH:mm", "Graph Caption date/time"));
				else if (fromd.Date == tod.Date)
					return string.Format (
						Catalog.GetString ("{0:d MMM} {0:HH:mm} → {1:HH:mm}", "Graph Caption date/time range (same day)"),
						fromd, tod
					);
				else
					return string.Format (
						Catalog.GetString ("{0:d MMM HH:mm} → {1:d MMM HH:mm}", "Graph Caption date range (different day)"),
						fromd, tod
					);
			}
		}

		public void visitHospitalisation (
			double from, double to, Action<HospitalItem> receiver)
		{
			// Both ends are truncated to midnight. The loop visits from the index found for
			// min_date up to, but not including, the index found for max_date.
			DateTime min_date = dateForX (from).Date;
			DateTime max_date = dateForX(to).Date;
			SortedHospitalItem days = Factory.HospitalDays;
			for (
				int a = days.FindFirstIndexGreaterOrEqual (min_date, true),
				b = days.FindFirstIndexGreaterOrEqual (max_date, true); a < b; ++a) {
				receiver (days [a]);
			}
		}
	}
}
