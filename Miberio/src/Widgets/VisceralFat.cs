/*
 * A two-column dashboard tile that shows the latest "Visc" reading up to the end of the target
 * date, with icon, tracker name and value stacked vertically. Refreshes run from construction,
 * DateChanged and DataUpdated notices naming "Visc". UpdateInner queries the data model and
 * returns a closure that sets the text through UpdateDisplay. Layout also shortens the tracker
 * name with "..." when it overflows the width. Because InvalidateWidget resets the cached width to
 * NaN, that shortening is redone on the next Draw.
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
    /// The widget showing latest Visceral Fat
    /// </summary>
    [WidgetDef]
    public class VisceralFat : NControlTapView, IWidget, IDataSubscriber
    {
        private IconBit icon_;
        private TextBit t0_, t2_;
        /// <summary>
        /// Fractions scaled by NCM: MARGIN is the top gap and the base unit for the truncation
        /// limits in Layout, and ICON_HEIGHT sets the icon size.
        /// </summary>
        private double MARGIN = 0.1, ICON_HEIGHT = 0.7;
        private Updater updater_;
        private double layout_ = double.NaN;

        protected WidgetServices Factory { get; private set; }

        static public string Category = WidgetCategory.BODY_COMPOSITION;
        static public string Title = Catalog.MarkString("Visceral Fat");
        static public string Description = Catalog.MarkString("Displays your most recent visceral fat measurement");

        public VisceralFat(WidgetServices factory) : base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
        {
            Factory = factory;

            updater_ = new Updater("Visceral Fat Widget", 20, UpdateInner);

            icon_ = new IconBit(Graphics, "tracker_icon_weight", NCM(ICON_HEIGHT));
            t0_ = new TextBit(Graphics, factory.LargeFont) { Text = Catalog.GetString(TrackerLabels.VISCERAL_FAT), Color = Theme.GetTheme().DashboardWidgetTrackerNameColor };
            // "--" in the no-value colour is shown until a reading arrives.
            t2_ = new TextBit(Graphics, factory.ExtraLargeFont) { Text = "--", Color = Theme.GetTheme().NoValueTextColor };

            MessageCenterUtils.DataUpdated(this);
            // Prod it into life
            updater_.Run(0);
        }

        /// <summary>
        /// A null names set refreshes unconditionally; otherwise the set must contain "Visc", the
        /// type queried in UpdateInner.
        /// </summary>
        public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
        {
            // Respond to changes in data.
            if (names == null || names.Contains("Visc"))
                updater_.Run(0);
        }

        ~VisceralFat()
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
            // Midnight after the target day, so every reading from that day is within the bound
            // whatever the time part of TargetDate.
            DateTime end_of_day = when.AddDays(1);
            NumericItem visc = dm.GetLatestNumericItemForType("Visc", end_of_day);

            // The reading is fixed into the closure, so the display changes only when the returned
            // action runs.
            return () => UpdateDisplay(visc);
        }

        /// <summary>
        /// Update the display
        /// </summary>
        private void UpdateDisplay(NumericItem viscv)
        {
            if (viscv == null)
            {
                t2_.Text = "--";
                AccessibilityLabel = Catalog.GetString("Visceral fat not recorded", "Accessibility text");
            }
            else
            {
                t2_.Text = MetaData.VISCERAL_FAT.ToHumanString(viscv.Value);
                t2_.Color = MetaData.VISCERAL_FAT.ragColor(viscv.Value, Theme.GetTheme().DashboardWidgetValueColor, double.NaN);
                // Built from t2_.Text, so the spoken value is the same formatted string as the one
                // drawn.
                AccessibilityLabel = string.Format(Catalog.GetString("Visceral fat {0}", "Accessibility text"), t2_.Text);
            }
            InvalidateWidget();
        }

        // Layout the tracker
        private void Layout(double width)
        {
            double m = NCM(MARGIN);
            icon_.Top = m;
            // t0_ must be placed after the icon because its Top comes from icon_.Bottom; t2_ is
            // placed last for the same reason.
            t0_.Top = icon_.Bottom;

            // The full name is restored first, because an earlier layout at a narrower width may
            // have left a shortened text in t0_.
            t0_.Text = Catalog.GetString(TrackerLabels.VISCERAL_FAT);
            t0_.CenterX = width / 2;
            // Truncation starts only when the centred name would cross the right margin. For
            // example, if m were 5 and width 100, a Right of 96 triggers it.
            if (t0_.Right > width - m)
            {
                // Characters are dropped until the right edge is within width − 4m, which is 80 in
                // that example. This leaves slack for the "..." added afterwards, and each cut is
                // recentred before Right is checked again.
                while(t0_.Right > width - (m * 4))
                {
                    t0_.Text = t0_.Text.Remove(t0_.Text.Length - 1);
                    t0_.CenterX = width / 2;
                }
                // The ellipsis widens the text, so it is centred once more.
                t0_.Text = t0_.Text + "...";
                t0_.CenterX = width / 2;
            }

            icon_.CenterX = width / 2;
            t2_.Top = t0_.Bottom;
            t2_.CenterX = width / 2;
        }

        public override void OnTap(double point_x, double point_y)
        {
            // Shou a page showing Visceral Fat.
            CommonApp.CurrentCommonApp.PushDirectIfNot<CompositionPage>(() => new CompositionPage(0, Factory.TargetDate.Date), Direction.RightToLeft);
        }

        public void InvalidateWidget()
        {
            this.Invalidate();
            this.ForceLayout();
            // Setting NaN makes the next Draw run Layout again, and the shortening is worked out
            // again from the full name.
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
            // Measures with a 1000-unit width, so the first layout and any shortening are worked
            // out for that width; Draw redoes them at the real width.
            LayoutIfNecessary(1000.0);
            return new SizeRequest(new Xamarin.Forms.Size(1000.0, XFullHeight()));
        }
    }
}
