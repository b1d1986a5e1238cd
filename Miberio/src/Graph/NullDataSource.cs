/*
 * A data source with no data: chunk requests complete at once with an empty DataChunk, no target
 * or zones are reported, and colors fall back to the caller's default.
 */
using System;
using System.Threading.Tasks;
using SelviTro;

using NGraphics;

namespace Miberio.Graph
{
	public class NullDataSource : DataSourceBase, DataSource
	{
		public event EventHandler OnDataChange;
		public bool HideYAxis { get; private set; }

		/// <summary>
		/// Passes 0, 24 and the factory's total days in the slots where TrackerSource passes avg,
		/// bs and v.
		/// </summary>
		public NullDataSource
		(
			Factory factory
		):base
		(
			factory, 
			0, 24, factory.TotalDays, 
			true, 
			true
		)
		{
			HideYAxis = false;
		}

		public Task<DataChunk> getChunk2(double from, double to)
		{
			var tcs = new TaskCompletionSource<DataChunk>();
			tcs.SetResult(new DataChunk());
			return tcs.Task;
		}

		public void visitTarget(Action<double, Color> receiver)
		{
		}

		public void visitZones(Action<double, double, Color> receiver)
		{
		}

		public string captionForY(DateTime d, Datum y, bool force_metric)
		{
			return y.y0.ToString();
		}

		public virtual Color colorForY(double y, Color def)
		{
			return def;
		}

		public void CloseDown()
		{
		}

	}
}
