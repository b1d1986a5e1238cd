using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using NGraphics;

using SelviTro;

namespace Miberio.Graph
{
	public class MedicationSource : DataSourceBase, DataSource, IDataSubscriber
	{
		protected MetaData tracker;
        protected string trackerName;
        protected string medCategory;
        protected bool singleBatchMode;

		protected double target;

		public bool HideYAxis
		{
			get;
			private set;
		}

		//
		// The event handler that the DataSource provides for consumers
		//

		public event EventHandler OnDataChange;

        private PrescriptionManager pr_manager;
        private List<SelviTro.PrescriptionObject> pr_objs;
        private PrescriptionBatchObject batch_obj;
        private SortedJsonItem doses;

		public MedicationSource ( Factory factory, 
            string _tracker, double avg, double bs, double v) 
				: base (factory, avg, bs, v, (bs >= 24), (bs >= 24))
		{
            //
            // Set up constants for our tracker
            //
            trackerName = _tracker;
            // A batch tracker name charts a single batch; any other name is a medication tracker
            // covering every prescription of its type.
            singleBatchMode = Factory.IsBatchTracker(trackerName);
            pr_manager = factory.pr_manager;
            pr_objs = pr_manager.Prescriptions;

            if(singleBatchMode) {
                string batchGuid = Factory.GetBatchTrackerID(trackerName);
                batch_obj = pr_manager.GetBatchFromGuid(batchGuid);
                var pres_obj = pr_manager.GetPrescriptionFromBatchGuid (batchGuid);
                tracker = CommonApp.CurrentCommonApp.getDataModel().FindMedsMetadata(pres_obj.type);
                // Batch mode looks up metadata by the prescription's type; a type with no metadata
                // cannot be charted and fails here.
                if(tracker == null) {
                    throw new NotImplementedException(
                        "No Metadata implemented for this medication type or wrong medication type: " +
                        pres_obj.type);
                }
                medCategory = GetBatchTitle(pres_obj, batch_obj);
            } else {
                tracker = CommonApp.CurrentCommonApp.getDataModel().FindMetadata(trackerName);
                medCategory = tracker.MedicationType;
                // pr_objs is narrowed from all prescriptions to those of this tracker's medication
                // type.
                pr_objs = pr_manager.PrescriptionsOfType(medCategory);
            }
			HideYAxis = tracker.HideYAxis;

            doses = new SelviTro.SortedJsonItem();

            //
            // Set up remaining constants
            //

			userUnitsConverter = (x) => x; 
			userUnitsFormat = "F0";
			metricFormat = "F0";
			metricConverter = (x) => x;
            metricUnits = tracker.MetricUnits;
            userUnits = tracker.ImperialUnits;

			alwaysConstrain = true;
			// Dose counts are never negative, so the y axis is pinned to start at zero.
			yStaticMinValue = 0;
			yAbsoluteMinValue = 0;
			yAbsoluteMaxValue = null;
			// NaN means no target, so visitTarget draws nothing for medications.
			target = Double.NaN;

			// We deviate slightly here: With scheduled or as-needed medications, the y axis label will be the name
			title = medCategory;

			chunkSize = 1.0;

			// bs * v / 24 is the number of day-sized buckets visible; above 30 the chunk shrinks
			// so a chunk holds about 30 of them, e.g. bs = 24, v = 90 gives n = 90 and chunkSize =
			// 1/3.
			double n = bs * v / 24.0;
			if(n > 30.0) {
				chunkSize = 30.0/n;
			}

			// Kick off the initial data transfer
			MessageCenterUtils.DataUpdated(this);
		}

		public void CloseDown()
		{
			MessageCenterUtils.Unsubscribe(this);
		}

		/// <summary>
		/// A null change set is treated as a full refresh.
		/// </summary>
		public void DataUpdated(ISet<string> change, 
			ISet<string> sources,
			DateTime min_date, DateTime max_date)
		{
			// There could be zero chgcount if the app has been backgrounded
			if(change == null || IsChangeSignificant(change))
			{
				if(OnDataChange != null)
				{
                    // The dose set is rebuilt on each change so it never holds removed or
                    // edited doses.
                    doses = new SelviTro.SortedJsonItem();
					OnDataChange(this, EventArgs.Empty);
				}
			}

		}

		~MedicationSource ()
		{
		}

		/// <summary>
		/// Only prescription, batch or dose records affect dose counts; other changes are ignored.
		/// </summary>
		protected virtual bool IsChangeSignificant(ISet<string> change)
		{
			return change.Contains("Prescription") ||
			change.Contains("Prescription-Batch") ||
			change.Contains("Prescription-Dose");
		}


