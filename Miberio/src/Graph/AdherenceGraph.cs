/*
 * Draws daily adherence as stacked bars on an IGraphView, plus a caption for a tapped bar. Each
 * datum's AdherenceData is read back out of its y0sources. drawData is the entry point: it paints
 * the target and hospitalisation overlays, then the bars, then the caption, so each layer sits on
 * top of the one before. The bars and the caption use the same way of deriving extra, missing and
 * mistimed doses from the taken, fully good and prescribed counts. selectedX and drawCursor both
 * snap a tap to the nearest datum and report the middle of its one-unit slot.
 */
namespace Miberio.Graph
{
    using System;

    using NGraphics;

    using CanvasEx = NGraphics.CanvasEx;
    using Point = NGraphics.Point;
    using Rect = NGraphics.Rect;

    using FormsExtensions = NGraphics.FormsExtensions;

    using XColor = Xamarin.Forms.Color;
    using XPoint = Xamarin.Forms.Point;
    using XFont = Xamarin.Forms.Font;
    using XView = Xamarin.Forms.View;

    using SelviTro;
    using SelviTro.JSON;

    public class AdherenceGraph : DrawDelegate
    {
        /// <summary>
        /// Fraction of one x unit's pixel width that each bar fills; 0.7 leaves a gap between
        /// neighbouring days.
        /// </summary>
        public double BarWidth = 0.7;
        public NGraphics.Color BarColor = Theme.GetTheme().BlueButtonBGColor.ToNGraphics();

        public AdherenceGraph()
        {

        }

        public bool axisLines
        {
            get
            {
                return false;
            }
        }

        public XView key
        {
            get { return null;  }
        }

        private void drawColoredBars(IGraphView graph, ICanvas ctx)
        {
            // Pixel width of one x unit, scaled by BarWidth, so bars keep their proportion when
            // the graph is zoomed.
            double bar_width = BarWidth * (graph.xPosForX(1.0) - graph.xPosForX(0.0));
            double yo = graph.yPosForY(0.0); // y-axis height for bars
            graph.visitDatumsBetween(graph.xVisibleMin, graph.xVisibleMax, (Datum datum) =>
          {
              double x = datum.x;
              AdherenceData d = (AdherenceData)datum.y0sources;

              double total = d.taken_doses;
              double good = d.fully_good_doses;
              double pres = d.total_doses;
              // At most one of extra and missing can be positive, because they clamp opposite
              // signs of the same difference. Example: 5 taken, 3 fully good and 4 prescribed give
              // extra 1, missing 0 and mistimed 5 - 1 - 3 = 1.
              double extra = Math.Max(0, total - pres);
              double missing = Math.Max(0, pres - total);
              double mistimed = total - extra - good;

              // Centre of the slot between x and x + 1, so a datum at day 3 is drawn at 3.5, the
              // same point selectedX reports.
              double xc = (graph.xPosForX(x) + graph.xPosForX(x + 1)) / 2;
              // Segment tops are cumulative: green runs from 0 to good, yellow up to good +
              // mistimed, then red up to the prescribed count or blue up to the taken count. With
              // 2 taken, 1 good and 4 prescribed, green covers 0..1, yellow 1..2 and red 2..4.
              double yt_1 = graph.yPosForY(good);
              double yt_2 = graph.yPosForY(mistimed + good + missing);
              double yt_3 = graph.yPosForY(mistimed + good + extra);
              double yt_4 = graph.yPosForY(mistimed + good);

              Color green = Miberio.Colors.A8_CAREPLANGREEN_N;
              Color yellow = Miberio.Colors.A8_CAREPLANYELLOW_N;
              Color red = Miberio.Colors.A8_CAREPLANRED_N;
              Color blue = Miberio.Colors.A8_BLUE_N;

              // Heights are differences of screen positions, so each rectangle spans from its own
              // top to the top of the segment below it. Segments with a zero count are not drawn.
              CanvasEx.FillRectangle(ctx, new Rect(xc - bar_width / 2, yt_1, bar_width, yo - yt_1), green);
              if (mistimed > 0)
                  CanvasEx.FillRectangle(ctx, new Rect(xc - bar_width / 2, yt_4, bar_width, yt_1 - yt_4), yellow);
              if (missing > 0)
                  CanvasEx.FillRectangle(ctx, new Rect(xc - bar_width / 2, yt_2, bar_width, yt_4 - yt_2), red);
              if (extra > 0)
                  CanvasEx.FillRectangle(ctx, new Rect(xc - bar_width / 2, yt_3, bar_width, yt_2 - yt_3), blue);
          });
        }

        public double selectedX(IGraphView graph)
        {
            // A negative tapPosition means there is no tap, which is reported as NaN.
            if (graph.tapPosition < 0)
            { return Double.NaN; }

            double x_value = graph.xForXpos(graph.tapPosition);
            double x = 0;
            if (!graph.findNearestDatumTo(x_value, (Datum datum) =>
            {
                x = datum.x;
            }, false))
            {
                return Double.NaN;
            }

            // Rounds the datum's x and adds half, giving the middle of its one-unit slot; for
            // example, 2.9 becomes 3.5.
            return 0.5 + Math.Round(x);
        }

        private void drawCursor(IGraphView graph, ICanvas ctx)
        {
            if (graph.tapPosition < 0)
            { return; }

            double x_value = graph.xForXpos(graph.tapPosition);

            Datum selected_datum = null;
            if (!graph.findNearestDatumTo(x_value, (Datum datum) =>
            {
                selected_datum = datum;
            }, false))
            {
                return;
            }
            AdherenceData d = (AdherenceData)selected_datum.y0sources;

            double total = d.taken_doses;
            double good = d.fully_good_doses;
            double pres = d.total_doses;
            double extra = Math.Max(0, total - pres);
            double missing = Math.Max(0, pres - total);
            double mistimed = total - extra - good;

            double x = 0.5 + Math.Round(selected_datum.x);
            string label0 = String.Format("Good: {0}, Mistimed: {1}", good, mistimed);
            // A single space keeps a second caption line even when nothing is missing or extra.
            string label1 = " ";
            if (missing > 0)
                label1 = String.Format("Missing: {0}", missing);
            else if (extra > 0)
                label1 = String.Format("Extra: {0}", extra);
            graph.drawCaption(ctx, x, label0, label1);
        }

        public void drawData(IGraphView graph, ICanvas ctx)
        {
            // Call order sets the z-order: overlays first, bars over them, caption on top.
            graph.drawTarget(ctx);
            graph.drawHospitalisation(ctx, .5);
            this.drawColoredBars(graph, ctx);
            this.drawCursor(graph, ctx);
        }

        public string labelForY(IGraphView graph, double y)
        {
            return y.ToString(graph.yFormat);
        }

        public double tickInterval(IGraphView graph)
        {
            return graph.computeYtickInterval();
        }

        public bool viewTapped()
        {
            return true;
        }
    }
}
