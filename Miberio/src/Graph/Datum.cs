using System;

namespace Miberio.Graph
{
	/// <summary>
	/// One point of a graph: x from x to x_end, up to two series' values (y0, y1) with their sources
	/// and whether each is set.
	/// </summary>
	public class Datum
	{
		public double x;
		public double x_end;
		public double y0;
		public double y1;
		public object y0sources;
		public object y1sources;
		public bool y0valid;
		public bool y1valid;
	}
}
