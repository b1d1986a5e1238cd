// Stand-in for Syncfusion.SfChart.XForms' chart axes (Syncfusion SfChart), written from the project's callers; draws nothing.
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
	public abstract class ChartAxis
	{
		public bool IsVisible { get; set; } = true;
		public bool ShowMajorGridLines { get; set; } = true;
		public bool OpposedPosition { get; set; }
		public bool EnableAutoIntervalOnZooming { get; set; } = true;
		public ChartAxisTitle Title { get; set; } = new ChartAxisTitle();
		public ChartAxisLabelStyle LabelStyle { get; set; } = new ChartAxisLabelStyle();
		public ChartLineStyle MajorGridLineStyle { get; set; } = new ChartLineStyle();
		/// <summary>The visible fraction of the axis (1 = all of it).</summary>
		public double ZoomFactor { get; set; } = 1;
		/// <summary>Where the visible part starts, as a fraction of the axis.</summary>
		public double ZoomPosition { get; set; }
	}

	public class CategoryAxis : ChartAxis
	{
		public double? Interval { get; set; }
		public LabelPlacement LabelPlacement { get; set; }
	}

	public class NumericalAxis : ChartAxis
	{
		public double? Interval { get; set; }
		public double? Minimum { get; set; }
		public double? Maximum { get; set; }
		public NumericalPadding RangePadding { get; set; }
		public NumericalStripLineCollection StripLines { get; set; } = new NumericalStripLineCollection();
	}

	public enum LabelPlacement { OnTicks, BetweenTicks }

	public enum NumericalPadding { Auto, None }

	public class ChartAxisTitle
	{
		public string Text { get; set; }
	}

	public class ChartAxisLabelStyle
	{
		public Font Font { get; set; }
		public AxisElementPosition LabelsPosition { get; set; }
	}

	public enum AxisElementPosition { Outside, Inside }

	public class ChartLineStyle
	{
		public Color StrokeColor { get; set; }
		public double StrokeWidth { get; set; } = 1;
	}

	/// <summary>A band of the axis, from Start over Width, filled with FillColor.</summary>
	public class NumericalStripLine
	{
		public double Start { get; set; }
		public double Width { get; set; }
		public Color FillColor { get; set; }
	}

	public class NumericalStripLineCollection : ObservableCollection<NumericalStripLine>
	{
	}
}
