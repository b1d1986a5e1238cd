/*
 * Draws a puffclicker selection diagram as a tree of lines: a central trunk rising from the bottom
 * edge to a crossbar at one third of the height, with two to four branches running from that
 * crossbar up to the top edge. A single puffclicker is shown as one full-height line. The
 * constructor builds each line once. Lines on the path to the selected slot are thick and black,
 * and the rest are thin in the theme outline color. Draw calls LayoutIfNecessary, which reruns
 * Layout only when the size changes, then paints the lines for the current count. InvalidateWidget
 * clears the cached width so the next Draw lays out again.
 */
using System;
using NGraphics;
using Xamarin.Forms;

namespace Miberio
{
    /// <summary>
    /// The count and the selection are fixed at construction, since no member reassigns no_p or any
    /// line, so showing a different selection means building a new instance.
    /// </summary>
    public class MedicationPuffclickerChoice : NControlTapView
    {

        /// <summary>
        /// Crossbar segments between neighbouring branch positions, all centered at height/3. Two
        /// or three puffclickers use only the first two, and four use all of them.
        /// </summary>
        private HLineBit puffclicker_h_1;
        private HLineBit puffclicker_h_2;
        private HLineBit puffclicker_h_3;
        private HLineBit puffclicker_h_4;
        /// <summary>
        /// Branch lines, one per puffclicker, from the top edge down to the crossbar. v_3 exists
        /// only for three or four puffclickers, v_4 only for four.
        /// </summary>
        private VLineBit puffclicker_v_1;
        private VLineBit puffclicker_v_2;
        private VLineBit puffclicker_v_3;
        private VLineBit puffclicker_v_4;
        /// <summary>
        /// Central trunk from the crossbar to the bottom edge, or the whole height when there is
        /// one puffclicker.
        /// </summary>
        private VLineBit puffclicker_v_new;


        /// <summary>
        /// Width at the last layout. NaN marks the layout as stale, because NaN compares unequal to
        /// every width.
        /// </summary>
        private double layout_;
        private double layout_height_;

