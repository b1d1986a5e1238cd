/*
 * Charts systolic and diastolic readings as two series in one chunk, with y0 for systolic and y1
 * for diastolic. On a background task, getChunk2 first caches the nearest readings just outside
 * the requested x range. It then streams each tracker's readings through an averager or a
 * pass-through into the chunk, widening the dynamic y range as values arrive. The source passes
 * itself to MessageCenterUtils on construction and raises OnDataChange when either tracker
 * changes; CloseDown unsubscribes it.
 */
using System;
using System.Collections.Generic;
using NGraphics;
using Vernacular;
using System.Threading.Tasks;
using SelviTro;

namespace Miberio.Graph
{
	public class BloodPressureSource : DataSourceBase, DataSource, IDataSubscriber
	{
		/// <summary>
		/// A bucket size of 24 hours or more makes both the axis labels and the captions date-only.
		/// Units and formats come from the systolic tracker alone and are always metric.
		/// </summary>
		public BloodPressureSource (Factory factory, double avg, double bs, double v) : base (factory, avg, bs, v, (bs >= 24), (bs >= 24))
		{
			userUnits = sys_tracker.MetricUnits;
			userUnitsConverter = sys_tracker.DbToMetric;
			userUnitsFormat = sys_tracker.MetricFormat;
			HideYAxis = false;
			metricUnits = sys_tracker.MetricUnits;
			metricFormat = sys_tracker.MetricFormat;
			metricConverter = sys_tracker.DbToMetric;
			// Constraining happens only when both trackers ask for it, and the static range spans
			// the union of both standard ranges.
			alwaysConstrain = sys_tracker.AlwaysConstrain && dia_tracker.AlwaysConstrain;
			yStaticMinValue = Math.Min (sys_tracker.StdMinimum, dia_tracker.StdMinimum);
			yStaticMaxValue = Math.Max (sys_tracker.StdMaximum, dia_tracker.StdMaximum);
			yAbsoluteMinValue = null;
			yAbsoluteMaxValue = null;
			title = Catalog.GetString ("Blood Pressure");
			chunkSize = 1;

			MessageCenterUtils.DataUpdated (this);
		}

		public bool HideYAxis { get; private set; }

		protected MetaData sys_tracker = MetaData.SYS;
		protected MetaData dia_tracker = MetaData.DIA;

		public event EventHandler OnDataChange;
		public void DataUpdated (ISet<string> change, ISet<string> sources, DateTime min_date, DateTime max_date)
		{
			// A null change set is treated as a change to everything.
			if (change == null || IsChangeSignificant (change)) {
				// The event is raised on the calling thread, whereas DerivedSource marshals it to
				// the main thread.
				if (OnDataChange != null)
					OnDataChange (this, EventArgs.Empty);
			}
		}

		public void CloseDown ()
		{
			MessageCenterUtils.Unsubscribe (this);
		}

		~BloodPressureSource()
		{
		}

		protected virtual bool IsChangeSignificant (ISet<string> change)
		{
			return change.Contains (sys_tracker.Tracker) || change.Contains (dia_tracker.Tracker);
		}

		public Task<DataChunk> getChunk2 (double from, double to)
		{
			return Task.Run (() => {
				DateTime min_date = dateForX (from);
				DateTime max_date = dateForX (to);

				var chunk = new DataChunk ();

				// These four lookups fill the chunk's cached neighbours, which a neighbouring
				// chunk with no point on that side can be offered.
				DataModel.GetLatestNumericValueForType (sys_tracker.Tracker, min_date, (d, v) => {
					double x = xForDate (d);
					UpdateDynamicMinMax (v);
					chunk.setLatestBefore0 (x, v, null);
				});
				// The systolic call runs first and creates the cached datum, so the diastolic
				// value is stored only when its reading has exactly the same x.
				DataModel.GetLatestNumericValueForType (dia_tracker.Tracker, min_date, (d, v) => {
					double x = xForDate (d);
					UpdateDynamicMinMax (v);
					chunk.setLatestBefore1 (x, v, null);
				});
				DataModel.GetEarliestNumericValueForType (sys_tracker.Tracker, max_date, (d, v) => {
					double x = xForDate (d);
					UpdateDynamicMinMax (v);
					chunk.setEarliestAfter0 (x, v, null);
				});
				DataModel.GetEarliestNumericValueForType (dia_tracker.Tracker, max_date, (d, v) => {
					double x = xForDate (d);
					UpdateDynamicMinMax (v);
					chunk.setEarliestAfter1 (x, v, null);
				});

				IAverager sys_averager;
				IAverager dia_averager;
				// A NaN avgSize means no averaging, so every reading becomes its own point.
				if (double.IsNaN (avgSize)) {
					sys_averager = new NullAverager ((x_start, x_end, value, obj) => {
						chunk.addScalar0 (x_start, x_end, value, null);
						UpdateDynamicMinMax (value);
					});
					dia_averager = new NullAverager ((x_start, x_end, value, obj) => {
						chunk.addScalar1 (x_start, x_end, value, null);
						UpdateDynamicMinMax (value);
					});
				} else {
					// Averager floors x, so each bucket covers one x unit (bucketSize hours), and
					// each series gets its mean per bucket.
					sys_averager = new Averager ((x_start, x_end, value, obj) => {
						chunk.addScalar0 (x_start, x_end, value, null);
						UpdateDynamicMinMax (value);
					});
					dia_averager = new Averager ((x_start, x_end, value, obj) => {
						chunk.addScalar1 (x_start, x_end, value, null);
						UpdateDynamicMinMax (value);
					});
				}

				// Systolic runs first. addScalar1 then fills y1 on a datum already at the same x,
				// or adds a separate datum with only y1 valid when the timestamps differ.
				DataModel.NumericDataForTracker (sys_tracker.Tracker, min_date, max_date, (d, v) => {
					double x = xForDate (d);
					sys_averager.inject (x, x, v, null);
				});
				DataModel.NumericDataForTracker (dia_tracker.Tracker, min_date, max_date, (d, v) => {
					double x = xForDate (d);
					dia_averager.inject (x, x, v, null);
				});

				// Without these calls the last bucket of each series would never reach the chunk.
				sys_averager.flush();
				dia_averager.flush();

				return chunk;
			});
		}

		public void visitTarget (Action<double, Color> receiver)
		{
			// no target
		}

		public virtual void visitZones (Action<double, double, Color> receiver)
		{
		}

		public virtual string captionForY (DateTime d, Datum y, bool force_metric)
		{
			// Both y0 and y1 are read, so the caption comes out as "systolic/diastolic".
			if (force_metric)
				return sys_tracker.ToMetricString (y.y0) + "/" + dia_tracker.ToMetricString (y.y1);
			else
				return sys_tracker.ToHumanString (y.y0) + "/" + dia_tracker.ToHumanString (y.y1);
		}

		public virtual Color colorForY (double y, Color def)
		{
			// Every value gets the same colour, whatever its level.
			return DataColors.RAG_GREEN;
		}
	}
}
