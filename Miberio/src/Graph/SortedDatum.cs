using System;
using System.Collections.Generic;

namespace Miberio.Graph
{
	/// <summary>
	/// Datums kept in order of x.
	/// </summary>
	public class SortedDatum
	{
		List<Datum> items_ = new List<Datum> ();

		public int Count
		{
			get { return items_.Count; }
		}

		public Datum this [int index]
		{
			get { return items_ [index]; }
		}

		/// <summary>
		/// Adds d after every datum whose x is not greater than d.x.
		/// </summary>
		public void Add (Datum d)
		{
			items_.Insert (FindFirstIndexGreater (d.x), d);
		}

		/// <summary>
		/// The index of the first datum at exactly x, or -1.
		/// </summary>
		public int FindFirst (double x)
		{
			int index = FindFirstIndexGreaterOrEqual (x, false);
			return (index >= 0 && items_ [index].x == x) ? index : -1;
		}

		/// <summary>
		/// The index of the first datum with x >= k; when there is none, Count if count_if_none, else -1.
		/// </summary>
		public int FindFirstIndexGreaterOrEqual (double k, bool count_if_none)
		{
			int lo = 0, hi = items_.Count;
			while (lo < hi) {
				int mid = (lo + hi) / 2;
				if (items_ [mid].x < k)
					lo = mid + 1;
				else
					hi = mid;
			}
			if (lo == items_.Count && !count_if_none)
				return -1;
			return lo;
		}

		int FindFirstIndexGreater (double k)
		{
			int lo = 0, hi = items_.Count;
			while (lo < hi) {
				int mid = (lo + hi) / 2;
				if (items_ [mid].x <= k)
					lo = mid + 1;
				else
					hi = mid;
			}
			return lo;
		}
	}
}
