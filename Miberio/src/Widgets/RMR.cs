/*
 * A two-column dashboard tile that derives a resting metabolic rate from the latest "Fat" and
 * "Weight" readings up to the end of the target date. Construction, DateChanged and DataUpdated
 * notices naming either input trigger updater_.Run(0). UpdateInner fetches both readings and
 * returns a closure that computes and displays the value in UpdateDisplay. The layout stacks icon,
 * name and value, and is redone after each InvalidateWidget because the cached width is reset to
 * NaN.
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
    /// The widget showing latest RMR
    /// </summary>
    [WidgetDef]
    public class RMR : NControlTapView, IWidget, IDataSubscriber
    {
        private IconBit icon_;
        private TextBit t0_, t2_;
        /// <summary>
        /// NCM turns these fractions into drawing units: MARGIN for the gap above the icon, and
        /// ICON_HEIGHT for the icon size.
        /// </summary>
        private double MARGIN = 0.1, ICON_HEIGHT = 0.7;
        private Updater updater_;
        private double layout_ = double.NaN;

        protected WidgetServices Factory { get; private set; }

        static public string Category = WidgetCategory.BODY_COMPOSITION;
        static public string Title = Catalog.MarkString("Resting Metabolic Rate");
        static public string Description = Catalog.MarkString("Displays your most recent resting metabolic rate");

        public RMR(WidgetServices factory) : base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
        {
            Factory = factory;

            updater_ = new Updater("RMR Widget", 20, UpdateInner);

            icon_ = new IconBit(Graphics, "tracker_icon_bmi", NCM(ICON_HEIGHT));
            t0_ = new TextBit(Graphics, factory.LargeFont) { Text = Catalog.GetString(TrackerLabels.RMR), Color = Theme.GetTheme().DashboardWidgetTrackerNameColor };
            // The displayed value starts as "--" in the no-value colour until the first update.
            t2_ = new TextBit(Graphics, factory.ExtraLargeFont) { Text = "--", Color = Theme.GetTheme().NoValueTextColor };

            MessageCenterUtils.DataUpdated(this);
            // Prod it into life
            updater_.Run(0);
        }

        /// <summary>
        /// Reacts to "Weight" or "Fat" because both feed the computed value; a null names set
        /// forces a refresh as well.
        /// </summary>
        public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
        {
            // Respond to changes in data.
            if (names == null || names.Contains("Weight") || names.Contains("Fat"))
                updater_.Run(0);
        }

        ~RMR()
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
            // The bound is the midnight after the target day, so any time of day in TargetDate
            // gives the same two queries.
            DateTime end_of_day = when.AddDays(1);
            NumericItem fat = dm.GetLatestNumericItemForType("Fat", end_of_day);
            // The two queries are independent, so the fat and weight readings used need not come
            // from the same measurement time.
            NumericItem weight = dm.GetLatestNumericItemForType("Weight", end_of_day);

            // Both readings are captured together, so UpdateDisplay sees a consistent pair even if
            // the data changes later.
            return () => UpdateDisplay(fat, weight);
        }

        /// <summary>
        /// Update the display
        /// </summary>
        private void UpdateDisplay(NumericItem fat, NumericItem weight)
        {
            // Both inputs are needed; if either is missing, "--" is shown rather than a partial
            // result.
            if (fat == null || weight == null)
            {
                t2_.Text = "--";
                AccessibilityLabel = Catalog.GetString("RMR not recorded", "Accessibility text");
            }
            else
            {
                // Fat is treated as a percentage of weight to get the lean part. For example,
                // weight 80 and fat 25 give 80 − 80 × 25 / 100 = 60, then 370 + 21.6 × 60 = 1666.
                double rmrv = 370 + 21.6 * (weight.Value - (weight.Value * fat.Value) / 100);
                t2_.Text = MetaData.RMR.ToHumanString(rmrv);
                t2_.Color = MetaData.RMR.ragColor(rmrv, Theme.GetTheme().DashboardWidgetValueColor, double.NaN);
                // The label reuses the formatted text, so the spoken value matches the one drawn.
                AccessibilityLabel = string.Format(Catalog.GetString("RMR {0}", "Accessibility text"), t2_.Text);
            }
            InvalidateWidget();
        }

        // Layout the tracker
        private void Layout(double width)
        {
            double m = NCM(MARGIN);
            icon_.Top = m;
            // Each element's Top depends on the Bottom of the one above, so the order icon, name,
            // value must be kept.
            t0_.Top = icon_.Bottom;
            t0_.CenterX = width / 2;
            icon_.CenterX = width / 2;
            t2_.Top = t0_.Bottom;
            t2_.CenterX = width / 2;
        }

        public override void OnTap(double point_x, double point_y)
        {
            // Shou a page showing RMR.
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
            // Lays out at the fixed 60-unit width it returns; Draw lays out again at the real
            // width if it differs.
            LayoutIfNecessary(60.0);
            return new SizeRequest(new Xamarin.Forms.Size(60.0, XFullHeight()));
        }
    }
}
