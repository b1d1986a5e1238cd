using System;
using SelviTro;
using NGraphics;
using System.Threading.Tasks;

namespace Miberio.Graph
{
	/// <summary>
	/// Contract for one chart series. The x axis only holds doubles, so dates must go through
	/// dateForX and xForDate, and the y range can come from constants, from the current chunk, or
	/// from bounds over all chunks.
	/// </summary>
	public interface DataSource
	{
		// required
		// on whatever dataset
		double yStaticMinValue { get; } // from constant
		double yStaticMaxValue { get; } // ditto
		double yDynamicMinValue { get; } // computed from present chunk
		double yDynamicMaxValue { get; }
		/// <summary>
		/// Null means no bound applies on that side.
		/// </summary>
		double? yAbsoluteMinValue { get; } // these ones apply to all chunks
		double? yAbsoluteMaxValue { get; } // not all datasets will have upper limits either
		double xMinValue { get; } // in case of dates, these will be converted to a double, unavoidably, because this whole controller uses doubles.
		double xMaxValue { get; }
		double xVisible { get; } // how many x units do we want to see on the screen at once?

		double chunkSize { get; }

		string metricUnits { get; } // a label
		string metricFormat { get; } // some standard C# format like "#,##0.0"
		Func<double, double> metricConverter { get; } // how to convert into metric

		string userUnitsFormat { get; }
		string userUnits { get; }
		Func<double, double> userUnitsConverter { get; }

		string title { get; }

		double bucketSize { get; } // what's the smallest indivisible chunk of datapoints
		double avgSize { get; }

		bool alwaysConstrain { get; }
		bool simplex { get; } // initially draw all and no y scrolling

		string MinimalLabelOverride {get;set;}
		string representativeLabel { get; } // for purposes of computing space taken up by Y axis
		/// <summary>
		/// These two convert between x and dates in both directions, because the axis itself never
		/// stores dates.
		/// </summary>
		DateTime dateForX(double x); // x-axes are ALWAYS numeric
		double xForDate(DateTime date);
		/// <summary>
		/// The result comes back as two strings through the receiver, not as a return value.
		/// </summary>
		void labelForX(double x, Action<string, string> receiver); // receiver converts to dd/MM etc for X axis for dates, M Nutrition or whatever
		string captionForX(Datum x);
		string captionForY(DateTime d, Datum y, bool force_metric);
		void visitHospitalisation(double from, double max, Action<HospitalItem> receiver);
		/// <summary>
		/// Asynchronous, so a chunk can only be drawn once this task has completed.
		/// </summary>
		Task<DataChunk> getChunk2(double from, double to); // will deliver noisy, unaveraged data. Averaging now happens in GraphChunk from the DataChunk, if needed
		void visitZones(Action<double, double, Color> receiver); // "zones" are background shadings to help interpret the data
		void visitTarget(Action<double, Color> receiver); // single values are computed from target zones
		/// <summary>
		/// def is the fallback colour passed in by the caller.
		/// </summary>
		Color colorForY(double y, Color def); // systolic and diastolic require tricksiness here
		event EventHandler OnDataChange;
		void CloseDown();
		string minimalLabelForX(double xtick);
		bool HideYAxis { get; }
	}
}
