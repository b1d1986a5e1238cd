/*
 * Draws a live oximeter display: SpO2, pulse and perfusion numbers coloured by range, three status
 * icons, and a scrolling waveform. Draw pulls every value from its PulseOx2AnimationSource on each
 * call. It first runs Setup, which rebuilds fonts, pen and margins only when the drawing rectangle
 * changes and loads the icons only once. PulseOx2State_Collecting calls Invalidate on this view
 * whenever new data arrives, which requests a fresh Draw.
 */
using System;
using System.Linq;

using NGraphics;

using SelviTro;


namespace Miberio
{
    public class PulseOx2Animation : NControlViewBase
    {
        static Brush red_brush = new SolidBrush(DataColors.RAG_RED);
        static Brush amber_brush = new SolidBrush(DataColors.RAG_ORANGE);
        static Brush green_brush = new SolidBrush(DataColors.RAG_GREEN);
        static Brush black_brush = new SolidBrush(NGraphics.Colors.Black);

        /// <summary>
        /// A non-positive value means no reading and shows amber. Pulses of 40 to 49 or 110 to 129
        /// are amber, and below 40 or from 130 up are red; for example, 45 gives amber and 72 gives
        /// green.
        /// </summary>
        public Brush getPulseColor(int pulse)
        {
            if(pulse <= 0) {
                return amber_brush;
            } else if(pulse < 40 || pulse >= 130) {
                return red_brush;
            } else if(pulse < 50 || pulse >= 110) {
                return amber_brush;
            } else {
                return green_brush;
            }
        }

        /// <summary>
        /// SpO2 follows the same scheme with different bounds: no reading is amber, under 94 is
        /// red, 94 or 95 is amber, and 96 and up is green.
        /// </summary>
        public Brush getSpO2Color(int spo2)
        {
            if (spo2 <= 0)
            {
                return amber_brush;
            }
            else if (spo2 < 94)
            {
                return red_brush;
            }
            else if (spo2 < 96)
            {
                return amber_brush;
            }
            else
            {
                return green_brush;
            }
        }

        Pen line_pen;
        Font large_font;
        Font medium_font;
        Font small_font;

        // Geometry
        double xpixels_per_sample;
        double ypixels_per_sample;
        double lmargin;
        double rmargin;
        double ymargin;

        IImage spo2_icon;
        IImage hr_icon;
        IImage bt_icon;

        Rect spo2_rect;
        Rect hr_rect;
        Rect bt_rect;

        PulseOx2AnimationSource source_;
        Rect geometry_;

        public PulseOx2Animation(PulseOx2AnimationSource source)
            : base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
        {
            source_ = source;
        }

        void Setup(Rect geometry)
        {
            // Geometry is recomputed only when the rectangle changes; for example, a width of 320
            // gives fonts of 80, 40 and 20 and margins at 20 and 300.
            if(geometry != geometry_) {
                var font_name = Graphics.FontName;
                geometry_ = geometry;
                large_font = new Font() { Size = geometry.Width / 4, Name=font_name };
                medium_font = new Font() { Size = geometry.Width / 8, Name = font_name };
                small_font = new Font() { Size = geometry.Width / 16, Name = font_name };
                xpixels_per_sample = 1.0;
                // A sample value of 1.0 rises 7/16 of the height above ymargin; with a height of
                // 320, that is 140 pixels up from 300, so y = 160.
                ypixels_per_sample = 7 * geometry.Height / 16;
                line_pen = new Pen(Colors.A8_BLUE_N, xpixels_per_sample * 4);
                ymargin = geometry.Height * 15.0 / 16.0;
                lmargin = geometry.Width * 1.0 / 16.0;
                rmargin = geometry.Width * 15.0 / 16.0;
            }
            // The three icons are loaded once and reused for every later draw.
            if(spo2_icon == null) {
                spo2_icon = Graphics.LoadResourceImage("spo2_icon");
                hr_icon = Graphics.LoadResourceImage("hr_icon");
                bt_icon = Graphics.LoadResourceImage("bluetooth");
            }
        }

