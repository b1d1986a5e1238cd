/*
 * Shows the supplementary oxygen entry on a dashboard tile: an icon, a label, and a line giving
 * when the latest Inspired-o2 item was recorded, coloured by its value. Data-change notices, date
 * changes and construction all call updater_.Run(0). UpdateInner then queries the data model and
 * returns an action that writes the text and accessibility label and calls InvalidateWidget.
 * Layout results are cached per width in layout_, which InvalidateWidget clears. Tapping opens
 * WellnessPage for the target date.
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
    /// Displays your current inspired o2 supplementary oxygen levels.
    /// </summary>
	[WidgetDef]
	public class InspiredO2 : NControlTapView, IWidget, IDataSubscriber
	{
		IconBit icon_;
		Updater updater_;
		TextBit t0_, t2_;

		protected WidgetServices Factory { get; private set; }
		const double MARGIN = 0.1;
		const double ICON_HEIGHT = 0.7;

		public static string Category = WidgetCategory.WELLBEING;
		public static string Title = catalog.MarkString("Inspired O₂", null);
		public static string Description = catalog.MarkString("Displays your current supplementary oxygen status", null);

		public InspiredO2(WidgetServices factory) : base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
        {
			Factory = factory;
			// UpdateInner is given to the updater; the action it returns applies the lookup result
			// captured at the time of the query.
			updater_ = new Updater("Inspired O₂ Widget", 20, UpdateInner);
		    icon_ = new IconBit(Graphics, "tracker_icon_lungs", NCM(ICON_HEIGHT));
			t0_ = new TextBit(Graphics, factory.LargeFont) { Text = catalog.GetString(TrackerLabels.INSPIRED_O2), Color = Theme.GetTheme().DashboardWidgetTrackerNameColor };
			t2_ = new TextBit(Graphics, factory.MediumFont){ Text = "--", Color = Theme.GetTheme().NoValueTextColor};
			MessageCenterUtils.DataUpdated(this);
			updater_.Run(0);
		}

		public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
		{
			// A null names set forces a refresh; otherwise only a change to the Inspired-o2 series
			// does.
			if (names == null || names.Contains("Inspired-o2"))
				updater_.Run(0);
		}

		~InspiredO2()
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
			// Truncating to midnight and adding one day makes the cutoff the start of the day
			// after the target. For example, a target time of 09:00 gives a cutoff of 00:00 the
			// next day.
			DateTime to_date = target_date.AddDays(1);
			NumericItem t = dm.GetLatestNumericItemForType("Inspired-o2", to_date);
			return (() =>
			{
				if (t == null)
                {
					t2_.Text = catalog.GetString("Not recorded");
					AccessibilityLabel = catalog.GetString("Supplementary oxygen not recorded", "Accessibility text");
				}
				else
                {
					// The text is the reading's date relative to the target date, not the numeric
					// value; the value only sets the colour below.
					t2_.Text = t2_.Text = PrettyDate.InformalDateWithProvidedNow(t.StartDate.Date, target_date);
					AccessibilityLabel = string.Format(catalog.GetString("Supplementary oxygen {0}", "Accessibility text"), t2_.Text);
					t2_.Color = MetaData.INSPIRED_O2.ragColor(t.Value, Theme.GetTheme().DashboardWidgetValueColor);
				}
				InvalidateWidget();
			});
		}

		void Layout(double width)
		{
            double Margin = NCM(MARGIN);
            icon_.Top = Margin;
			// Unlike the label in the cholesterol tile, this label sits directly under the icon
			// and is never shortened to fit the width.
			t0_.Top = icon_.Bottom;
			t0_.CenterX = width / 2.0;
			icon_.CenterX = width / 2.0;
            t2_.Top = t0_.Bottom;
            t2_.CenterX = width / 2.0;
		}
		public override void OnTap(double point_x, double point_y)
		{
			IMiberioEx.PushDirectIfNot<WellnessPage>(CommonApp.CurrentCommonApp, () => { return new WellnessPage(0, Factory.TargetDate.Date); }, Direction.RightToLeft);
		}

		public void InvalidateWidget()
		{
			Invalidate();
			ForceLayout();
			// Setting layout_ to NaN guarantees that the next size check fails, so positions are
			// recomputed for the new text.
			layout_ = double.NaN;
		}

		double layout_ = double.NaN;
		protected void LayoutIfNecessary(double width)
		{
			// Layout is skipped when the width matches the last laid-out width, so repeated draws
			// at one width reuse the same positions.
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
			// Requests a fixed width of 60 with the height from XFullHeight; the real width is
			// laid out on the next Draw.
			LayoutIfNecessary(60);
			return new Xamarin.Forms.SizeRequest(new Xamarin.Forms.Size(60, XFullHeight()));
		}
	}
}