		public Task<Miberio.Graph.DataChunk> getChunk2(double from, double to)
		{
			return Task.Run(() =>
				{
					DateTime from_d = dateForX(from);
					DateTime to_d = dateForX(to);

					DataChunk chunk = new DataChunk();
					SelviTro.SortedJsonItem doses = new SelviTro.SortedJsonItem();

					// Totaller batches it up and computes averages
					DoubleAccumulator totaller = new DoubleAccumulator(getMultiplier(), (x_start, x_end, value1, value2) => 
						{
							chunk.AddBoth(x_start, x_end, value1, value2, null, null, true, true);
							// Ensure graph bounds are set
							UpdateDynamicMinMax(value1);
						});

                    if(singleBatchMode) {
                        // Doses are refreshed from the manager before reading taken_doses so the
                        // chart reflects the latest records.
                        pr_manager.UpdateDoses(batch_obj);
                        foreach(JsonItem _enum in batch_obj.taken_doses) {
                            // The window is half-open, so a dose exactly at to_d goes to the next
                            // chunk and adjacent chunks never count it twice.
                            if(_enum.StartDate >= from_d && _enum.StartDate < to_d) {
                                doses.Add(_enum);
                            }
                        }
                    } else {
                        foreach(var _obj in pr_objs) {
                            foreach(var _batch in pr_manager.Batches(_obj)) {
                                pr_manager.UpdateDoses(_batch);
                                foreach(JsonItem _enum in _batch.taken_doses) {
                                    if(_enum.StartDate >= from_d && _enum.StartDate < to_d) {
                                        doses.Add(_enum);
                                    }
                                }
                            }
                        }
                    }

                    // This walks only the doses gathered for this chunk, those in [from_d, to_d).
                    foreach(JsonItem _dose in doses) {
                        double xpos = xForDate(_dose.StartDate);
                        // Each dose counts as 1 at its own x position; the accumulator sums them
                        // into buckets of getMultiplier() width.
                        totaller.inject(xpos, xpos, 1.0, 0.0);
                    }
                    // The flush emits the last partially filled bucket; without it the newest
                    // period would be missing from the chart.
                    totaller.flush();
					return chunk;
				});
		}

		public virtual void visitTarget(Action<double, Color> receiver)
		{
			if(!Double.IsNaN(target))
			{
				receiver(target, targetColor);
			}
		}

		public virtual void visitZones(Action<double, double, Color> receiver)
		{
		}
		public virtual string captionForY(DateTime d, Datum y, bool force_metric)
		{
            return string.Format("{0} {1}", y.y0, "Puffs");
		}

        //
        // colorForY From DataSource interface: color of Y 
        // label row on the left hand side.
        //

		public virtual Color colorForY(double y, Color def)
		{
            return NGraphics.Colors.Blue;
		}

        private string GetBatchTitle(PrescriptionObject poObject, PrescriptionBatchObject batchObject) 
        {
            string batchStatus = "";
            string startDate = "";
            string medName = "";
            if(poObject != null) {
                medName = poObject.name;
            }
            if(batchObject != null) {
                // The date is shown in local time as day/month/year; a null batch leaves status
                // and date empty, giving "name () ".
                startDate = batchObject.start_date.ToLocalTime().ToString("dd/MM/yy");
                if(batchObject.completed) {
                    batchStatus = "closed";
                } else {
                    batchStatus = "active";
                }
            }
            return medName + " (" + batchStatus +") " + startDate;
        }
	} // MedicationSource

// This is known as the "overlay" data source: it is used when a single tracker has more than one set of data, which might overlap and thus confuse.
// For example, blood pressure has systolic, diastolic and pulse

public class EmbeddedSource : DataSourceBase, DataSource, IDataSubscriber
	{
		protected MetaData tracker;
		protected double target;
		protected string field;
		private SelviTro.OverlayCache cache_;

		public bool HideYAxis
		{
			get;
			private set;
		}

		//
		// The event handler that the DataSource provides for consumers
		//

		public event EventHandler OnDataChange;

