/*
 * A one-slot quick-measure tile that draws a centred peak flow device icon over the themed
 * background. Tapping it opens a peak flow measuring page, and that page's completion callback
 * pops the page again. The constructor sets up the icon and calls Update. After a fixed delay,
 * Update posts the accessibility label and an invalidation to the main thread. The tile subscribes
 * to no notifications, so DateChanged and CloseDown have nothing to do. Layout is cached by width
 * in layout_.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SelviTro;
using Vernacular;
using Xamarin.Forms;
using NGraphics;
using Rect = NGraphics.Rect;
using Size = Xamarin.Forms.Size;

namespace Miberio.Widgets
{
	/// <summary>
	/// Widget that takes a quick peak flow measurement
	/// </summary>
	[WidgetDef]
    public class MeasurePeakFlow : NControlTapView, IWidget
    {
        protected WidgetServices Factory { get; private set; }
        public static string Category = WidgetCategory.QUICK_MEASURE;
        public static string Title = Catalog.MarkString("Peak Flow", null);
        public static string Description = Catalog.MarkString("Take a quick measurement with your Miberio SmartOne Peak Flow", null);

        double ICON_HEIGHT = 0.7;
		IconBit        icon_;

        public MeasurePeakFlow(WidgetServices factory) : base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
        {
            this.Factory = factory;
            icon_ = new IconBit(Graphics, NCM(ICON_HEIGHT)) { Name = "device_icon_peakflow" };
            Update();
        }

        public int GetSpan()
        {
            // One slot, compared with the two used by the value-display widgets.
            return 1;
        }

        void Update()
        {
            // Task.Delay takes milliseconds, so the delay constant is cast to int. The label is
            // not set until that delay has elapsed.
            Task.Delay((int)AnimateDelays.TOTALDELAY).ContinueWith( (t) => {
                string label = Catalog.GetString("Take a quick measurement with your Miberio SmartOne Peak Flow", "Accessibility text");
                // The label change and invalidation are posted to the main thread because they
                // touch the view from a task continuation.
                Device.BeginInvokeOnMainThread(() =>
                {
                    this.AccessibilityLabel = label;
                    InvalidateWidget();
                });
            });
        }

        /// <summary>
        /// Width of the last layout. NaN forces a layout because it never equals a width.
        /// </summary>
        double layout_ = double.NaN;

        void Layout(double width)
        {
            icon_.CenterX = width / 2;
            // Centres vertically on half of NCM(Sizes.WidgetHeightDouble), not on the height of
            // the rectangle being drawn.
            icon_.CenterY = NCM(Sizes.WidgetHeightDouble) / 2;
        }

        void MeasureComplete(IList<string> trackers, String source)
        {
            // Completion callback given to the measure page. It ignores the tracker list and
            // source, and only pops the current page.
            CommonApp.CurrentCommonApp.Pop();
        }

        public override void OnTap(double point_x, double point_y)
        {
            // The page is built before the push, with MeasureComplete as its callback, and is
            // handed over through the factory lambda.
            PeakFlowPage page = PeakFlowPage.Measure(this.MeasureComplete);
            IMiberioEx.PushDirectIfNot<PeakFlowPage>(CommonApp.CurrentCommonApp, () => { return page; }, Direction.RightToLeft);
        }

        public void DateChanged()
        {
        }

        public void CloseDown()
        {
        }

        public void InvalidateWidget()
        {
            this.Invalidate();
            base.ForceLayout();
            layout_ = double.NaN;
        }

        protected void LayoutIfNecessary(double width)
        {
            // Example: after InvalidateWidget the cache is NaN, so a draw at width 120 re-centres
            // the icon; a repeat draw at 120 does nothing.
            if (width != layout_)
            {
                layout_ = width;
                Layout(width);
                this.Invalidate();
            }
        }

        public override void Draw(ICanvas ctx, Rect rect)
        {
            LayoutIfNecessary(rect.Width);
            var theme = Theme.GetTheme();
            theme.DrawWidgetBackground(Factory.Graphics, ctx, rect);
            Bits.DrawBits(ctx, icon_);
        }

        protected override Xamarin.Forms.SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            // Measures at a fixed width of 60 with the full widget height, laying out at 60 first.
            LayoutIfNecessary(60);
            return new Xamarin.Forms.SizeRequest(new Size(60, XFullHeight()));
        }
    }
}