        /// <summary>
        /// Number of puffclickers. Only 1 through 4 create lines; any other value leaves every line
        /// null, and Layout and Draw then do nothing.
        /// </summary>
        private int no_p;
        /// <summary>
        /// slot_selected of -1 means nothing is selected; otherwise it indexes branches counted
        /// from the rightmost one.
        /// </summary>
        public MedicationPuffclickerChoice(int number_of_puffclickers, int slot_selected) : base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
        {
            no_p = number_of_puffclickers;
            // Unselected lines are 3 units thick; lines on the selected path are 6.
            int thickness = 3;
            int thick_thickness = 6;
            NGraphics.Color default_color = Theme.GetTheme().DashboardWidgetOutlineColor.ToNGraphics();
            NGraphics.Color highlight_color = NGraphics.Colors.Black;

            if (no_p == 1) {
                // The selection is overwritten with 0, so the lone line is always drawn thick and
                // black whatever slot was passed.
                slot_selected = 0;
                if(slot_selected > -1) puffclicker_v_new = new VLineBit(thick_thickness){Color = highlight_color};
                else puffclicker_v_new = new VLineBit(thickness){Color = default_color};
            }
            else if (no_p == 2) {
                // With two, slot 1 is the left branch and slot 0 the right one.
                if (slot_selected == 1)
                {
                    puffclicker_v_1 = new VLineBit(thick_thickness) { Color = highlight_color };
                }
                else {
                    puffclicker_v_1 = new VLineBit(thickness) { Color = default_color };
                }
                if (slot_selected == 0)
                {
                    puffclicker_v_2 = new VLineBit(thick_thickness) { Color = highlight_color };
                }
                else
                {
                    puffclicker_v_2 = new VLineBit(thickness) { Color = default_color };
                }
                // The trunk is part of every selected path, so any slot above -1 thickens it.
                if (slot_selected > -1) puffclicker_v_new = new VLineBit(thick_thickness) { Color = highlight_color };
                else puffclicker_v_new = new VLineBit(thickness) { Color = default_color };
                // h_1 joins the left branch to the trunk and h_2 joins the trunk to the right
                // branch, so each lights up together with its branch.
                if (slot_selected == 1)
                {
                    puffclicker_h_1 = new HLineBit(thick_thickness) { Color = highlight_color };
                }
                else
                {
                    puffclicker_h_1 = new HLineBit(thickness) { Color = default_color };
                }
                if (slot_selected == 0)
                {
                    puffclicker_h_2 = new HLineBit(thick_thickness) { Color = highlight_color };
                }
                else
                {
                    puffclicker_h_2 = new HLineBit(thickness) { Color = default_color };
                }


            }
            else if (no_p == 3)
            {


                // With three, slot 2 is the left branch, slot 1 the middle one above the trunk and
                // slot 0 the right one.
                if (slot_selected == 2)
                {
                    puffclicker_v_1 = new VLineBit(thick_thickness) { Color = highlight_color };
                }
                else
                {
                    puffclicker_v_1 = new VLineBit(thickness) { Color = default_color };
                }
                if (slot_selected == 1)
                {
                    puffclicker_v_2 = new VLineBit(thick_thickness) { Color = highlight_color };
                }
                else
                {
                    puffclicker_v_2 = new VLineBit(thickness) { Color = default_color };
                }
                if (slot_selected == 0)
                {
                    puffclicker_v_3 = new VLineBit(thick_thickness) { Color = highlight_color };
                }
                else
                {
                    puffclicker_v_3 = new VLineBit(thickness) { Color = default_color };
                }
                if (slot_selected > -1) puffclicker_v_new = new VLineBit(thick_thickness) { Color = highlight_color };
                else puffclicker_v_new = new VLineBit(thickness) { Color = default_color };

                // h_1 spans the right and middle branches, h_2 the middle and left ones. Slot 1
                // sits straight above the trunk, so neither segment is thickened for it.
                if (slot_selected == 0)
                {
                    puffclicker_h_1 = new HLineBit(thick_thickness) { Color = highlight_color };
                }
                else
                {
                    puffclicker_h_1 = new HLineBit(thickness) { Color = default_color };
                }
                if (slot_selected == 2)
                {
                    puffclicker_h_2 = new HLineBit(thick_thickness) { Color = highlight_color };
                }
                else
                {
                    puffclicker_h_2 = new HLineBit(thickness) { Color = default_color };
                }
            }
            else if (no_p == 4) {
                // With four, h_1 to h_4 run left to right. An outer branch needs both segments
                // between it and the trunk, so slot 3 thickens h_1 and h_2, and slot 0 thickens
                // h_3 and h_4.
                if (slot_selected == 3)
                {
                    puffclicker_h_1 = new HLineBit(thick_thickness) { Color = highlight_color };
                }
                else
                {
                    puffclicker_h_1 = new HLineBit(thickness) { Color = default_color };
                }
                if (slot_selected == 2 || slot_selected == 3)
                {
                    puffclicker_h_2 = new HLineBit(thick_thickness) { Color = highlight_color };
                }
                else
                {
                    puffclicker_h_2 = new HLineBit(thickness) { Color = default_color };
                }
                if (slot_selected == 1 || slot_selected == 0)
                {
                    puffclicker_h_3 = new HLineBit(thick_thickness) { Color = highlight_color };
                }
                else
                {
                    puffclicker_h_3 = new HLineBit(thickness) { Color = default_color };
                }
                if (slot_selected == 0)
                {
                    puffclicker_h_4 = new HLineBit(thick_thickness) { Color = highlight_color };
                }
                else
                {
                    puffclicker_h_4 = new HLineBit(thickness) { Color = default_color };
                }


                // Branches v_1 to v_4 run left to right, so slot 3 is the leftmost and slot 0 the
                // rightmost.
                if (slot_selected == 3)
                {
                    puffclicker_v_1 = new VLineBit(thick_thickness) { Color = highlight_color };
                }
                else
                {
                    puffclicker_v_1 = new VLineBit(thickness) { Color = default_color };
                }
                if (slot_selected == 2)
                {
                    puffclicker_v_2 = new VLineBit(thick_thickness) { Color = highlight_color };
                }
                else
                {
                    puffclicker_v_2 = new VLineBit(thickness) { Color = default_color };
                }
                if (slot_selected == 1)
                {
                    puffclicker_v_3 = new VLineBit(thick_thickness) { Color = highlight_color };
                }
                else
                {
                    puffclicker_v_3 = new VLineBit(thickness) { Color = default_color };
                }
                if (slot_selected == 0)
                {
                    puffclicker_v_4 = new VLineBit(thick_thickness) { Color = highlight_color };
                }
                else
                {
                    puffclicker_v_4 = new VLineBit(thickness) { Color = default_color };
                }
                if (slot_selected > -1) puffclicker_v_new = new VLineBit(thick_thickness) { Color = highlight_color };
                else puffclicker_v_new = new VLineBit(thickness) { Color = default_color };





            }

            // Starting stale makes the first LayoutIfNecessary call always run Layout.
            layout_ = Double.NaN;
        }

