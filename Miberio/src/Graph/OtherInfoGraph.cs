/*
 * Draws one bar per datum on an IGraphView and, after a tap, a caption for the bar segment under
 * the finger. When the data source has no averaging size, each datum is drawn as a stack of
 * unit-high blocks in alternating colours, so every entry of a day appears as its own segment.
 * With an averaging size, each datum is a single bar from zero. drawCursor hit-tests the tap
 * against those unit segments and asks the graph and its data source for the caption text.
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

    public class OtherInfoGraph : DrawDelegate
    {
        public double BarWidth = 0.7;
        public Color Bar1Color = Miberio.Colors.A8_BLUE_N;
        public Color Bar2Color = Miberio.Colors.A8_MIDGREY_N;

        public OtherInfoGraph()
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
            get { return null; }
        }

        public double selectedX(IGraphView graph)
        {
            if (graph.tapPosition < 0)
            { return Double.NaN; }

            // A negative tapPosition means there is no tap; otherwise the tap snaps to the nearest
            // datum and reports the middle of its one-unit slot.
            double x_value = graph.xForXpos(graph.tapPosition);
            double x = 0;
            if (!graph.findNearestDatumTo(x_value, (Datum datum) =>
            {
                x = datum.x;
            }, false))
            {
                return Double.NaN;
            }

            return 0.5 + Math.Round(x);
        }

        public void drawCursor(IGraphView graph, ICanvas ctx)
        {
            if (graph.tapPosition < 0)
            { return; }

            double x_value = graph.xForXpos(graph.tapPosition);
            double y_value = graph.yForYpos(graph.tapYPosition);

            Datum selected_datum = null;
            // Only datums within half a bar width of the tapped x are considered.
            graph.visitDatumsBetween(x_value - BarWidth / 2, x_value + BarWidth / 2, delegate (Datum datum)
            {
                // Picks the datum whose unit segment, from y0 - 1 to y0, contains the tap's screen
                // y; the comparison assumes screen y shrinks as values grow. When several datums
                // match, the last one visited wins.
                if (graph.tapYPosition > graph.yPosForY(datum.y0) && graph.tapYPosition < graph.yPosForY(datum.y0 - 1))
                    selected_datum = datum;
            });

            if (selected_datum != null)
            {
                double x = 0.5 + Math.Round(selected_datum.x);
                string label0 = graph.captionForY(selected_datum);
                string label1 = graph.DataSource.captionForX(selected_datum);

                graph.drawCaption(ctx, x, label0, label1);
            }
        }

        public void drawData(IGraphView graph, ICanvas ctx)
        {
            double bar_width = BarWidth * (graph.xPosForX(1.0) - graph.xPosForX(0.0));
            double yo = graph.yPosForY(0.0); // y-axis height for bars

            graph.visitDatumsBetween(graph.xVisibleMin, graph.xVisibleMax, (Datum datum) =>
            {
                // The overlays are drawn inside the per-datum visit, just before that datum's bar.
                graph.drawTarget(ctx);
                graph.drawHospitalisation(ctx, 0.5);
                double x = datum.x;

                // With no averaging size, y0 is a count and is drawn as y0 stacked blocks, each
                // one unit high.
                if (Double.IsNaN(graph.DataSource.avgSize))
                {
                    for (int i = 0; i < datum.y0; i++)
                    {
                        double z0 = graph.Yconverter((double)(i + 1));
                        double z1 = graph.Yconverter((double)i);

                        // These bars centre on x itself, not on the middle of the slot.
                        double xc = graph.xPosForX(x);
                        double y0 = graph.yPosForY(z0);
                        double height = graph.yPosForY(z1) - y0;
                        // Blocks alternate colours by the parity of their converted top. For y0 =
                        // 3, the blocks topping at 1 and 3 use Bar1Color and the block topping at
                        // 2 uses Bar2Color.
                        Color c = (Math.Abs(z0 % 2.0) < Single.Epsilon) ? Bar2Color : Bar1Color;

                        CanvasEx.FillRectangle(ctx, new Rect(xc - bar_width / 2, y0, bar_width, height), c);
                    }
                }
                else
                {
                    double z0 = graph.Yconverter(datum.y0);
                    double z1 = graph.Yconverter(0.0);

                    double xc = graph.xPosForX(x);
                    double y0 = graph.yPosForY(z0);
                    double height = graph.yPosForY(z1) - y0;
                    CanvasEx.FillRectangle(ctx, new Rect(xc - bar_width / 2, y0, bar_width, height), Bar1Color);
                }
            });

            // The caption is drawn last so it sits above the bars.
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

        public bool viewTapped()
        {
            return true;
        }
    }
}
