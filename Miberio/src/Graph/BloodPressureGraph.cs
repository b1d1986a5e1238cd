/*
 * Draws blood pressure readings as floating bars in an NGraphics canvas through an IGraphView.
 * Each bar spans the two readings of one datum, y0 and y1, and is drawn only when both are valid.
 * When the user taps, a caption for the nearest datum shows both values and the unit. Background
 * layers are drawn first and the cursor last, so the bars sit between them.
 */
using System;

using NGraphics;
using Xamarin.Forms;
using SelviTro;

using ArrayList = System.Collections.ArrayList;
using Color = NGraphics.Color;
using Rect = NGraphics.Rect;

namespace Miberio.Graph
{
    public class BloodPressureGraph : DrawDelegate
    {
        public double BarWidth = 0.7;
        public Color BarColor = Colors.A8_BLUE_N;

        public BloodPressureGraph()
        {
        }

		public Boolean axisLines 
		{ 
			get 
			{ 
				return true;
			} 
		}

        public View key
        {
            get
            {
                return null;
            }
        }

		public double selectedX(IGraphView graph)
		{
			if (graph.tapPosition < 0)
				return Double.NaN;

			double tapix = graph.xForXpos(graph.tapPosition);
			double x = 0;
			if (graph.findNearestDatumTo(tapix, delegate(Datum datum) { x = datum.x; }, false) == false)
				return Double.NaN;

			// Avoid hitting boundaries
			return 0.5 + Math.Round(x);
		}
    
		private void drawCursor(IGraphView graph, ICanvas ctx)
		{
			if (graph.tapPosition < 0)
				return;

			double tapix = graph.xForXpos(graph.tapPosition);

			Datum datumx = null;
			if (graph.findNearestDatumTo(tapix, delegate(Datum datum) { datumx = datum; }, false) == false)
				return;

			// Readings of 120 and 80 read "120/80" followed by the localized unit label.
			string v = String.Format("{0}/{1} {2}", datumx.y0, datumx.y1, Vernacular.Catalog.GetString(UnitLabels.MMHG, null));
			string k = graph.DataSource.captionForX(datumx);

			graph.drawCaption(ctx, datumx.x, v, k);
		}
    
		public void drawData(IGraphView graph, ICanvas ctx)
		{
			graph.drawZones(ctx);
			graph.drawTarget(ctx);
			graph.drawHospitalisation(ctx, 0.5);

			double bar_width = BarWidth * (graph.xPosForX(1) - graph.xPosForX(0));

			graph.visitDatumsBetween(graph.xVisibleMin, graph.xVisibleMax, delegate(Datum datum)
			{
				// A datum with only one of its two values is skipped, so no half-bar is drawn for
				// it.
				if (datum.y0valid && datum.y1valid)
				{
					double x = datum.x;
					double y0 = graph.Yconverter(datum.y0);
					double y1 = graph.Yconverter(datum.y1);

					// Unlike a plain bar chart, the bar is centred on the datum's own x position,
					// and the caption below is placed at datumx.x to match.
					double xp = graph.xPosForX(x);
					double y0p = graph.yPosForY(y0);
					// The height is the signed pixel distance from y0's position to y1's, so the
					// rectangle spans the two readings whichever of them is larger.
					double h = graph.yPosForY(y1) - y0p;

					ctx.FillRectangle(new Rect(xp - (bar_width / 2.0), y0p, bar_width, h), this.BarColor);
				}
			});		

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
    
		public Boolean viewTapped()  
		{
			return true;
		}        
    }
}
