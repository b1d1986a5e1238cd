/*
 * A one-column dashboard tile that shows only a device icon and, when tapped, opens a measurement
 * page whose completion callback pops that page again. Draw and OnMeasure both go through
 * LayoutIfNecessary, which re-centres the icon only when the width differs from the cached one or
 * after InvalidateWidget has cleared it. The accessibility label is set after a delay, on the main
 * thread, and that step also forces a redraw.
 */
using System.Threading.Tasks;
using System.Collections.Generic;

using NGraphics;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Vernacular;

using SelviTro;

using ZXing;
using ZXing.Net.Mobile.Forms;
using Rect = NGraphics.Rect;

namespace Miberio.Widgets
{
    [WidgetDef]
    public class MeasureWeight : NControlTapView, IWidget
    {
        static public string Category = WidgetCategory.QUICK_MEASURE;
        static public string Title = Catalog.MarkString("Body Analyser");
        static public string Description = Catalog.MarkString("Take a quick measurement with your Miberio Body Analyser");

        protected WidgetServices Factory { get; private set; }

        private IconBit icon_;

        private double ICON_HEIGHT = 0.6;
        /// <summary>
        /// Width the icon was last laid out for. NaN never compares equal to anything, so the first
        /// LayoutIfNecessary call, and the first one after InvalidateWidget, always lay out.
        /// </summary>
        private double layout_ = double.NaN;

        public MeasureWeight(WidgetServices factory) : base (CommonApp.CurrentCommonApp.getGraphicsPlatform())
        {
            Factory = factory;
            icon_ = new IconBit(Graphics, NCM(ICON_HEIGHT)) { Name="device_icon_body_analyser" };
            Update();
        }

        public int GetSpan()
        {
            return 1;
        }

        private void Update()
        {
            // Task.Delay takes milliseconds. This continuation is not tied to the UI thread, so
            // the label change and redraw below are posted to the main thread.
            Task.Delay((int)AnimateDelays.TOTALDELAY).ContinueWith((t) =>
            {
                var s = Catalog.GetString("Take a quick measurement with your Miberio Body Analyser", "Accessibility text");
                Device.BeginInvokeOnMainThread(() =>
                {
                    AccessibilityLabel = s;
                    InvalidateWidget();
                });
            });

        }

        // Layout the tracker
        private void Layout(double width)
        {
            icon_.CenterX = width / 2;
            // The vertical centre comes from the standard widget height rather than the drawn
            // rect, so it does not change with the height Draw receives.
            icon_.CenterY = NCM(Sizes.WidgetHeightDouble) / 2;
        }

        void MeasureComplete(IList<string> trackers, string source)
        {
            // Pops the page pushed in OnTap; the trackers and source passed in are ignored.
            CommonApp.CurrentCommonApp.Pop();
        }

        /// <summary>
        /// Handle user tap
        /// </summary>
        /// <param name="point_x">X</param>
        /// <param name="point_y">Y.</param>
        public override void OnTap(double point_x, double point_y)
        {
            // The page is built before the push, so the factory lambda returns this same instance
            // with MeasureComplete already wired in as its callback.
            CompositionPage page = CompositionPage.Measure(MeasureComplete);
            CommonApp.CurrentCommonApp.PushDirectIfNot<CompositionPage>(() => page, Direction.RightToLeft);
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
            this.ForceLayout();
            layout_ = double.NaN;
        }

        protected void LayoutIfNecessary(double width)
        {
            if (width != layout_)
            {
                layout_ = width;
                Layout(width);
                Invalidate();
            }
        }

        /// <summary>
        /// When drawing,
        ///  1) set us for the current rect,
        ///  2) draw the background, which for a widget is just the standard white background for empty space,
        ///  3) draw the embodied tracker
        /// </summary>
        /// <param name="ctx">Context</param>
        /// <param name="rect">Rect.</param>
        public override void Draw(ICanvas ctx, Rect rect)
        {
            LayoutIfNecessary(rect.Width);
            Theme.GetTheme().DrawWidgetBackground(Factory.Graphics, ctx, rect);
            Bits.DrawBits(ctx, icon_);
        }

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            // Lays out at the fixed 60-unit width it asks for; if Draw later gets a different
            // width, LayoutIfNecessary lays out again.
            LayoutIfNecessary(60.0);
            return new SizeRequest(new Xamarin.Forms.Size(60.0, XFullHeight()));
        }
    }
}
