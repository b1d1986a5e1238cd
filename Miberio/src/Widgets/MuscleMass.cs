/*
 * A two-column dashboard tile that shows the latest "Muscle" reading up to the end of the widget's
 * target date, stacked as icon, tracker name and value. A refresh is started at construction, on
 * DateChanged, and on DataUpdated notices that name "Muscle". UpdateInner queries the data model
 * and returns a closure that applies the result through UpdateDisplay. UpdateDisplay ends in
 * InvalidateWidget, which clears the cached width so the next Draw lays everything out again.
 * MessageCenterUtils receives this instance at construction, and CloseDown passes it to
 * Unsubscribe.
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
    /// The widget showing latest Muscle Mass
    /// </summary>
    [WidgetDef]
    public class MuscleMass : NControlTapView, IWidget, IDataSubscriber
    {
        private IconBit icon_;
        private TextBit t0_, t2_;
        /// <summary>
        /// Fractions passed through NCM: MARGIN sets the gap above the icon, and ICON_HEIGHT sets
        /// the icon size.
        /// </summary>
        private double MARGIN = 0.1, ICON_HEIGHT = 0.7;
        private Updater updater_;
        private double layout_ = double.NaN;

        protected WidgetServices Factory { get; private set; }

        static public string Category = WidgetCategory.BODY_COMPOSITION;
        static public string Title = Catalog.MarkString("Muscle Mass");
        static public string Description = Catalog.MarkString("Displays your most recent muscle mass measurement");

        public MuscleMass(WidgetServices factory) : base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
        {
            Factory = factory;

            updater_ = new Updater("Muscle Mass Widget", 20, UpdateInner);

            icon_ = new IconBit(Graphics, "tracker_icon_weight", NCM(ICON_HEIGHT));
            t0_ = new TextBit(Graphics, factory.LargeFont) { Text = Catalog.GetString(TrackerLabels.MUSCLE_MASS), Color = Theme.GetTheme().DashboardWidgetTrackerNameColor };
            // Starts as "--" in the no-value colour until the first update supplies a reading.
            t2_ = new TextBit(Graphics, factory.ExtraLargeFont) { Text = "--", Color = Theme.GetTheme().NoValueTextColor };

            MessageCenterUtils.DataUpdated(this);
            // Prod it into life
            updater_.Run(0);
        }

        /// <summary>
        /// A null names set counts as a change to everything. Otherwise, only a set containing
        /// "Muscle", the same type string UpdateInner queries, starts a refresh.
        /// </summary>
        public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
        {
            // Respond to changes in data.
            if (names == null || names.Contains("Muscle"))
                updater_.Run(0);
        }

        ~MuscleMass()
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
            // The bound is the midnight after the target day. For example, a target of 14:30 gives
            // 00:00 of the next day, so the time part of TargetDate has no effect.
            DateTime end_of_day = when.AddDays(1);
            NumericItem musclev = dm.GetLatestNumericItemForType("Muscle", end_of_day);

            // The reading is captured in the closure, so the display changes only when the
            // returned action is invoked, not while the query runs.
            return () => UpdateDisplay(musclev);
        }

        /// <summary>
        /// Update the display
        /// </summary>
        private void UpdateDisplay(NumericItem musclev)
        {
            if (musclev == null)
            {
                t2_.Text = "--";
                AccessibilityLabel = Catalog.GetString("Muscle Mass not recorded", "Accessibility text");
            }
            else
            {
                t2_.Text = MetaData.MUSCLE_MASS.ToHumanString(musclev.Value);
                // The colour comes from MetaData.MUSCLE_MASS.ragColor for this value, given the
                // theme's value colour.
                t2_.Color = MetaData.MUSCLE_MASS.ragColor(musclev.Value, Theme.GetTheme().DashboardWidgetValueColor, double.NaN);
                // The label is built from t2_.Text, so the spoken value matches the formatted
                // value on screen.
                AccessibilityLabel = string.Format(Catalog.GetString("Muscle Mass {0}", "Accessibility text"), t2_.Text);
            }
            InvalidateWidget();
        }

        // Layout the tracker
        private void Layout(double width)
        {
            double m = NCM(MARGIN);
            icon_.Top = m;
            // Each item's Top is taken from the Bottom of the item above, so icon_ must be placed
            // before t0_, and t0_ before t2_.
            t0_.Top = icon_.Bottom;
            t0_.CenterX = width / 2;
            icon_.CenterX = width / 2;
            t2_.Top = t0_.Bottom;
            t2_.CenterX = width / 2;
        }

        public override void OnTap(double point_x, double point_y)
        {
            // Shou a page showing Muscle Mass.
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
            // Lays out at the same fixed 60-unit width it requests; Draw lays out again if the
            // real width differs.
            LayoutIfNecessary(60.0);
            return new SizeRequest(new Xamarin.Forms.Size(60.0, XFullHeight()));
        }
    }
}