		public EmbeddedSource ( Factory factory, 
			MetaData t, string f, 
			double avg, double bs, double v) 
				: base (factory, avg, bs, v, (bs >= 24), (bs >= 24))
		{
			tracker = t;
			field = f;

			cache_ = new SelviTro.OverlayCache();
			HideYAxis = t.HideYAxis;
			userUnits = t.MetricUnits;
			userUnitsConverter = t.DbToMetric;
			userUnitsFormat = t.MetricFormat; // <= this is wrong, but we don't want decimal places while prejudicing in favour of the user
			metricUnits = t.MetricUnits;
			metricFormat = t.MetricFormat;
			metricConverter = t.DbToMetric;
			alwaysConstrain = t.AlwaysConstrain;
			yStaticMinValue = t.StdMinimum;
			yStaticMaxValue = t.StdMaximum;
			yAbsoluteMinValue = t.AbsMinimum;
			yAbsoluteMaxValue = t.AbsMaximum;
			target = Double.NaN;

			title = Vernacular.Catalog.GetString(t.Label, null);

			chunkSize = 1.0;

			if(!t.IsContinuous)
			{
				double n = bs * v / 24.0;
				if(n > 30.0) {
					chunkSize = 30.0/n;
				}
			}

			if(!String.IsNullOrEmpty(t.TargetKey))
			{
				target = DataModel.GetLatestNumericValueForType(t.TargetKey, Double.NaN);
			}

			// Continuous trackers keep the target as stored, since their points are readings
			// rather than per-bucket sums.
			if(!Double.IsNaN(target))
			{
				if(!t.IsContinuous)
				{
					if(!Double.IsNaN(avg))
					{
						// A daily target is rescaled to one bucket of bs hours, and divided by avg
						// when averaging is on, e.g. target 10000 with bs = 168 and avg = 7 stays
						// 10000.
						target = target * bs / (24.0 * avg);
					}
					else
					{
						// Without averaging, the target is scaled to the bucket length only:
						// target 10000 with bs = 12 becomes 5000.
						target = target * bs / 24.0;
					}
				}
				// The target line is included in the dynamic y range so it stays on screen even
				// when no data reaches it.
				UpdateDynamicMinMax(target);
			}

			// Kick off the initial data transfer
			MessageCenterUtils.DataUpdated(this);
		}

		public void CloseDown()
		{
			MessageCenterUtils.Unsubscribe(this);
		}

		public void DataUpdated(ISet<string> change, 
			ISet<string> sources,
			DateTime min_date, DateTime max_date)
		{
			// There could be zero chgcount if the app has been backgrounded
			if(change == null || IsChangeSignificant(change))
			{
				if(OnDataChange != null)
				{
					//
					// Seems like the best way of invoking an event? There could be
					// multiple consumers
					//
					OnDataChange(this, EventArgs.Empty);
				}
			}
		}

		~EmbeddedSource ()
		{
		}

		protected virtual bool IsChangeSignificant(ISet<string> change)
		{
			// A change to the target's source data also triggers a refresh, since the target line
			// depends on it.
			return change.Contains(tracker.Tracker) ||
			change.Contains(tracker.TargetKey);
		}

		Task<Miberio.Graph.DataChunk> getContinuousChunk(double from, double to)
		{
			return Task.Run(() =>
				{
					DateTime from_d = dateForX(from);
					DateTime to_d = dateForX(to);

					// The chunk is the output of this method
					DataChunk chunk = new DataChunk();

					// Before the date range, we need just a marker for the 
					// latest value
					JsonItem before = DataModel.GetLatestJsonItemForType(tracker.Tracker, from_d);
					// The latest reading before the window and the earliest after it let the line
					// run to the chart edges instead of stopping at the first and last points
					// inside.
					if(before != null)
					{
						Dictionary<string, int> jdata = JsonConvert.DeserializeObject<Dictionary<string, int>>(before.Value);
						double x = xForDate(before.StartDate);
						int y;
						// A reading without this field yields 0 through TryGetValue, which plots
						// as a zero value rather than a gap.
						jdata.TryGetValue(field, out y);
                        UpdateDynamicMinMax(y);
						chunk.setLatestBefore0(x, y, null);
					}
	
					// After the date range, we need a marker for the 
					// earliest value
					JsonItem after = DataModel.GetEarliestJsonItemForType(tracker.Tracker, to_d);
					if(after != null)
					{
						Dictionary<string, int> jdata = JsonConvert.DeserializeObject<Dictionary<string, int>>(after.Value);
						double x = xForDate(after.StartDate);
						int y;
						jdata.TryGetValue(field, out y);
						UpdateDynamicMinMax(y);
						chunk.setEarliestAfter0(x, y, null);
					}

					// Set up the averager pipeline
					IAverager averager;

					// A NaN avgSize means no averaging: each value passes straight through.
					if(double.IsNaN(avgSize))
					{
						averager = new NullAverager((x_start, x_end, value, obj) => 
							{
								chunk.AddBoth(x_start, x_end, value, 0, null, null, true, false);
								UpdateDynamicMinMax(value);
							});
					}
					else
					{
						averager = new Averager((x_start, x_end, value, obj) => 
							{
								chunk.AddBoth(x_start, x_end, value, 0, null, null, true, false);
								UpdateDynamicMinMax(value);
							});
					}

					List<Object> dlist = new List<Object>();
					// Items are collected first and parsed afterwards, outside the data model
					// callback.
					DataModel.JsonDataForTracker(tracker.Tracker, from_d, to_d, (arg1, arg2, arg3) => dlist.Add(new JsonItem { StartDate = arg1, Value = arg2, Guid = arg3 }));
					foreach(JsonItem jitem in dlist)
					{
						Dictionary<string, int> jdata = JsonConvert.DeserializeObject<Dictionary<string, int>>(jitem.Value);
						double x = xForDate(jitem.StartDate);
						int y;
						jdata.TryGetValue(field, out y);
						averager.inject(x, x, y, null);
					}
					averager.flush();

					return chunk;
				});
		}

