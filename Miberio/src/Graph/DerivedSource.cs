/*
 * Builds a chart series computed from several source trackers. Cursors walk each source in time
 * order, and at every reading the other sources are interpolated to that time before
 * CalculateValue turns the set into one value. Subclasses supply the formula and the source names;
 * the base formula returns 0. Each chunk holds the derived values in y0 plus cached points just
 * before and after the range. Only the cached after-point stores its inputs as a DerivedMeta,
 * which is what captionForY looks for. Change notifications are forwarded on the main thread.
 */
using System;
using System.Collections.Generic;
using NGraphics;
using Vernacular;
using System.Threading.Tasks;
using Xamarin.Forms;
using SelviTro;
using Color = NGraphics.Color;

namespace Miberio.Graph
{
	public class DerivedMeta
	{
		public double[] values { get; private set; }
		public DerivedMeta (double[] v)
		{
			// The array is copied because getChunk2 keeps overwriting its one values buffer.
			values = (double[])v.Clone ();
		}
	}
	
	public class DerivedSource : DataSourceBase, DataSource, IDataSubscriber
	{
		protected MetaData tracker_;
		List<string> sources_;
		
		public event EventHandler OnDataChange;
		public bool HideYAxis { get; private set; }
		
		public DerivedSource (Factory factory, MetaData t, double avg, double bs, double v, List<string> s) : base (factory, avg, bs, v, (bs >= 24), (bs >= 24))
		{
			tracker_ = t;
			sources_ = s;
			HideYAxis = t.HideYAxis;
			// User units follow the tracker's preferred units (antique, imperial, or metric
			// otherwise). The metric fields are always filled for force_metric captions.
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
			yStaticMaxValue = t.StdMaximum;
			yAbsoluteMinValue = t.AbsMinimum;
			yAbsoluteMaxValue = t.AbsMaximum;
			title = Catalog.GetString (t.Label);
			chunkSize = 1;
			MessageCenterUtils.DataUpdated (this);
		}
		
		public void DataUpdated (ISet<string> change, ISet<string> sources, DateTime min_date, DateTime max_date)
		{
			if (change == null || IsChangeSignificant (change)) {
				// OnDataChange is raised later on the main thread, not inside this call.
				Device.BeginInvokeOnMainThread (new Action (() => {
					if (OnDataChange != null)
						OnDataChange (this, EventArgs.Empty);
				}));
			}
		}
		
		public void CloseDown ()
		{
		}
		
		protected virtual bool IsChangeSignificant (ISet<string> change)
		{
			// A change counts only if it names one of the source trackers; the derived tracker's
			// own name is not checked.
			foreach (string src in sources_) {
				if (change.Contains (src))
					return true;
			}
			return false;
		}
		
		protected virtual double CalculateValue (DateTime date, double[] values)
		{
			return 0;
		}
		
