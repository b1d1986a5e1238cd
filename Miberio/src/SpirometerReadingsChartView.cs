/*
 * Draws up to eight vertical bars, one per result, over a blue background split by a dark line,
 * scaling each bar against a best value. Each result is a number paired with a flag. Flagged
 * results are drawn red, and unflagged ones are tinted by Grade and by how close they come to the
 * best. Setting Results or Grade, or remeasuring, invalidates the view so Draw runs again.
 */
using NGraphics;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Colors = NGraphics.Colors;
using XFColor = Xamarin.Forms.Color;
using XFColors = Xamarin.Forms.Color;
using Rect = NGraphics.Rect;

namespace Miberio
{
    public class SpirometerReadingsChartView : NControlViewBase
    {
        static NGraphics.Brush black_brush = new SolidBrush(NGraphics.Colors.Black);
        public List<KeyValuePair<double, bool>> Results
        {
            get { return results_; }
            set { results_ = value; Invalidate(); }
        }

        public char Grade
        {
            get { return grade_;  }
            set { grade_ = value;  Invalidate(); }
        }

        List<KeyValuePair<double, bool>> results_ = new List<KeyValuePair<double, bool>>();
        char grade_;

        public SpirometerReadingsChartView() : base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
        {
        }

        /// <summary>
        /// Invalidates on every measure so the chart is redrawn at its new size.
        /// </summary>
        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            Invalidate();
            return base.OnMeasure(widthConstraint, heightConstraint);
        }

        public override void Draw(ICanvas canvas, Rect rect)
        {
            canvas.FillRectangle(rect, Colors.A8_BLUE_N);

            // the line across the chart at 50% height
            canvas.DrawLine(new global::NGraphics.Point(3, rect.Height / 2), new global::NGraphics.Point(rect.Width - 4, rect.Height / 2), Colors.ASTHMA_BLACK_N, rect.Height-4);

            // The width is split into eight equal slots; results past the eighth are not drawn.
            double bar_width = (rect.Width) / 8;
            double bar_margin = rect.Width * 0.01;

            // best is the largest value among unflagged results, or among all results when none
            // are unflagged. Example: {3.1 flagged, 2.9, 2.7} gives best 2.9.
            double best = 0;
            int invalid_count = 0;
            foreach (var result in results_)
            {
                if (!result.Value)
                    ++invalid_count;
            }
            foreach (var result in results_)
            {
                if (invalid_count == 0 || !result.Value)
                {
                    if (result.Key > best)
                        best = result.Key;
                }
            }
            for (int i = 0; i < 8; ++i)
            {
                double l = 0;
                if (i < results_.Count)
                {
                    l = results_[i].Key;

                    // fit this vertically in the space available
                    double pf = l / best;
                    // Each bar is centred in its slot.
                    double x = bar_width * i + bar_width / 2;

                    // choose the colour value for the bar
                    NGraphics.Color c = Colors.ASTHMA_WHITE_N;

                    if (results_[i].Value)
                    {
                        c = Colors.A8_NEGATIVEACTION_RED_N;
                        // Flagged bars are capped at full height even when their value exceeds
                        // best.
                        pf = Math.Min(pf, best / best);
                    }
                    else
                    {
                        // Unflagged colours: grades after 'C' stay white, and 'B' and 'C' turn
                        // yellow within 0.15 of best. 'A' and anything before it, including the
                        // default '\0', turn green within 0.15, and all others stay white. Example
                        // with best 2.9: 2.8 is coloured and 2.7 is not.
                        if (Grade > 'C')
                            c = Colors.ASTHMA_WHITE_N; // white
                        else if (Grade > 'A')
                        {
                            if (l >= best - 0.15)
                                c = Colors.A8_CAREPLANYELLOW_N;
                        }
                        else if (l >= best - 0.15)
                            c = Colors.A8_POSITIVEACTION_GREEN_N;
                    }

                    // paint from the bottom upward
                    double base_y = (rect.Height - 4f);
                    // y is measured down from the top, so pf 1 gives a bar top near y 2 and pf 0.5
                    // a top at half of base_y.
                    double half_height = base_y * (1 - pf);

                    // bar centre line
                    canvas.DrawLine(new global::NGraphics.Point(x, base_y + 2f), new global::NGraphics.Point(x, half_height + 2), c, bar_width - bar_margin);
                }
            }
        }
    }
}
