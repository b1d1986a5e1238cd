/*
 * A dashboard widget that opens a Bluetooth peak-flow measurement page when tapped. It draws a
 * device icon at the top and a "tap" prompt with a small icon at the bottom. After a delay, Update
 * sets the icon names and accessibility label on the main thread and invalidates the widget.
 * Layout is computed lazily: layout_ holds the width last laid out, and InvalidateWidget clears it
 * so the next Draw or OnMeasure repositions everything. The measurement page pops itself through
 * MeasureComplete, and its change-device callback pushes the reset page.
 */
namespace Miberio.Widgets
{

    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    using NGraphics;

    using XView = Xamarin.Forms.View;
    using StackOrientation = Xamarin.Forms.StackOrientation;

    [WidgetDef]
    public class MeasureSpirometer : NControlTapView, IWidget
    {
        public static String Category = WidgetCategory.QUICK_MEASURE;
        public static String Title = Vernacular.Catalog.MarkString("Measure Spirometer");
        public static String Description = Vernacular.Catalog.MarkString("Take a quick measurement with your Spirometer @Home");
        public static bool AsthmaWidget = true;
        public static bool RespiratoryWidget = true;

        protected WidgetServices Factory { get; private set; }

        private double ICON_HEIGHT = 1.1;

        private IconBit icon_;
        private IconBit icon2_;
        private TextBit t0_;

        double layout_ = Double.NaN;

        public MeasureSpirometer(WidgetServices factory) : base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
        {
            this.Factory = factory;

            // The icons are created without names; Update assigns them after its delay.
            icon_ = new IconBit(Graphics, NCM(ICON_HEIGHT));
            icon2_ = new IconBit(Graphics, NCM(0.5));

            t0_ = new TextBit(Graphics, Factory.LargeFont)
            {
                Text = Vernacular.Catalog.GetString("Tap to take a reading now"),
                Color = Theme.GetTheme().DashboardWidgetTrackerNameColor
            };

            this.Update();
        }

        public int GetSpan()
        {
            // The widget asks for a span of 4.
            return 4;
        }

        private void Update()
        {
            // Waits for the widget animation delay before filling in, then runs the rest on a
            // thread-pool continuation.
            Task.Delay((int)AnimateDelays.TOTALDELAY).ContinueWith((Task t) =>
            {
                string alabel = Vernacular.Catalog.GetString("Take a quick measurement with your Spirometer @Home", "Accessibility text");

                CommonApp.CurrentCommonApp.getDataModel().GetLatestNumericItemForType("Peak-Flow",
                Factory.TargetDate.Date.AddDays(1.0d));

                // Icon names, the accessibility label and invalidation are UI changes, so they are
                // marshalled to the main thread.
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                 {
                     this.icon_.Name = "device_fvc_spiro";
                     this.icon2_.Name = "tap";
                     this.AccessibilityLabel = alabel;
                     this.InvalidateWidget();
                 });
            });
        }


        private void Layout(double width)
        {
            this.icon_.CenterX = width / 2;
            this.icon_.Top = NCM(0.1);
            // Positions the text 5 units right of the icon's centre near the bottom. The tap icon
            // goes 10 units left of the text and is vertically centred on it, so t0_ must be
            // placed before icon2_.
            this.t0_.CenterX = this.icon_.CenterX + 5;
            this.t0_.Bottom = NCM(Sizes.WidgetHeightDouble- 0.1);
            this.icon2_.Right = this.t0_.Left - 10;
            this.icon2_.CenterY = this.t0_.CenterY;
        }


        // device callback
        private void MeasureComplete(IList<String> trackers, string source)
        {
            CommonApp.CurrentCommonApp.PopDirect();
        }

        public override void OnTap(double point_x, double point_y)
        {
            // The page is built before the push; the factory lambda returns this same instance.
            BluetoothPeakFlow2View page = new BluetoothPeakFlow2View(MeasureComplete, ChangeDevice);
            CommonApp.CurrentCommonApp.PushDirectIfNot<BluetoothPeakFlow2View>(() => { return page; }, Direction.RightToLeft);
        }

        public void DateChanged()
        {
        }

        private void ChangeDevice()
        {
            CommonApp.CurrentCommonApp.PushDirect(new PeakFlow2Reset(), Direction.TopToBottom);
        }

        public Xamarin.Forms.Color DefaultBGColor()
        {
            return Theme.GetTheme().DashboardWidgetBGColor;
        }

        public void CloseDown()
        {
        }

        public void InvalidateWidget()
        {
            this.Invalidate();
            this.ForceLayout();
            // NaN never equals any width, so the next LayoutIfNecessary always lays out again.
            this.layout_ = Double.NaN;

        }

        protected void LayoutIfNecessary(double width)
        {
            // Recomputes positions only when the width differs from the one last laid out.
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
            Theme.GetTheme().DrawWidgetBackground(this.Factory.Graphics, ctx, rect);
            // Bits are drawn in this order, so later ones paint over earlier ones.
            Bits.DrawBits(ctx, this.icon_, this.t0_, this.icon2_);
         }

        protected override Xamarin.Forms.SizeRequest OnMeasure (double widthConstraint, double heightConstraint)
        {
            // The widget always requests a width of 60 and lays out for that width.
            LayoutIfNecessary(60);
            return new Xamarin.Forms.SizeRequest (new Xamarin.Forms.Size(60, this.XFullHeight ()));
        }
    }
}
