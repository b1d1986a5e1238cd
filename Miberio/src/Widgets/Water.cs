/*
 * A two-column dashboard tile that shows the latest "Water" reading up to the end of the target
 * date, laid out as icon, tracker name and value from top to bottom. A refresh is triggered at
 * construction, on DateChanged, and when DataUpdated names "Water". UpdateInner reads the data
 * model and returns a closure that applies the reading through UpdateDisplay. UpdateDisplay calls
 * InvalidateWidget, whose NaN reset makes the next Draw lay everything out again. CloseDown passes
 * the instance to MessageCenterUtils.Unsubscribe after construction registered it with
 * MessageCenterUtils.
 */
using System;
using System.Collections.Generic;

using NGraphics;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Vernacular;

using SelviTro;
using Rect = NGraphics.Rect;

namespace Miberio.Widgets
{
    /// <summary>
    /// The widget showing latest Water
    /// </summary>
    [WidgetDef]
    public class Water : NControlTapView, IWidget, IDataSubscriber
    {
        private IconBit icon_;
        private TextBit t0_, t2_;
        /// <summary>
        /// Fractions passed through NCM: MARGIN for the space above the icon, and ICON_HEIGHT for
        /// the icon's size.
        /// </summary>
        private double MARGIN = 0.1, ICON_HEIGHT = 0.7;
        private Updater updater_;
        private double layout_ = double.NaN;

        protected WidgetServices Factory { get; private set; }

        static public string Category = WidgetCategory.BODY_COMPOSITION;
        static public string Title = Catalog.MarkString("Body Water");
        static public string Description = Catalog.MarkString("Displays your most recent body water measurement");

        public Water(WidgetServices factory) : base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
        {
            Factory = factory;

            updater_ = new Updater("Water Widget", 20, UpdateInner);

            icon_ = new IconBit(Graphics, "tracker_icon_weight", NCM(ICON_HEIGHT));
            t0_ = new TextBit(Graphics, factory.LargeFont) { Text = Catalog.GetString(TrackerLabels.BODY_WATER), Color = Theme.GetTheme().DashboardWidgetTrackerNameColor };
            // Shows "--" in the no-value colour until UpdateDisplay gets a reading.
            t2_ = new TextBit(Graphics, factory.ExtraLargeFont) { Text = "--", Color = Theme.GetTheme().NoValueTextColor };

            MessageCenterUtils.DataUpdated(this);
            // Prod it into life
            updater_.Run(0);
        }

        /// <summary>
        /// A null names set refreshes unconditionally; otherwise the set must contain "Water", the
        /// type string UpdateInner queries.
        /// </summary>
        public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
        {
            // Respond to changes in data.
            if (names == null || names.Contains("Water"))
                updater_.Run(0);
        }

        ~Water()
        {
        }

        public void CloseDown()
        {
            MessageCenterUtils.Unsubscribe(this);
        }

        public int GetSpan()
        {
            return 2;
        }

        public void DateChanged()
        {
            updater_.Run(0);
        }

        private Action UpdateInner()
        {
            DataModel dm = CommonApp.CurrentCommonApp.getDataModel();

            DateTime when = Factory.TargetDate.Date;
            // Midnight after the target day. For example, a TargetDate at 18:00 gives 00:00 the
            // following day, so the time part is irrelevant.
            DateTime end_of_day = when.AddDays(1);
            NumericItem waterv = dm.GetLatestNumericItemForType("Water", end_of_day);

            // The reading is captured here, and the labels change only when the returned action is
            // invoked.
            return () => UpdateDisplay(waterv);
        }

        /// <summary>
        /// Update the display
        /// </summary>
        private void UpdateDisplay(NumericItem waterv)
        {
            // When there is no reading, only the text and accessibility label are reset; the
            // colour is left as it was.
            if (waterv == null)
            {
                t2_.Text = "--";
                AccessibilityLabel = Catalog.GetString("Body water % not recorded", "Accessibility text");
            }
            else
            {
                t2_.Text = MetaData.BODY_WATER.ToHumanString(waterv.Value);
                t2_.Color = MetaData.BODY_WATER.ragColor(waterv.Value, Theme.GetTheme().DashboardWidgetValueColor, double.NaN);
                // Formats t2_.Text, so the spoken value matches the one drawn.
                AccessibilityLabel = string.Format(Catalog.GetString("Body water {0}", "Accessibility text"), t2_.Text);
            }
            InvalidateWidget();
        }

        // Layout the tracker
        private void Layout(double width)
        {
            double m = NCM(MARGIN);
            icon_.Top = m;
            // Each element's Top is taken from the Bottom of the one above, so the icon, name,
            // value order must hold.
            t0_.Top = icon_.Bottom;
            t0_.CenterX = width / 2;
            icon_.CenterX = width / 2;
            t2_.Top = t0_.Bottom;
            t2_.CenterX = width / 2;
        }

        public override void OnTap(double point_x, double point_y)
        {
            CommonApp.CurrentCommonApp.PushDirectIfNot<CompositionPage>(() => new CompositionPage(0, Factory.TargetDate.Date), Direction.RightToLeft);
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
            Bits.DrawBits(ctx, icon_, t0_, t2_);
        }

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            // Lays out at the fixed 60-unit width it reports; Draw lays out again if the real
            // width differs.
            LayoutIfNecessary(60.0);
            return new SizeRequest(new Xamarin.Forms.Size(60.0, XFullHeight()));
        }
    }
}
