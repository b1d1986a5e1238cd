/*
 * Shows a dashboard widget with two tappable tiles: one opens the weekly survey page, the other
 * shows the latest stored over-12 asthma survey score, coloured by its rating. The constructor
 * subscribes the widget to data-update messages and starts a first refresh through the Updater.
 * DataUpdated and DateChanged start further refreshes, and CloseDown removes the subscription.
 * Each refresh runs UpdateInner, which fetches and deserializes the newest survey record for the
 * target date and returns an action that rebuilds the children. The static fields hold the
 * widget's catalog metadata.
 */
using System;
using System.Collections.Generic;
using Miberio;
using NGraphics;
using SelviTro;
using Xamarin.Forms;
using Newtonsoft.Json;
using Vernacular;
using TextAlignment = Xamarin.Forms.TextAlignment;
using Size = Xamarin.Forms.Size;

namespace Miberio.Widgets
{
    [WidgetDef]
    public class Plus12SurveyScoreChild : StackLayout, IWidget, IDataSubscriber
    {
        protected WidgetServices Factory { get; private set; }

        public static string Category = WidgetCategory.ASTHMA;
        public static string Title = Catalog.MarkString("Weekly Survey", null);
        public static string Description = Catalog.MarkString("Displays recent Weekly Survey Result for over 12 year olds.\n\nThis is a Caree Dashboard version of the Widget.", null);
        /// <summary>
        /// The upper bound is double.MaxValue, so the range has no upper age limit.
        /// </summary>
        public static double[] AgeRange = new double[] { 12, double.MaxValue };
        public static List<DashboardDefinition> DashboardWhiteList = new List<DashboardDefinition>() { Asthma.DashboardDefs.PatientDashConfig };

        /// <summary>
        /// Fixed height reported by OnMeasure; nothing in this class changes it.
        /// </summary>
        private int height = 110;
        private Updater updater_;
        private MetaData md;

        public Plus12SurveyScoreChild(WidgetServices factory)
        {
            Factory = factory;
            // UpdateInner is handed to the Updater, so every refresh in this class goes through
            // updater_.Run rather than calling UpdateInner directly.
            updater_ = new Updater("Survey Score Widget", 20, UpdateInner);
            md = MetaData.ASTHMA_OVER12_SURVEY;

             // Subscribes before the first Run, so data changes that happen after construction
             // also reach DataUpdated; CloseDown undoes this.
             MessageCenterUtils.DataUpdated(this);

            updater_.Run();  
        }

		public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
		{
            // A null names set is treated as "anything may have changed" and forces a refresh, as
            // does any set containing the survey type.
            if (names == null || names.Contains("Asthma-Over12-Survey"))
            { 
                    updater_.Run();
            }                
        }


        ~Plus12SurveyScoreChild()
        {
        }

        public void CloseDown()
        {
                MessageCenterUtils.Unsubscribe(this);
        }

        public int GetSpan ()
        {
            return 4;
        }

        public void DateChanged()
        {
           updater_.Run();                 
        }


        /// <summary>
        /// Data is read when UpdateInner runs, but no view is touched there; all child changes are
        /// deferred to the returned action.
        /// </summary>
        private Action UpdateInner()
        {
            DataModel data_model = CommonApp.CurrentCommonApp.getDataModel();
            DateTime date = Factory.TargetDate.Date;
            // Date drops the time of day, so the bound passed is the start of the day after the
            // target date.
            DateTime startTime = date.AddDays(1);
            JsonItem latest_survey = data_model.GetLatestJsonItemForType("Asthma-Over12-Survey", startTime);
            var survey_obj = new AsthmaOver12SurveyObject();
            // With no record, survey_obj keeps its default values, but they are never displayed,
            // because the labels below test latest_survey instead.
            if (latest_survey != null)
            {
                survey_obj = JsonConvert.DeserializeObject<AsthmaOver12SurveyObject>(latest_survey.Value);
            }
            return () =>
            {
            
                // Clearing first makes each refresh replace the previous grid instead of stacking
                // another one below it.
                Children.Clear();
                Grid grid = new Grid()
                {
                    Padding = 0,
                    ColumnSpacing = 5,
                    BackgroundColor = Theme.GetTheme().DashboardBGColor,
                };
                // One row with two equal-width star columns, so each tile gets half the width.
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                //
                // column 0:  take survey
                //
                var stackLayoutButton = new StackLayout { Orientation = StackOrientation.Vertical };

                //
                // column 1:  latest result
                //
                var stackLayoutLabels = new StackLayout { Orientation = StackOrientation.Vertical };

                var plusIcon = new Image {
                    Source = "weekly_survey",
                    HeightRequest = 35, HorizontalOptions = LayoutOptions.Center
                };
                var labelTakeSurvey = new Asthma.Activ8ChildLabel
                {
                    Text = "Take Weekly\nSurvey",
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = Theme.GetTheme().DashboardWidgetTrackerNameColor.ToForms(),
                    FontSize = 21,
                };

                var surveyIcon = new Image
                {
                    Source = "weekly_survey",
                    HeightRequest = 35, HorizontalOptions = LayoutOptions.Center
                };
                var labelSurveyExplain = new Asthma.Activ8ChildLabel
                {
                    Text = "Latest Result",
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = Theme.GetTheme().DashboardWidgetTrackerNameColor.ToForms(),
                    FontSize = 21,
                };
                var labelCo2Value = new Asthma.Activ8ChildLabel
                {
                    Text = (latest_survey != null) ? md.ToHumanString((double)survey_obj.score) : "--",
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Start,
                    TextColor = (latest_survey != null) ? md.ragColor((double)survey_obj.score, Theme.GetTheme().NoValueTextColor).ToForms() : Theme.GetTheme().NoValueTextColor.ToForms(),
                    FontSize = 27,
                    Margin = new Thickness(0, -10, 0, 5)
                };

                stackLayoutButton.Children.Add(plusIcon);
                stackLayoutButton.Children.Add(labelTakeSurvey);
                
                stackLayoutLabels.Children.Add(surveyIcon);
                stackLayoutLabels.Children.Add(labelSurveyExplain);
                stackLayoutLabels.Children.Add(labelCo2Value);

                var frame_survey = new Activ8ClickableFrame
                {
                    Content = stackLayoutButton,
                    Margin = new Thickness(0),
                    Padding = 5,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                };

                var frame_Activity = new Activ8ClickableFrame
                {
                    Content = stackLayoutLabels,
                    Margin = new Thickness(0),
                    Padding = 5,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                };

                // Both tiles open the same survey page, one with constructor argument 1 and the
                // other with 0.
                frame_survey.OnClickEvent += (sender, e) =>
                {
                    CommonApp.CurrentCommonApp.PushDirect(new Asthma.Plus12SurveyMain(1));
                };

                frame_Activity.OnClickEvent += (sender, e) =>
                {
                    CommonApp.CurrentCommonApp.PushDirect(new Asthma.Plus12SurveyMain(0));
                };

                grid.Children.Add(frame_survey, 0, 0);
                grid.Children.Add(frame_Activity, 1, 0);

                Children.Add(grid);
                // Forces a layout pass so the newly added grid is arranged straight away.
                InvalidateWidget();
            };
        }

		public void InvalidateWidget()
		{
			this.ForceLayout();
		}

		protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
		{
			// Ignores both constraints and always requests a width of 1000 with the fixed height;
			// the parent layout decides how much of that width is actually granted.
			return new SizeRequest(new Size(1000, height));
		}
    }
}
