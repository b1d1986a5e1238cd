// Stand-in for Syncfusion.SfChart.XForms' SfChart, legend and colour model (Syncfusion SfChart), written from the project's callers; draws nothing.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
	/// <summary>A chart view: holds its axes, series, legend, colours and behaviours.</summary>
	public class SfChart : View
	{
		public ChartAxis PrimaryAxis { get; set; }
		public ChartAxis SecondaryAxis { get; set; }
		public ObservableCollection<ChartSeries> Series { get; } = new ObservableCollection<ChartSeries>();
		public ChartLegend Legend { get; set; }
		public ChartColorModel ColorModel { get; set; } = new ChartColorModel();
		public ObservableCollection<ChartBehavior> ChartBehaviors { get; } = new ObservableCollection<ChartBehavior>();

		public event EventHandler<ChartZoomDeltaEventArgs> ZoomDelta;
		public event EventHandler<ChartScrollEventArgs> Scroll;
	}

	public class ChartLegend
	{
		public ChartOrientation Orientation { get; set; }
		public LegendPlacement DockPosition { get; set; }
		public bool IsIconVisible { get; set; } = true;
		public bool IsVisible { get; set; }
		public bool ToggleSeriesVisibility { get; set; }
	}

	public enum ChartOrientation { Horizontal, Vertical }

	public enum LegendPlacement { Auto }

	/// <summary>Colours of the series; CustomBrushes is used when Palette is Custom.</summary>
	public class ChartColorModel
	{
		public ChartColorPalette Palette { get; set; }
		public IList<Color> CustomBrushes { get; set; } = new List<Color>();
	}

	public enum ChartColorPalette { Default, Custom }
}