        /// <summary>
        /// Requests a redraw and a layout pass, then marks the cached layout stale so the next Draw
        /// recomputes positions even at an unchanged size.
        /// </summary>
        public void InvalidateWidget()
        {
            Invalidate();
            ForceLayout();
            layout_ = Double.NaN;
        }

        /// <summary>
        /// Layout runs only when the width or the height changes.
        /// </summary>
        protected void LayoutIfNecessary(double width, double height)
        {
            // Example: after a layout at 400 by 300, a draw at 400 by 300 skips Layout, while a
            // draw at 400 by 320, or any draw after layout_ was reset to NaN, reruns it.
            if (width != layout_ || height != layout_height_)
            {
                layout_ = width;
                layout_height_ = height;
                Layout(width, height);
                Invalidate();
            }
        }

        /// <summary>
        /// Positions every line for the given size. In each case the branch CenterX values are set
        /// before the crossbar ends read them, and each crossbar's CenterY is set before branch and
        /// trunk ends read its Top or Bottom. Reordering these assignments would read stale
        /// coordinates.
        /// </summary>
        private void Layout(double width, double height) {

            if (no_p == 1)
            {
                // The single line is centered and spans the full height.
                puffclicker_v_new.CenterX = width / 2;
                puffclicker_v_new.Bottom = height;
                puffclicker_v_new.Top = 0;

            }
            else if (no_p == 2)
            {
                // Branches sit a quarter of the width either side of center. At width 400,
                // width/no_p is 200, so v_1 is at 100, v_2 at 300 and the trunk at 200.
                puffclicker_v_1.CenterX = (width / 2) - ((width / no_p) / 2);
                puffclicker_v_1.Top = 0;
                puffclicker_v_2.CenterX = (width / 2) + ((width / no_p) / 2);
                puffclicker_v_2.Top = 0;
                puffclicker_v_new.CenterX = (width / 2);
                // Both crossbar halves lie at one third of the height and meet at the trunk's x
                // position.
                puffclicker_h_1.CenterY = height / 3;
                puffclicker_h_1.Left = puffclicker_v_1.CenterX;
                puffclicker_h_1.Right = puffclicker_v_new.CenterX;

                puffclicker_h_2.CenterY = height / 3;
                puffclicker_h_2.Left = puffclicker_v_new.CenterX;
                puffclicker_h_2.Right = puffclicker_v_2.CenterX;

                // Branches run from the top down to the crossbar's bottom edge, and the trunk runs
                // from the crossbar's top edge to the bottom, so each meets the crossbar across
                // its full thickness.
                puffclicker_v_new.Bottom = height;
                puffclicker_v_1.Bottom = puffclicker_h_1.Bottom;
                puffclicker_v_2.Bottom = puffclicker_h_2.Bottom;
                puffclicker_v_new.Top = puffclicker_h_1.Top;

            }
            else if (no_p == 3)
            {
                // Branches are a third of the width apart. At width 300, v_1 is at 50, v_2 at 150
                // and v_3 at 250.
                puffclicker_v_1.CenterX = (width / 2) - ((width / no_p));
                puffclicker_v_1.Top = 0;
                puffclicker_v_2.CenterX = (width / 2);
                puffclicker_v_2.Top = 0;
                puffclicker_v_3.CenterX = (width / 2) + ((width / no_p));
                puffclicker_v_3.Top = 0;

                // h_1 runs between v_3 and v_2, and h_2 between v_2 and v_1, both at one third of
                // the height.
                puffclicker_h_1.CenterY = height / 3;
                puffclicker_h_1.Left = puffclicker_v_3.CenterX;
                puffclicker_h_1.Right = puffclicker_v_2.CenterX;

                puffclicker_h_2.CenterY = height / 3;
                puffclicker_h_2.Left = puffclicker_v_2.CenterX;
                puffclicker_h_2.Right = puffclicker_v_1.CenterX;

                puffclicker_v_new.CenterX = (width / 2);
                puffclicker_v_new.Bottom = height;
                // The middle branch and the trunk share CenterX, so together they form one line
                // from top to bottom.
                puffclicker_v_1.Bottom = puffclicker_h_2.Bottom;
                puffclicker_v_2.Bottom = puffclicker_h_1.Bottom;
                puffclicker_v_3.Bottom = puffclicker_h_1.Bottom;
                puffclicker_v_new.Top = puffclicker_h_1.Top;
            }
            else if (no_p == 4) {
                // Each branch is centered in one quarter of the width. At width 400 they fall at
                // 50, 150, 250 and 350, with the trunk at 200 between v_2 and v_3.
                puffclicker_v_1.CenterX = (width / no_p) / 2;
                puffclicker_v_1.Top = 0;
                puffclicker_v_2.CenterX = ((width / no_p) / 2) + (width / no_p);
                puffclicker_v_2.Top = 0;
                puffclicker_v_3.CenterX = ((width / no_p) / 2) + ((width / no_p)*2);
                puffclicker_v_3.Top = 0;
                puffclicker_v_4.CenterX = ((width / no_p) / 2) + ((width / no_p)*3);
                puffclicker_v_4.Top = 0;

                puffclicker_v_new.CenterX = (width / 2);
                puffclicker_v_new.Bottom = height;

                // The four segments chain left to right: v_1 to v_2, v_2 to the trunk, the trunk
                // to v_3, and v_3 to v_4.
                puffclicker_h_1.CenterY = height / 3;
                puffclicker_h_1.Left = puffclicker_v_1.CenterX;
                puffclicker_h_1.Right = puffclicker_v_2.CenterX;

                puffclicker_h_2.CenterY = height / 3;
                puffclicker_h_2.Left = puffclicker_v_2.CenterX;
                puffclicker_h_2.Right = puffclicker_v_new.CenterX;

                puffclicker_h_3.CenterY = height / 3;
                puffclicker_h_3.Left = puffclicker_v_new.CenterX;
                puffclicker_h_3.Right = puffclicker_v_3.CenterX;

                puffclicker_h_4.CenterY = height / 3;
                puffclicker_h_4.Left = puffclicker_v_3.CenterX;
                puffclicker_h_4.Right = puffclicker_v_4.CenterX;

                // Outer branches stop at the crossbar's bottom edge; inner ones stop at its top
                // edge.
                puffclicker_v_1.Bottom = puffclicker_h_1.Bottom;
                puffclicker_v_2.Bottom = puffclicker_h_2.Top;
                puffclicker_v_3.Bottom = puffclicker_h_3.Top;
                puffclicker_v_4.Bottom = puffclicker_h_4.Bottom;
                puffclicker_v_new.Top = puffclicker_h_1.Top;
            }
        }

