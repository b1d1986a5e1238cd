/*
 * A two-column dashboard tile that shows the latest "Waist-hip ratio" reading up to the end of the
 * target date, stacking icon, tracker name and value. updater_.Run(0) is called at construction,
 * on DateChanged and on matching DataUpdated notices. UpdateInner queries the data model and
 * returns a closure that updates the text in UpdateDisplay. Layout shortens the tracker name with
 * "..." if it overflows, and a tap opens manual data entry.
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
    /// The widget showing latest WaistHip
    /// </summary>
    [WidgetDef]
    public class WaistHip : NControlTapView, IWidget, IDataSubscriber
    {
        private IconBit icon_;
        private TextBit t0_, t2_;
        /// <summary>
        /// Converted by NCM: MARGIN is the top gap and the unit for the truncation limits, and
        /// ICON_HEIGHT sets the icon size.
        /// </summary>
        private double MARGIN = 0.1, ICON_HEIGHT = 0.7;
        private Updater updater_;
        private double layout_ = double.NaN;

        protected WidgetServices Factory { get; private set; }

        static public string Category = WidgetCategory.BODY_COMPOSITION;
        static public string Title = Catalog.MarkString("Waist-hip Ratio");
        static public string Description = Catalog.MarkString("Displays your most recent waist hip ratio measurement");

        public WaistHip(WidgetServices factory) : base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
        {
            Factory = factory;

            updater_ = new Updater("Waist-hip Ratio Widget", 20, UpdateInner);

            icon_ = new IconBit(Graphics, "tracker_icon_measurement", NCM(ICON_HEIGHT));
            t0_ = new TextBit(Graphics, factory.LargeFont) { Text = Catalog.GetString(TrackerLabels.WAIST_HIP), Color = Theme.GetTheme().DashboardWidgetTrackerNameColor };
            // The value shows "--" in the no-value colour until the first update.
            t2_ = new TextBit(Graphics, factory.ExtraLargeFont) { Text = "--", Color = Theme.GetTheme().NoValueTextColor };

            MessageCenterUtils.DataUpdated(this);
            // Prod it into life
            updater_.Run(0);
        }

        /// <summary>
        /// Null names refreshes in every case; otherwise only a set containing "Waist-hip ratio",
        /// exactly as queried in UpdateInner, does.
        /// </summary>
        public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
        {
            // Respond to changes in data.
            if (names == null || names.Contains("Waist-hip ratio"))
                updater_.Run(0);
        }

        ~WaistHip()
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
            // Next midnight after the target day; a TargetDate at any time of that day yields the
            // same bound.
            DateTime end_of_day = when.AddDays(1);
            NumericItem hipv = dm.GetLatestNumericItemForType("Waist-hip ratio", end_of_day);

            // The query result is captured, so the labels change only when the returned action is
            // run.
            return () => UpdateDisplay(hipv);
        }

        /// <summary>
        /// Update the display
        /// </summary>
        private void UpdateDisplay(NumericItem hipv)
        {
            if (hipv == null)
            {
                t2_.Text = "--";
                AccessibilityLabel = Catalog.GetString("Waist hip ratio not recorded", "Accessibility text");
            }
            else
            {
                t2_.Text = MetaData.WAIST_HIP.ToHumanString(hipv.Value);
                t2_.Color = MetaData.WAIST_HIP.ragColor(hipv.Value, Theme.GetTheme().DashboardWidgetValueColor, double.NaN);
                // Uses the formatted t2_.Text, so the spoken ratio matches the one shown.
                AccessibilityLabel = string.Format(Catalog.GetString("Waist hip ratio {0}", "Accessibility text"), t2_.Text);
            }
            InvalidateWidget();
        }

        // Layout the tracker
        private void Layout(double width)
        {
            double m = NCM(MARGIN);
            icon_.Top = m;
            // Top positions chain downward from the icon, so icon_, then t0_, then t2_ must be
            // placed in that order.
            t0_.Top = icon_.Bottom;
            // Resets to the full name, since a previous Layout may have left a truncated text in
            // t0_.
            t0_.Text = Catalog.GetString(TrackerLabels.WAIST_HIP);

            t0_.CenterX = width / 2;
            // Shortening starts only if the centred name passes width − m.
            if (t0_.Right > width - m)
            {
                // Characters are trimmed until Right is within width − 4m, recentring after each
                // cut. For example, if m were 5 and width 100, trimming starts above 95 and stops
                // at or below 80, leaving room for the ellipsis.
                while (t0_.Right > width - (m * 4))
                {
                    t0_.Text = t0_.Text.Remove(t0_.Text.Length - 1);
                    t0_.CenterX = width / 2;
                }
                // Appending "..." changes the text width, so the name is centred again.
                t0_.Text = t0_.Text + "...";
                t0_.CenterX = width / 2;
            }

            icon_.CenterX = width / 2;
            t2_.Top = t0_.Bottom;
            t2_.CenterX = width / 2;
        }

        public override void OnTap(double point_x, double point_y)
        {
            // Opens ManualData with null and "composition" rather than a chart page.
            CommonApp.CurrentCommonApp.PushDirectIfNot<ManualData>(() => new ManualData(null, "composition"), Direction.RightToLeft);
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
            // Measures with a width of 1000, so the first layout and any truncation use that
            // width; Draw repeats them at the actual width.
            LayoutIfNecessary(1000.0);
            return new SizeRequest(new Xamarin.Forms.Size(1000.0, XFullHeight()));
        }
    }
}
