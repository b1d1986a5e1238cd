/*
 * Shows the most recent sleep-end quality value recorded up to the end of the dashboard's target
 * day, with an icon and a name label above it. The constructor builds the bits, subscribes to data
 * notifications and queues a first refresh. Notifications naming Sleep-End-Quality, and date
 * changes, rerun the same updater. UpdateInner queries the data model and returns an action that
 * writes the value, its colour and the accessibility label, then invalidates. Drawing lays out
 * lazily, caching the last width in layout_.
 */
using System;
using SelviTro;
using NGraphics;
using Vernacular;
using System.Collections.Generic;
using Xamarin.Forms;
using Rect = NGraphics.Rect;
using Size = Xamarin.Forms.Size;

namespace Miberio.Widgets
{
	/// <summary>
	/// Dashboard widget that displays data about sleep
	/// </summary>
	[WidgetDef]
    public class Sleep : NControlTapView, IWidget, IDataSubscriber
	{
        public static string Category = WidgetCategory.SLEEP;
        public static string Title = Catalog.MarkString("Latest Sleep Recording", null);
        public static string Description = Catalog.MarkString("Displays your most recent sleep analysis", null);
        protected WidgetServices Factory { get; private set; }
        double		MARGIN = 0.1;
        double      ICON_HEIGHT = 0.7;

        IconBit		icon_;
		TextBit		t0_;
		TextBit 	t2_;
        Updater     updater_;

		public Sleep(WidgetServices factory) : base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
        {
			this.Factory = factory;

            // Created after Factory is assigned, since UpdateInner reads Factory.TargetDate.
            updater_ = new Updater("Sleep Widget", 20, UpdateInner);

			icon_ = new IconBit(Graphics, "tracker_icon_sleep_quality", NCM(ICON_HEIGHT));
			t0_ 	= new TextBit(Graphics, factory.LargeFont) { Text = Catalog.GetString(TrackerLabels.SLEEP_END_QUALITY), Color = Theme.GetTheme().DashboardWidgetTrackerNameColor };
			// "--" in the no-value colour until the first refresh result is applied.
			t2_ 	= new TextBit(Graphics, factory.ExtraLargeFont) { Text = "--", Color = Theme.GetTheme().NoValueTextColor };

            MessageCenterUtils.DataUpdated(this);
            updater_.Run(0);
        }

        public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
        {
            // A null set is treated as "anything may have changed" and refreshes too.
            if (names == null || names.Contains("Sleep-End-Quality"))
            {
                updater_.Run(0);
            }
        }

        ~Sleep()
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
            // Example: a target of 23:10 truncates to midnight of that day and then becomes
            // midnight of the next day, the boundary for the lookup.
            DateTime d = t.AddDays(1);
            NumericItem sq = model.GetLatestNumericItemForType("Sleep-End-Quality", d);

            // The query is done by the time this action is returned; the action only applies the
            // result.
            return () =>
            {
                if (sq == null)
                {
                    t2_.Text = "--";
                    // Restores the no-value colour, so a colour set by an earlier recorded value
                    // does not remain on the placeholder.
                    t2_.Color = Theme.GetTheme().NoValueTextColor;
                    this.AccessibilityLabel = Catalog.GetString("Sleep quality not recorded", "Accessibility text");
                }
                else
                {
                    t2_.Text = MetaData.SLEEP_END_QUALITY.ToHumanString(sq.Value);
                    t2_.Color = MetaData.SLEEP_END_QUALITY.ragColor(sq.Value, Theme.GetTheme().DashboardWidgetValueColor);
                    // Built from t2_.Text so the spoken value matches the drawn one.
                    this.AccessibilityLabel = String.Format(Catalog.GetString("Sleep quality {0}", "Accessibility text"), t2_.Text);
                }
                // Clears the layout cache so the new text width is centred on the next draw.
                InvalidateWidget();
            };
        }

		void Layout(double width)
		{
            double MARGIN_PIX = NCM(MARGIN);

			// icon_.Top is set first because t0_.Top reads icon_.Bottom, and t2_.Top reads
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
            // Unlike the other tracker widgets, this page is constructed from the target date
            // alone.
            IMiberioEx.PushDirectIfNot<SleepPage>(CommonApp.CurrentCommonApp, () => { return new SleepPage(Factory.TargetDate.Date); }, Direction.RightToLeft);
        }

        /// <summary>
        /// Last laid-out width. NaN compares unequal to every width and so forces a layout.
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
            // Example: after an invalidation, a draw at width 140 lays out once; repeat draws at
            // 140 skip Layout.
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
            // Requests a fixed width of 60 and the full widget height, laying out at that width
            // first.
            LayoutIfNecessary(60);
            return new Xamarin.Forms.SizeRequest(new Size(60, XFullHeight()));
        }
    }
}
