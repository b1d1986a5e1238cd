// Stand-in for Syncfusion.SfChart.XForms' chart behaviours and event args (Syncfusion SfChart), written from the project's callers.
using System;
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
	public abstract class ChartBehavior
	{
	}

	public class ChartZoomPanBehavior : ChartBehavior
	{
		public bool EnableZooming { get; set; } = true;
		public bool EnablePanning { get; set; } = true;
		public bool EnableDoubleTap { get; set; } = true;
		public bool EnableSelectionZooming { get; set; }
		public ZoomMode ZoomMode { get; set; }

		/// <summary>Called on a double tap at (x, y); with no touch input here nothing calls it.</summary>
		protected virtual void DoubleTap(float x, float y)
		{
		}
	}

	public enum ZoomMode { XY, X }

	public class ChartTrackballBehavior : ChartBehavior
	{
		public TrackballLabelDisplayMode LabelDisplayMode { get; set; }
		public ChartTrackballLabelStyle LabelStyle { get; set; } = new ChartTrackballLabelStyle();
	}

	public enum TrackballLabelDisplayMode { AllPoints, NearestPoint }

	public class ChartTrackballLabelStyle
	{
		public Font Font { get; set; }
	}

	public class ChartScrollEventArgs : EventArgs
	{
		public ChartAxis Axis { get; set; }
		public double ZoomPosition { get; set; }
	}

	public class ChartZoomDeltaEventArgs : EventArgs
	{
		public ChartAxis Axis { get; set; }
		public float CurrentZoomFactor { get; set; }
		/// <summary>Set by a handler to stop the chart applying this zoom step.</summary>
		public bool Cancel { get; set; }
	}

	public class ChartSelectionEventArgs : EventArgs
	{
		public ChartSeries SelectedSeries { get; set; }
		public int SelectedDataPointIndex { get; set; }
	}
}
