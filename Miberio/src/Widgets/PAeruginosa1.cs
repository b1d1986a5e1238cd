/*
 * Shows the latest P. Aeruginosa #1 reading on a dashboard tile as an icon, a name label and a
 * large value, coloured by ragColor. The constructor registers with MessageCenterUtils and
 * requests a first update. Later updates come from DataUpdated and DateChanged. Each update goes
 * through updater_ into UpdateInner, whose returned action sets the text, colour and accessibility
 * label and then calls InvalidateWidget so that Layout runs again at the next draw. CloseDown must
 * be called to drop the registration.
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
    /// Displays your P. Aeruginosa #1 levels.
    /// </summary>
	[WidgetDef]
	public class PAeruginosa1 : NControlTapView, IWidget, IDataSubscriber
	{
		IconBit icon_;
		Updater updater_;
		TextBit t0_, t2_;

		protected WidgetServices Factory { get; private set; }
		const double MARGIN = 0.1;
		const double ICON_HEIGHT = 0.7;

		public static string Category = WidgetCategory.BIOMARKERS;
		public static string Title = catalog.MarkString("P. Aeruginosa #1", null);
		public static string Description = catalog.MarkString("Displays your most recent P. Aeruginosa #1 measurement", null);

		public PAeruginosa1(WidgetServices factory) : base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
        {
			Factory = factory;
			// The updater is given UpdateInner, which separates the data query from the action
			// that changes the visible bits.
			updater_ = new Updater("P. Aeruginosa #1 Widget", 20, UpdateInner);
		    icon_ = new IconBit(Graphics, "tracker_icon_lungs", NCM(ICON_HEIGHT));
			t0_ = new TextBit(Graphics, factory.MediumFont){Text=catalog.GetString(TrackerLabels.P_AERUGINOSA1), Color = Theme.GetTheme().DashboardWidgetTrackerNameColor};
			t2_ = new TextBit(Graphics, factory.ExtraLargeFont){Text="--", Color = Theme.GetTheme().NoValueTextColor};
			MessageCenterUtils.DataUpdated(this);
			updater_.Run(0);
		}

		public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
		{
			// Refreshes on a null name set (nothing specific known) or when P-Aeruginosa1 is among
			// the changed names; other series are ignored.
			if (names == null || names.Contains("P-Aeruginosa1"))
				updater_.Run(0);
		}

		~PAeruginosa1()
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
			// The cutoff is midnight at the start of the next day. For example, a target of 18:45
			// becomes 00:00 of the same day, and adding one day lets any reading from the target
			// day qualify.
			DateTime to_date = target_date.AddDays(1);
			NumericItem t = dm.GetLatestNumericItemForType("P-Aeruginosa1", to_date);
			return (() =>
			{
                if (t == null)
                {
					// The returned action captures t, so it shows the lookup result from when
					// UpdateInner ran, even if the data has changed since.
					t2_.Text = "--";
					AccessibilityLabel = catalog.GetString("pseudomonas aeruginosa 1 not recorded", "Accessibility text");
				}
				else
                {
					// The value is formatted with MetaData's ToHumanString and coloured by
					// ragColor, with the theme's widget value colour passed as the fallback.
					t2_.Text = MetaData.P_AERUGINOSA1.ToHumanString(t.Value);
					t2_.Color = MetaData.P_AERUGINOSA1.ragColor(t.Value, Theme.GetTheme().DashboardWidgetValueColor);
					AccessibilityLabel = string.Format(catalog.GetString("pseudomonas aeruginosa 1 {0}", "Accessibility text"), t2_.Text);
				}
				InvalidateWidget();
			});
		}

		void Layout(double width)
		{
            double Margin = NCM(MARGIN);
            icon_.Top = Margin;
			// 4.6 = 0.5 * the pixel size of a typical baseline descent (x_t0_.Height (19.0) - t0_.XHeight (14.3))
			t0_.Top = icon_.Bottom+4.6;
			t0_.CenterX = width / 2.0;
			icon_.CenterX = width / 2.0;
            t2_.Top = t0_.Bottom;
            t2_.CenterX = width / 2.0;
		}
		public override void OnTap(double point_x, double point_y)
		{
            IMiberioEx.PushDirectIfNot<ManualData>(CommonApp.CurrentCommonApp, () => { return new ManualData(null, "biomarkers"); }, Direction.RightToLeft);
		}

		public void InvalidateWidget()
		{
			Invalidate();
			ForceLayout();
			// NaN compares unequal to any width, which forces LayoutIfNecessary to run Layout at
			// the next Draw.
			layout_ = double.NaN;
		}

		double layout_ = double.NaN;
		protected void LayoutIfNecessary(double width)
		{
			// Positions are recomputed only when the width changes, or after layout_ has been
			// reset to NaN.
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
			// Reports a fixed width of 60 whatever the constraints are, after laying out at that
			// width.
			LayoutIfNecessary(60);
			return new Xamarin.Forms.SizeRequest(new Xamarin.Forms.Size(60, XFullHeight()));
		}
	}
}
