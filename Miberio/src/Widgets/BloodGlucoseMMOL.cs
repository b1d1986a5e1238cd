/*
 * Shows the latest blood glucose reading up to the end of the dashboard's target day as a tappable
 * tile with an icon, a caption and a value. Construction, a date change or a fresh data broadcast
 * runs the updater. Its work function reads the data model and returns an action that writes the
 * value text, its colour and the accessibility label, then calls InvalidateWidget. That call
 * clears the cached layout width, so the next Draw lays the bits out again for the real rectangle
 * before painting the background and bits.
 */
using System;
using Xamarin.Forms;
using NGraphics;
using Newtonsoft.Json;
using SelviTro;
using System.Collections.Generic;
using Rect = NGraphics.Rect;
using Size = Xamarin.Forms.Size;

namespace Miberio.Widgets
{
	[WidgetDef]
    public class BloodGlucoseMMOL : NControlTapView, IWidget, IDataSubscriber
	{
		public static string Category = WidgetCategory.BIOMARKERS;
        public static string Title = Vernacular.Catalog.MarkString("Blood Glucose");
        public static string Description = Vernacular.Catalog.MarkString("Displays your most recent blood glucose measurement");
        private IconBit icon_;
		private TextBit t0_, t2_;
        protected WidgetServices Factory { get; private set; }
		private Updater updater_;

		private double MARGIN = 0.1;
		private double ICON_HEIGHT = 0.7;

		public BloodGlucoseMMOL(WidgetServices factory) : base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
		{
            Factory = factory;
			updater_ = new Updater("Blood Glucose Widget", 20, UpdateInner);
			icon_ = new IconBit(Graphics, "tracker_icon_glucose", NCM(ICON_HEIGHT));
            t0_ = new TextBit(Graphics, factory.LargeFont) { Text = Vernacular.Catalog.GetString(TrackerLabels.BLOOD_GLUCOSE_MMOL), Color = Theme.GetTheme().DashboardWidgetTrackerNameColor };
            t2_ = new TextBit(Graphics, factory.ExtraLargeFont) { Text = "--", Color = Theme.GetTheme().NoValueTextColor };
            MessageCenterUtils.DataUpdated(this);
			updater_.Run(0);
		}

		/// <summary>
		/// A null name set counts as a change to everything, so any broadcast without names also
		/// refreshes the tile.
		/// </summary>
		public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
		{
            if (names == null || names.Contains("Blood-Glucose-mmol/L"))
			{
                updater_.Run(0);
			}
		}

		~BloodGlucoseMMOL()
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

		/// <summary>
		/// The data lookup runs in this method, while the returned closure only touches the text
		/// bits, so reading and writing stay separate steps. The query is bounded by the midnight
		/// after the target day rather than the target day's own start.
		/// </summary>
		private Action UpdateInner()
		{
			DataModel dm = CommonApp.CurrentCommonApp.getDataModel();
			DateTime tdate = Factory.TargetDate.Date;
			DateTime tdateend = tdate.AddDays(1);
			NumericItem data = dm.GetLatestNumericItemForType("Blood-Glucose-mmol/L", tdateend);
			return () =>
			{
				if (data == null)
				{
                    AccessibilityLabel = Vernacular.Catalog.GetString("Blood Glucose not recorded", "Accessibility text");
                    t2_.Text = "--";
				}
				else
				{
                    t2_.Text = MetaData.BLOOD_GLUCOSE_MMOL.ToHumanString(data.Value);
                    t2_.Color = MetaData.BLOOD_GLUCOSE_MMOL.ragColor(data.Value, Theme.GetTheme().DashboardWidgetValueColor);
                    AccessibilityLabel = string.Format(Vernacular.Catalog.GetString("Blood Glucose {0}", "Accessibility text"), t2_.Text);
                }
                InvalidateWidget();
			};
		}

		// Map our logical space onto the bitmap
		private void Layout(double width)
		{
			double MARGIN_ = NCM(MARGIN);

			icon_.Top = MARGIN_;
			t0_.Top = icon_.Bottom;
            // The caption is reset to the full label on every layout, so a cut made for one width
            // does not carry over to the next.
            t0_.Text = Vernacular.Catalog.GetString(TrackerLabels.BLOOD_GLUCOSE_MMOL);
            t0_.CenterX = width / 2;
            // Trimming starts only when the caption overruns the right margin. Once started, it
            // trims until the caption clears four margins, which leaves room for the appended
            // ellipsis.
            if(t0_.Right>width-MARGIN_)
			{
				while(t0_.Right>width-(MARGIN_*4))
                {
					t0_.Text = t0_.Text.Remove(t0_.Text.Length - 1);
				}
				t0_.Text = t0_.Text + "...";
			}
			icon_.CenterX = width / 2;
			t2_.Top = t0_.Bottom;
            t2_.CenterX = width / 2;
		}

        public override void OnTap(double point_x, double point_y) 
		{
            IMiberioEx.PushDirectIfNot<GlucosePage>(CommonApp.CurrentCommonApp, () => new GlucosePage(0, Factory.TargetDate.Date), Direction.RightToLeft);
        }


		// ---------- Basic infrastructure ---------------
		public void InvalidateWidget()
		{
			Invalidate();
			ForceLayout();
			// NaN never equals any number, so resetting the cache to NaN makes the next
			// LayoutIfNecessary call lay out again at whatever width it gets.
			layout_ = double.NaN;
		}

		private double layout_ = double.NaN;

		protected void LayoutIfNecessary(double width)
		{
			// Layout runs only when the width differs from the last one laid out. For example,
			// OnMeasure at 1000 followed by a Draw whose rectangle is also 1000 wide lays out
			// once.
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
			LayoutIfNecessary(1000);
			return new SizeRequest(new Size(1000, XFullHeight()));
		}
	}
}
