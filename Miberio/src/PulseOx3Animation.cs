/*
 * Draws the latest SpO2, pulse and perfusion readings as colour-coded text on a black panel, with
 * a scrolling waveform traced from a 1024-slot ring buffer. setValues and addPleth only store
 * data. A 100 ms Xamarin.Forms timer started by startAnimation releases held-back waveform samples
 * a few at a time and invalidates the view, and Draw renders whatever is stored. Layout sizes come
 * from the view's rectangle and are recomputed only when it changes.
 */
using NGraphics;
using System;
using Xamarin.Forms;
using XFColor = Xamarin.Forms.Color;
using XFColors = Xamarin.Forms.Color;
using Rect = NGraphics.Rect;

namespace Miberio
{
    public class PulseOx3Animation : NControlViewBase
    {
        /// <summary>
        /// PlethBufferSize caps how many waveform samples are kept; PlethPerFrame is how many
        /// held-back samples each timer tick reveals.
        /// </summary>
        const uint PlethBufferSize = 1024;
        const uint FrameRate = 10;
        const uint PlethPerFrame = 7;


        protected double[] _pleth = new double[PlethBufferSize];
        protected int _last_pulse;
        protected int _last_spo2;
        protected double _last_perf;
        /// <summary>
        /// _pleth_count is the total number of samples ever added, and _pleth_offset how many of
        /// the newest are still hidden; the offset never exceeds the count.
        /// </summary>
        protected uint _pleth_count;
        protected uint _pleth_offset;
        uint dplethcount_;

        public PulseOx3Animation() : base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
        {
            _pleth_count = 0;
            _pleth_offset = 0;
        }

        /// <summary>
        /// Only stored; the values appear on the next Draw.
        /// </summary>
        public void setValues(int pulse, int spo2, double perf)
        {
            _last_perf = perf;
            _last_pulse = pulse;
            _last_spo2 = spo2;
        }

        /// <summary>
        /// reset marks the first sample of a new device frame, so the hidden count restarts and
        /// ends equal to that frame's sample count. Example: a frame of 20 samples leaves
        /// _pleth_offset at 20.
        /// </summary>
        public void addPleth(double pleth, bool reset)
        {
            if (reset)
                _pleth_offset = 0;
            // Writes wrap modulo the buffer size, overwriting the oldest sample once 1024 have
            // been added.
            _pleth[_pleth_count % PlethBufferSize] = pleth;
            ++_pleth_count;
            ++_pleth_offset;
        }
        NGraphics.Rect geometry_;
        Pen line_pen;
        NGraphics.Font large_font;
        NGraphics.Font medium_font;
        NGraphics.Font small_font;
        double xpixels_per_sample;
        double ypixels_per_sample;
        double lmargin;
        double rmargin;
        double ymargin;

        IImage spo2_icon;
        IImage hr_icon;
        IImage bt_icon;
        NGraphics.Rect spo2_rect;
        NGraphics.Rect hr_rect;
        NGraphics.Rect bt_rect;

        /// <summary>
        /// Recomputes fonts, scales and margins only when the drawing rectangle changes, and loads
        /// the icons once.
        /// </summary>
        void Setup(NGraphics.Rect geometry)
        {
            if (geometry != geometry_)
            {
                string name = Graphics.FontName;

                geometry_ = geometry;
                // Font sizes are 1/4, 1/8 and 1/16 of the width, so 320 wide gives 80, 40 and 20.
                large_font = new NGraphics.Font()
                {
                    Size = geometry.Width / 4,
                    Name = name
                };
                medium_font = new NGraphics.Font()
                {
                    Size = geometry.Width / 8,
                    Name = name
                };
                small_font = new NGraphics.Font()
                {
                    Size = geometry.Width / 16,
                    Name = name
                };
                xpixels_per_sample = 1.0;
                // Samples range 0..1, so the trace rises at most 7/16 of the height above the
                // baseline at 15/16 of the height.
                ypixels_per_sample = (double)PlethPerFrame * geometry.Height / 16;
                line_pen = new Pen(Colors.A8_BLUE_N, xpixels_per_sample * 4);

                ymargin = geometry.Height * 15 / 16;
                lmargin = geometry.Width * 1 / 16;
                rmargin = geometry.Width * 15 / 16;
            }

            if (spo2_icon == null)
            {
                spo2_icon = Graphics.LoadResourceImage("spo2_icon");
                hr_icon = Graphics.LoadResourceImage("hr_icon");
                bt_icon = Graphics.LoadResourceImage("bluetooth");
            }
        }

