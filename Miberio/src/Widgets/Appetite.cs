/*
 * Renders a dashboard tile showing an icon, the tracker name and the latest Appetite value for the
 * dashboard's target date. The constructor builds the three bits, subscribes this widget through
 * MessageCenterUtils and starts the Updater. UpdateInner queries the data model and returns an
 * action that sets the value text, its colour and the accessibility label, then calls
 * InvalidateWidget. Clearing layout_ there makes the next Draw or OnMeasure lay the bits out again
 * through LayoutIfNecessary.
 */
using System;

using Xamarin.Forms;

using NGraphics;

using SelviTro;

using System.Collections.Generic;

using System.Linq;

using Xamarin;







using ZXing;
using Rect = NGraphics.Rect;

namespace Miberio.Widgets
{
    [WidgetDef]
    public class Appetite : NControlTapView, IWidget, IDataSubscriber
    {
        public static string Category = WidgetCategory.WELLBEING;
        public static string Title = Vernacular.Catalog.MarkString("Appetite", null);
        public static string Description = Vernacular.Catalog.MarkString("Displays your most recent appetite rating", null);

        protected WidgetServices Factory { get; private set; }
        private IconBit icon_;
        private TextBit t0_;
        private TextBit t2_;
        private Updater updater_;

        double MARGIN = 0.1;
        double ICON_HEIGHT = 0.7;

        public Appetite(WidgetServices factory) : base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
        {
            Factory = factory;

            // Started only at the end of the constructor, after Factory and t2_ are set, because
            // UpdateInner reads Factory and its action writes t2_.
            updater_ = new Updater("Wellness Widget", 20, UpdateInner);
            this.icon_ = new IconBit(this.Graphics, "tracker_icon_wellness", NCM(ICON_HEIGHT));
            this.t0_ = new TextBit(this.Graphics, factory.LargeFont) { Text = TrackerLabels.APPETITE.Catalog(), Color = Theme.GetTheme().DashboardWidgetTrackerNameColor };
            this.t2_ = new TextBit(this.Graphics, factory.ExtraLargeFont) { Text = "--", Color = Theme.GetTheme().NoValueTextColor };

            MessageCenterUtils.DataUpdated(this);

            this.updater_.Run();
        }

        /// <summary>
        /// A null names set counts as "anything may have changed". Otherwise only a set containing
        /// "Appetite", the same key UpdateInner queries, triggers a refresh.
        /// </summary>
        public void DataUpdated(ISet<String> names, ISet<String> sources, DateTime min_date, DateTime max_date)
        {
            if (names == null || names.Contains("Appetite"))
                this.updater_.Run();
        }

        ~Appetite()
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
            updater_.Run();
        }

        /// <summary>
        /// The data-model lookup runs when UpdateInner is called, and the visible fields change
        /// only when the returned action runs. Example: a target time of 14:30 gives date at 00:00
        /// that day and end_date at 00:00 the next day, which is the bound passed with the type
        /// key.
        /// </summary>
        Action UpdateInner()
        {
            var dm = CommonApp.CurrentCommonApp.getDataModel();
            var date = Factory.TargetDate.Date;
            var end_date = date.AddDays(1);
            var item = dm.GetLatestNumericItemForType("Appetite", end_date);

            return () =>
            {
                if (item == null)
                {
                    this.t2_.Text = "--";
                    AccessibilityLabel = "Appetite not recorded today".Catalog("Accessibility text");
                }
                else
                {
                    t2_.Text = MetaData.APPETITE.ToHumanString(item.Value);
                    t2_.Color = MetaData.APPETITE.ragColor(item.Value, Theme.GetTheme().DashboardWidgetValueColor);
                    AccessibilityLabel = "Appetite {0}".Catalog("Accessibility text").Fmt(t2_.Text);
                }
                InvalidateWidget();
            };
        }

        /// <summary>
        /// Stacks icon, name and value from top to bottom, each centred at width / 2. Each Top
        /// reads the Bottom of the bit above, so the order of these assignments matters. Width 60
        /// centres all three at x = 30.
        /// </summary>
        void Layout(double width)
        {
            double mt = NCM(MARGIN);

            icon_.Top = mt;
            this.t0_.Top = this.icon_.Bottom;

            this.t0_.CenterX = width / 2;
            this.icon_.CenterX = width / 2;

            this.t2_.Top = this.t0_.Bottom;
            this.t2_.CenterX = width / 2;
        }

        public override void OnTap(double point_x, double point_y)
        {
            CommonApp.CurrentCommonApp.PushDirectIfNot<WellnessPage>((() => new WellnessPage(target_date: Factory.TargetDate.Date)), Direction.RightToLeft);
        }

        public void InvalidateWidget()
        {
            Invalidate();
            ForceLayout();
            // NaN never equals any width, so the next LayoutIfNecessary call always lays out.
            layout_ = double.NaN;
        }

        /// <summary>
        /// Example: OnMeasure lays out at 60. A later Draw with rect.Width 60 skips Layout, and one
        /// at 80 runs it again.
        /// </summary>
        protected void LayoutIfNecessary(double width)
        {
            if (width != layout_)
            {
                layout_ = width;
                Layout(width);
                Invalidate();
            }
        }

        double layout_ = double.NaN;

        public override void Draw(ICanvas ctx, Rect rect)
        {
            LayoutIfNecessary(rect.Width);

            Theme.GetTheme().DrawWidgetBackground(Factory.Graphics, ctx, rect);

            Bits.DrawBits(ctx, icon_, t0_, t2_);
        }

        /// <summary>
        /// Requests 60 wide by XFullHeight whatever the constraints. It lays out at 60 so the bits
        /// have positions before the first Draw.
        /// </summary>
        protected override Xamarin.Forms.SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            this.LayoutIfNecessary(60);

            return new Xamarin.Forms.SizeRequest(new Xamarin.Forms.Size(60, XFullHeight()));
        }
    }
}
