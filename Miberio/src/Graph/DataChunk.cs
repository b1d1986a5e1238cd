using System;
using NGraphics;
using Xamarin.Forms;

namespace Miberio.Graph
{
	/// <summary>
	/// Points sorted by x, plus cached neighbours just outside the chunk (lbv before, eav after)
	/// for drawing lines across edges.
	/// </summary>
	public class DataChunk
	{
		SortedDatum data_ = new SortedDatum();

		public void AddBoth (double x, double x_end, double y0, double y1, object y0sources, object y1sources, bool y0valid, bool y1valid)
		{
			data_.Add(new Datum{ x = x, x_end = x_end, y0 = y0, y1 = y1, y0sources = y0sources, y1sources = y1sources, y0valid = y0valid, y1valid = y1valid });
		}

		public long Count
		{
			get { return data_.Count; }
		}

		public void addScalar0 (double x, double x_end, double y, object ysources)
		{
			// An existing point at the same x is updated in place, so the two series merge into
			// one Datum rather than duplicating it.
			int end = data_.FindFirst (x);
			if (end < 0)
				data_.Add (new Datum { x = x, x_end = x_end, y0 = y, y0sources = ysources, y0valid = true});
			else {
				data_ [end].y0 = y;
				data_ [end].y0valid = true;
			}
		}
		
		public void addScalar1 (double x, double x_end, double y, object ysources)
		{
			int end = data_.FindFirst (x);
			if (end < 0)
				data_.Add (new Datum { x = x, x_end = x_end, y1 = y, y1sources = ysources, y1valid = true});
			else {
				data_ [end].y1 = y;
				data_ [end].y1valid = true;
			}
		}
		
		Datum lbv;
		Datum eav;

		public bool earliestDataAfter (double k, Action<Datum> receiver, bool include_extra)
		{
			int index = data_.FindFirstIndexGreaterOrEqual (k, false);
			if (index < 0) {
				// This chunk doesn't have the specific values, but is asked
				// for them by one of its neighbors. Offer them if we have
				// cached them
				if (include_extra && eav != null) {
					receiver (eav);
					return true;
				}
				return false;
			} else {
				receiver (data_ [index]);
				return true;
			}
		}

		public bool latestDataBefore (double k, Action<Datum> receiver, bool include_extra)
		{
			int index = data_.FindFirstIndexGreaterOrEqual (k, false);
			// Every stored point is at or after k, so only the cached earlier neighbour can
			// answer.
			if (index == 0 && data_[0].x >= k) {
				// This chunk doesn't have the specific values, but is asked
				// for them by one of its neighbors. Offer them if we have
				// cached them
				if (include_extra && lbv != null) {
					receiver (lbv);
					return true;
				}
				return false;
			}
			// No stored point reaches k, so the search starts from the last point.
			if (index < 0) {
				if (data_.Count == 0) {
					if (include_extra && lbv != null) {
						receiver (lbv);
						return true;
					}
					return false;
				}
				index = data_.Count - 1;
			}
			while (index > 0 && data_ [index].x >= k) {
				index--;
			}
			if (data_ [index].x >= k) {
				// This chunk doesn't have the specific values, but is asked
				// for them by one of its neighbors. Offer them if we have
				// cached them
				if (include_extra && lbv != null) {
					receiver (lbv);
					return true;
				}
				return false;
			} else {
				receiver (data_ [index]);
				return true;
			}
		}

		public void visitBetween (double min, double max, Action<Datum> receiver)
		{
			// Visits points with min <= x < max.
			for (int i = data_.FindFirstIndexGreaterOrEqual (min, true),
				lim = data_.FindFirstIndexGreaterOrEqual (max, true); 
				i < lim; i++) {
				receiver (data_ [i]);
			}
		}

		public void setLatestBefore0 (double x, double y, object ysources)
		{
			// The first caller creates the cached point; the other series fills it only if its x
			// matches, otherwise that value is dropped.
			if (lbv == null)
				lbv = new Datum{ x = x, x_end = x, y0 = y, y0sources = ysources };
			else if (lbv.x == x)
				lbv.y0 = y;
		}
		public void setLatestBefore1 (double x, double y, object ysources)
		{
			if (lbv == null)
				lbv = new Datum{ x = x, x_end = x, y1 = y, y1sources = ysources, y1valid = true};
			else if (lbv.x == x) {
				lbv.y1 = y;
				lbv.y1valid = true;
			}
		}
		public void setEarliestAfter0 (double x, double y, object ysources)
		{
			if (eav == null)
				eav = new Datum{ x = x, x_end = x, y0 = y, y0sources = ysources, y0valid = true};
			else if (eav.x == x) {
				eav.y0 = y;
				eav.y0valid = true;
			}
		}
		public void setEarliestAfter1 (double x, double y, object ysources)
		{
			if (eav == null)
				eav = new Datum{ x = x, x_end = x, y1 = y, y1sources = ysources};
			else if (eav.x == x)
				eav.y1 = y;
		}
	}
}
