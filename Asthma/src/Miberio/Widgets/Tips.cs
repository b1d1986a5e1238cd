/*
 * Dashboard card that shows one asthma tip, picked at random from a fixed list, next to an alert
 * icon. Each run of the Updater rebuilds the frame's content and picks a new random tip. Runs
 * happen at construction, on date changes, and on data-change notices whose names are null or
 * contain "Forced-Exhalation-Volume". The card spans 4 and asks for a fixed height.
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
    public class Tips : Frame, IWidget, IDataSubscriber
    {
        /// <summary>
        /// Static, so every Tips instance draws from one shared Random sequence. Instances created
        /// close together therefore do not share one seed.
        /// </summary>
        static Random random = new Random();
        public static string Category = WidgetCategory.ASTHMA;
        public static string Title = Catalog.MarkString("Tips", null);
        public static string Description = Catalog.MarkString("Displays helpful tips about asthma", null);
        /// <summary>
        /// There are 17 tips. An entry's "\n" breaks the label onto a second line.
        /// </summary>
        List<string> list_of_tips = new List<string>
        {
            "Your preventer helps keep you well\nTake it regularly as prescribed",
            "Your reliever should be used when you have a wheeze or chest tightness",
            "If you have a cough, make sure you take your preventer regularly as prescribed",
            "Take a regular survey to understand how well your asthma is controlled",
            "Review your care plan regularly so you know what to do if your asthma gets worse",
            "Review your care plan regularly so you know what to do in an asthma attack or emergency",
            "Know your triggers - it's easier to control your symptoms if you reduce exposure to triggers",
            "Be allergy aware - people with allergies can have more severe symptoms",
            "Get your family to help set rewards to motivate you to adhere to your medication",
            "Your reliever should work in 15 minutes and last for 4 hours\nCheck your care plan if it isn't",
            "With good asthma control you should have wheeze or cough no more than a couple of times a week",
            "With good asthma control you should need your reliever no more than a couple of times a week",
            "With good asthma control you should be able to run around during the day as normal",
            "If exercise is one of your triggers then you can take 2 puffs of your reliever 10 minutes before sport",
            "It's important to be on the lowest effective dose of your preventer inhaler\nAttend regular asthma reviews",
            "Show your care plan to an adult if your asthma is getting worse, or you think you are having an asthma attack",
            "Tell an adult if you are low on your asthma medication so they can get the prescription renewed"
        };

        /// <summary>
        /// Fixed height returned from OnMeasure whatever the constraints.
        /// </summary>
        private int height = 90;

        protected WidgetServices Factory { get; private set; }
        private Updater updater_;
        public Tips(WidgetServices factory)
        {
            Factory = factory;
            updater_ = new Updater("Tips Widget", 20, UpdateInner);
            // Subscribes to data-change notices. CloseDown unsubscribes.
            MessageCenterUtils.DataUpdated(this);
            updater_.Run(0);

        }
        public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
        {
            // The only tracker name that triggers a new tip here is "Forced-Exhalation-Volume". A
            // null set also triggers one.
            if (names == null || names.Contains("Forced-Exhalation-Volume"))
            {
                updater_.Run(0);
            }
        }
        ~Tips()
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
            // There is no data query, so all of the work happens in the returned action on the
            // view. The frame styling is reapplied on every run.
            return () =>
            {

                this.HasShadow = false;
                this.CornerRadius = 6;
                this.BorderColor = Theme.GetTheme().DashboardWidgetOutlineColor;
                this.BackgroundColor = Theme.GetTheme().DashboardWidgetBGColor;
                this.VerticalOptions = LayoutOptions.FillAndExpand;
                this.Padding = new Thickness(2);

                // A new stack replaces Content on each run, so the old icon and label are dropped
                // rather than added to.
                Activ8ClickableStackLayout atrb = new Activ8ClickableStackLayout
                {
                    BackgroundColor = Theme.GetTheme().DashboardWidgetBGColor,
                    Padding = new Thickness(5),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Horizontal
                };

                var icon = new Image()
                {
                    Source = "alert_icon",
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(5, 0, 0, 0)

                };
                atrb.Children.Add(icon);
                // Next(Count) returns 0 to Count - 1, here 0 to 16, so the index is always valid.
                // The same tip can repeat on consecutive runs.
                int index = random.Next(list_of_tips.Count);

                var l = new Label()
                {
                    Text = list_of_tips[index],
                    TextColor = Theme.GetTheme().PageTextColor,
                    FontSize = 16,
                    HorizontalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };

                atrb.Children.Add(l);

                this.Content = atrb;

                // Requests a new layout so the frame resizes to the new tip's text.
                this.InvalidateWidget();
            };
        }

        public void InvalidateWidget()
        {
            ForceLayout();
        }
        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            // Always requests 60 by the fixed height, whatever constraints are given.
            return new SizeRequest(new Size(60, height));
        }



    }
}
