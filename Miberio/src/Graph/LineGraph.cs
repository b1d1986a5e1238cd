/*
 * Draws one series as a polyline with a dot per point over the zones, target and hospitalisation
 * band, and adds a caption for the tapped datum. drawLine keeps the previous point's pixel
 * position in two locals shared by three lambdas. It seeds that position from the datum before the
 * visible range and ends with a segment to the datum after it, so the line runs off both edges.
 */
using System;
using NGraphics;

using Xamarin.Forms;

using Color = NGraphics.Color;
using Rect = NGraphics.Rect;

namespace Miberio.Graph
{
	public class LineGraph : DrawDelegate
	{
		double density_;

		public double blobRadius;
		public double lineWidth;

		public Color blobColor = Colors.A8_BLUE_N;
		public Color lineColor = Colors.A8_BLUE_N;

		/// <summary>
		/// Both sizes scale with text density: density 2 gives a line width of 3.6 and a dot radius
		/// of 6.
		/// </summary>
		public LineGraph()
		{
			density_ = CommonApp.CurrentCommonApp.getGraphicsPlatform().GetNGraphicsTextDensity();
			lineWidth = 1.8*density_;
			blobRadius = 3*density_;
		}

		public View key{ get {return null;} }

		public bool axisLines{get{ return false; }}

		public void drawLine(IGraphView graph, ICanvas ctx)
		{
			double ltx = 0;
			double lty = 0;

			// started is true only if a datum precedes xVisibleMin. The lambda below can also set
			// it, and the check after the loop sees that write because the closure updates the
			// local itself.
			bool started = graph.latestDatumBefore
			(
				graph.xVisibleMin,
				(Datum datum) =>
				{
					double x = datum.x;
					double y = graph.Yconverter(datum.y0);
							
					ltx = graph.xPosForX(x);
					lty = graph.yPosForY(y);
				},
				true
			);

			graph.visitDatumsBetween
			(
				graph.xVisibleMin, graph.xVisibleMax,
				(Datum datum) =>
				{
					double x = datum.x;
					double y = graph.Yconverter(datum.y0);							
						
					double tx = graph.xPosForX(x);
					double ty = graph.yPosForY(y);
					// Dots go at each segment's start. With A before the range, B and C in it and
					// D after: B draws A-B and A's dot, C draws B-C and B's dot, and the tail adds
					// C-D and then C's dot.
					if(started)
					{
						ctx.DrawLine(ltx, lty, tx, ty, lineColor, lineWidth);
						ctx.FillEllipse(new Rect(ltx-blobRadius, lty-blobRadius, blobRadius*2, blobRadius*2),blobColor);
					}
					else
					{
						started = true;
					}
					ltx = tx;
					lty = ty;
				}
			);
			// at the end we need to draw a trailing line to the next value beyond the visible range...
			if(started)
			{
				graph.earliestDatumAfter
				(
					graph.xVisibleMax,
					(Datum datum) =>
					{
						double x = datum.x;
						double y = graph.Yconverter(datum.y0);
							
						double tx = graph.xPosForX(x);
						double ty = graph.yPosForY(y);

						ctx.DrawLine(ltx, lty, tx, ty, lineColor, lineWidth);
					},
					true
				);
				ctx.FillEllipse
				(
					new Rect(ltx - blobRadius, lty - blobRadius, blobRadius*2, blobRadius*2),
					blobColor
				);
			}
		}

		public double selectedX(IGraphView graph)
		{
			if (graph.tapPosition < 0) return Double.NaN;
			return graph.xForXpos (graph.tapPosition);
		}


		private void drawCursor(IGraphView graph, ICanvas ctx)
		{
			// A negative tapPosition means no tap, and if no datum is found nearest the tapped x,
			// no caption is drawn.
			if (graph.tapPosition < 0) return;

			double x = graph.xForXpos(graph.tapPosition);

			Datum fd = null;
			if(!graph.findNearestDatumTo(x, (Datum datum) => {fd = datum;}, false))
				return;

			string y = graph.captionForY(fd);
			string secondary = graph.DataSource.captionForX(fd);

			graph.drawCaption(ctx, fd.x, y, secondary);
		}

		public void drawData(IGraphView graph, ICanvas ctx)
		{
			graph.drawZones (ctx);
			graph.drawTarget(ctx);
			graph.drawHospitalisation(ctx, 0.5);
			drawLine(graph, ctx);
			drawCursor(graph, ctx);
		}

		public string labelForY(IGraphView graph, double y)
		{
			return y.ToString(graph.yFormat);
		}

		public double tickInterval(IGraphView graph)
		{
			return graph.computeYtickInterval();
		}

		public bool viewTapped ()
		{
			return true;
		}

	}
}