        /// <summary>
        /// Lays out against the rectangle's size, then paints the lines for the current count.
        /// Horizontal segments are passed first and the trunk last.
        /// </summary>
        public override void Draw(ICanvas ctx, NGraphics.Rect rect)
        {
            LayoutIfNecessary(rect.Width, rect.Height);
            if (no_p == 1)
            {
                Bits.DrawBits(ctx, puffclicker_v_new);
            }
            else if (no_p == 2)
            {
                Bits.DrawBits(ctx, puffclicker_h_1, puffclicker_h_2, puffclicker_v_1, puffclicker_v_2, puffclicker_v_new);
            }
            else if (no_p == 3)
            {
                Bits.DrawBits(ctx, puffclicker_h_1, puffclicker_h_2, puffclicker_v_1, puffclicker_v_2, puffclicker_v_3, puffclicker_v_new);
            }
            else if (no_p == 4) {
                Bits.DrawBits(ctx, puffclicker_h_1, puffclicker_h_2, puffclicker_h_3, puffclicker_h_4, puffclicker_v_1, puffclicker_v_2, puffclicker_v_3, puffclicker_v_4,
                    puffclicker_v_new);
            }
        }
    
		protected override Xamarin.Forms.SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
		{
            // Measuring lays out against a fixed 1000 by 1000 box. Draw then lays out again once
            // it receives the real size, whenever that size differs from 1000 by 1000.
            LayoutIfNecessary(1000, 1000);
			// The width request is always 1000, whatever widthConstraint and heightConstraint are;
			// the height comes from XFullHeight.
			return new Xamarin.Forms.SizeRequest(new Xamarin.Forms.Size(1000, XFullHeight()));
		}
	}
}