		Task<Miberio.Graph.DataChunk> getOverlayChunk(double from, double to)
		{
			return Task.Run(() =>
				{
					DateTime from_d = dateForX(from);
					DateTime to_d = dateForX(to);

					DataChunk chunk = new DataChunk();

					// Averager batches it up and computes averages
					IAverager averager;
					if(double.IsNaN(avgSize))
					{
						averager = new NullAverager((x_start, x_end, value, obj) => 
							{
								chunk.AddBoth(x_start, x_end, value, 0, null, null, true, false);
								UpdateDynamicMinMax(value);
							});
					}
					else
					{
						averager = new Averager((x_start, x_end, value, obj) => 
							{
								chunk.AddBoth(x_start, x_end, value, 0, null, null, true, false);
								UpdateDynamicMinMax(value);
							});
					}

					// Totaller accumulates multiple values from the Overlayer and 
					// totals them up before sending each value to the averager. This
					// prevents unnecessary data being presented to the users, which
					// may confuse
					Accumulator totaller = new Accumulator(getMultiplier(),(x_start, x_end, value)=>averager.inject(x_start, x_end, value, null));

					// Overlayer synthesizes data appropriately. For example, with only one
					// data source, we just send the data straight through, whereas with multiple
					// inputs, it has the cache for complex logic
					Overlayer overlayer = new Overlayer (cache_, (o) => {
						double xpos = xForDate(o.start_date);
						totaller.inject (xpos, xpos, o.value);
					});

					// Initiate the flow of data
					DataModel.NumericDataForTrackerWithSource (tracker.Tracker, from_d, to_d, (source, start_date, end_date, value) => {
						overlayer.inject (null, source, start_date, end_date, value);
					});
					overlayer.flush ();

					// Flush through the pipeline
					totaller.flush ();
					averager.flush ();

					return chunk;
				});

		}

		public virtual Task<Miberio.Graph.DataChunk> getChunk2(double from, double to)
		{
			// Every chunk request takes the continuous path; getOverlayChunk is not called from
			// here.
			return getContinuousChunk(from, to);
		}

		public virtual void visitTarget(Action<double, Color> receiver)
		{
			if(!Double.IsNaN(target))
			{
				receiver(target, targetColor);
			}
		}

		public virtual void visitZones(Action<double, double, Color> receiver)
		{
			if(tracker.Zones != null)
			{
				// Relative zones are fractions of the target, e.g. Min 0.9 and Max 1.1 with target
				// 100 give 90 to 110; with no target none are drawn.
				if(tracker.RelativeToTarget)
				{
					if(!double.IsNaN(target))
					{
						foreach(MetaDataZone z in tracker.Zones)
						{
							receiver(target*z.Min, target*z.Max, z.Color);
						}
					}
				}
				else
				{
					foreach(MetaDataZone z in tracker.Zones)
					{
						receiver(z.Min, z.Max, z.Color);
					}
				}
			}
		}

		public virtual string captionForY(DateTime d, Datum y, bool force_metric)
		{
			if(force_metric)
			{
				return tracker.ToMetricString(y.y0);
			}
			else
			{
				return tracker.ToHumanString(y.y0);
			}
		}

		/// <summary>
		/// The label colour depends on the value's position relative to the target, and is computed
		/// by the tracker metadata.
		/// </summary>
		public virtual Color colorForY(double y, Color def)
		{
			return tracker.ragColor(y, def, target);
		}
	} // EmbeddedSource
}
