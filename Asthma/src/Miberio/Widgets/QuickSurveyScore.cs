/*
 * Carer-dashboard widget showing when the most recent "Asthma-Quick-Survey" entry up to the target
 * date was made, and opening DailySurveyMain(0) on tap. UpdateInner fetches the latest item and
 * returns an action that sets the value bit's text and colour. The colour is green for today,
 * yellow for yesterday and red for older entries. Older or missing entries replace the t2_ bit
 * with a new TextBit in a different font. Updates come from construction, data-change notices and
 * date changes. Layout and drawing use a width cache that InvalidateWidget clears.
 */
using System;
using Xamarin.Forms;
using NGraphics;
using System.Collections.Generic;
using Miberio;
using SelviTro;
using Asthma;
using Vernacular;
using Rect = NGraphics.Rect;

namespace Miberio.Widgets
{
    [WidgetDef]
    public class QuickSurveyScore : NControlTapView, IWidget, IDataSubscriber
    {

        public static string Category = WidgetCategory.ASTHMA;
        public static string Title = Catalog.MarkString("Daily Asthma Diary", null);
        public static string Description = Catalog.MarkString("Displays recent Daily Asthma Diary\n\nThis is a Carer Dashboard version of the Widget", null);
        /// <summary>
        /// Holds only the carer dashboard definition. QuickSurveyScoreChild holds the patient one.
        /// </summary>
        public static List<DashboardDefinition> DashboardWhiteList =  new List<DashboardDefinition>() 
        { 
            Asthma.DashboardDefs.CarerDashConfig 
        };


        protected WidgetServices Factory { get; private set;}
        private readonly double MARGIN = 0.1;
        private readonly double ICON_HEIGHT = 0.7;

        private IconBit icon_;
        private TextBit t0_;
        private TextBit t2_;

        private Updater updater_;

        /// <summary>
        /// Last laid-out width. NaN forces a relayout because NaN never equals a width.
        /// </summary>
        double layout_ = double.NaN;


        public QuickSurveyScore( WidgetServices factory) : base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
        {
            Factory = factory;
            updater_ = new Updater("Daily Asthma Diary (Carer)", 20, UpdateInner);
            icon_ = new IconBit(Graphics, "daily_survey", NCM(ICON_HEIGHT));
            t0_ = new TextBit(Graphics, factory.LargeFont) { Text = "Latest Entry", Color = Theme.GetTheme().PageTextColor.ToNGraphics() };
            t2_ = new TextBit(Graphics, factory.ExtraLargeFont) { Text = "Never", Color = Theme.GetTheme().NoValueTextColor };
               
            // Subscribes to data-change notices. CloseDown undoes this.
            MessageCenterUtils.DataUpdated(this);
            updater_.Run(0);

        }
        public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
        {
            // Refreshes on a null name set, or when the survey tracker's name is among the changed
            // names.
            if (names == null || names.Contains("Asthma-Quick-Survey") )
            {
                updater_.Run(0);
            }
        }

        ~QuickSurveyScore()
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

        Action UpdateInner()
        {
            DataModel data = CommonApp.CurrentCommonApp.getDataModel();
            DateTime end = Factory.TargetDate.Date.AddDays(1);
            // midnight comes from the device clock, not from the target date. midnight_y is the
            // start of the previous day.
            var midnight = DateTime.Now;
            midnight = midnight.Date;
            var midnight_y = midnight.AddDays(-1);
            // Fetches the newest survey item bounded by the end of the target date. The item is
            // null when there is none.
            JsonItem latest_survey = data.GetLatestJsonItemForType("Asthma-Quick-Survey",end);
            return () =>
            {
                if (latest_survey != null )
                {
                    // Entries after yesterday's midnight keep the existing ExtraLargeFont bit and
                    // are coloured by GetTextColour. Older entries fall to the else branch.
                    if ( latest_survey.StartDate > midnight_y )
                    {
                        t2_.Text = PrettyDate.InformalDate(latest_survey.StartDate);
                        t2_.Color = GetTextColour(latest_survey.StartDate);
                    }
                    else
                    {
                        // Replaces the whole bit to switch to LargeFont in red. Layout reads t2_
                        // afresh, so the new bit is positioned after InvalidateWidget clears the
                        // cache.
                        t2_ = new TextBit(Graphics, Factory.LargeFont) { Text = PrettyDate.InformalDate(latest_survey.StartDate), Color = Colors.A8_CAREPLANRED_N };
                    }
                }
                else
                {
                    // A fresh "Never" bit is built here, which also undoes any earlier LargeFont
                    // or colour change.
                    t2_ = new TextBit(Graphics, Factory.ExtraLargeFont) { Text = "Never", Color = Theme.GetTheme().NoValueTextColor };
                }

                AccessibilityLabel = string.Format(Catalog.GetString("Daily Asthma Diary {0}", "Accessibility text"), t2_.Text);

                // Drops the cached layout so the changed or replaced value bit is recentred on the
                // next Draw.
                InvalidateWidget();
            };
        }

        void Layout(double width)
        {
            double m = NCM(MARGIN);
  
            // The stack order is icon, label, value. Each Top is taken from the previous Bottom,
            // so the order of these assignments matters.
            icon_.Top = NCM(MARGIN);
            t0_.Top = icon_.Bottom;
            t0_.CenterX = width / 2;
            icon_.CenterX = width / 2;
            t2_.Top = t0_.Bottom;
            t2_.CenterX = width / 2;
    

        }

        public override void OnTap(double point_x, double point_y)
        {


                // A tap anywhere on the widget opens DailySurveyMain with argument 0. The tap
                // point is not used.
                CommonApp.CurrentCommonApp.PushDirect(new DailySurveyMain(0));

        }

        public void InvalidateWidget()
        {
            Invalidate();
            ForceLayout();
            // This is cleared after Invalidate and ForceLayout so the next Draw lays out again,
            // even at the same width.
            layout_ = double.NaN;		// Force a new layout
        }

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
            // The real width usually differs from the 60 used in OnMeasure, which triggers a
            // relayout here.
            LayoutIfNecessary(rect.Width);
            Theme.GetTheme().DrawWidgetBackground(Factory.Graphics, ctx, rect);
            Bits.DrawBits(ctx, new IBit[] { icon_, t0_, t2_ });

        }

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            // Requests a nominal 60-wide by XFullHeight() size after laying out for that width.
            LayoutIfNecessary(60);
            return new SizeRequest(new Xamarin.Forms.Size(60, XFullHeight()));
        }

        NGraphics.Color GetTextColour(DateTime startDate)
        {
            // Converts to local time before comparing with local midnights. Both comparisons are
            // strict, so an entry exactly at a midnight falls into the older band. For example, an
            // entry at today 00:00 is yellow and one at yesterday 00:00 is red.
            DateTime start = startDate.ToLocalTime();
            DateTime today = DateTime.Now;
            DateTime midnight = today.Date;



            if (start > midnight)
            {
               
                return Colors.A8_CAREPLANGREEN_N;

            }
            DateTime midnight_y = midnight.AddDays(-1);
            if (start > midnight_y)
            {
               
                return Colors.A8_CAREPLANYELLOW_N;

            }
            else
            {
                return Colors.A8_CAREPLANRED_N;
            }

        }
    }
}
