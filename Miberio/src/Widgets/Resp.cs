/*
 * Shows the latest respiration rate on a dashboard tile as an icon, a label shortened with an
 * ellipsis to fit, and a large value coloured by ragColor. The constructor, DataUpdated and
 * DateChanged each request an update through updater_. UpdateInner queries the data model and
 * returns an action that writes the value and accessibility label and calls InvalidateWidget.
 * LayoutIfNecessary runs Layout only when the width differs from layout_. Tapping opens ManualData
 * for "oxygen".
 */
using System;
using NGraphics;
using SelviTro;
using System.Collections.Generic;
using Xamarin.Forms;
using catalog = Vernacular.Catalog;
using Rect = NGraphics.Rect;

namespace Miberio.Widgets
{
	/// <summary>
    /// Displays your resp levels.
    /// </summary>
	[WidgetDef]
	public class Resp : NControlTapView, IWidget, IDataSubscriber
	{
		IconBit icon_;
		Updater updater_;
		TextBit t0_, t2_;

		protected WidgetServices Factory { get; private set; }
		const double MARGIN = 0.1;
		const double ICON_HEIGHT = 0.7;

		public static string Category = WidgetCategory.LUNGFUNC;
		public static string Title = catalog.MarkString("Respiration Rate", null);
		public static string Description = catalog.MarkString("Displays your most recent respiration rate measurement", null);

		public Resp(WidgetServices factory) : base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
        {
			Factory = factory;
			// The updater runs UpdateInner, whose returned action applies the captured lookup
			// result to the bits.
			updater_ = new Updater("Respiration Rate Widget", 20, UpdateInner);
		    icon_ = new IconBit(Graphics, "tracker_icon_lungs", NCM(ICON_HEIGHT));
			t0_ = new TextBit(Graphics, factory.LargeFont){Text=catalog.GetString(TrackerLabels.RESP), Color = Theme.GetTheme().DashboardWidgetTrackerNameColor};
			t2_ = new TextBit(Graphics, factory.ExtraLargeFont){Text="--", Color = Theme.GetTheme().NoValueTextColor};
			MessageCenterUtils.DataUpdated(this);
			updater_.Run(0);
		}

		public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
		{
			// Any null names set, or one that contains Respiration-rate, triggers a refresh.
			if (names == null || names.Contains("Respiration-rate"))
				updater_.Run(0);
		}

		~Resp()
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

		Action UpdateInner()
		{
			DataModel dm = CommonApp.CurrentCommonApp.getDataModel();
			// We don't want to show that a value has been recorded midway "through" the day we're currently at.
			DateTime target_date = Factory.TargetDate.Date;
			// The cutoff is midnight at the start of the next day. For example, a target of 20:00
			// gives 00:00 the next day, so readings from anywhere in the target day count.
			DateTime to_date = target_date.AddDays(1);
			NumericItem t = dm.GetLatestNumericItemForType("Respiration-rate", to_date);
			return (() =>
			{
                if (t == null)
                {
					t2_.Text = "--";
					AccessibilityLabel = catalog.GetString("Respiration rate not recorded", "Accessibility text");
				}
				else
                {
					t2_.Text = MetaData.RESP.ToHumanString(t.Value);
					t2_.Color = MetaData.RESP.ragColor(t.Value, Theme.GetTheme().DashboardWidgetValueColor);
					AccessibilityLabel = string.Format(catalog.GetString("Respiration rate {0}", "Accessibility text"), t2_.Text);
				}
				InvalidateWidget();
			});
		}

		void Layout(double width)
		{
            double Margin = NCM(MARGIN);
            icon_.Top = Margin;
			t0_.Top = icon_.Bottom;
			// The full label is restored first because a previous Layout may have left it
			// shortened with "..." appended.
			t0_.Text = catalog.GetString(TrackerLabels.RESP);
			t0_.CenterX = width / 2.0;

			// Trimming begins once the right edge passes one margin and continues until it is
			// within four margins of the edge. For example, with width 200 and a margin of 10, it
			// starts when Right > 190 and stops at Right <= 160; the label is centred at 100, so
			// its width ends at 120 or less before "..." is added.
			if (t0_.Right > width - Margin)
			{
				while (t0_.Right > width - Margin * 4) // leave three margins worth of space, two for any eventual surrounding padding and one for the elipsis
				{
					// remove a character and recenter
					t0_.Text = t0_.Text.Remove(t0_.Text.Length - 1);
					t0_.CenterX = width / 2.0;
				}
				t0_.Text = t0_.Text + "...";
				t0_.CenterX = width / 2.0;
			}

			icon_.CenterX = width / 2.0;
            t2_.Top = t0_.Bottom;
            t2_.CenterX = width / 2.0;
		}
		public override void OnTap(double point_x, double point_y)
		{
            // Opens the manual data page with the "oxygen" argument, sliding in from the right.
            IMiberioEx.PushDirectIfNot<ManualData>(CommonApp.CurrentCommonApp, () => { return new ManualData(null, "oxygen"); }, Direction.RightToLeft);
		}

		public void InvalidateWidget()
		{
			Invalidate();
			ForceLayout();
			// A NaN layout_ never equals a width, so the next LayoutIfNecessary always calls
			// Layout.
			layout_ = double.NaN;
		}

		double layout_ = double.NaN;
		protected void LayoutIfNecessary(double width)
		{
			// Layout runs only for a new width, and Invalidate then requests a redraw with the
			// updated positions.
			if (width != layout_)
			{
				layout_ = width;
				Layout(width);
				Invalidate();
			}
		}

		public override void Draw(ICanvas ctx, Rect rect)
		{
			LayoutIfNecessary(rect.Width);
			Theme.GetTheme().DrawWidgetBackground(Factory.Graphics, ctx, rect);
			Bits.DrawBits(ctx, icon_, t0_, t2_);
		}

		protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
		{
			// Lays out at a fixed width of 1000 and reports it; Draw lays out again at the actual
			// rect width when that differs.
			LayoutIfNecessary(1000);
			return new Xamarin.Forms.SizeRequest(new Xamarin.Forms.Size(1000, XFullHeight()));
		}
	}
}
