/*
 * Shows the most recent peak flow as a percentage of the most recent stored peak flow target, both
 * read up to the end of the dashboard's target day. The constructor builds an icon, a name label
 * and a value bit, subscribes to data notifications and queues a first refresh. Notifications
 * naming either data type, and date changes, rerun the updater. The action that UpdateInner
 * returns shows "--" unless both items exist, and otherwise shows the percentage and its colour.
 * Layout runs lazily per drawn width and shortens the name label with "..." when it is too wide.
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
	/// Dashboard widget that displays data about percentage PEF
	/// </summary>
	[WidgetDef]
    public class PercentPEF : NControlTapView, IWidget, IDataSubscriber
	{
		protected WidgetServices Factory { get; private set; }
        public static string Category = WidgetCategory.LUNGFUNC;
        public static string Title = Catalog.MarkString("Percentage Peak Flow", null);
        public static string Description = Catalog.MarkString("Displays your most recent Peak Flow (PEF) measurement as a percentage of your target", null);

        double		MARGIN = 0.1;
        double      ICON_HEIGHT = 0.7;

        IconBit		icon_;
		TextBit		t0_;
		TextBit 	t2_;
        Updater     updater_;

		public PercentPEF(WidgetServices factory) : base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
        {
			this.Factory = factory;

            // Factory must already be set, because UpdateInner reads the target date from it.
            updater_ = new Updater("Percent PEF Widget", 20, UpdateInner);

			icon_ = new IconBit(Graphics, "tracker_icon_peak_flow",NCM(ICON_HEIGHT));
			t0_ 	= new TextBit(Graphics, factory.LargeFont) { Text = Catalog.GetString(TrackerShortLabels.PERCENT_PEF), Color = Theme.GetTheme().DashboardWidgetTrackerNameColor };
			// Placeholder text and no-value colour shown until the first refresh is applied.
			t2_ 	= new TextBit(Graphics, factory.ExtraLargeFont) { Text = "--", Color = Theme.GetTheme().NoValueTextColor };

            MessageCenterUtils.DataUpdated(this);
            updater_.Run(0);
        }

        public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
        {
            // A change to the measurement or to the target alters the percentage, so either name
            // triggers a refresh; a null set is treated as a change to everything.
            if (names == null || names.Contains("Peak-Flow") || names.Contains("Pef-target"))
            {
                updater_.Run(0);
            }
        }

        ~PercentPEF()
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
            // Example: a target of 07:15 becomes midnight of that day and then midnight of the
            // following day. Both lookups share this boundary.
            DateTime d = t.AddDays(1);
            NumericItem pef = model.GetLatestNumericItemForType("Peak-Flow", d);
            NumericItem target = model.GetLatestNumericItemForType("Pef-target", d);

            return () =>
            {
                // Missing either the measurement or the target leaves no percentage to show.
                if (target == null || pef == null)
                {
                    t2_.Text = "--";
                    this.AccessibilityLabel = Catalog.GetString("peak flow percentage of target not recorded", "Accessibility text");
                }
                else
                {
                    // Example: a peak flow of 360 against a target of 450 gives 100 × 360 / 450 =
                    // 80. The colour below is chosen from that 80, not from the raw reading.
                    double percent = (100 * pef.Value) / target.Value;
                    t2_.Text = MetaData.PERCENT_PEF.ToHumanString(percent);
                    t2_.Color = MetaData.PERCENT_PEF.ragColor(percent, Theme.GetTheme().DashboardWidgetValueColor);
                    // Uses t2_.Text so the spoken value matches what is drawn.
                    this.AccessibilityLabel = String.Format(Catalog.GetString("peak flow {0} of target today", "Accessibility text"), t2_.Text);
                }
                InvalidateWidget();
            };
        }

		void Layout(double width)
		{
            double MARGIN_PIX = NCM(MARGIN);

			// Order matters: the icon is placed first, because t0_ hangs from icon_.Bottom and t2_
			// from t0_.Bottom.
			icon_.Top = MARGIN_PIX;

			t0_.Top = icon_.Bottom;
			// The full label is restored first, so a label truncated at a narrower width is
			// re-measured from scratch.
			t0_.Text = Catalog.GetString(TrackerShortLabels.PERCENT_PEF);
			t0_.CenterX = width / 2;

			// Example: with a 10 px margin at width 1000, truncation starts past 990. Characters
			// are then dropped until the right edge is within 960, and "..." is appended.
			if (t0_.Right > width - MARGIN_PIX)
			{
                while (t0_.Right > width - MARGIN_PIX * 4)
				{
					t0_.Text = t0_.Text.Remove(t0_.Text.Length - 1);
					// Re-centring after each removal keeps Right in step with the shorter text
					// before the loop tests it again.
					t0_.CenterX = width / 2;
				}
				t0_.Text += "...";
				// Appending "..." widens the text, so it is centred once more.
				t0_.CenterX = width / 2;
			}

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
        /// Last laid-out width. NaN marks the layout as stale.
        /// </summary>
        double layout_ = double.NaN;

        public void InvalidateWidget()
        {
            this.Invalidate();
            base.ForceLayout();
            // Setting NaN makes the next draw re-run Layout, including truncation, against the
            // current text.
            layout_ = double.NaN;
        }

        protected void LayoutIfNecessary(double width)
        {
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
            // Lays out at a fixed width of 1000 and requests that width with the full widget
            // height.
            LayoutIfNecessary(1000);
            return new Xamarin.Forms.SizeRequest(new Size(1000, XFullHeight()));
        }
    }
}
