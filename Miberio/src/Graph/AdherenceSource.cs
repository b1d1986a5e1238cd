/*
 * Supplies daily adherence values to a graph from the derived "adherence" records in the data
 * model. Each record is deserialised into AdherenceData and summed into buckets. getChunk2 runs on
 * a worker task and pushes each bucket into a DataChunk through AdherenceAccumulator, whose
 * emitter also widens the dynamic y range. A bucket's y value is the larger of taken and
 * prescribed doses, which is the top of the stacked bar AdherenceGraph draws. The summed
 * AdherenceData travels with the datum so the graph can split the bar into segments. DataUpdated
 * raises OnDataChange when an adherence change arrives.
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

    public class AdherenceSource : DataSourceBase, DataSource, IDataSubscriber
    {
        public bool HideYAxis { get; private set; }

        protected MetaData tracker;
        protected string trackerName;
        protected string medCategory;
        protected double target;

        public event EventHandler OnDataChange;
        public AdherenceSource(Factory factory, string _tracker, double avg, double bs, double v, DateTime? startDate) : base(factory, avg, bs, v, bs >= 24.0, bs >= 24.0, startDate) 
        {
            trackerName = _tracker;
            tracker = CommonApp.CurrentCommonApp.getDataModel().FindMetadata(trackerName);
            HideYAxis = tracker.HideYAxis;
            // Values are dose counts, so both unit conversions are identity functions and both
            // formats show whole numbers.
            userUnitsConverter = ((double x) => { return x; });
            userUnitsFormat = "F0";
            metricFormat = "F0";
            metricConverter = ((double x) => { return x; });
            metricUnits = tracker.MetricUnits;
            userUnits = tracker.ImperialUnits;
            alwaysConstrain = true;
            yStaticMinValue = Double.NaN;
            yStaticMaxValue = Double.NaN;
            // The axis floor is fixed at zero, with no absolute ceiling.
            yAbsoluteMinValue = 0;
            yAbsoluteMaxValue = null;
            target = Double.NaN;
            title = "Daily Adherence";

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

        ~AdherenceSource()
        {

        }

        protected virtual bool IsChangeSignificant(ISet<String> change)
        {
            return change.Contains("adherence");
        }

        public Task<DataChunk> getChunk2(double from, double to)
        {
            return Task.Run(() =>
            {
                DateTime from_date = this.dateForX(from);
                DateTime to_date = this.dateForX(to);
                DataChunk chunk = new DataChunk();
                AdherenceAccumulator averager = new AdherenceAccumulator(getMultiplier(), (double x_start, double x_end, AdherenceData value1) =>
            {
                // The y value is max(taken, prescribed), the height of the whole stacked bar, so
                // the axis range also covers the red or blue top segment. The summed AdherenceData
                // is passed along with the datum.
                chunk.AddBoth(x_start, x_end, Math.Max(value1.taken_doses, value1.total_doses), 0, value1, null, true, true);
                this.UpdateDynamicMinMax(Math.Max(value1.taken_doses, value1.total_doses));
        });

                DataModel model = CommonApp.CurrentCommonApp.getDataModel();

                // Asks for records up to to_date covering as many whole days as lie between
                // from_date and to_date.
                foreach (DerivedItem d in model.GetDerivedUpToDate("adherence", to_date, (to_date - from_date).Days, -1, null))
                {
                    double xd = xForDate(d.StartDate);
                    AdherenceData dj = JsonConvert.DeserializeObject<AdherenceData>(d.Data);
                    averager.inject(xd, xd, dj);
                }

                // Emits the last bucket, which inject only flushes when a new bucket starts.
                averager.flush();

                // Resets the dynamic minimum to zero after emitting, so bars rise from the axis
                // floor.
                this.yDynamicMinValue = 0;
                return chunk;
            });
        }

        /// <summary>
        /// Sums AdherenceData field by field over items whose x falls in the same bucket, then
        /// hands each total to an emitter. Items must arrive grouped by bucket: a bucket that
        /// reappears after another one is emitted again as a second, separate total.
        /// </summary>
        public class AdherenceAccumulator
        {
            private Action<double, double, AdherenceData> emitter_;
            private AdherenceData current_total_;
            private double current_count_;
            /// <summary>
            /// NaN never equals a bucket number, so the first inject always starts a new bucket.
            /// The flush it triggers emits nothing because the count is still zero.
            /// </summary>
            private double current_bucket_ = double.NaN;
            private double multiplier_;

            public AdherenceAccumulator(double multiplier, Action<double, double, AdherenceData> emitter)
            {
                this.emitter_ = emitter;
                this.multiplier_ = multiplier;
                this.current_total_ = new AdherenceData();
                this.current_count_ = 0;
            }

            public void inject(double d_start, double d_end, AdherenceData v)
            {
                // The bucket is floor(multiplier × start). With multiplier 1, x values 3.0 and 3.7
                // share bucket 3, which is emitted as the range 3..4.
                double bucket_number = Math.Floor(multiplier_ * d_start);
                if (bucket_number != current_bucket_)
                {
                    this.flush();
                    current_bucket_ = bucket_number;
                }

                current_total_.bad_doses += v.bad_doses;
                current_total_.good_doses += v.good_doses;
                current_total_.fully_good_doses += v.fully_good_doses;
                current_total_.good_technique += v.good_technique;
                current_total_.bad_technique += v.bad_technique;
                current_total_.not_shaken += v.not_shaken;
                current_total_.taken_doses += v.taken_doses;
                current_total_.too_close += v.too_close;
                current_total_.total_doses += v.total_doses;
                current_count_++;
            }

            public void flush()
            {
                if (current_count_ > 0)
                {
                    // The emitted range starts at bucket / multiplier and is always one unit wide.
                    emitter_(current_bucket_ / multiplier_, 1 + current_bucket_ / multiplier_, current_total_);
                }
                current_count_ = 0;
                // A fresh object is created so that the total already handed to the emitter is not
                // changed by later injects.
                current_total_ = new AdherenceData();
            }
        }


        public virtual void visitTarget(Action<double, Color> receiver)
        {
        }

        public virtual void visitZones(Action<double, double, Color> receiver)
        {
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
