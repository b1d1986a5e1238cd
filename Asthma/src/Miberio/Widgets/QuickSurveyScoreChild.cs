/*
 * Patient-dashboard version of the diary widget, built from Xamarin.Forms views instead of canvas
 * drawing. Each update first queries the latest "Asthma-Quick-Survey" item up to the target date.
 * The returned action then clears the layout and rebuilds a two-column grid. The left tile invites
 * a new entry and opens DailySurveyMain(1). The right tile shows the latest entry and opens
 * DailySurveyMain(0). GetTextColour and GetFontSize set the latest entry's colour and size from
 * its age relative to the device's local midnights. The widget spans 4 and asks for a fixed
 * height.
 */
using System;
using Xamarin.Forms;
using System.Collections.Generic;
using Miberio;
using SelviTro;
using Asthma;
using Vernacular;

namespace Miberio.Widgets
{
    [WidgetDef]
    public class QuickSurveyScoreChild : StackLayout, IWidget, IDataSubscriber
    {

        public static string Category = WidgetCategory.ASTHMA;
        public static string Title = Catalog.MarkString("Daily Asthma Diary", null);
        public static string Description = Catalog.MarkString("Displays recent Daily Asthma Diary\n\nThis is a Caree Dashboard version of the Widget", null);
        /// <summary>
        /// Holds only the patient dashboard definition. The carer version lists the carer one.
        /// </summary>
        public static List<DashboardDefinition> DashboardWhiteList = new List<DashboardDefinition>() 
        { 
            Asthma.DashboardDefs.PatientDashConfig 
        };


        /// <summary>
        /// Fixed height in layout units, returned from OnMeasure no matter what constraints are
        /// given.
        /// </summary>
        private int height = 110;

        protected WidgetServices Factory { get; private set; }
        private Updater updater_;
        public QuickSurveyScoreChild( WidgetServices factory)
        {
            Factory = factory;
            updater_ = new Updater("Daily Asthma Diary Widget", 20, UpdateInner);
            // Subscribes to data-change notices. CloseDown removes the subscription and must be
            // called when the widget is discarded.
            MessageCenterUtils.DataUpdated(this);
            updater_.Run(0);
        }
        public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
        {
            // Null names mean any tracker may have changed, so the widget refreshes as it does for
            // the survey tracker.
            if (names == null || names.Contains("Asthma-Quick-Survey"))
            {
                updater_.Run(0);
            }
        }
        ~QuickSurveyScoreChild()
        {
        }

        public void CloseDown()
        {
            MessageCenterUtils.Unsubscribe(this);
        }

        public int GetSpan()
        {
            return 4;
        }

        public void DateChanged()
        {
            updater_.Run(0);
        }

        Action UpdateInner()
        {
            DataModel data = CommonApp.CurrentCommonApp.getDataModel();
            DateTime end = Factory.TargetDate.Date.AddDays(1);
            // Queried in UpdateInner's body so the returned action only builds views from a value
            // already fetched. A null result shows "Never".
            JsonItem latest_survey = data.GetLatestJsonItemForType("Asthma-Quick-Survey", end);

            return () =>
            {
                // Every run rebuilds the content from scratch. Clearing first stops repeated
                // updates from stacking several grids inside this StackLayout.
                this.Children.Clear();
                Grid grid = new Grid { Padding = 0, ColumnSpacing = 5 };
                grid.BackgroundColor = Theme.GetTheme().DashboardBGColor;
                grid.VerticalOptions = LayoutOptions.FillAndExpand;
                // One star row and two equal star columns give the two tiles equal halves of the
                // width.
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });


                var sl1 = new StackLayout() { Orientation = StackOrientation.Vertical };
                var sl2 = new StackLayout() { Orientation = StackOrientation.Vertical };

                var icon1 = new Image() { Source = "daily_survey", HeightRequest = 35 };
                icon1.HorizontalOptions = LayoutOptions.Center;
                var l1 = new Activ8ChildLabel()
                {
                    Text = "Complete Daily\nAsthma Diary",
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = Theme.GetTheme().PageTextColor,
                    FontSize = 21,
                };

