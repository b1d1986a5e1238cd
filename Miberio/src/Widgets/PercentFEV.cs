/*
 * Shows the most recent forced exhalation volume as a percentage of the most recent stored target,
 * both read up to the end of the dashboard's target day. The constructor builds an icon, a name
 * label and a value bit, subscribes to data notifications and queues a first refresh. A
 * notification naming either data type, or a date change, reruns the updater. UpdateInner fetches
 * both items and returns an action that shows "--" unless both exist, and otherwise shows the
 * percentage with its colour. Layout runs lazily per drawn width.
 */
using System;
using System.Collections.Generic;
using SelviTro;
using NGraphics;
using Vernacular;
using Xamarin.Forms;
using Rect = NGraphics.Rect;
using Size = Xamarin.Forms.Size;

namespace Miberio.Widgets
{
	/// <summary>
	/// Dashboard widget that displays data about percentage FEV
	/// </summary>
	[WidgetDef]
    public class PercentFEV : NControlTapView, IWidget, IDataSubscriber
	{
		protected WidgetServices Factory { get; private set; }
        public static string Category = WidgetCategory.LUNGFUNC;
        public static string Title = Catalog.MarkString("Percentage Forced Exhalation Volume", null);
        public static string Description = Catalog.MarkString("Displays your most recent Forced Exhalation Volume (FEV) measurement as a percentage of your target", null);

        double		MARGIN = 0.1;
        double      ICON_HEIGHT = 0.7;

        IconBit		icon_;
		TextBit		t0_;
		TextBit 	t2_;
        Updater     updater_;

		public PercentFEV(WidgetServices factory) : base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
        {
			this.Factory = factory;

            // Factory is already assigned, which UpdateInner needs for the target date.
            updater_ = new Updater("Percent FEV1 Widget", 20, UpdateInner);

			icon_ = new IconBit(Graphics, "tracker_icon_peak_flow",NCM(ICON_HEIGHT));
			t0_ 	= new TextBit(Graphics, factory.LargeFont) { Text = Catalog.GetString(TrackerShortLabels.PERCENT_FEV), Color = Theme.GetTheme().DashboardWidgetTrackerNameColor };
			// Shown as "--" in the no-value colour until the first refresh completes.
			t2_ 	= new TextBit(Graphics, factory.ExtraLargeFont) { Text = "--", Color = Theme.GetTheme().NoValueTextColor };

            MessageCenterUtils.DataUpdated(this);
            updater_.Run(0);
        }

        public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
        {
            // The percentage depends on both the measurement and the target, so a change to either
            // one, or a null set meaning anything may have changed, triggers a refresh.
            if (names == null || names.Contains("Forced-Exhalation-Volume") || names.Contains("Fev1-target"))
            {
                updater_.Run(0);
            }
        }

        ~PercentFEV()
        {
        }

        public void CloseDown()
        {
            // Pairs with the data subscription made in the constructor.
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

        Action UpdateInner()
        {
            DataModel model = CommonApp.CurrentCommonApp.getDataModel();
            DateTime t = this.Factory.TargetDate.Date;
            // Example: a target of 18:45 truncates to midnight and then moves to the next
            // midnight. Both lookups below use that same boundary.
            DateTime d = t.AddDays(1);
            NumericItem fev = model.GetLatestNumericItemForType("Forced-Exhalation-Volume", d);
            NumericItem target = model.GetLatestNumericItemForType("Fev1-target", d);

            return () =>
            {
                // A percentage needs both values, so missing either one shows the placeholder.
                if (target == null || fev == null)
                {
                    t2_.Text = "--";
                    this.AccessibilityLabel = Catalog.GetString("forced exhalation volume percentage of target not recorded", "Accessibility text");
                }
                else
                {
                    // Example: a measurement of 2.4 against a target of 3.0 gives 100 × 2.4 / 3.0
                    // = 80. The colour below is chosen from that 80, not from the raw measurement.
                    double percent = (100 * fev.Value) / target.Value;
                    t2_.Text = MetaData.PERCENT_FEV.ToHumanString(percent);
                    t2_.Color = MetaData.PERCENT_FEV.ragColor(percent, Theme.GetTheme().DashboardWidgetValueColor);
                    // Reuses the formatted text just assigned, so the spoken value matches the
                    // displayed one.
                    this.AccessibilityLabel = String.Format(Catalog.GetString("forced exhalation volume {0} of target today", "Accessibility text"), t2_.Text);
                }
                // Resets the layout cache so the changed text width is re-centred on the next
                // draw.
                InvalidateWidget();
            };
        }

		void Layout(double width)
		{
            double MARGIN_PIX = NCM(MARGIN);

			// icon_.Top must be set before t0_ reads icon_.Bottom, and t0_ before t2_ reads
			// t0_.Bottom.
			icon_.Top = MARGIN_PIX;

			t0_.Top = icon_.Bottom;
			t0_.CenterX = width / 2;

			icon_.CenterX = width / 2;
			t2_.Top = t0_.Bottom;
			t2_.CenterX = width / 2;
		}

        public override void OnTap(double point_x, double point_y)
        {
            // Opens the peak flow page for the target date.
            IMiberioEx.PushDirectIfNot<PeakFlowPage>(CommonApp.CurrentCommonApp, () => { return new PeakFlowPage(0, Factory.TargetDate.Date); }, Direction.RightToLeft);
        }

        /// <summary>
        /// Last laid-out width. NaN never equals a width, so it forces the next layout.
        /// </summary>
        double layout_ = double.NaN;

        public void InvalidateWidget()
        {
            this.Invalidate();
            base.ForceLayout();
            layout_ = double.NaN;
        }

        protected void LayoutIfNecessary(double width)
        {
            // Example: after an invalidation, a draw at width 150 lays out once; later draws at
            // 150 skip Layout.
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
            Bits.DrawBits(ctx, icon_, t0_, t2_);
        }

        protected override Xamarin.Forms.SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            // Requests a fixed width of 60 and the full widget height, after laying out at that
            // width.
            LayoutIfNecessary(60);
            return new Xamarin.Forms.SizeRequest(new Size(60, XFullHeight()));
        }
    }
}
