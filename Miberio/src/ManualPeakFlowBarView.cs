/*
 * Draws a vertical scale for a peak-flow bar. The scale has fifty black ticks along the right
 * edge, with every fifth one longer and thicker, a black vertical line, a red triangle and a short
 * red horizontal marker. LayoutIfNecessary computes the positions once for each new width and
 * height, and both Draw and OnMeasure call it before using the bits. InvalidateWidget clears the
 * cached width so that the next layout check recomputes. When the height is under 150, only the
 * major ticks are drawn.
 */
using NGraphics;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Miberio
{
    public class ManualPeakFlowBarView : NGraphics.NControlTapView
    {
        private VLineBit  v0;
        private HLineBit  h0;
        private TriangleBit t0;

        private double layout_;
        private double layout_height_;

        /// <summary>
        /// Fifty ticks. Indices 0, 5, 10 and so on are major ticks: 3 thick here instead of 2, and
        /// 15 long in Layout instead of 10.
        /// </summary>
        private HLineBit[] h = new HLineBit[50];

        public ManualPeakFlowBarView()
            : base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
        {
            for(int i = 0; i < h.Length; i++)
            {
                var t =  (i % 5) == 0 ? 3 : 2;
                h[i] = new HLineBit(t) { Color = NGraphics.Colors.Black };
            }

            v0 = new VLineBit(10) { Color = NGraphics.Colors.Black  };
            t0 = new TriangleBit(48) { Color = NGraphics.Colors.Red };
            h0 = new HLineBit(24) { Color = NGraphics.Colors.Red};
            layout_ = double.NaN;
        }

        private void Layout(double width, double height)
        {
            for (int i = 0; i < h.Length; i++)
            {
                var w = (i % 5) == 0 ? 15 : 10;
                // Ticks are spaced height/50 apart, starting 3 down. For example, a height of 500
                // puts tick 10 at y = 103.
                h[i].CenterY = 3 + height / 50 * i;
                h[i].Left = width - w;
                h[i].Right = width;
            }

            // The vertical line sits at width/2.25, so a width of 1000 places it at about 444.4.
            v0.CenterX = width / 2.25;
            v0.Bottom = height;
            v0.Top = 0;

            t0.Left = v0.CenterX + 10;
            // The triangle starts 10 right of the vertical line and is centred 11 above the line's
            // centre.
            t0.CenterY = v0.CenterY - 11;

            // The red marker runs 25 leftward from the triangle's left edge and shares the
            // triangle's top.
            h0.Left = t0.Left - 25;
            h0.Right = t0.Left;
            h0.Top = t0.Top;
        }

        public void InvalidateWidget()
        {
            Invalidate();
            ForceLayout();
            // Resetting layout_ to NaN makes the next LayoutIfNecessary call lay out again,
            // whatever the size.
            layout_ = double.NaN;

        }

        protected void LayoutIfNecessary(double width, double height)
        {
            // Layout reruns only when the width or the height differs from the last one laid out.
            // NaN never compares equal, so the first draw always lays out.
            if(width != layout_ || height != layout_height_)
            {
                layout_ = width;
                layout_height_ = height;
                Layout(width, height);
                Invalidate();
            }
        }

        public override void Draw(ICanvas ctx, NGraphics.Rect rect)
        {
            LayoutIfNecessary(rect.Width, rect.Height);
            // Short views keep only the ten major ticks plus the three markers.
            if (rect.Height < 150)
            {
                {
                    var bits = new List<IBit>();
                    for (int i = 0; i < h.Length; i++)
                    {
                        if (i % 5 == 0) { bits.Add(h[i]); }
                    }
                    bits.Add(v0);
                    bits.Add(t0);
                    bits.Add(h0);

                    var b = new IBit[bits.Count];
                    for (int i = 0; i < bits.Count; i++) { b[i] = bits[i]; }
                    Bits.DrawBits(ctx, b);
                }
            }
            else
            {
                // Holds all 50 ticks first, then the vertical line, the triangle and the red
                // marker, in that order.
                var b = new IBit[h.Length + 3];
                for (int i = 0; i < h.Length; i++)
                {
                    b[i] = h[i];
                }
                b[h.Length + 0] = v0;
                b[h.Length + 1] = t0;
                b[h.Length + 2] = h0;

                Bits.DrawBits(ctx, b);
            }
        }


        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            // Measuring lays out at a fixed 1000 by 1000, so Draw lays out again whenever its
            // rectangle differs from that size.
            LayoutIfNecessary(1000, 1000);
            return new SizeRequest(new Xamarin.Forms.Size(1000, XFullHeight()));
        }


    }
}