		public Task<DataChunk> getChunk2 (double from, double to)
		{
			DateTime min_date = dateForX (from);
			DateTime max_date = dateForX (to);
			return Task.Run (() => {
				DataChunk chunk = new DataChunk ();
				DataModel.RunAction (-1, null, tracker_.Tracker, false, db => {
					int N = sources_.Count;
					// There is one cursor per source, in sources_ order, so values[i] lines up
					// with the index positions that CalculateValue expects.
					Cursor[] cursors = new Cursor[N];
					double[] values = new double[N];
					for (var i = 0; i < sources_.Count; i++) {
						cursors [i] = new Cursor(db, sources_ [i], min_date, max_date, -1);
					}
					
					// A non-negative result picks the cursor whose Previous reading becomes the
					// cached point before the range, and the other sources are interpolated at
					// that reading's time.
					var latest = Cursor.getLatestBefore (cursors);
					if (latest >= 0) {
						var tt00 = cursors [latest].Previous.StartDate;
						values [latest] = cursors [latest].Previous.Value;
						for (var i = 0; i < N; i++) {
							if (latest != i) {
								values [i] = cursors [i].Interpolate (tt00);
							}
						}
						var x = xForDate (tt00);
						var y = CalculateValue (tt00, values);
						UpdateDynamicMinMax (y);
						// This cached point keeps its inputs as a plain array copy, not a
						// DerivedMeta.
						chunk.setLatestBefore0 (x, y, values.Clone ());
					}
					
					IAverager target;
					// A NaN avgSize emits every derived value as its own point; otherwise values
					// are averaged per x unit. In both cases y1 is marked invalid.
					if (double.IsNaN (avgSize))
						target = new NullAverager ((x_start, x_end, value, obj) => {
							chunk.AddBoth(x_start, x_end, value, 0, null, null, true, false);
							UpdateDynamicMinMax (value);
						});
					else
						target = new Averager ((x_start, x_end, value, obj) => {
							chunk.AddBoth(x_start, x_end, value, 0, obj, null, true, false);
							UpdateDynamicMinMax (value);
						});

					while (true) {
						// A negative index ends the walk. Otherwise the chosen cursor's Current
						// reading drives this step, and Cursor.Next receives its time to move the
						// cursors on before the next pick.
						var next = Cursor.getNext (cursors);
						if (next < 0)
							break;
						var tt = cursors [next].Current.StartDate;
						values [next] = cursors [next].Current.Value;
						for (var i = 0; i < N; i++) {
							if (next != i) {
								values [i] = cursors [i].Interpolate (tt);
							}
						}
						var x = xForDate (tt);
						var y = CalculateValue (tt, values);
						target.inject (x, x, y, values.Clone ());
						Cursor.Next (tt, cursors);
					}
					// This emits the final averaging bucket, which no bucket change would trigger.
					target.flush();

					var earliest = Cursor.getEarliestAfter (cursors);
					if (earliest >= 0) {
						var tt1 = cursors [earliest].EarliestAfter.StartDate;
						Cursor.Next (tt1, cursors);
						values [earliest] = cursors [earliest].EarliestAfter.Value;
						for (var i = 0; i < N; i++) {
							if (earliest != i) {
								values [i] = cursors [i].Interpolate (tt1);
							}
						}
						var x = xForDate (tt1);
						var y = CalculateValue (tt1, values);
						UpdateDynamicMinMax (y);
						// Wrapping the inputs in DerivedMeta lets captionForY hand them to
						// captionForYWithMeta, for example so BMISource can show the weight.
						chunk.setEarliestAfter0 (x, y, new DerivedMeta(values));
					}
				});
				return chunk;
			});
		}
		
		public virtual void visitTarget (Action<double, Color> receiver)
		{
			// no target
		}
		
		public virtual void visitZones (Action<double, double, Color> receiver)
		{
			// A tracker with no zones yields no bands.
			if (tracker_.Zones != null) {
				foreach (MetaDataZone z in tracker_.Zones)
					receiver (z.Min, z.Max, z.Color);
			}
		}
		
		public virtual string captionForYWithMeta (DateTime d, Datum y, DerivedMeta ymeta, bool force_metric)
		{
			return innerCaptionForY(d, y, force_metric);
		}

		public string captionForY (DateTime d, Datum y, bool force_metric)
		{
			// Only a Datum whose y0sources is a DerivedMeta gets the input-aware caption; any
			// other Datum gets the plain tracker-formatted value.
			DerivedMeta meta = y.y0sources as DerivedMeta;
			if (meta != null) {
				return captionForYWithMeta (d, y, meta, force_metric);
			} else {
				return innerCaptionForY(d, y, force_metric);
			}
		}

		public string innerCaptionForY (DateTime d, Datum y, bool force_metric)
		{
			if (force_metric)
				return tracker_.ToMetricString (y.y0);
			else
				return tracker_.ToHumanString (y.y0);
		}
		
		public virtual Color colorForY (double y, Color def)
		{
			return tracker_.ragColor (y, def);
		}
	}
}
