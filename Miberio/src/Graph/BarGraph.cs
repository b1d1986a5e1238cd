/*
 * Draws a bar chart into an NGraphics canvas, taking its coordinate mapping, visible range, tap
 * position and captions from an IGraphView. drawData first paints the graph's background layers,
 * then one bar per visible datum, then a caption for the datum nearest a tap. There are two bar
 * modes: a single BarColor, or per-value colours from the data source. Each bar is centred half an
 * x-unit to the right of its datum, and selectedX reports the tapped datum with the same half-unit
 * offset so the two agree.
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
    public class BarGraph : DrawDelegate
    {
        public double BarWidth = 0.7;
        public Color BarColor = Theme.GetTheme().BlueButtonBGColor.ToNGraphics();

        public BarGraph()
        {
        }

		public Boolean axisLines 
		{ 
			get 
			{ 
				return false;
			} 
		}

        public View key
        {
            get
            {
                return null;
            }
        }

		private void drawStandardBars(IGraphView graph, ICanvas ctx)
		{
			// Each bar takes the BarWidth fraction of the pixel span of one x unit; with 40 pixels
			// per unit and 0.7 that gives 28 pixels, leaving a gap between neighbouring bars.
			double bar_width = BarWidth * (graph.xPosForX(1) - graph.xPosForX(0));
			double yo = graph.yPosForY(0);

			graph.visitDatumsBetween(graph.xVisibleMin, graph.xVisibleMax, delegate(Datum datum)
				{
					double x = datum.x;
					double y0 = graph.Yconverter(datum.y0);

					// The bar centre lies midway between the positions of x and x + 1, so the bar
					// occupies the slot after its datum rather than straddling it.
					double xp = (graph.xPosForX(x) + graph.xPosForX(x + 1)) / 2.0;
					double y0p = graph.yPosForY(y0);
					// The rectangle runs from the value's converted position to the position of y
					// = 0, so its height is the pixel distance to that baseline.
					double h = yo - y0p;

					ctx.FillRectangle(new Rect(xp - (bar_width / 2.0), y0p, bar_width, h), this.BarColor);
				});		
		}
    
		private void drawColoredBars(IGraphView graph, ICanvas ctx)
		{
			double bar_width = BarWidth * (graph.xPosForX(1) - graph.xPosForX(0));
			double yo = graph.yPosForY(0);

			graph.visitDatumsBetween(graph.xVisibleMin, graph.xVisibleMax, delegate(Datum datum)
				{
					double x = datum.x;
					double y0 = graph.Yconverter(datum.y0);
					double vy0 = datum.y0;

					double xp = (graph.xPosForX(x) + graph.xPosForX(x + 1)) / 2.0;
					double y0p = graph.yPosForY(y0);
					double h = yo - y0p;

					// The colour lookup gets the raw, unconverted y0, with BarColor passed as the
					// second argument.
					Color barColor = graph.DataSource.colorForY(vy0, BarColor);
					ctx.FillRectangle(new Rect(xp - (bar_width / 2.0), y0p, bar_width, h), barColor);
				});	
		}
    
		public double selectedX(IGraphView graph)
		{
			if (graph.tapPosition < 0)
				return Double.NaN;

			double tapix = graph.xForXpos(graph.tapPosition);
			double x = 0;
			// A datum at x = 3.2 yields 3.5, which is the centre of the slot its bar is drawn in;
			// no datum near the tap yields NaN.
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
            
			double x = 0.5 + Math.Round(datumx.x);

			string v = graph.captionForY(datumx);
			string k = graph.DataSource.captionForX(datumx);

			graph.drawCaption(ctx, x, v, k);
		}
    
		public void drawData(IGraphView graph, ICanvas ctx)
		{
			// The layers go down in order, so the bars cover the zones, target and hospitalisation
			// marks, and the cursor caption comes last so it sits on top; colored mode leaves out
			// the zones.
			if (!graph.useColoredBars) 
			{
				graph.drawZones(ctx);
				graph.drawTarget(ctx);
				graph.drawHospitalisation(ctx, 0.5);
				drawStandardBars(graph, ctx);
				drawCursor(graph, ctx);
			}
			else 
			{      
				graph.drawTarget(ctx);
				graph.drawHospitalisation(ctx, 0.5);
				drawColoredBars(graph, ctx);
				drawCursor(graph, ctx);
			}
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
