/*
 * Shows one user-defined tracker, chosen by the id in the constructor's argument dictionary, as an
 * icon, a caption taken from the tracker's label, and a value. For continuous trackers the value
 * is the latest reading up to the end of the target day; for other trackers it is the sum over
 * that day. Data broadcasts naming the tracker, date changes and construction run the updater,
 * whose returned action writes the value and the accessibility label, while tracker image changes
 * refresh the icon directly. Both paths end in InvalidateWidget, so Draw lays out again before
 * painting.
 */
using System;
using Xamarin.Forms;
using NGraphics;
using Newtonsoft.Json;
using Vernacular;
using System.Collections.Generic;
using Rect = NGraphics.Rect;
using Size = Xamarin.Forms.Size;

namespace Miberio.Widgets
{
	[WidgetDef(CustomWidget = true)]
    public class Custom : NControlTapView, IWidget, IDataSubscriber, ITrackerImagesSubscriber
	{
        /// <summary>
        /// Each read builds a new dictionary holding only the tracker id, under the same key the
        /// constructor reads back with Convert.ToInt32.
        /// </summary>
        public Dictionary<string, object> Args
        {
			get
            {
				Dictionary<string, object> args = new Dictionary<string, object>
				{
					["Tracker"] = meta_.CustomId
				};
				return args;
            }
        }
        public static string Category = WidgetCategory.CUSTOM_TRACKERS;
        public static string Title = Vernacular.Catalog.MarkString("{0}");
        public static string Description = Vernacular.Catalog.MarkString("Displays custom tracker ({0})");
        MetaData meta_;
        private MetaIconBit icon_;
		private TextBit t0_, t2_;
        protected WidgetServices Factory { get; private set; }
		private Updater updater_;

		private double MARGIN = 0.1;
		private double ICON_HEIGHT = 0.7;

		public Custom(WidgetServices factory, Dictionary<string, object> args) : base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
		{
            int tid = Convert.ToInt32(args["Tracker"]);
            meta_ = CommonApp.CurrentCommonApp.getDataModel().FindCustom(tid);
            Factory = factory;
			updater_ = new Updater("Custom Tracker Widget", 20, UpdateInner);
            icon_ = new MetaIconBit(Graphics, meta_, NCM(ICON_HEIGHT));
            // Labels of at most 18 characters get the large font and longer ones the medium font,
            // and the text is cut to its first 24 characters. For example, a 30-character label
            // shows 24 characters in the medium font, and a 20-character label shows in full in
            // the medium font.
            t0_ = new TextBit(Graphics, meta_.Label.Length <= 18 ? factory.LargeFont : factory.MediumFont) { Text = meta_.Label.Length <= 24 ? meta_.Label : meta_.Label.Substring(0, 24), Color = Theme.GetTheme().DashboardWidgetTrackerNameColor };
            t2_ = new TextBit(Graphics, factory.ExtraLargeFont) { Text = "--", Color = Theme.GetTheme().NoValueTextColor };
            MessageCenterUtils.DataUpdated(this);
            MessageCenterUtils.SubscribeToTrackerImages(this);
            updater_.Run(0);
		}

        public void TrackerImagesChanged()
        {
            icon_.Refresh();
            InvalidateWidget();
        }

		public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
		{
			if (names == null || names.Contains(meta_.Tracker))
			{
				updater_.Run(0);
			}
		}

		~Custom()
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
            // NaN marks a missing value: it is the fallback passed for continuous trackers and the
            // value the closure tests before showing the placeholder.
            double value = double.NaN;
			if(meta_.IsContinuous)
			{
                value = dm.GetLatestNumericValueForType(meta_.Tracker, tdateend, double.NaN);
            }
			else
			{
                // Non-continuous trackers are totalled between the start of the target day and the
                // next midnight instead of taking a single reading.
                value = dm.SummedNumericDataForTracker(meta_.Tracker, tdate, tdateend);
            }
			return () =>
			{
				if (double.IsNaN(value))
				{
					t2_.Text = "--";
                    AccessibilityLabel = string.Format(Catalog.GetString("{0} not recorded", "Accessibility text"), meta_.Label);
                }
				else
				{
                    t2_.Text = meta_.ToHumanString(value);
                    t2_.Color = meta_.ragColor(value, Theme.GetTheme().DashboardWidgetValueColor);
                    AccessibilityLabel = string.Format(Catalog.GetString("{0} {1}", "Accessibility text"), meta_.Label, t2_.Text);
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
            IMiberioEx.PushDirectIfNot<CustomPage>(CommonApp.CurrentCommonApp, () => new CustomPage(0, Factory.TargetDate.Date), Direction.RightToLeft);
        }


		// ---------- Basic infrastructure ---------------
		public void InvalidateWidget()
		{
			Invalidate();
			ForceLayout();
			// Clearing the cached width to NaN makes the next Draw run Layout again, since NaN
			// equals no width.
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
			LayoutIfNecessary(60);
			return new SizeRequest(new Size(60, XFullHeight()));
		}
	}
}
