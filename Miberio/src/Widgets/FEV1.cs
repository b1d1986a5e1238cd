/*
 * Shows the latest forced exhalation volume reading up to the end of the dashboard's target day as
 * a tile with an icon, a caption and a value, and opens the peak flow page on tap. A data
 * broadcast naming that type, a date change or construction runs the updater. Its work function
 * reads the latest item and returns an action that sets the value text, its colour and the
 * accessibility label before calling InvalidateWidget. The cleared layout width makes the next
 * Draw lay the bits out for the real rectangle.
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
    public class FEV1 : NControlTapView, IWidget, IDataSubscriber
	{
		public static string Category = WidgetCategory.LUNGFUNC;
        public static string Title = Vernacular.Catalog.MarkString("Forced Exhalation Volume");
        public static string Description = Vernacular.Catalog.MarkString("Displays your most recent forced exhalation volume measurement");
        private IconBit icon_;
		private TextBit t0_, t2_;
        protected WidgetServices Factory { get; private set; }
		private Updater updater_;

		private double MARGIN = 0.1;
		private double ICON_HEIGHT = 0.7;

		public FEV1(WidgetServices factory) : base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
		{
            Factory = factory;
			updater_ = new Updater("FEV1 Widget", 20, UpdateInner);
			icon_ = new IconBit(Graphics, "tracker_icon_peak_flow", NCM(ICON_HEIGHT));
            t0_ = new TextBit(Graphics, factory.LargeFont) { Text = Vernacular.Catalog.GetString(TrackerLabels.FEV), Color = Theme.GetTheme().DashboardWidgetTrackerNameColor };
            t2_ = new TextBit(Graphics, factory.ExtraLargeFont) { Text = "--", Color = Theme.GetTheme().NoValueTextColor };
            MessageCenterUtils.DataUpdated(this);
			updater_.Run(0);
		}

        public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
        {
            // Only broadcasts naming this measurement, or carrying no names at all, trigger a
            // refresh.
            if (names == null || names.Contains("Forced-Exhalation-Volume"))
			{
                updater_.Run(0);
			}
		}

		~FEV1()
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

		private Action UpdateInner()
		{
			DataModel dm = CommonApp.CurrentCommonApp.getDataModel();
			DateTime tdate = Factory.TargetDate.Date;
			// The query is bounded by the midnight after the target day rather than the target
			// day's own start.
			DateTime tdateend = tdate.AddDays(1);
			NumericItem data = dm.GetLatestNumericItemForType("Forced-Exhalation-Volume", tdateend);
			return () =>
			{
				if (data == null)
				{
					t2_.Text = "--";
                    AccessibilityLabel = Vernacular.Catalog.GetString("Forced exhalaton volume not recorded", "Accessibility text");
                }
				else
				{
                    // The text and the colour both come from the FEV metadata, so the colour
                    // follows the same value that is displayed.
                    t2_.Text = MetaData.FEV.ToHumanString(data.Value);
                    t2_.Color = MetaData.FEV.ragColor(data.Value, Theme.GetTheme().DashboardWidgetValueColor);
                    AccessibilityLabel = string.Format(Vernacular.Catalog.GetString("Forced exhalaton volume {0}", "Accessibility text"), t2_.Text);
                }
                InvalidateWidget();
            };
		}

		// Map our logical space onto the bitmap
		private void Layout(double width)
		{
			double MARGIN_ = NCM(MARGIN);

			// The elements stack from the top: the icon sits one margin below the top, the caption
			// under the icon and the value under the caption, each centred on the given width.
			icon_.Top = MARGIN_;
			t0_.Top = icon_.Bottom;
            t0_.CenterX = width / 2;
            icon_.CenterX = width / 2;
            t2_.Top = t0_.Bottom;
            t2_.CenterX = width / 2;
        }

        public override void OnTap(double point_x, double point_y)
		{
            IMiberioEx.PushDirectIfNot<PeakFlowPage>(CommonApp.CurrentCommonApp, () => new PeakFlowPage(0, Factory.TargetDate.Date), Direction.RightToLeft);
        }


		// ---------- Basic infrastructure ---------------
		public void InvalidateWidget()
		{
			Invalidate();
			ForceLayout();
			// NaN compares unequal to every width, so this reset makes the next LayoutIfNecessary
			// call run Layout again.
			layout_ = double.NaN;
		}

		private double layout_ = double.NaN;

		protected void LayoutIfNecessary(double width)
		{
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
			// Measuring lays out at a nominal width of 60. The real width comes through Draw's
			// rectangle and triggers another layout if it differs.
			LayoutIfNecessary(60);
			return new SizeRequest(new Size(60, XFullHeight()));
		}
	}
}
