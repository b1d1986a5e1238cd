/*
 * Shows the latest systolic and diastolic readings up to the end of the target day as two numbers
 * around a centred slash, under an icon and a caption. Construction, a date change or a data
 * broadcast naming either pressure type runs the updater. Its work function reads both values from
 * the data model and returns an action that fills each side on its own, picks the accessibility
 * label and calls InvalidateWidget. Draw then redoes the layout for the real width, because
 * InvalidateWidget clears the cached one, and paints the background and the five bits.
 */
using System;
using Xamarin.Forms;
using NGraphics;
using Newtonsoft.Json;
using SelviTro;
using Vernacular;
using System.Collections.Generic;
using Rect = NGraphics.Rect;
using Size = Xamarin.Forms.Size;

namespace Miberio.Widgets
{
	[WidgetDef]
    public class BloodPressure : NControlTapView, IWidget, IDataSubscriber
	{
		public static string Category = WidgetCategory.CARDIO;
        public static string Title = Vernacular.Catalog.MarkString("Blood Pressure");
        public static string Description = Vernacular.Catalog.MarkString("Displays your most recent blood pressure measurement");
        private IconBit icon_;
		private TextBit t0_, t1_, t2_, t3_;
        protected WidgetServices Factory { get; private set; }
		private Updater updater_;

		private double MARGIN = 0.1;
		private double ICON_HEIGHT = 0.7;

		public BloodPressure(WidgetServices factory) : base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
		{
            Factory = factory;
			updater_ = new Updater("Blood Pressure Widget", 20, UpdateInner);
			icon_ = new IconBit(Graphics, "tracker_icon_bp", NCM(ICON_HEIGHT));
            t0_ = new TextBit(Graphics, factory.LargeFont) { Text = Vernacular.Catalog.GetString(TrackerLabels.BLOOD_PRESSURE), Color = Theme.GetTheme().DashboardWidgetTrackerNameColor };
            t1_ = new TextBit(Graphics, factory.ExtraLargeFont) { Text = "/", Color = Theme.GetTheme().NoValueTextColor };
            t2_ = new TextBit(Graphics, factory.ExtraLargeFont) { Text = "--", Color = Theme.GetTheme().NoValueTextColor };
            t3_ = new TextBit(Graphics, factory.ExtraLargeFont) { Text = "--", Color = Theme.GetTheme().NoValueTextColor };
            MessageCenterUtils.DataUpdated(this);
			updater_.Run(0);
		}

        public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
		{
            // A change to either half of the pair refreshes the tile, and a null set refreshes it
            // for any change.
            if (names == null || names.Contains("Systolic-Blood-Pressure") || names.Contains("Diastolic-Blood-Pressure"))
			{
                updater_.Run(0);
			}
		}

		~BloodPressure()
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
			NumericItem sys = dm.GetLatestNumericItemForType("Systolic-Blood-Pressure", tdateend);
			NumericItem dia = dm.GetLatestNumericItemForType("Diastolic-Blood-Pressure", tdateend);
			return () =>
			{
				// The label starts as the not-recorded text and is replaced as each value turns
				// up, so the final wording depends on which readings exist. With neither, the
				// default stays; with only systolic or only diastolic, the label names that one;
				// with both, for example 120 and 80, it uses the "over" form.
				string label = Catalog.GetString("Blood Pressure not recorded", "Accessibility text");
				if (sys == null)
				{
					t2_.Text = "--";
                }
				else 
				{
					t2_.Text = sys.Value.ToString();
                    t2_.Color = MetaData.SYS.ragColor(sys.Value, Theme.GetTheme().DashboardWidgetValueColor);
                    label = string.Format(Catalog.GetString("Systolic Blood Pressure {0}", "Accessibility text"), sys.Value.ToString());
                }
				if (dia == null)
				{
					t3_.Text = "--";
                }
				else 
				{
					t3_.Text = dia.Value.ToString();
                    t3_.Color = MetaData.DIA.ragColor(dia.Value, Colors.A8_BLUE_N);
                    if (sys == null)
                    {
						label = string.Format(Catalog.GetString("Diastolic Blood Pressure {0}", "Accessibility text"), dia.Value.ToString());
                    }
					else
					{
						label = string.Format(Catalog.GetString("Blood Pressure {0} over {1}", "Accessibility text"), sys.Value.ToString(), dia.Value.ToString());
                    }
				}
				AccessibilityLabel = label;
                InvalidateWidget();
            };
		}

		// Map our logical space onto the bitmap
		private void Layout(double width)
		{
			double MARGIN_ = NCM(MARGIN);

			icon_.Top = MARGIN_;
			t0_.Top = icon_.Bottom;
			t0_.CenterX = width/2;
            icon_.CenterX = width / 2;
			// The slash anchors the row: systolic is right-aligned one margin to its left and
			// diastolic starts one margin to its right, so the pair sits evenly about the slash
			// whatever the widths of the numbers.
			t1_.Top = t0_.Bottom;
			t1_.CenterX = width / 2;
			t2_.Top = t0_.Bottom;
            t2_.Right = t1_.Left - MARGIN_;
			t3_.Top = t0_.Bottom;
			t3_.Left = t1_.Right + MARGIN_;
        }

        public override void OnTap(double point_x, double point_y)
		{
            IMiberioEx.PushDirectIfNot<BloodPressurePage>(CommonApp.CurrentCommonApp, () => BloodPressurePage.Summary(Factory.TargetDate.Date), Direction.RightToLeft);
		}


		// ---------- Basic infrastructure ---------------
		public void InvalidateWidget()
		{
			Invalidate();
			ForceLayout();
			// Setting NaN forces the next LayoutIfNecessary to run Layout again, because NaN
			// compares unequal to every width.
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
			Bits.DrawBits(ctx, icon_, t0_, t1_, t2_, t3_);
		}

		protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
		{
			// Measuring lays out at a nominal width of 60 and asks for that width with the full
			// widget height. Draw later lays out again at the rectangle's actual width if it
			// differs.
			LayoutIfNecessary(60);
			return new SizeRequest(new Size(60, XFullHeight()));
		}
	}
}
