/*
 * Supplies one tracker's readings to a graph as chunks of x-positioned values, together with its
 * target, colored zones, captions and change events. The constructor picks display units, the y
 * range and a target from the tracker's metadata. getChunk2 then chooses one of three background
 * pipelines by tracker kind. Each pipeline streams readings from DataModel through averaging
 * stages into a DataChunk and widens the dynamic y range with every value it emits. DataUpdated
 * turns data changes into OnDataChange events when they touch the tracker or its target.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using SelviTro;

using NGraphics;

namespace Miberio.Graph
{
	public class TrackerSource : DataSourceBase, DataSource, IDataSubscriber
	{
		protected MetaData tracker;
		protected double target;
		private OverlayCache cache_ = null;
		public event EventHandler OnDataChange;
		public bool HideYAxis { get; private set; }

		public TrackerSource
		(
			Factory factory,
			MetaData t, double avg, double bs, double v
		):base
		(
			 factory, avg, bs, v, bs >= 24, bs >= 24
		)
		{
			tracker = t;
			cache_ = new OverlayCache ();
			HideYAxis = t.HideYAxis;

			// User units follow the tracker's preferred units and fall back to metric. The metric
			// set is always filled as well, for captions that force metric.
			if (t.PreferredUnits () == ExtendedUnits.ANTIQUE) {
				userUnits = t.AntiqueUnits;
				userUnitsConverter = t.DbToAntique;
				userUnitsFormat = t.AntiqueFormat;
			} else if (t.PreferredUnits () == ExtendedUnits.IMPERIAL) {
				userUnits = t.ImperialUnits;
				userUnitsConverter = t.DbToImperial;
				userUnitsFormat = t.ImperialFormat;
			} else {
				userUnits = t.MetricUnits;
				userUnitsConverter = t.DbToMetric;
				userUnitsFormat = t.MetricFormat;
			}

			metricUnits = t.MetricUnits;
			metricFormat = t.MetricFormat;
			metricConverter = t.DbToMetric;

			alwaysConstrain = t.AlwaysConstrain;
			yStaticMinValue = t.StdMinimum;
			yStaticMaxValue = t.StdMaximum ;
			yAbsoluteMinValue = t.AbsMinimum ;
			yAbsoluteMaxValue = t.AbsMaximum ;

			target = Double.NaN;
			title = Vernacular.Catalog.GetString (t.Label, null);

			chunkSize = 1;
			// Only non-continuous trackers change the size. bs 24 and v 60 give 60 records per
			// day, so chunkSize becomes 0.5; at 30 or fewer it stays 1.
			if (!t.IsContinuous) {
				// set the chunk size to cover 30 days.
				double recordsperday = bs * v / 24.0;
				if (recordsperday > 30) {
					chunkSize = 30 / recordsperday;
				}
			}

			if (!string.IsNullOrEmpty (t.TargetKey)) {
				target = DataModel.GetLatestNumericValueForType (t.TargetKey,Double.NaN, -1, null);
			}
			// For non-continuous trackers the target is scaled by bs/24 and, when avg is a number,
			// also divided by avg: 10000 with bs 168 and no avg gives 70000. Folding it into the
			// dynamic y range keeps the target inside the plotted range.
			if (!Double.IsNaN (target)) {
				if (!t.IsContinuous) {
					if (!Double.IsNaN (avg)) {
						target = target * bs / (24 * avg);
					} else {
						target = target*bs/24.0;
					}
				}
				UpdateDynamicMinMax (target);
			}

			MessageCenterUtils.DataUpdated(this);

		}

		public void CloseDown(){
			MessageCenterUtils.Unsubscribe(this);
		}

		public void DataUpdated (ISet<String> change, ISet<string> sources, DateTime min_date, DateTime max_date)
		{
			// A null change set is treated as a change to everything.
			if (change==null || IsChangeSignificant (change)) {
				if (OnDataChange != null)
					OnDataChange (this, EventArgs.Empty);
			}
		}
		~TrackerSource(){
		}


		virtual protected bool IsChangeSignificant(ISet<String> change)
		{
			return change.Contains(tracker.Tracker) || change.Contains(tracker.TargetKey);
		}


		private Task<DataChunk> getContinuousChunk(double from, double to)
		{
			return Task.Run(() =>
				{
					var chunk = new DataChunk();
					var min_date = dateForX(from);
					var max_date = dateForX(to);

					// Besides the readings inside the range, the nearest reading before min_date
					// and the nearest after max_date are stored as edge points of the chunk.
					DataModel.GetLatestNumericValueForType
					(
						tracker.Tracker, min_date,
						(DateTime arg1, double arg2) => 
						{ 
							var x = xForDate(arg1);
							UpdateDynamicMinMax(arg2);
							chunk.setLatestBefore0(x, arg2, null);
						},
						-1, null
					);


					DataModel.GetEarliestNumericValueForType
					(
						tracker.Tracker, max_date,
						(DateTime arg1, double arg2) => 
						{ 
							var x = xForDate(arg1);
							UpdateDynamicMinMax(arg2);
							chunk.setEarliestAfter0(x, arg2, null);
						},
						-1, null
					);

					IAverager av;
					// A NaN avgSize selects the NullAverager, and any other value selects
					// Averager. Either way, each emitted value is added to the chunk and widens
					// the y range.
					if(Double.IsNaN(avgSize))
					{
						av = new NullAverager
						(
							(double x_start, double x_end, double value, object obj) =>
							{
								chunk.AddBoth(x_start, x_end, value, 0, obj, null, true, false);
								UpdateDynamicMinMax(value);
							}
						);
					}
					else
					{
						av = new Averager
						(
							(double x_start, double x_end, double value, object obj) =>
							{
								chunk.AddBoth(x_start, x_end, value, 0, obj, null, true, false);
								UpdateDynamicMinMax(value);
							}
						);
					}

					DataModel.NumericDataForTracker
					(
						tracker.Tracker, min_date,max_date,
						(DateTime arg1, double arg2) => 
						{ 
							var x = xForDate(arg1);
							av.inject(x,x,arg2,null);
						},
						-1, null
					);

					av.flush();

					return chunk;
				}
			);
		}
		private Task<DataChunk> getCountedChunk(double from, double to)
		{
			return Task.Run(() =>
				{
					var min_date = dateForX(from);
					var max_date = dateForX(to);

					var chunk = new DataChunk();

					IAverager av;
					if(Double.IsNaN(avgSize))
					{
						av = new NullAverager
						(

							(double x_start, double x_end, double value, object obj) =>
							{
								chunk.AddBoth(x_start, x_end, value, 0, obj, null, true, false);
								UpdateDynamicMinMax(value);
							}
						);
					}
					else
					{
						av = new Averager
						(
							(double x_start, double x_end, double value, object obj) =>
							{
								chunk.AddBoth(x_start, x_end, value, 0, obj, null, true, false);
								UpdateDynamicMinMax(value);
							}
						);
					}

					// Readings first pass through an Accumulator built with getMultiplier(), and
					// its output is what the averager receives.
					var totaller = new Accumulator
					(
						getMultiplier(),
						(double x_start, double x_end, double value) =>
						{
							av.inject(x_start, x_end, value, null);
						}
					);

					DataModel.NumericDataForTracker
					(
						tracker.Tracker, min_date,max_date,
						(DateTime timestamp, double value) => 
						{ 
							var x = xForDate(timestamp);
							totaller.inject(x, x, value);
						},
						-1, null
					);

					// Flushes run from the first stage to the last, so values the accumulator
					// releases on flush still pass through the averager before it flushes.
					totaller.flush();
					av.flush();

					return chunk;
				}
			);
		}
		private Task<DataChunk> getOverlayChunk(double from, double to)
		{
			return Task.Run(() =>
				{
					var min_date = dateForX(from);
					var max_date = dateForX(to);

					var chunk = new DataChunk();

					IAverager av;
					if(Double.IsNaN(avgSize))
					{
						av = new NullAverager
						(

							(double x_start, double x_end, double value, object obj) =>
							{
								chunk.AddBoth(x_start, x_end, value, 0, obj, null, true, false);
								UpdateDynamicMinMax(value);
							}
						);
					}
					else
					{
						av = new Averager
						(
							(double x_start, double x_end, double value, object obj) =>
							{
								chunk.AddBoth(x_start, x_end, value, 0, obj, null, true, false);
								UpdateDynamicMinMax(value);
							}
						);
					}

					var totaller = new Accumulator
					(
						getMultiplier(),
						(double x_start, double x_end, double value) =>
						{
							av.inject(x_start, x_end, value, null);
						}
					);

					// Readings that carry their source and start and end dates go through an
					// Overlayer backed by cache_, which lives as long as this source. Each output
					// is placed at its start date before totalling.
					var overlayer = new Overlayer
					(
						cache_,
						(OverlayIterator.Output o) => 
						{ 
							var x = xForDate(o.start_date);
							totaller.inject(x, x, o.value);
						}
					);

					DataModel.NumericDataForTrackerWithSource
					(
						tracker.Tracker, 
						min_date,max_date,
						(String source, DateTime start_date, DateTime end_date, double value) => 
						{ 
							overlayer.inject(null, source, start_date, end_date, value);
						},
						-1, null
					);
					// Same front-to-back flush order as above, with the overlayer first.
					overlayer.flush();

					totaller.flush();
					av.flush();
					return chunk;
				}
			);


		}

		virtual public Task<DataChunk> getChunk2(double from, double to)
		{
			// Continuous trackers take priority. Other trackers use the overlay pipeline when
			// Protection marks them as overlay types, and the counted one otherwise.
			if (tracker.IsContinuous)
			{
				return getContinuousChunk(from, to);
			}
			else if(Protection.IsOverlayType(tracker.Tracker))
			{
				return getOverlayChunk(from, to);
			}
			else return getCountedChunk(from, to);
		}

		public virtual void visitTarget(Action<double, Color> receiver)
		{
			if (!Double.IsNaN(target))
				receiver.Invoke(target, targetColor);
		}

		public virtual void visitZones(Action<double, double, Color> receiver)
		{
			if(tracker.Zones!=null)
			{
				// Relative zones are multiples of the target, so target 100 and a zone of 0.9 to
				// 1.1 give 90 to 110; without a target none are reported. A null Zones list
				// reports nothing.
				if (tracker.RelativeToTarget)
				{
					if(!Double.IsNaN(target))
					{
						foreach (var zone in tracker.Zones)
						{
							receiver.Invoke(target*zone.Min, target*zone.Max, zone.Color);
						}
					}
				}
				else
				{
					foreach (var zone in tracker.Zones)
					{
						receiver.Invoke(zone.Min, zone.Max, zone.Color);
					}
				}
			}
		}

		public virtual string captionForY(DateTime d, Datum y, bool force_metric)
		{
			// force_metric picks the metric string whatever the user's preferred units.
			if (force_metric)
				return tracker.ToMetricString (y.y0);
			return tracker.ToHumanString(y.y0);
		}

		public virtual Color colorForY(double y, Color def)
		{
			return tracker.ragColor(y, def, target);
		}

	}
}