        static NGraphics.Brush red_brush  = new SolidBrush(DataColors.RAG_RED);
        static NGraphics.Brush amber_brush = new SolidBrush(DataColors.RAG_ORANGE);
        static NGraphics.Brush green_brush = new SolidBrush(DataColors.RAG_GREEN);
        static NGraphics.Brush black_brush = new SolidBrush(NGraphics.Colors.Black);

        /// <summary>
        /// Pulse bands: no reading is amber, below 40 or 130 and up is red, below 50 or 110 and up
        /// is amber, and the rest is green. So 45 is amber and 72 is green.
        /// </summary>
        public NGraphics.Brush getPulseColor(int pulse)
        {
            if (pulse <= 0)
                return amber_brush;
            if (pulse < 40 || pulse >= 130)
                return red_brush;
            if (pulse < 50 || pulse >= 110)
                return amber_brush;
            return green_brush;

        }

        /// <summary>
        /// SpO2 bands: no reading is amber, below 94 is red, 94 and 95 are amber, and 96 and up is
        /// green.
        /// </summary>
        public NGraphics.Brush getSpO2Color(int spo2)
        {
            if (spo2 <= 0)
                return amber_brush;
            if (spo2 < 94)
                return red_brush;
            if (spo2 < 96)
                return amber_brush;
            return green_brush;
        }

