/*
 * Turns a series' raw dated records into chart points, either one per bucket or seven weekday
 * averages. In the bucketed path, BucketSpec sets each bucket's length and label. Callers set the
 * records with SetInRangeRecords first, since both Prepare methods read SourceRecords, then may
 * call SetContinuity, then a Prepare method. A Prepare method rebuilds PlotPoints and PlotRecords
 * together and overwrites MinYValue and MaxYValue. SetVisibleDateRange reads PlotRecords, so it
 * only works after a Prepare method, and in the bucketed path each Activ8Bucket gets a lead-in and
 * lead-out record so an interpolated value can join across bucket edges.
 */
using Miberio.Model.Enums;
using Syncfusion.SfChart.XForms;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Miberio.Model.Entities
{
    public class Activ8PlotSeries
    {
        /// <summary>
        /// When null, StartDate is filled from the first record by SetInRangeRecords or
        /// PreparePointsForPeriodType; a null EndDate makes the bucket loop run up to today.
        /// </summary>
        public DateTime? StartDate = null;
        public DateTime? EndDate = null;
        /// <summary>
        /// Passed to Activ8Bucket.GetPlotValue for every bucket.
        /// </summary>
        public bool Round = true;

        public CategoricalData LeadInRecord { get; set; }
        public CategoricalData LeadOutRecord { get; set; }

        /// <summary>
        /// NaN marks the axis, range and target values as not yet computed; the visible range stays
        /// NaN until SetVisibleDateRange finds a bucket in range.
        /// </summary>
        public Activ8PlotSeries()
        {
            StartDate = null;
            EndDate = null;
            YAxisMin = Double.NaN;
            YAxisMax = Double.NaN;
            MinYValue = Double.NaN;
            MaxYValue = Double.NaN;

            Target = Double.NaN;
            _currVisibleYMaximum = Double.NaN;
            _currVisibleYMinimum = Double.NaN;
        }

        // series parameters
        public string SeriesKey { get; set; }
        public string DisplayName { get; set; }
        public List<ChartDataPoint> PlotPoints { get; set; }
        public bool Interpolate { get; set; }
        public double YAxisMin { get; set; }
        public double YAxisMax { get; set; }

        public double MinYValue { get; set; }
        public double MaxYValue { get; set; }
        public double Target { get; set; }

        // This specifies how big the display buckets will be
        public BucketSpecification BucketSpec { get; set; }

        // This is the source/plot raw data that contributes to the series
        private List<CategoricalData> SourceRecords { get; set; }
        public List<CategoricalData> PlotRecords { get; set; }

        /// <summary>
        /// Stores the records as SourceRecords and, when StartDate is unset, takes it from the
        /// first element rather than the smallest date. Min and max are narrowed to float before
        /// storing; an empty list leaves both NaN, and a null list throws.
        /// </summary>
        public void SetInRangeRecords(List<CategoricalData> records)
        {
            if (!StartDate.HasValue && records.Count > 0)
            {
                var r = records.First();
                StartDate = r.Date;
            }
            SourceRecords = records;

            MinYValue = double.NaN;
            MaxYValue = double.NaN;

            if (records.Count > 0)
            {
                MinYValue = (float)records.Min(p => p.Value);
                MaxYValue = (float)records.Max(p => p.Value);
            }
        }

        // For interpolation, to display continuity beyond the current bucket date range
        public void SetContinuity(CategoricalData leadInRecord, CategoricalData leadOutRecord)
        {
            this.LeadInRecord = leadInRecord;
            this.LeadOutRecord = leadOutRecord;
        }

        private double _currVisibleYMaximum = double.NaN;
        private double _currVisibleYMinimum = double.NaN;

        /// <summary>
        /// Bounds are inclusive at both ends and compare bucket start dates only, so a bucket that
        /// begins before d1 is ignored even if it spans d1. When no bucket starts in the range, the
        /// previous visible min and max are kept.
        /// </summary>
        public void SetVisibleDateRange(DateTime d1, DateTime d2)
        {
            if (PlotRecords.Count > 0)
            {
                var bucketsInRange = PlotRecords.Where(r => r.Date >= d1 && r.Date <= d2);
                if (bucketsInRange.Count() > 0)
                {
                    _currVisibleYMaximum = bucketsInRange.Select(v => v.Value).Max();
                    _currVisibleYMinimum = bucketsInRange.Select(v => v.Value).Min();
                }
            }
        }

        public double VisibleMax {
            get
            {
                return _currVisibleYMaximum;
            }
        }

        public double VisibleMin
        {
            get
            {
                return _currVisibleYMinimum;
            }
        }

        /// <summary>
        /// Rebuilds both plot lists from SourceRecords. With no BucketSpec it returns before
        /// touching them, and with no source records both lists are left empty.
        /// </summary>
        public void PreparePointsForPeriodType(HealthTimePeriod periodType)
        {
            if (BucketSpec == null) return;

            PlotPoints = new List<ChartDataPoint>();
            PlotRecords = new List<CategoricalData>();

            if (this.SourceRecords.Count == 0) return;

            var firstR = SourceRecords.First();
            var lastR = SourceRecords.Last();


            // Start date is X-axis start position and is specified by user.
            if (!this.StartDate.HasValue) { this.StartDate = firstR.Date; }

            // If interpolate - all date positions will have a datapoint
            if (this.Interpolate)
            {
                // Without continuity from SetContinuity, the first and last source records stand
                // in as the outer lead-in and lead-out.
                if (LeadInRecord == null) 
                {
                    LeadInRecord = firstR;

                    // maybe we don't have anything available as an intro AND as an outro...
                    // this will be the case when history data ends before t1. 
                    if (LeadInRecord == null) LeadInRecord = lastR;
                    if (LeadInRecord == null) LeadInRecord = LeadOutRecord;
                }
                if (LeadOutRecord == null) 
                {
                    LeadOutRecord = lastR;
                    if (LeadOutRecord == null) LeadOutRecord = firstR;
                    if (LeadOutRecord == null) LeadOutRecord = LeadInRecord;
                }
            }


            // A bucket is emitted for every start date up to and including endDate, so the last
            // bucket can run past it. Example: 7-day buckets from day 1 to day 20 start at days 1,
            // 8 and 15; the next start, day 22, is past the end and stops the loop.
            var startDate = StartDate.HasValue ? StartDate.Value : DateTime.Now.Date;
            var endDate = EndDate.HasValue ? EndDate.Value : DateTime.Now.Date;

            // Interpolated first connection point is beyond first 
            // date in category - if we have record, otherwise null

            var bucketInt = new Activ8Bucket();
            // One bucket object is reused across iterations with only its dates, records and lead
            // records changed, so the lead-in carried forward below is what the next bucket sees.
            bucketInt.Interpolate = this.Interpolate;

            bucketInt.LeadInRecord = LeadInRecord;
            while (startDate.CompareTo(endDate) <= 0)
            {
                bucketInt.StartDate = startDate;

                var bucketStartDate = startDate;
                var firstOutside = IncrementBucketDate(startDate);

                // Looks up the record that follows this bucket, falling back to the series
                // LeadOutRecord once past the last source record.
                var leadOut = GetLeadOutRecord(firstOutside);

                bucketInt.Records = GetRecordsForBucket(startDate, firstOutside);
                bucketInt.LeadOutRecord = leadOut;

                var yValue = bucketInt.GetPlotValue(Round);
                var xValue = GetLabelForBucket(startDate.Date);

                var point = new ChartDataPoint(xValue, yValue);

                // PlotRecords keeps the same bucket value under the bucket's start date, so
                // SetVisibleDateRange and the min/max step can work on dates instead of labels.
                var plotRec = new CategoricalData { Date = startDate.Date, Value = yValue };

                var lastInBucket = bucketInt.LastRecordInBucket();

                // The next bucket's lead-in is this bucket's last real record; an empty bucket
                // hands on a synthetic record at its own start date carrying the plotted value
                // instead.
                if (lastInBucket != null)
                {
                    bucketInt.LeadInRecord = lastInBucket;
                }
                else
                {
                    bucketInt.LeadInRecord = new CategoricalData { Date = bucketStartDate, Value = point.YValue };
                }
                PlotPoints.Add(point);
                PlotRecords.Add(plotRec);

                startDate = firstOutside;
            }

            // Y-axis vals
            if (PlotRecords.Count > 0)
            {
                MinYValue = PlotRecords.Min(p => p.Value);
                MaxYValue = PlotRecords.Max(p => p.Value);
            }
        }

        /// <summary>
        /// Averages all SourceRecords by weekday across the whole history, ignoring StartDate,
        /// EndDate and BucketSpec; a weekday with no records plots 0.
        /// </summary>
        public void PrepareDayPoints()
        {
            PlotPoints = new List<ChartDataPoint>();
            PlotRecords = new List<CategoricalData>();

            var sun = from d in SourceRecords where d.Date.DayOfWeek == DayOfWeek.Sunday select d;
            var mon = from d in SourceRecords where d.Date.DayOfWeek == DayOfWeek.Monday select d;
            var tue = from d in SourceRecords where d.Date.DayOfWeek == DayOfWeek.Tuesday select d;
            var wed = from d in SourceRecords where d.Date.DayOfWeek == DayOfWeek.Wednesday select d;
            var thu = from d in SourceRecords where d.Date.DayOfWeek == DayOfWeek.Thursday select d;
            var fri = from d in SourceRecords where d.Date.DayOfWeek == DayOfWeek.Friday select d;
            var sat = from d in SourceRecords where d.Date.DayOfWeek == DayOfWeek.Saturday select d;

            var sunVal = (sun.Count() > 0) ? sun.Average(d => d.Value) : 0;
            var monVal = (mon.Count() > 0) ? mon.Average(d => d.Value) : 0;
            var tueVal = (tue.Count() > 0) ? tue.Average(d => d.Value) : 0;
            var wedVal = (wed.Count() > 0) ? wed.Average(d => d.Value) : 0;
            var thuVal = (thu.Count() > 0) ? thu.Average(d => d.Value) : 0;
            var friVal = (fri.Count() > 0) ? fri.Average(d => d.Value) : 0;
            var satVal = (sat.Count() > 0) ? sat.Average(d => d.Value) : 0;

            PlotPoints.Add(new ChartDataPoint("Sun", sunVal));
            // Plot record dates are offsets from the current time, with Sunday seven days back
            // through Saturday one day back, not dates from the source, so SetVisibleDateRange
            // filters against these.
            PlotRecords.Add(new CategoricalData { Date = DateTime.Now.AddDays(-7), Value = sunVal });

            PlotPoints.Add(new ChartDataPoint("Mon", monVal));
            PlotRecords.Add(new CategoricalData { Date = DateTime.Now.AddDays(-6), Value = monVal });


            PlotPoints.Add(new ChartDataPoint("Tue", tueVal));
            PlotRecords.Add(new CategoricalData { Date = DateTime.Now.AddDays(-5), Value = tueVal });

            PlotPoints.Add(new ChartDataPoint("Wed", wedVal));
            PlotRecords.Add(new CategoricalData { Date = DateTime.Now.AddDays(-4), Value = wedVal });

            PlotPoints.Add(new ChartDataPoint("Thu", thuVal));
            PlotRecords.Add(new CategoricalData { Date = DateTime.Now.AddDays(-3), Value = thuVal });

            PlotPoints.Add(new ChartDataPoint("Fri", friVal));
            PlotRecords.Add(new CategoricalData { Date = DateTime.Now.AddDays(-2), Value = friVal });

            PlotPoints.Add(new ChartDataPoint("Sat", satVal));
            PlotRecords.Add(new CategoricalData { Date = DateTime.Now.AddDays(-1), Value = satVal });
            // Seven records were just added, so this branch always runs.
            if (PlotRecords.Count > 0)
            {
                MinYValue = PlotRecords.Min(p => p.Value);
                MaxYValue = PlotRecords.Max(p => p.Value);
            }
        }

        /// <summary>
        /// Half-open range: a record dated exactly at firstOutside belongs to the next bucket, so
        /// each record falls in at most one bucket.
        /// </summary>
        private List<CategoricalData> GetRecordsForBucket(DateTime start, DateTime firstOutside)
        {
            var items = from r in SourceRecords
                        where r.Date.CompareTo(start) >= 0 && r.Date.CompareTo(firstOutside) < 0
                        select r;

            // Given the records we have for this series, this finds us all the records starting from the
            // startDate of the bucket, up to, not including the first record of the next bucket)
            return items.ToList<CategoricalData>();
        }

        /// <summary>
        /// Takes the first source record, in list order, dated strictly after startDate, so a
        /// record dated exactly at startDate is skipped. With none later, the series-level
        /// LeadOutRecord is returned, which may be null.
        /// </summary>
        private CategoricalData GetLeadOutRecord(DateTime startDate)
        {
            var leadOut = this.LeadOutRecord;

            var items = from r in SourceRecords where r.Date.CompareTo(startDate) > 0 select r;

            if (items.Count() > 0)
            {
                leadOut = items.First();
            }

            // Lead out is the first record for the start date of the next bucket
            return leadOut;
        }

        /// <summary>
        /// A quarter is three months per unit of BucketSize. AddMonths clamps to the month's last
        /// day, so a bucket starting on the 31st moves to the 30th in a 30-day month and later
        /// buckets keep that day. BucketSpec must use one of these four types for the caller's loop
        /// to advance, since any other type returns startDate unchanged.
        /// </summary>
        private DateTime IncrementBucketDate(DateTime startDate)
        {
            DateTime endDate = startDate;

            switch (this.BucketSpec.BucketType)
            {
                case BucketType.DayBucket:
                    endDate = endDate.AddDays(BucketSpec.BucketSize);
                    break;
                case BucketType.MonthBucket:
                    endDate = endDate.AddMonths(BucketSpec.BucketSize);
                    break;
                case BucketType.QuarterBucket:
                    endDate = endDate.AddMonths(3 * BucketSpec.BucketSize);
                    break;
                case BucketType.YearBucket:
                    endDate = endDate.AddYears(BucketSpec.BucketSize);
                    break;
            }
            return endDate;
        }

        /// <summary>
        /// Day labels put month and day on separate lines, and this format is also the default.
        /// Month labels add an apostrophe and a two-digit year. For quarters, month 5 gives ((5 -
        /// 1) / 3) + 1 = 2, so the label is "Qtr 2" above the four-digit year.
        /// </summary>
        private string GetLabelForBucket(DateTime date)
        {
            var label = date.ToString(@"MMM
 dd");
            switch (this.BucketSpec.BucketType)
            {
                case BucketType.DayBucket:
                    label = date.ToString(@"MMM
 dd");
                    break;
                case BucketType.MonthBucket:
                    label = date.ToString(@"MMM
\'yy");
                    break;
                case BucketType.QuarterBucket:
                    int quarter = ((date.Month - 1) / 3) + 1;
                    label = "Qtr " + quarter.ToString() + "\n" + date.ToString("yyyy");
                    break;
                case BucketType.YearBucket:
                    label = date.ToString("yyyy");
                    break;
                default:
                    break;
            }
            return label;
        }
    }
}
