/*
 * Shows the most recent body temperature recorded up to the end of the dashboard's target day,
 * drawn as an icon with a name label and a value stacked beneath it. The constructor builds the
 * three drawable bits, subscribes to data and parameter notifications, and queues a first refresh.
 * Later refreshes go through the same updater, triggered by a matching notification or a date
 * change. UpdateInner queries the data model and returns an action that writes the value, its
 * colour and the accessibility label, then invalidates. Drawing lays out lazily, using layout_ to
 * remember the last width laid out.
 */
using System;
using SelviTro;
using NGraphics;
using System.Collections.Generic;
using Vernacular;
using Xamarin.Forms;
using Rect = NGraphics.Rect;
using Size = Xamarin.Forms.Size;

namespace Miberio.Widgets
{
	/// <summary>
	/// Dashboard widget that displays body temperature data
	/// </summary>
	[WidgetDef]
    public class BodyTemp : NControlTapView, IWidget, IDataSubscriber, IParamSubscriber
	{
        public static string Category = WidgetCategory.TEMPERATURE;
        public static string Title = Catalog.MarkString("Body Temperature", null);
        public static string Description = Catalog.MarkString("Displays your most recent body temperature", null);
        protected WidgetServices Factory { get; private set; }
        double		MARGIN = 0.1;
        double ICON_HEIGHT = 0.7;

        IconBit		icon_;
		TextBit		t0_;
		TextBit 	t2_;
        Updater     updater_;

		public BodyTemp(WidgetServices factory) : base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
        {
			this.Factory = factory;

            // Factory is assigned before this because UpdateInner reads Factory.TargetDate when
            // the updater calls it.
            updater_ = new Updater("Body Temp Widget", 20, UpdateInner);

			icon_ = new IconBit(Graphics, "tracker_icon_temp",NCM(ICON_HEIGHT));
			t0_ 	= new TextBit(Graphics, factory.LargeFont) { Text = Catalog.GetString(TrackerShortLabels.BODY_TEMPERATURE), Color = Theme.GetTheme().DashboardWidgetTrackerNameColor };
			// The value starts as "--" in the no-value colour and stays that way until the first
			// refresh applies a result.
			t2_ 	= new TextBit(Graphics, factory.ExtraLargeFont) { Text = "--", Color = Theme.GetTheme().NoValueTextColor };

            // Both subscriptions come after the bits exist, since a notification leads to the
            // update action writing to t2_.
            MessageCenterUtils.DataUpdated(this);
            MessageCenterUtils.ParamsUpdated(this);
            updater_.Run(0);
        }

        public void ParamsUpdated(ISet<string> names)
        {
            // A null set is treated as "anything may have changed", so it refreshes too; the
            // user-units check re-renders the shown value when that parameter changes.
            if (names == null || names.Contains("user-units"))
            {
                updater_.Run(0);
            }
        }

        public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
        {
            if (names == null || names.Contains("Temperature"))
            {
                updater_.Run(0);
            }
        }

        ~BodyTemp()
        {
        }

        public void CloseDown()
        {
            // Pairs with the two subscriptions made in the constructor.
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
			// Example: a target of 14:30 truncates to midnight of that day, and d becomes midnight
			// of the following day, the boundary passed to the lookup.
			DateTime t = this.Factory.TargetDate.Date;
			DateTime d = t.AddDays(1);
			NumericItem temp = model.GetLatestNumericItemForType("Temperature", d);

            // The query has already run by the time this action exists; the action only applies
            // its result to the bits and the accessibility label.
            return () =>
            {
                if (temp == null)
                {
                    t2_.Text = "--";
                    this.AccessibilityLabel = Catalog.GetString("Body Temperature not recorded", "Accessibility text");
                }
                else
				{
                    t2_.Text = MetaData.BODY_TEMPERATURE.ToHumanString(temp.Value);
                    t2_.Color = MetaData.BODY_TEMPERATURE.ragColor(temp.Value, Theme.GetTheme().DashboardWidgetValueColor);
                    this.AccessibilityLabel = String.Format(Catalog.GetString("Body Temperature {0}", "Accessibility text"), t2_.Text);
                }
                // Clears the cached layout width so the next draw re-runs Layout against the new
                // text size.
                InvalidateWidget();
            };
        }

		/// <summary>
		/// Stacks top to bottom. icon_.Top must be set before t0_ reads icon_.Bottom, and t0_
		/// before t2_ reads t0_.Bottom; reordering these would stack from stale positions. All
		/// three bits are centred on width / 2.
		/// </summary>
		void Layout(double width)
		{
            double MARGIN_PIX = NCM(MARGIN);

			icon_.Top = MARGIN_PIX;

			t0_.Top = icon_.Bottom;
			t0_.CenterX = width / 2;

			icon_.CenterX = width / 2;
			t2_.Top = t0_.Bottom;
			t2_.CenterX = width / 2;
		}

        public override void OnTap(double point_x, double point_y)
        {
            IMiberioEx.PushDirectIfNot<TemperaturePage>(CommonApp.CurrentCommonApp, () => { return new TemperaturePage(0, Factory.TargetDate.Date); }, Direction.RightToLeft);
        }

        /// <summary>
        /// Width of the last layout. NaN means "needs layout", because NaN compares unequal to
        /// every width, including another NaN.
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
            // Example: after InvalidateWidget sets NaN, a draw at width 300 lays out and stores
            // 300; a second draw at 300 skips Layout.
            if (width != layout_)
            {
                layout_ = width;
                Layout(width);
                this.Invalidate();
            }
        }

        public override void Draw(ICanvas ctx, Rect rect)
        {
            // Layout runs before painting so that bit positions match this rectangle's width.
            LayoutIfNecessary(rect.Width);
            var theme = Theme.GetTheme();
            theme.DrawWidgetBackground(Factory.Graphics, ctx, rect);
            Bits.DrawBits(ctx, icon_, t0_, t2_);
        }

        protected override Xamarin.Forms.SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            // Lays out at a fixed width of 60 and requests that width with the full widget height,
            // so positions exist before the first draw.
            LayoutIfNecessary(60);
            return new Xamarin.Forms.SizeRequest(new Size(60, XFullHeight()));
        }
    }
}