                var icon2 = new Image() { Source = "daily_survey", HeightRequest = 35 };
                icon2.HorizontalOptions = LayoutOptions.Center;
                                                  
                var l2 = new Activ8ChildLabel()
                {
                    Text = "Latest Entry",
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = Theme.GetTheme().PageTextColor,
                    FontSize = 21,
                };
                // The negative top margin pulls the date up toward "Latest Entry". With no entry,
                // the label shows "Never" at 32 in the no-value colour.
                var l3 = new Activ8ChildLabel()
                {
                    Text = latest_survey != null ? PrettyDate.InformalDate(latest_survey.StartDate) : "Never",
                    HorizontalOptions = LayoutOptions.Center,
                     VerticalTextAlignment = TextAlignment.Start,
                    TextColor = latest_survey != null ? GetTextColour(latest_survey.StartDate) : Theme.GetTheme().NoValueTextColor_X,
                    FontSize = latest_survey != null ? GetFontSize(latest_survey.StartDate) : 32,
                    Margin = new Thickness(0, -10, 0, 0)
                };
                sl1.Children.Add(icon1);
                sl1.Children.Add(l1);


                sl2.Children.Add(icon2);
                sl2.Children.Add(l2);
                sl2.Children.Add(l3);

                var btnArel = new Activ8ClickableFrame()
                {
                    Content = sl1,
                    Margin = new Thickness(0),
                    Padding = 5,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                var btnBrel = new Activ8ClickableFrame()
                {
                    Content = sl2,
                    Margin = new Thickness(0),
                    Padding = 5,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                // Each rebuild creates new frames, so the handlers are attached to fresh objects
                // rather than added again to old ones.
                btnArel.OnClickEvent += (object sender, EventArgs e) =>
                {
                    CommonApp.CurrentCommonApp.PushDirect(new DailySurveyMain(1));
                };
                btnBrel.OnClickEvent += (object sender, EventArgs e) =>
                {
                    CommonApp.CurrentCommonApp.PushDirect(new DailySurveyMain(0));

                };

                // Grid.Children.Add with (column, row) places the new-entry tile at column 0 and
                // the latest-entry tile at column 1.
                grid.Children.Add(btnArel, 0, 0);
                grid.Children.Add(btnBrel, 1, 0);


                this.Children.Add(grid);
                this.InvalidateWidget();
            };
        }
        /// <summary>
        /// Uses a strict comparison with the local start of yesterday. Entries from yesterday or
        /// today get 32 and older ones get 22. For example, an entry at 23:00 yesterday gets 32,
        /// and one at 23:00 two days ago gets 22.
        /// </summary>
        int GetFontSize(DateTime startDate)
        {
            DateTime start = startDate.ToLocalTime();
            DateTime today = DateTime.Now;
            DateTime yesterday = today.Date.AddDays(-1);

            if (start > yesterday)
            {
                return 32;

            }
            else
            {
                return 22;
            }

        }

        /// <summary>
        /// Same banding as the carer widget but with the _X colour variants for Forms views. After
        /// today's midnight is green, after yesterday's is yellow, and anything else is red.
        /// </summary>
        Color GetTextColour(DateTime startDate)
        {
            DateTime start = startDate.ToLocalTime();
            DateTime today = DateTime.Now;
            DateTime midnight = today.Date;



            if (start > midnight)
            {
               
                return Colors.A8_CAREPLANGREEN_X;

            }
            DateTime midnight_y = midnight.AddDays(-1);
            if (start > midnight_y)
            {
               
                return Colors.A8_CAREPLANYELLOW_X;

            }
            else
            {
                return Colors.A8_CAREPLANRED_X;
            }

        }

        /// <summary>
        /// Only ForceLayout is needed here, because this widget has no cached canvas layout to
        /// reset.
        /// </summary>
        public void InvalidateWidget()
        {
            ForceLayout();
        }
        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            // Ignores both constraints and always asks for 60 wide by the fixed height.
            return new SizeRequest(new Size(60, height));
        }



    }
}
