/*
 * Turns one tracker's JSON entries into daily counts for a graph, with an optional target line and
 * coloured zones taken from the tracker's MetaData. getChunk2 runs getContinuousChunk on a worker
 * task. That method records the nearest entries just outside the range, collects the entries
 * inside it with their dates cut to midnight, counts them per day, and feeds the counts to an
 * averager whose emitter fills a DataChunk. With no averaging size, each day yields datums 1..n,
 * and the raw JSON of the k-th entry is stored in note_dict so captionForY can show the note for a
 * tapped segment. DataUpdated raises OnDataChange when the tracker or its target key changes.
 */
namespace Miberio.Graph
{
    using System;
    using System.Threading.Tasks;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    using NGraphics;

    using Point = NGraphics.Point;
    using Color = NGraphics.Color;

    using TimeSpan = System.TimeSpan;

    using JsonItem = SelviTro.JsonItem;
    using OverlayCache = SelviTro.OverlayCache;

    public class OtherInfoSource : DataSourceBase, DataSource, IDataSubscriber
    {
        public bool HideYAxis { get; private set; }
        protected MetaData tracker;
        protected double target;
        private OverlayCache cache_;
        /// <summary>
        /// Maps each day to a second map from an entry's 1-based position within that day to its
        /// raw JSON value; captionForY reads it back by date and y0.
        /// </summary>
        private Dictionary<DateTime, Dictionary<double, string>> note_dict = new Dictionary<DateTime, Dictionary<double, string>>();

        public event EventHandler OnDataChange;

        public OtherInfoSource(Factory factory, MetaData t, double avg, double bs, double v, DateTime? startDate) : base(factory, avg, bs, v, bs >= 24.0, bs >= 24.0, startDate)
        {
            this.tracker = t;
            // Fails at construction because every chunk fetch converts items through
            // JsonToGraphValue.
            if (this.tracker.JsonToGraphValue == null)
            {
                throw new InvalidOperationException("Tracker data can't be digested with OtherInfoSource, not JSON data.");
            }

            this.cache_ = new OverlayCache();
            this.HideYAxis = t.HideYAxis;
            this.userUnits = t.MetricUnits;
            this.userUnitsConverter = t.DbToMetric;
            this.userUnitsFormat = t.MetricFormat;
            this.metricUnits = t.MetricUnits;
            this.metricFormat = t.MetricFormat;
            this.metricConverter = t.DbToMetric;

            this.alwaysConstrain = true;
            this.yStaticMinValue = Double.NaN;
            this.yStaticMaxValue = Double.NaN;
            this.yAbsoluteMinValue = 0;
            this.yAbsoluteMaxValue = null;
            this.target = Double.NaN;

            this.title = Vernacular.Catalog.GetString(t.Label);

            // The target is the latest numeric value stored under TargetKey; it stays NaN when
            // there is no key.
            if (!String.IsNullOrEmpty(t.TargetKey))
                this.target = this.DataModel.GetLatestNumericValueForType(t.TargetKey, Double.NaN);
            if (!Double.IsNaN(this.target))
            {
                // Scales the target by bs / 24, and also divides it by avg when avg is a number.
                // Example: a target of 8 with bs 12 and avg 2 becomes 8 × 12 / 48 = 2; with avg
                // NaN it becomes 4.
                if (!t.IsContinuous) // convert from day to unit for amounts
                {
                    if (!Double.IsNaN(avg))
                    {
                        this.target = this.target * bs / (24.0 * avg);
                    }
                    else
                    {
                        this.target = this.target * bs / 24.0;
                    }
                }
                // Includes the target in the dynamic range so its line stays on screen.
                this.UpdateDynamicMinMax(this.target);
            }

            MessageCenterUtils.DataUpdated(this);
        }

        public void CloseDown()
        {
            MessageCenterUtils.Unsubscribe(this);
        }

        public void DataUpdated(ISet<String> change, ISet<String> sources, DateTime min_date, DateTime max_date)
        {
            if (change == null || IsChangeSignificant(change))
            {
                if (OnDataChange != null)
                    OnDataChange(this, EventArgs.Empty);
            }
        }

        ~OtherInfoSource()
        {

        }

        protected virtual bool IsChangeSignificant(ISet<String> change)
        {
            // A change to either the tracker's own data or its target key triggers a refresh.
            return change.Contains(tracker.Tracker) || change.Contains(tracker.TargetKey);
        }

