// Stand-in for Syncfusion.SfChart.XForms' chart series and data points (Syncfusion SfChart), written from the project's callers; draws nothing.
using System.Collections;
using Xamarin.Forms;

namespace Syncfusion.SfChart.XForms
{
	public abstract class ChartSeries
	{
		public IEnumerable ItemsSource { get; set; }
		public string Label { get; set; }
		public Color Color { get; set; } = Color.Default;
		public bool IsVisibleOnLegend { get; set; } = true;
		public bool EnableDataPointSelection { get; set; }
		public ChartColorModel ColorModel { get; set; } = new ChartColorModel();
		public ChartDataMarker DataMarker { get; set; }
		public DataMarkerPosition DataMarkerPosition { get; set; }
	}

	public class LineSeries : ChartSeries
	{
		/// <summary>The series' own Y axis; null means the chart's SecondaryAxis.</summary>
		public NumericalAxis YAxis { get; set; }
	}

	public class ColumnSeries : ChartSeries
	{
		/// <summary>The gap between columns, as a fraction of a column's slot.</summary>
		public double Spacing { get; set; }
	}

	/// <summary>Columns stacked on the columns of the series added before it.</summary>
	public class StackingColumnSeries : ColumnSeries
	{
	}

	public class ChartDataMarker
	{
		public bool ShowLabel { get; set; } = true;
	}

	public enum DataMarkerPosition { Auto, Center }

	public class ChartDataPoint
	{
		public ChartDataPoint(object xValue, double yValue)
		{
			XValue = xValue;
			YValue = yValue;
		}

		public object XValue { get; set; }
		public double YValue { get; set; }
	}
}