        public override void Draw(ICanvas canvas, Rect rect)
        {
            Setup(rect);

            int spo2 = source_.getSpo2();
            int pulse = source_.getPulse();
            float perf = source_.getPerf();

            // Zero or negative readings, which Collecting uses for missing or rejected data, show
            // as "--".
            string spo2_text = spo2 <= 0 ? "--" : System.Convert.ToString(spo2);
            string pulse_text = pulse <= 0 ? "--" : System.Convert.ToString(pulse);
            string perf_text = perf <= 0 ? "--" : System.Convert.ToString(perf);
            string spo2_label = "SpO₂ (%)";
            string pulse_label = "Pulse (bpm)";
            string perf_label = "PI%";

            var pulse_color = getPulseColor(pulse);
            var spo2_color = getSpO2Color(spo2);

            var pulse_metrics = canvas.MeasureText(pulse_label, small_font);
            var spo2_metrics = canvas.MeasureText(spo2_label, small_font);
            // The label rows are offset by the taller of the two label ascents, so both labels sit
            // at the same height under their values.
            var y_pad = Math.Max(pulse_metrics.Ascent, spo2_metrics.Ascent);
            var y_size = Math.Max(pulse_metrics.Ascent + pulse_metrics.Descent, spo2_metrics.Ascent + spo2_metrics.Descent);

            // SpO2 takes the left 45% of the width, pulse the right 45%, and perfusion the 10%
            // strip between them.
            var spo2_value_rect = new Rect(0, rect.Height * 0.32, rect.Width * 0.45, rect.Height * 0.25);
            var spo2_label_rect = new Rect(0, rect.Height * 0.32 + 1.5 * y_pad, rect.Width * 0.45, 2*y_size);
            var pulse_rect = new Rect(rect.Width * 0.55, rect.Height * 0.32, rect.Width * 0.45, rect.Height * 0.25);
            var pulse_label_rect = new Rect(rect.Width * 0.55, rect.Height * 0.32 + 1.5 * y_pad, rect.Width * 0.45, 2 * y_size);
            var perf_rect = new Rect(rect.Width * 0.45, rect.Height * 0.25, rect.Width * 0.1, rect.Height * 0.25);
            var perf_label_rect = new Rect(rect.Width * 0.45, rect.Height * 0.25 + 1.5*y_pad, rect.Width * 0.1, 2*y_size);

            canvas.DrawRectangle(rect, null, black_brush);
            canvas.DrawText(spo2_text, spo2_value_rect, large_font, TextAlignment.Center, null, spo2_color);
            canvas.DrawText(spo2_label, spo2_label_rect, small_font, TextAlignment.Center, null, spo2_color);
            canvas.DrawText(pulse_text, pulse_rect, medium_font, TextAlignment.Center, null, pulse_color);
            canvas.DrawText(pulse_label, pulse_label_rect, small_font, TextAlignment.Center, null, pulse_color);
            canvas.DrawText(perf_text, perf_rect, small_font, TextAlignment.Center, null, green_brush);
            canvas.DrawText(perf_label, perf_label_rect, small_font, TextAlignment.Center, null, green_brush);

            bt_rect = new Rect(rect.Width * 0.55, rect.Height * 0.02, rect.Height*0.11, rect.Height * 0.11);
            spo2_rect = new Rect(rect.Width * 0.65, 0, rect.Height * 0.15*1.25, rect.Height * 0.15);
            hr_rect = new Rect(rect.Width * 0.8, 0, rect.Height * 0.15*1.25, rect.Height * 0.15);

            canvas.DrawImage(bt_icon, bt_rect, 1.0);
            canvas.DrawImage(spo2_icon, spo2_rect, 1.0);
            canvas.DrawImage(hr_icon, hr_rect, 1.0);

            // Plots the newest sample at rmargin and steps one pixel left for each older sample.
            // With a width of 320, the loop adds the point at x 19, past lmargin 20, and then
            // breaks, so the line ends just beyond the margin.
            var path = new Path(line_pen);
            uint count = source_.getPlethCount();
            for (uint i = 0; i < count; i++) {
                var y = ymargin - source_.getPleth(i) * ypixels_per_sample;
                var x = rmargin - i * xpixels_per_sample;
                if(i == 0) {
                    path.MoveTo(x, y);
                } else {
                    path.LineTo(x, y);
                }
                if (x < lmargin) break;
            }
            path.Draw(canvas);
        }
    }
}
