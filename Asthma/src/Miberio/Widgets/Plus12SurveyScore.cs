using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using SelviTro;
using Xamarin.Forms;
using NGraphics;
using Miberio;
using Rect = NGraphics.Rect;


namespace Miberio.Widgets
{
	[WidgetDef]
	public class Plus12SurveyScore : NControlTapView, IWidget, IDataSubscriber
	{
		public static string Category = WidgetCategory.ASTHMA;    // widget category string for this widget
		public static string Title = "Weekly Survey".Catalog();  // title of widget type for display to user in widget list
		public static string Description = "Displays recent Weekly Survey Results for over 12 year olds\n\nThis is a Carer Dashboard version of the Widget".Catalog();  // description of widget type for display to user in widget list
		public static double[] AgeRange = { 12, Double.MaxValue };
		public static List<DashboardDefinition> DashboardWhiteList = new List<DashboardDefinition>() { Asthma.DashboardDefs.CarerDashConfig };
		protected WidgetServices Factory { get; private set; }

		// Widget configuration stuff
		 
		private IconBit icon_;
		private TextBit t0_, t2_;
		private Updater updater_;

		private MetaData md;

		private double MARGIN = 0.1;
		private double ICON_HEIGHT = 0.7;

		/// <summary>
		/// Same as the under-12 carer tile, except it reads the over-12 survey type, uses the
		/// over-12 metadata and opens the over-12 survey screens.
		/// </summary>
		public Plus12SurveyScore(WidgetServices factory ) : base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
		{
			Factory = factory;
			// UpdateInner does the data lookup and hands back an action that only changes the text
			// bits.
			updater_ = new Updater("Survey Score Widget", 20, UpdateInner);

			md = MetaData.ASTHMA_OVER12_SURVEY;

			icon_ = new IconBit(Graphics, "weekly_survey", NCM(ICON_HEIGHT));
			t0_ = new TextBit(Graphics, factory.LargeFont) { Text = "Survey Result", Color = Theme.GetTheme().DashboardWidgetTrackerNameColor };
			t2_ = new TextBit(Graphics, factory.ExtraLargeFont) { Text = "--", Color = Theme.GetTheme().NoValueTextColor };
			MessageCenterUtils.DataUpdated(this);

			updater_.Run();
		}

		public void DataUpdated (ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
		{
			// A null names set means any data may have changed and forces a refresh. Otherwise
			// only the over-12 survey type refreshes the tile.
			if (names == null || names.Contains("Asthma-Over12-Survey")) {
				updater_.Run ();
			}
		}


		~Plus12SurveyScore()
		{ 
		}

		/// <summary>
		/// Drops the data-change subscription from the constructor. Until this is called, updates
		/// keep running.
		/// </summary>
		public void CloseDown()
		{
			MessageCenterUtils.Unsubscribe(this);
		}

		// public class interface

		public int GetSpan()
		{
			return 2;
		}

		public void DateChanged()
		{
			updater_.Run();
		}

		private Action UpdateInner()
		{
			var dm = CommonApp.CurrentCommonApp.getDataModel();

			var target_date = Factory.TargetDate.Date;
			// The bound is the next midnight, so a survey from any time on the selected day
			// counts. For example, 3 March gives 00:00 on 4 March.
			var target_date_end = target_date.AddDays(1);

			var latest_survey = dm.GetLatestJsonItemForType("Asthma-Over12-Survey", target_date_end);
	

			return () =>
			{
				// With no survey, the view goes back to the no-value text and colour.
				if (latest_survey == null)
				{
					t2_.Text = "--";
					t2_.Color = Theme.GetTheme().NoValueTextColor;
					AccessibilityLabel = string.Format ("Survey Result: {0}".Catalog ("Accessibility text"), t2_.Text);
					InvalidateWidget();
					return;
				}

				var survey_obj = JsonConvert.DeserializeObject<AsthmaOver12SurveyObject>(latest_survey.Value);
				t2_.Text = md.ToHumanString(survey_obj.score);
				t2_.Color = latest_survey != null ? md.ragColor(survey_obj.score, Theme.GetTheme().NoValueTextColor) : Theme.GetTheme().NoValueTextColor;

				AccessibilityLabel = string.Format ("Survey Result: {0}".Catalog ("Accessibility text"), t2_.Text);

				InvalidateWidget();
			};
		}

		/// <summary>
		/// NaN never equals any width, so resetting to NaN forces the next layout.
		/// </summary>
		private double layout_ = double.NaN; // cached layout parameter - layout is only done when this changes

		private void Layout(double width)
		{
			var MB = NCM(MARGIN);

			icon_.Top = MB;
			t0_.Top = icon_.Bottom;
			t0_.CenterX = width / 2;
			icon_.CenterX = width / 2;

			t2_.Top = t0_.Bottom;
			t2_.CenterX = width / 2;
		}

		public override void OnTap(double point_x, double point_y)
		{
			CommonApp.CurrentCommonApp.PushDirect(new Asthma.Plus12SurveyMain(0), Direction.TopMenu);
		}

		// other method calls

		// Request that the view be re-evaluated.
		public void InvalidateWidget()
		{
			// to get a widget redrawn you have to use both Invalidate - to be repainted, and ForceLayout to be laid out again.
			Invalidate();
			ForceLayout();
			// also invalidate layout, so that it is forced to recalc.
			layout_ = Double.NaN;
		}

		protected void LayoutIfNecessary(double width)
		{
			// Layout runs only when the width changes, or after layout_ has been reset to NaN.
			if (width != layout_)
			{
				layout_ = width;
				Layout(width);
				this.Invalidate();
			}
		}

		// adhere to NControl
		public override void Draw(ICanvas ctx, Rect rect)
		{
			LayoutIfNecessary(rect.Width);

			Theme.GetTheme().DrawWidgetBackground(Factory.Graphics, ctx, rect);

			Bits.DrawBits(ctx, icon_, t0_, t2_);
		}

		protected override Xamarin.Forms.SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
		{
			// Calculate the height of the widget. Does not seem to be possible to avoid LayoutIfNecessary if called from outside here nor
			// the width-hack

			LayoutIfNecessary(60); // WIDTH

			// Return the desired size. Seems as though the widthConstraint and heightConstraint are always zero

			return new SizeRequest(new Xamarin.Forms.Size(60, XFullHeight()));
		}
	}
}
