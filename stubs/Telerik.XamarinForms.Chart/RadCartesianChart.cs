// Stand-in for Telerik.XamarinForms.Chart's cartesian chart (Telerik UI for Xamarin), written from the project's callers; draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Telerik.XamarinForms.Chart
{
	/// <summary>A chart view: holds its axes, grid, series, palettes and behaviours.</summary>
	public class RadCartesianChart : View
	{
		public CartesianAxis HorizontalAxis { get; set; }
		public CartesianAxis VerticalAxis { get; set; }
		public CartesianChartGrid Grid { get; set; }
		public ChartPalette Palette { get; set; }
		public ChartPalette SelectionPalette { get; set; }
		public ObservableCollection<ChartSeries> Series { get; } = new ObservableCollection<ChartSeries>();
		public ObservableCollection<ChartBehavior> Behaviors { get; } = new ObservableCollection<ChartBehavior>();
	}

	public abstract class CartesianAxis
	{
	}

	public class NumericalAxis : CartesianAxis
	{
		/// <summary>The distance between major ticks; 0 lets the chart choose.</summary>
		public double MajorStep { get; set; }
	}

	public class CategoricalAxis : CartesianAxis
	{
		public AxisLabelFitMode LabelFitMode { get; set; }
		public AxisPlotMode PlotMode { get; set; }
	}

	public enum AxisLabelFitMode { None, Rotate }

	public enum AxisPlotMode { BetweenTicks, OnTicks }

	public class CartesianChartGrid
	{
		public GridLineVisibility MajorLinesVisibility { get; set; }
		public GridLineVisibility StripLinesVisibility { get; set; }
		public double[] MajorYLineDashArray { get; set; }
		public Color MajorLineColor { get; set; }
		public double MajorLineThickness { get; set; }
		public Color YStripeColor { get; set; }
		public Color YStripeAlternativeColor { get; set; }
	}

	public enum GridLineVisibility { None, Y }

	public abstract class ChartSeries
	{
		public IEnumerable ItemsSource { get; set; }
		public bool AllowSelect { get; set; }
	}

	/// <summary>Bars; series with the same StackGroupKey and CombineMode Stack share one column.</summary>
	public class BarSeries : ChartSeries
	{
		public object StackGroupKey { get; set; }
		public ChartSeriesCombineMode CombineMode { get; set; }
		public DataPointBinding ValueBinding { get; set; }
		public DataPointBinding CategoryBinding { get; set; }
	}

	public enum ChartSeriesCombineMode { None, Stack }

	public abstract class DataPointBinding
	{
	}

	/// <summary>Reads a point's value from the item's property named PropertyName.</summary>
	public class PropertyNameDataPointBinding : DataPointBinding
	{
		public string PropertyName { get; set; }
	}

	/// <summary>A point of a series; DataItem is the item of ItemsSource it stands for.</summary>
	public class DataPoint
	{
		public object DataItem { get; set; }
	}

	/// <summary>Colours of the series, one entry per series in order.</summary>
	public class ChartPalette
	{
		public List<PaletteEntry> Entries { get; } = new List<PaletteEntry>();
	}

	public class PaletteEntry
	{
		public Color FillColor { get; set; }
		public Color StrokeColor { get; set; }
	}

	public abstract class ChartBehavior
	{
	}

	public class ChartSelectionBehavior : ChartBehavior
	{
		public ChartSelectionMode DataPointSelectionMode { get; set; }
		public ChartSelectionMode SeriesSelectionMode { get; set; }
		public List<DataPoint> SelectedPoints { get; } = new List<DataPoint>();

		public event EventHandler SelectionChanged;
	}

	public enum ChartSelectionMode { None, Single }
}