        public override void Draw(ICanvas canvas, Rect rect)
        {
            Setup(rect);

            int spo2 = _last_spo2;
            int pulse = _last_pulse;
            double perf = _last_perf;

            // Zero or negative values mean no reading and show "--".
            string spo2_str = spo2 <= 0 ? "--" : Convert.ToString(spo2);
            string pulse_str = pulse <= 0 ? "--" : Convert.ToString(pulse);
            string perf_str = perf <= 0.0 ? "--" : Convert.ToString(perf);

            string spo2_ann = "SpO₂ (%)";
            string pulse_ann = "Pulse (bpm)";
            string perf_ann = "PI%";


            var col_pulse = getPulseColor(pulse);
            var col_spo2 = getSpO2Color(spo2);

            var m1 = canvas.MeasureText(pulse_ann, small_font);
            var m2 = canvas.MeasureText(spo2_ann, small_font);
            // Each label row sits 1.5 ascents below the top of its number's rectangle and is tall
            // enough for either label.
            var asc = Math.Max(m1.Ascent, m2.Ascent);
            var desc = Math.Max(m1.Ascent+m1.Descent, m2.Ascent+m2.Descent);

            // Layout is in fractions of the rectangle: SpO2 takes the left 45 %, pulse the right
            // 45 %, and perfusion the 10 % gap between them.
            Rect spo2_r = new Rect(0,                  rect.Height * 0.32, rect.Width*0.45, rect.Height*0.25);
            Rect spo2_a = new Rect(0,                  rect.Height * 0.32 + 1.5*asc, rect.Width*0.45, 2*desc);

            Rect pulse_r = new Rect(rect.Width * 0.55,    rect.Height * 0.32, rect.Width * 0.45, rect.Height * 0.25);
            Rect pulse_a = new Rect(rect.Width * 0.55,    rect.Height * 0.32 + 1.5 * asc, rect.Width * 0.45, 2*desc);

            Rect perf_r = new Rect(rect.Width * 0.45, rect.Height * 0.25, rect.Width * 0.1, rect.Height * 0.25);
            Rect perf_a = new Rect(rect.Width * 0.45, rect.Height * 0.25 + 1.5 * asc, rect.Width * 0.1, 2 * desc);


            NGraphics.CanvasEx.DrawRectangle(canvas, rect, null, black_brush);

            canvas.DrawText(spo2_str, spo2_r,    large_font, NGraphics.TextAlignment.Center, null, col_spo2);
            canvas.DrawText(spo2_ann, spo2_a,    small_font, NGraphics.TextAlignment.Center, null, col_spo2);
            
            canvas.DrawText(pulse_str, pulse_r,  medium_font, NGraphics.TextAlignment.Center, null, col_pulse);
            canvas.DrawText(pulse_ann, pulse_a,  small_font, NGraphics.TextAlignment.Center, null, col_pulse);

            canvas.DrawText(perf_str, perf_r,    small_font, NGraphics.TextAlignment.Center, null, green_brush);
            canvas.DrawText(perf_ann, perf_a,    small_font, NGraphics.TextAlignment.Center, null, green_brush);


            bt_rect    = new NGraphics.Rect(rect.Width * .55, rect.Height * 0.02, rect.Height * 0.11, rect.Height * 0.11);
            spo2_rect = new NGraphics.Rect(rect.Width * 0.65, 0, rect.Height * 0.15*1.25, rect.Height * 0.15);
            hr_rect   = new NGraphics.Rect(rect.Width * 0.80, 0, rect.Height * 0.15*1.25, rect.Height * 0.15);
            canvas.DrawImage(bt_icon, bt_rect, 1);
            canvas.DrawImage(spo2_icon, spo2_rect, 1);
            canvas.DrawImage(hr_icon, hr_rect, 1);

            Path p = new Path(line_pen, null);


            // Only released samples are drawn, newest at the right margin and moving left one
            // pixel each. The cap keeps the walk within the last 1024 samples, so no overwritten
            // slot is read.
            uint xcount = _pleth_count - _pleth_offset;
            if (xcount > PlethBufferSize - _pleth_offset)
                xcount = (uint)(PlethBufferSize - _pleth_offset);

            for (uint i = 0; i < xcount; ++i)
            {
                // Here i + offset stays below the count, so the unsigned subtraction does not
                // wrap.
                double v = _pleth[(_pleth_count - (i + _pleth_offset)) % PlethBufferSize];

                double y = ymargin - v * ypixels_per_sample;
                double x = rmargin - i * xpixels_per_sample;

                if (i == 0)
                {
                    p.MoveTo(x, y);
                }
                else
                {
                    p.LineTo(x, y);
                }

                // Stops once the trace crosses the left margin.
                if (x < lmargin)
                    break;
            }

            p.Draw(canvas);


        }


        /// <summary>
        /// animation_enabled_ is odd while running. Each start bumps it to a new odd number that
        /// its timer captures, and a timer stops once the counter no longer matches. Example: start
        /// 0→1, stop 1→2, start 2→3; the timer holding 1 returns false on its next tick.
        /// </summary>
        public void startAnimation()
        {
            if ((animation_enabled_ % 2) == 0)
            {
                int num = ++animation_enabled_;
                Device.StartTimer(
                    TimeSpan.FromMilliseconds(100), // 10 times per second
                    () =>
                    {
                        if (animation_enabled_ == num)
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                // Reveals 7 more samples per tick while more than 7 are hidden: an
                                // offset of 20 becomes 13, then 6, and stays at 6 until the next
                                // frame.
                                if (_pleth_offset > PlethPerFrame)
                                    _pleth_offset -= PlethPerFrame;
                                Invalidate();
                            });
                            return true; // True = Repeat again, False = Stop the timer
                        }
                        return false;
                    });
            }
        }

        /// <summary>
        /// Only an odd, running counter is advanced, so repeated stops do nothing.
        /// </summary>
        public void stopAnimation()
        {
            if ((animation_enabled_ % 2) == 1)
                ++animation_enabled_;
        }
        int animation_enabled_ = 0;


    }
}
