using System;
using NGraphics;

namespace Miberio.Graph
{
	public interface IGraphView
	{
		// API for the graph as a whole

		// passed to the DataSource to help it decide how to chunk itself
		Rect graphRect { get; }
		Rect clipRect { get; }
		string units { get; }
		string yFormat { get; }

		double xVisibleMin { get; }
		double xVisibleMax { get; }

		/// <summary>
		/// Callers must not assume this lies between xVisibleMin and xVisibleMax.
		/// </summary>
		double tapPosition { get; } // might be off screen
		double tapYPosition { get; } // -1 when the view reports no y

		// other qualities to help decide how to chunk it
		DataSource DataSource { get; }
		bool useColoredBars { get; }
		Func<double, double> Yconverter { get; }

		void drawHospitalisation (ICanvas ctx, double opacity);
		double computeYtickInterval ();
		void visitDatumsBetween (double min, double max, Action<Datum> receiver);
		/// <summary>
		/// Each lookup passes what it finds to the receiver and returns a bool instead of the
		/// datum.
		/// </summary>
		bool latestDatumBefore (double x, Action<Datum> receiver, bool include_extra);
		bool earliestDatumAfter (double x, Action<Datum> receiver, bool include_extra);
		bool findNearestDatumTo(double x0, Action<Datum> receiver, bool include_extra);
		/// <summary>
		/// Converters between data values and screen positions; xPosForX and xForXpos go in
		/// opposite directions, and so do yPosForY and yForYpos.
		/// </summary>
		double yPosForY(double y);
		double xPosForX(double x);
		double xForXpos(double xpos);
		double yForYpos(double ypos);
		double yCenterPos ();
		void drawZones (ICanvas ctx);
		void drawTarget (ICanvas ctx);
		void drawCaption (ICanvas canvas, double x, string c1, string c2);
		String title();
		String captionForY (Datum x);
		void resetTapPosition ();
	}
}
