/*
 * Supplies 10-day adherence percentages to a graph from the derived "adherence_10day" records in
 * the data model. getChunk2 runs on a worker task. It deserialises each record into
 * TenDayAdherenceData and injects its percent_adherence, at the record's day x, into an
 * Accumulator built with the source's multiplier. The emitter adds each value to a DataChunk and
 * widens the dynamic y range. The target line and zones follow the tracker's MetaData, and
 * DataUpdated raises OnDataChange only for changes to this derived series.
 */
namespace Miberio.Graph
{
    using System;
    using System.Threading.Tasks;
    using System.Collections.Generic;
    using System.Linq;

    using NGraphics;

    using Point = NGraphics.Point;
    using Color = NGraphics.Color;

    using DerivedItem = SelviTro.DerivedItem;

    using SelviTro.JSON;
    using Newtonsoft.Json;

    public class TenDayAdherenceSource : DataSourceBase, DataSource, IDataSubscriber
    {
        public bool HideYAxis { get; private set; }

        protected MetaData tracker;
        protected string trackerName;
        protected string medCategory;
        protected double target;

        public event EventHandler OnDataChange;
        public TenDayAdherenceSource(Factory factory, string _tracker, double avg, double bs, double v, DateTime? startDate) : base(factory, avg, bs, v, bs >= 24.0, bs >= 24.0, startDate) 
        {
            trackerName = _tracker;
            tracker = CommonApp.CurrentCommonApp.getDataModel().FindMetadata(trackerName);
            HideYAxis = tracker.HideYAxis;
            // Percentages need no unit conversion and are shown as whole numbers.
            userUnitsConverter = ((double x) => { return x; });
            userUnitsFormat = "F0";
            metricFormat = "F0";
            metricConverter = ((double x) => { return x; });
            metricUnits = tracker.MetricUnits;
            userUnits = tracker.ImperialUnits;
            alwaysConstrain = true;
            // A static minimum of zero keeps 0% at the bottom of the axis.
            yStaticMinValue = 0;
            yAbsoluteMinValue = 0;
            yAbsoluteMaxValue = null;
            target = Double.NaN;
            title = "10-Day Adherence";

            // Hands this source to MessageCenterUtils; CloseDown is the matching call that
            // unsubscribes it.
            MessageCenterUtils.DataUpdated(this);
        }

        public void CloseDown()
        {
            MessageCenterUtils.Unsubscribe(this);
        }

        public void DataUpdated(ISet<String> change, ISet<String> sources, DateTime min_date, DateTime max_date)
        {
            // A null change set counts as significant, so OnDataChange fires for any update that
            // arrives without details.
            if (change == null || IsChangeSignificant(change))
            {
                if (OnDataChange != null)
                    OnDataChange(this, EventArgs.Empty);
            }
        }

        ~TenDayAdherenceSource()
        {

        }

        protected virtual bool IsChangeSignificant(ISet<String> change)
        {
            return change.Contains("adherence_10day");
        }

        public Task<DataChunk> getChunk2(double from, double to)
        {
            return Task.Run(() =>
            {
                DateTime from_date = this.dateForX(from);
                DateTime to_date = this.dateForX(to);
                DataChunk chunk = new DataChunk();
                Accumulator averager = new Accumulator(getMultiplier(), (double x_start, double x_end, double value1) =>
            {
                // The value itself is the y value; no source object is attached to the datum.
                chunk.AddBoth(x_start, x_end, value1, 0, null, null, true, true);
                this.UpdateDynamicMinMax(value1);
            });

                DataModel model = CommonApp.CurrentCommonApp.getDataModel();

                // Asks for records up to to_date covering as many whole days as lie between
                // from_date and to_date.
                foreach (DerivedItem d in model.GetDerivedUpToDate("adherence_10day", to_date, (to_date - from_date).Days, -1, null))
                {
                    double xd = xForDate(d.StartDate);
                    TenDayAdherenceData dj = JsonConvert.DeserializeObject<TenDayAdherenceData>(d.Data);
                    averager.inject(xd, xd, dj.percent_adherence);
                }

                // Flushes so the accumulator emits whatever it still holds.
                averager.flush();
                return chunk;
            });
        }

        public virtual void visitTarget(Action<double, Color> receiver)
        {
            // The target line is drawn only when target is a number.
            if (!Double.IsNaN(target))
                receiver(target, this.targetColor);
        }

        public virtual void visitZones(Action<double, double, Color> receiver)
        {
            if (tracker.Zones != null)
            {
                // Relative zones are multiples of the target: with a target of 90, a zone from 0.5
                // to 1.0 spans 45 to 90. They are skipped while the target is NaN.
                if (tracker.RelativeToTarget)
                {
                    if (!Double.IsNaN(target))
                    {
                        foreach (MetaDataZone zone in tracker.Zones)
                        {
                            receiver(target * zone.Min, target * zone.Max, zone.Color);
                        }
                    }
                }
                else
                {
                    foreach (MetaDataZone zone in tracker.Zones)
                    {
                        receiver(zone.Min, zone.Max, zone.Color);
                    }
                }
            }
        }

        public virtual String captionForY(DateTime d, Datum y, bool force_metric)
        {
            // The caption is the datum's y0 followed by a percent sign.
            return String.Format("{0} {1}", y.y0, "%");
        }

        public virtual Color colorForY(double y, Color def)
        {
            return Miberio.Colors.A8_BLUE_N;
        }
    }
}