        private Task<DataChunk> getContinuousChunk(double from, double to, bool flagValue = false)
        {
            return Task.Run(() =>
            {
                DateTime from_date = this.dateForX(from);
                DateTime to_date = this.dateForX(to);
                DataChunk chunk = new DataChunk();

                // The latest item before from_date and the earliest item after to_date give the
                // chunk its neighbours outside the range, each using the first value
                // JsonToGraphValue returns.
                JsonItem li = this.DataModel.GetLatestJsonItemForType(this.tracker.Tracker, from_date);
                if (li != null)
                {
                    double xl = this.xForDate(li.StartDate);
                    double[] lv = this.tracker.JsonToGraphValue(li);
                    chunk.setLatestBefore0(xl, lv[0], null);
                }
                li = this.DataModel.GetEarliestJsonItemForType(this.tracker.Tracker, to_date);
                if (li != null)
                {
                    double xl = this.xForDate(li.StartDate);
                    double[] lv = this.tracker.JsonToGraphValue(li);
                    chunk.setEarliestAfter0(xl, lv[0], null);
                }


                IAverager averager;
                // Uses NullAverager when there is no averaging size and Averager otherwise; both
                // emit into the chunk and widen the dynamic range.
                if (Double.IsNaN(this.avgSize))
                {
                    averager = new NullAverager((double x_start, double x_end, double value, object obj) =>
                    {
                        chunk.AddBoth(x_start, x_end, value, 0, null, null, true, false);

                        this.UpdateDynamicMinMax(value);
                    });
                }
                else
                {
                    averager = new Averager((double x_start, double x_end, double value, object obj) =>
                    {
                        chunk.AddBoth(x_start, x_end, value, 0, null, null, true, false);

                        this.UpdateDynamicMinMax(value);
                    });
                }

                List<object> dlist = new List<object>();

                this.DataModel.JsonDataForTracker(this.tracker.Tracker, from_date, to_date, (DateTime arg1, string arg2, string arg3) =>
                {
                    // The time of day is dropped so every entry on one calendar day maps to the
                    // same x and the same note_dict key.
                    dlist.Add(new JsonItem() { StartDate = new DateTime(arg1.Year, arg1.Month, arg1.Day, 0, 0, 0), Value = arg2, Guid = arg3 });
                });

                Dictionary<double, int> dcount = new Dictionary<double, int>();

                foreach (JsonItem d in dlist)
                {
                    double xd = this.xForDate(d.StartDate);

                    int count = 0;
                    // TryGetValue leaves count at 0 for an unseen x, so positions within a day run
                    // 1, 2, 3 and so on.
                    dcount.TryGetValue(xd, out count);
                    dcount[xd] = ++count;
                    if (Double.IsNaN(this.avgSize))
                    {
                        Dictionary<double, string> dn = null;
                        // note_dict is never cleared, so entries from earlier fetches stay; setting
                        // the same date and position again replaces the note.
                        if (!note_dict.TryGetValue(d.StartDate, out dn))
                        {
                            dn = new Dictionary<double, string>();
                            note_dict.Add(d.StartDate, dn);
                        }
                        // The key is the same 1-based position that the no-averaging branch below
                        // injects as a value, which ties each drawn segment to its note.
                        dn[count] = d.Value;
                    }
                    double[] dv = this.tracker.JsonToGraphValue(d);
                }

                foreach (KeyValuePair<double, int> kv in dcount)
                {
                    if (Double.IsNaN(this.avgSize))
                    {
                        // Injects 1..n rather than n, one datum per entry. With three entries on a
                        // day the values are 1, 2 and 3, and OtherInfoGraph draws each as its own
                        // unit segment.
                        for (int i = 0; i < kv.Value; i++)
                        {
                            averager.inject(kv.Key, kv.Key, i + 1, null);
                        }
                    }
                    else
                    {
                        // With averaging, the day's entry count is injected once.
                        averager.inject(kv.Key, kv.Key, kv.Value, null);
                    }
                }
                averager.flush();

                // Resets the dynamic minimum to zero so bars rise from the axis.
                this.yDynamicMinValue = 0;
                return chunk;
            });
        }

        public virtual Task<DataChunk> getChunk2(double from, double to)
        {
            return this.getContinuousChunk(from, to, this.tracker.FlagValue);
        }

        public virtual void visitTarget(Action<double, Color> receiver)
        {
            // A target line is offered only when a target value was found.
            if (!Double.IsNaN(this.target))
                receiver(this.target, this.targetColor);
        }

        public virtual void visitZones(Action<double, double, Color> receiver)
        {
            if (this.tracker.Zones != null)
            {
                // Relative zones are multiples of the target: with a target of 100, a zone from
                // 0.8 to 1.2 spans 80 to 120. They are skipped while the target is NaN.
                if (this.tracker.RelativeToTarget)
                {
                    if (!Double.IsNaN(this.target))
                    {
                        foreach (MetaDataZone zone in this.tracker.Zones)
                        {
                            receiver(this.target * zone.Min, this.target * zone.Max, zone.Color);
                        }
                    }
                }
                else
                {
                    foreach (MetaDataZone zone in this.tracker.Zones)
                    {
                        receiver(zone.Min, zone.Max, zone.Color);
                    }
                }
            }
        }

        public virtual String captionForY(DateTime d, Datum y, bool force_metric)
        {
            // The date is normalised to midnight to match the keys written in getContinuousChunk.
            DateTime norm_d = new DateTime(d.Year, d.Month, d.Day, 0, 0, 0);
            Dictionary<double, string> dict = null;
            string note;
            if (Double.IsNaN(this.avgSize))
            {
                // Only without averaging are datums entry positions; y0 then selects the note, so
                // 2 picks the day's second entry.
                if (note_dict.TryGetValue(norm_d, out dict) && dict.TryGetValue(y.y0, out note))
                {
                    return note;
                }
            }

            // Without a matching note, falls back to the tracker's own formatting, in metric units
            // when forced.
            if (force_metric)
                return this.tracker.ToMetricString(y.y0);

            return this.tracker.ToHumanString(y.y0);
        }

        public virtual Color colorForY(double y, Color def)
        {
            return this.tracker.ragColor(y, def, this.target);
        }
    }
}
