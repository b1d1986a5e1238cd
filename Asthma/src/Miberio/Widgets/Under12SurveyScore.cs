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
	public class Under12SurveyScore : NControlTapView, IWidget, IDataSubscriber
	{
		public static string Category = WidgetCategory.ASTHMA;    // widget category string for this widget
		public static string Title = "Weekly Survey".Catalog();  // title of widget type for display to user in widget list
		public static string Description = "Displays recent Weekly Survey Result for under 12 year olds.\n\nThis is a Carer Dashboard version of the Widget.".Catalog();  // description of widget type for display to user in widget list
		public static double[] AgeRange = { Double.MinValue, 12 };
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
		/// Registers for data-change messages and runs a first update, so the tile shows a value as
		/// soon as it is built and not only after the next data or date change.
		/// </summary>
		public Under12SurveyScore(WidgetServices factory ) : base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
		{
			Factory = factory;
			// UpdateInner does the data lookup and hands back an action that only changes the text
			// bits. The lookup stays outside the returned action.
			updater_ = new Updater("Survey Score Widget", 20, UpdateInner);

			md = MetaData.ASTHMA_UNDER12_SURVEY;

			icon_ = new IconBit(Graphics, "weekly_survey", NCM(ICON_HEIGHT));
			t0_ = new TextBit(Graphics, factory.LargeFont) { Text = "Survey Result", Color = Theme.GetTheme().DashboardWidgetTrackerNameColor };
			t2_ = new TextBit(Graphics, factory.ExtraLargeFont) { Text = "--", Color = Theme.GetTheme().NoValueTextColor };

			MessageCenterUtils.DataUpdated(this);

			updater_.Run();
		}

		/// <summary>
		/// A null names set is treated as "anything may have changed", so it also triggers a
		/// refresh. Otherwise only changes to the under-12 survey type refresh the tile.
		/// </summary>
		public void DataUpdated (ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
		{
			if (names == null || names.Contains("Asthma-Under12-Survey")) {
				updater_.Run ();
			}
		}


		~Under12SurveyScore()
		{ 
		}

		/// <summary>
		/// Drops the data-change subscription made in the constructor. Until this is called,
		/// DataUpdated keeps refreshing the tile.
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
			// The lookup bound is the next midnight, so a survey taken at any time on the selected
			// day counts. For example, a selected day of 3 March gives a bound of 00:00 on 4
			// March.
			var target_date_end = target_date.AddDays(1);

			var latest_survey = dm.GetLatestJsonItemForType("Asthma-Under12-Survey", target_date_end);

			return () =>
			{
				// With no survey, the action resets the view to the no-value placeholder ("--" in
				// grey) before returning.
				if (latest_survey == null)
				{
					t2_.Text = "--";
					t2_.Color = Theme.GetTheme().NoValueTextColor;
					AccessibilityLabel = string.Format ("Survey Result {0}".Catalog ("Accessibility text"), t2_.Text);
					InvalidateWidget();
					return;
				}
					
				var survey_obj = JsonConvert.DeserializeObject<AsthmaUnder12SurveyObject>(latest_survey.Value);
				t2_.Text = md.ToHumanString(survey_obj.score);
				// The colour comes from the metadata's risk band for the score. The theme's
				// no-value colour is passed to ragColor as its fallback.
				t2_.Color = latest_survey != null ? md.ragColor(survey_obj.score, Theme.GetTheme().NoValueTextColor) : Theme.GetTheme().NoValueTextColor;

				AccessibilityLabel = string.Format ("Survey Result {0}".Catalog ("Accessibility text"), t2_.Text);

				InvalidateWidget();
			};
		}

		/// <summary>
		/// NaN never equals any width, so storing NaN forces the next LayoutIfNecessary to lay out
		/// again.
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
			CommonApp.CurrentCommonApp.PushDirect(new Asthma.U12SurveyMain(0), Direction.TopMenu);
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
			// Layout is recomputed only when the width differs from the cached one. Resetting
			// layout_ to NaN is the only other way to force it.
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

		// Private functions



		// Helper function to convert no score to colour
		private NGraphics.Color GetRAGColour(int value)
		{
			if (value < 20)
			{
				return NGraphics.Color.FromBytes(255, 127, 127);
			}
			return NGraphics.Color.FromBytes(153, 204, 153);
		}  
	}
}
