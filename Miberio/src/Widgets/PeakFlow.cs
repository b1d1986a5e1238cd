/*
 * Shows the most recent peak flow value recorded up to the end of the dashboard's target day,
 * under an icon and a name label. The constructor builds the bits, subscribes to data
 * notifications and queues a first refresh. Notifications that name Peak-Flow, and date changes,
 * rerun the same updater. UpdateInner queries the data model and returns an action that sets the
 * value text, its colour and the accessibility label, then invalidates. Layout runs lazily per
 * width and shortens the name label with "..." when it does not fit.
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
	/// Dashboard widget that displays peak flow data
	/// </summary>
	[WidgetDef]
    public class PeakFlow : NControlTapView, IWidget, IDataSubscriber
	{
		protected WidgetServices Factory { get; private set; }
        public static string Category = WidgetCategory.LUNGFUNC;
        public static string Title = Catalog.MarkString("Peak Flow", null);
        public static string Description = Catalog.MarkString("Displays your most recent peak flow measurement", null);

        double		MARGIN = 0.1;
        double      ICON_HEIGHT = 0.7;

        IconBit		icon_;
		TextBit		t0_;
		TextBit 	t2_;
        Updater     updater_;

		public PeakFlow(WidgetServices factory) : base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
        {
			this.Factory = factory;

            // Created after Factory is set, because UpdateInner reads Factory.TargetDate.
            updater_ = new Updater("Peak Flow Widget", 20, UpdateInner);

			icon_ = new IconBit(Graphics, "tracker_icon_peak_flow", NCM(ICON_HEIGHT));
			t0_ 	= new TextBit(Graphics, factory.LargeFont) { Text = Catalog.GetString(TrackerLabels.PEF), Color = Theme.GetTheme().DashboardWidgetTrackerNameColor };
			// Stays "--" in the no-value colour until the first refresh result is applied.
			t2_ 	= new TextBit(Graphics, factory.ExtraLargeFont) { Text = "--", Color = Theme.GetTheme().NoValueTextColor };

            MessageCenterUtils.DataUpdated(this);
            updater_.Run(0);
        }

        public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
        {
            // A null set counts as "anything may have changed", so it also triggers a refresh.
            if (names == null || names.Contains("Peak-Flow"))
            {
                updater_.Run(0);
            }
        }

        ~PeakFlow()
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
            // Example: a target of 09:00 becomes midnight of that day, then midnight of the next
            // day, which is the boundary passed to the lookup.
            DateTime d = t.AddDays(1);
            NumericItem pef = model.GetLatestNumericItemForType("Peak-Flow", d);

            // The lookup has already run by the time this action is returned; the action only
            // writes its result into the bits.
            return () =>
            {
                if (pef == null)
                {
                    t2_.Text = "--";
                    this.AccessibilityLabel = Catalog.GetString("Peak flow not recorded", "Accessibility text");
                }
                else
                {
                    t2_.Text = MetaData.PEF.ToHumanString(pef.Value);
                    t2_.Color = MetaData.PEF.ragColor(pef.Value, Theme.GetTheme().DashboardWidgetValueColor);
                    // Formats the value again rather than reusing t2_.Text; both come from the
                    // same ToHumanString call on the same value.
                    this.AccessibilityLabel = String.Format(Catalog.GetString("Peak flow {0}", "Accessibility text"), MetaData.PEF.ToHumanString(pef.Value));
                }
                InvalidateWidget();
            };
        }

		void Layout(double width)
		{
            double MARGIN_PIX = NCM(MARGIN);

			// The vertical chain depends on order: icon_.Top is set first, then t0_ sits on
			// icon_.Bottom and t2_ on t0_.Bottom.
			icon_.Top = MARGIN_PIX;

			t0_.Top = icon_.Bottom;
			// The full text is restored on every layout, so truncation done at a narrower width
			// does not carry over to a wider one.
			t0_.Text = Catalog.GetString(TrackerLabels.PEF);
			t0_.CenterX = width / 2;

			// Example: with a margin of 10 px at width 1000, truncation starts if the label's
			// right edge passes 990. Characters are then removed until it is within 960, before
			// "..." is appended.
			if (t0_.Right > width - MARGIN_PIX)
			{
                while (t0_.Right > width - MARGIN_PIX * 4)
				{
					t0_.Text = t0_.Text.Remove(t0_.Text.Length - 1);
					// Each removal narrows the text, so it is re-centred before the right edge is
					// tested again.
					t0_.CenterX = width / 2;
				}
				t0_.Text += "...";
				// Re-centred once more because appending "..." widens the text.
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
        /// Last laid-out width. NaN forces a layout because it equals no width.
        /// </summary>
        double layout_ = double.NaN;

        public void InvalidateWidget()
        {
            this.Invalidate();
            base.ForceLayout();
            // Clearing the width makes the next draw re-run Layout, including truncation, for the
            // new text.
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
