/*
 * Shows the latest weight up to the end of the dashboard's target day, coloured by body mass index
 * when a height reading is also available. The updater runs at construction, on a date change, on
 * data broadcasts naming weight or height, and on parameter broadcasts naming either units
 * setting. Its work function reads both items and returns an action that sets the text, the colour
 * and the accessibility label. InvalidateWidget then makes the next Draw lay out again.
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
	public class Weight : NControlTapView, IWidget, IDataSubscriber, IParamSubscriber
	{
		public static string Category = WidgetCategory.BODY_COMPOSITION;
        public static string Title = Vernacular.Catalog.MarkString("Current Weight");
        public static string Description = Vernacular.Catalog.MarkString("Displays your most recent weight value");
        private IconBit icon_;
		private TextBit t0_, t2_;
		protected WidgetServices Factory { get; private set; }
		private Updater updater_;

		private double MARGIN = 0.1;
		private double ICON_HEIGHT = 0.7;

		public Weight(WidgetServices factory) : base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
		{
			Factory = factory;
			updater_ = new Updater("Weight Widget", 20, UpdateInner);
			icon_ = new IconBit(Graphics, "tracker_icon_weight", NCM(ICON_HEIGHT));
            t0_ = new TextBit(Graphics, factory.LargeFont) { Text = Vernacular.Catalog.GetString(TrackerLabels.WEIGHT), Color = Theme.GetTheme().DashboardWidgetTrackerNameColor };
            t2_ = new TextBit(Graphics, factory.ExtraLargeFont) { Text = "--", Color = Theme.GetTheme().NoValueTextColor };
            MessageCenterUtils.DataUpdated(this);
			MessageCenterUtils.ParamsUpdated(this);
			updater_.Run(0);
		}

		public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
		{
            // Height is watched too, because it feeds the colour calculation, not the displayed
            // number.
            if (names == null || names.Contains("Weight") || names.Contains("Height"))
			{
                updater_.Run(0);
			}
		}

		public void ParamsUpdated(ISet<string> names)
		{
			// A null set refreshes for any parameter change; otherwise only the two unit
			// parameters trigger a fresh read.
			if (names == null || names.Contains("user-units") || names.Contains("user-weight-units"))
			{
				updater_.Run(0);
			}
		}

		~Weight()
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
			DateTime tdateend = tdate.AddDays(1);
			NumericItem data = dm.GetLatestNumericItemForType("Weight", tdateend);
			NumericItem h = dm.GetLatestNumericItemForType("Height", tdateend);
			return () =>
			{
				if (data == null)
				{
					t2_.Text = "--";
					AccessibilityLabel = Vernacular.Catalog.GetString("No Weight Recorded");
				}
				else
				{
                    t2_.Text = MetaData.WEIGHT.ToHumanString(data.Value);
                    AccessibilityLabel = string.Format(Vernacular.Catalog.GetString("Weight {0}"), t2_.Text);
                    if (h != null)
					{
                        // The colour comes from body mass index: weight divided by the square of
                        // height over 100. For example, 70 and 175 give 70 / (1.75 * 1.75) = 70 /
                        // 3.0625 ≈ 22.86. The fallback colour here is the page header text colour,
                        // not the widget value colour used below.
                        t2_.Color = MetaData.BMI.ragColor(data.Value / ((h.Value/100.0d) * (h.Value / 100.0d)), Theme.GetTheme().PageHeaderTextColor.ToNGraphics());
 					}
					else
					{
                        // Without a height, the colour is taken from the weight metadata instead.
                        t2_.Color = MetaData.WEIGHT.ragColor(data.Value, Theme.GetTheme().DashboardWidgetValueColor);
                    }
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
            t0_.CenterX = width / 2;
            icon_.CenterX = width / 2;
			t2_.Top = t0_.Bottom;
            t2_.CenterX = width / 2;
		}

        public override void OnTap(double point_x, double point_y) 
		{
			IMiberioEx.PushDirectIfNot<CompositionPage>(CommonApp.CurrentCommonApp, () => new CompositionPage(0, Factory.TargetDate.Date), Direction.RightToLeft);
        }


		// ---------- Basic infrastructure ---------------
		public void InvalidateWidget()
		{
			Invalidate();
			ForceLayout();
			// NaN never equals a width, so the next LayoutIfNecessary call always runs Layout
			// again.
			layout_ = double.NaN;
		}

		private double layout_ = double.NaN;

		protected void LayoutIfNecessary(double width)
		{
			// Layout and a repaint happen only on a width change, so repeated draws at the same
			// size reuse the positions.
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
			LayoutIfNecessary(60);
			return new SizeRequest(new Size(60, XFullHeight()));
		}
	}
}
