/*
 * Shows the latest under-12 weekly survey score on the patient dashboard as two tappable panels,
 * one to take the survey and one with the latest result. Each refresh goes through the updater:
 * UpdateInner looks up and parses the newest survey when it is called, then returns an action that
 * rebuilds the view from those values. The constructor subscribes to data updates and starts a
 * first refresh. DataUpdated and DateChanged start another refresh, and CloseDown ends the
 * subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Miberio;
using SelviTro;
using Xamarin.Forms;
using Newtonsoft.Json;
using NGraphics;

namespace Miberio.Widgets
{
	[WidgetDef]
	public class Under12SurveyScoreChild : StackLayout, IWidget, IDataSubscriber
	{

		public static string Category = WidgetCategory.ASTHMA;    // widget category string for this widget
		public static string Title = "Weekly Survey".Catalog();  // title of widget type for display to user in widget list
		public static string Description = "Displays recent Weekly Survey Result for under 12 year olds.\n\nThis is a Caree Dashboard version of the Widget.".Catalog();  // description of widget type for display to user in widget list
		public static double[] AgeRange = { Double.MinValue, 12 };
		public static List<DashboardDefinition> DashboardWhiteList = new List<DashboardDefinition>() { Asthma.DashboardDefs.PatientDashConfig };

		private MetaData md;
		private Updater updater_;

		protected WidgetServices Factory { get; private set; }

		int height = 110;


		public Under12SurveyScoreChild(WidgetServices factory)
		{
			Factory = factory;
			// UpdateInner is handed over as a callback, so the lookup runs when the updater calls
			// it and the view changes only when the returned action runs.
			updater_ = new Updater("Survey Score Widget", 20, UpdateInner);
			md = MetaData.ASTHMA_UNDER12_SURVEY;

			// The subscription holds this widget until CloseDown calls Unsubscribe, so the two
			// calls must stay paired.
			MessageCenterUtils.DataUpdated(this);

			updater_.Run();
		}

		public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
		{
			// A null set of names is taken to mean any data may have changed, so it also triggers
			// a refresh.
			if (names == null || names.Contains("Asthma-Under12-Survey"))
			{
				updater_.Run();
			}
		}


		~Under12SurveyScoreChild()
		{
		}

		public void CloseDown()
		{
			MessageCenterUtils.Unsubscribe(this);
		}

		// public class interface

		public int GetSpan()
		{
			return 4;
		}

		public void DateChanged()
		{
			updater_.Run();
		}

		private Action UpdateInner()
		{
			var dm = CommonApp.CurrentCommonApp.getDataModel();

			var target_date = Factory.TargetDate.Date;
			// The cutoff is midnight at the start of the following day, so a survey taken at any
			// time on the target date can be found; for a target of 3 March at 15:00 the cutoff is
			// 4 March 00:00.
			var target_date_end = target_date.AddDays(1);

			var latest_survey = dm.GetLatestJsonItemForType("Asthma-Under12-Survey", target_date_end);

			// A default object keeps survey_obj non-null when no survey exists. The action still
			// tests latest_survey before it shows the score.
			AsthmaUnder12SurveyObject survey_obj = new AsthmaUnder12SurveyObject();
			if (latest_survey != null)
			{
				survey_obj = JsonConvert.DeserializeObject<AsthmaUnder12SurveyObject>(latest_survey.Value);
			}

			return () =>
			{
				// Clearing first makes each refresh replace the grid instead of adding another one
				// below it.
				Children.Clear();

				var grid = new Grid()
				{
					Padding = 0,
					ColumnSpacing = 5,
					BackgroundColor = Theme.GetTheme().DashboardBGColor
				};

				// One star row and two star columns split the width evenly, with the survey panel
				// on the left and the result panel on the right.
				grid.RowDefinitions.Add(new RowDefinition
				{
					Height = GridLength.Star
				});
				grid.ColumnDefinitions.Add(new ColumnDefinition
				{
					Width = GridLength.Star
				});
				grid.ColumnDefinitions.Add(new ColumnDefinition
				{
					Width = GridLength.Star
				});

				var content_text = new StackLayout() { Orientation = StackOrientation.Horizontal };
				var content_numbr = new StackLayout() { Orientation = StackOrientation.Horizontal };

				var text_container_image = new Image
				{
					Source = "weekly_survey",
					HeightRequest = 35,
					HorizontalOptions = LayoutOptions.Center
				};
				var text_container_text = new Asthma.Activ8ChildLabel()
				{
					Text = "Take Weekly\nSurvey",
					HorizontalOptions = LayoutOptions.Center,
					VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center,
					HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center,
					TextColor = Theme.GetTheme().DashboardWidgetTrackerNameColor.ToForms(),
					FontSize = 21
				};

				var result_container_image = new Image
				{
					Source = "weekly_survey",
					HeightRequest = 35,
					HorizontalOptions = LayoutOptions.Center
				};
				var result_container_text = new Asthma.Activ8ChildLabel()
				{
					Text = "Latest Result",
					HorizontalOptions = LayoutOptions.Center,
					VerticalTextAlignment = Xamarin.Forms.TextAlignment.Center,
					HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center,
					TextColor = Theme.GetTheme().DashboardWidgetTrackerNameColor.ToForms(),
					FontSize = 21
				};
				// With no survey the label shows "--" in the theme's no-value colour. Otherwise
				// the metadata formats the score and picks its colour, using the no-value colour
				// as the fallback it is given.
				var result_container_numbr = new Asthma.Activ8ChildLabel()
				{
					Text = latest_survey != null ? md.ToHumanString(survey_obj.score) : "--",
					HorizontalOptions = LayoutOptions.Center,
					VerticalTextAlignment = Xamarin.Forms.TextAlignment.Start,
					TextColor = latest_survey != null ? md.ragColor(survey_obj.score, Theme.GetTheme().NoValueTextColor).ToForms() : Theme.GetTheme().NoValueTextColor.ToForms(),
					FontSize = 27,
					Margin = new Thickness(0, -10, 0, 5)
				};

				content_text.Children.Add(text_container_image);
				content_text.Children.Add(text_container_text);

				content_numbr.Children.Add(result_container_image);
				content_numbr.Children.Add(result_container_text);
				content_numbr.Children.Add(result_container_numbr);

				var HomePageContainter = new Activ8ClickableFrame()
				{
					Content = content_text,
					Margin = new Thickness(0, 0, 0, 0),
					Padding = 5,
					HorizontalOptions = LayoutOptions.FillAndExpand,
				};
				var HomePageContainter2 = new Activ8ClickableFrame()
				{
					Content = content_numbr,
					Margin = new Thickness(0, 0, 0, 0),
					Padding = 5,
					HorizontalOptions = LayoutOptions.FillAndExpand,
				};

				// The two panels open the survey page on different tabs: the left one on tab 1 and
				// the right one on tab 0.
				HomePageContainter.OnClickEvent += (sender, e) =>
				{
					CommonApp.CurrentCommonApp.PushDirect(new Asthma.U12SurveyMain(tab: 1), Direction.TopMenu);
				};
				HomePageContainter2.OnClickEvent += (sender, e) =>
				{
					CommonApp.CurrentCommonApp.PushDirect(new Asthma.U12SurveyMain(tab: 0), Direction.TopMenu);
				};

				grid.Children.Add(HomePageContainter, 0, 0);
				grid.Children.Add(HomePageContainter2, 1, 0);

				Children.Add(grid);

				InvalidateWidget();
			};
		}

		// other method calls

		// Request that the view be re-evaluated.
		public void InvalidateWidget()
		{
			// The class has no custom Draw, so forcing layout is the only step needed to show the
			// rebuilt children.
			ForceLayout();
		}

		protected override Xamarin.Forms.SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
		{
			// The constraints are ignored. The widget always asks for 60 wide and the fixed height
			// of 110.
			return new SizeRequest(new Xamarin.Forms.Size(60, height));
		}

		// Private functions

		// Helper function to convert no score to colour
		//Red < 20 :  #ff7f7f
		//Green >= 20: #99cc99
		private Xamarin.Forms.Color GetRAGColour(int value)
		{
			if (value < 20)
			{
				return Xamarin.Forms.Color.FromHex("#ff7f7f");
			}
			return Xamarin.Forms.Color.FromHex("#99cc99");
		}
	}
}
