/*
 * A two-column dashboard tile that shows the latest "Neck-Size" reading up to the end of the
 * target date, as icon, tracker name and value stacked top to bottom. Construction, DateChanged
 * and matching DataUpdated notices all call updater_.Run(0). UpdateInner queries the data model
 * and hands back a closure that calls UpdateDisplay with the reading. Every display change ends in
 * InvalidateWidget, so the next Draw repeats the layout. A tap opens the manual data entry page
 * rather than a chart.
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
    /// The widget showing latest Neck Size
    /// </summary>
    [WidgetDef]
    public class NeckSize : NControlTapView, IWidget, IDataSubscriber
    {
        private IconBit icon_;
        private TextBit t0_, t2_;
        /// <summary>
        /// Both values are fractions turned into drawing units by NCM: MARGIN for the space above
        /// the icon, and ICON_HEIGHT for its size.
        /// </summary>
        private double MARGIN = 0.1, ICON_HEIGHT = 0.7;
        private Updater updater_;
        private double layout_ = double.NaN;

        protected WidgetServices Factory { get; private set; }

        static public string Category = WidgetCategory.BODY_COMPOSITION;
        static public string Title = Catalog.MarkString("Neck Size");
        static public string Description = Catalog.MarkString("Displays your most recent neck size measurement");

        public NeckSize(WidgetServices factory) : base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
        {
            Factory = factory;

            updater_ = new Updater("Water Widget", 20, UpdateInner);

            icon_ = new IconBit(Graphics, "tracker_icon_measurement", NCM(ICON_HEIGHT));
            t0_ = new TextBit(Graphics, factory.LargeFont) { Text = Catalog.GetString(TrackerLabels.NECK_SIZE), Color = Theme.GetTheme().DashboardWidgetTrackerNameColor };
            // The placeholder "--" in the no-value colour stays until UpdateDisplay receives a
            // reading.
            t2_ = new TextBit(Graphics, factory.ExtraLargeFont) { Text = "--", Color = Theme.GetTheme().NoValueTextColor };

            MessageCenterUtils.DataUpdated(this);
            // Prod it into life
            updater_.Run(0);
        }

        /// <summary>
        /// Null names is taken as "anything may have changed". A non-null set must contain
        /// "Neck-Size", matching the string queried in UpdateInner, or no refresh starts.
        /// </summary>
        public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
        {
            // Respond to changes in data.
            if (names == null || names.Contains("Neck-Size"))
                updater_.Run(0);
        }

        ~NeckSize()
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
            // Midnight after the target day. A TargetDate of 09:15 and one of 23:59 on the same
            // day give the same bound.
            DateTime end_of_day = when.AddDays(1);
            NumericItem neckv = dm.GetLatestNumericItemForType("Neck-Size", end_of_day);

            // The query result is held in the closure, so labels change only when the returned
            // action runs.
            return () => UpdateDisplay(neckv);
        }

        /// <summary>
        /// Update the display
        /// </summary>
        private void UpdateDisplay(NumericItem neckv)
        {
            // With no reading, only the text and accessibility label change; t2_.Color keeps
            // whatever colour it last had.
            if (neckv == null)
            {
                t2_.Text = "--";
                AccessibilityLabel = Catalog.GetString("Neck size not recorded", "Accessibility text");
            }
            else
            {
                t2_.Text = MetaData.NECK_SIZE.ToHumanString(neckv.Value);
                t2_.Color = MetaData.NECK_SIZE.ragColor(neckv.Value, Theme.GetTheme().DashboardWidgetValueColor, double.NaN);
                // Formats the already-converted display text, so the spoken and shown values
                // agree.
                AccessibilityLabel = string.Format(Catalog.GetString("Neck size {0}", "Accessibility text"), t2_.Text);
            }
            InvalidateWidget();
        }

        // Layout the tracker
        private void Layout(double width)
        {
            double m = NCM(MARGIN);
            icon_.Top = m;
            // t0_ hangs from the icon's bottom edge and t2_ from t0_'s, so these assignments must
            // keep this top-down order.
            t0_.Top = icon_.Bottom;
            t0_.CenterX = width / 2;
            icon_.CenterX = width / 2;
            t2_.Top = t0_.Bottom;
            t2_.CenterX = width / 2;
        }

        public override void OnTap(double point_x, double point_y)
        {
            // Opens ManualData with null and "composition" as arguments, unlike the muscle and
            // water tiles, which open a CompositionPage.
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
            // Lays out for the fixed 60-unit width it reports; a different width in Draw triggers
            // another layout.
            LayoutIfNecessary(60.0);
            return new SizeRequest(new Xamarin.Forms.Size(60.0, XFullHeight()));
        }
    }
}
