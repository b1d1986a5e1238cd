/*
 * Marks each visible datum whose value is positive as a dot on the plot's vertical centre line,
 * over the zones, target and hospitalisation band. There are no joining lines or y labels. A tap
 * shows the nearest datum's caption.
 */
using System;
using NGraphics;

using Xamarin.Forms;
using SelviTro;

using Color = NGraphics.Color;
using Rect = NGraphics.Rect;

namespace Miberio.Graph
{
	public class YesNoGraph : DrawDelegate
	{
		double density_;

		public double blobRadius;

		public Color blobColor = Colors.A8_BLUE_N;

		public YesNoGraph()
		{
			density_ = CommonApp.CurrentCommonApp.getGraphicsPlatform().GetNGraphicsTextDensity();
			blobRadius = 3*density_;
		}

		public View key{ get {return null;} }

		public bool axisLines{get{ return false; }}

		public void drawLine(IGraphView graph, ICanvas ctx)
		{
			var ty = graph.yCenterPos();
			graph.visitDatumsBetween
			(
				graph.xVisibleMin, graph.xVisibleMax,
				(Datum datum) =>
				{
					// Values of zero or below, and NaN, draw nothing.
					if (datum.y0>0)
					{
						double x = datum.x;
						
						double tx = graph.xPosForX(x);
						ctx.FillEllipse(new Rect(tx-blobRadius, ty-blobRadius, blobRadius*2, blobRadius*2),blobColor);
					}
				}
			);
		}

		public double selectedX(IGraphView graph)
		{
			if (graph.tapPosition < 0) return Double.NaN;
			return graph.xForXpos (graph.tapPosition);
		}


		private void drawCursor(IGraphView graph, ICanvas ctx)
		{
			// A negative tapPosition means no tap. The caption goes to the datum nearest the
			// tapped x, if one is found.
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
			return null ;
		}

		public double tickInterval(IGraphView graph)
		{
			// Returns a fixed interval of 1, and labelForY above gives no text for it.
			return 1;
		}

		public bool viewTapped ()
		{
			return true;
		}
	}
}
