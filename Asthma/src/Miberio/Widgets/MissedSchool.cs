/*
 * Shows how many separate calendar days in the month before the dashboard's target date have a
 * "Missed-School-Work" entry. An Updater runs UpdateInner, which queries the data model and counts
 * the days, then returns an action that only writes the count into the text bits and invalidates
 * the widget. Data-change notices, date changes and construction all trigger that same run.
 * Drawing lays out the icon and the two text bits again whenever the drawn width differs from the
 * cached width, or after InvalidateWidget clears that cache.
 */
using System;
using Xamarin.Forms;
using NGraphics;
using System.Collections.Generic;
using System.Linq;
using SelviTro;
using Vernacular;
using Rect = NGraphics.Rect;

namespace Miberio.Widgets
{
    [WidgetDef]
    public class MissedSchool : NControlTapView, IWidget, IDataSubscriber
    {

        public static string Category = WidgetCategory.ASTHMA;
        public static string Title = Catalog.MarkString("Missed School Days", null);
        public static string Description = Catalog.MarkString("Displays school days missed in the last month", null);

        protected WidgetServices Factory { get; private set;}
        /// <summary>
        /// Both values go through NCM before use, so they are scale factors for NCM rather than
        /// pixel sizes.
        /// </summary>
        private readonly double MARGIN = 0.1;
        private readonly double ICON_HEIGHT = 0.7;

        private IconBit icon_;
        private TextBit t0_;
        private TextBit t2_;

        private Updater updater_;

        /// <summary>
        /// Width of the last layout. NaN never compares equal to any width, so a NaN value forces
        /// the next LayoutIfNecessary call to lay out again.
        /// </summary>
        double layout_ = double.NaN;

        public MissedSchool(WidgetServices factory) : base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
        {
            Factory = factory;
            // The Updater is handed UpdateInner and is triggered with Run(0) from the constructor,
            // DataUpdated and DateChanged.
            updater_ = new Updater("Missed School Days Widget", 20, UpdateInner);
            icon_ = new IconBit(Graphics,"tracker_icon_sleep_light", NCM(ICON_HEIGHT));
            t0_ = new TextBit(Graphics, factory.LargeFont) { Text = "Missed School", Color = Theme.GetTheme().DashboardWidgetTrackerNameColor };
            t2_ = new TextBit(Graphics, factory.ExtraLargeFont) { Text = "--", Color = Theme.GetTheme().NoValueTextColor };
               
            // Subscribes to data-change notices, which arrive in DataUpdated. CloseDown removes
            // the subscription, so it must be called when the widget is taken off the dashboard.
            MessageCenterUtils.DataUpdated(this);
            updater_.Run(0);

        }
        public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
        {
            // A null set of names is treated as "anything may have changed" and refreshes the
            // widget.
            if (names == null || names.Contains("Missed-School-Work"))
            {
                updater_.Run(0);
            }
        }

        ~MissedSchool()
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
            // The window runs from 30 days before the target date to the start of the day after
            // it. For a target date of the 31st, it covers the 1st through the end of the 31st.
            DateTime end = Factory.TargetDate.Date.AddDays(1);
            DateTime start = Factory.TargetDate.Date.AddDays(-30);

            var missed_days = new List<JsonItem>();
            data.JsonDataForTracker("Missed-School-Work",
                                                start, end,
                                                (dt, s, guid) => missed_days.Add(new JsonItem() { StartDate = dt, Value = s, Guid = guid }));

            // Keeps the first entry seen for each StartDate date part. For example, entries at
            // 09:00 and 18:00 on one day plus one entry the next day leave two items, so the
            // widget shows "2 days". An empty query shows "0 days".
            List<JsonItem> unique_days = new List<JsonItem>();
           
                                // Collect uniue missed_day entries (day only, no hours)
                                foreach( JsonItem missed_day in missed_days)
                                {
                                    DateTime this_day = missed_day.StartDate.Date;
                                    bool unique = true;
                                    foreach ( JsonItem unique_day in unique_days)
                                    {
                                        if (unique_day.StartDate.Date == this_day )
                                        {
                                            unique = false;
                                            break;
                                        }
                                    }
                                    if ( unique )
                                    {
                                        unique_days.Add(missed_day);
                                    }
                                
                                }
      
          

            // Only the view is touched inside the returned action. The query and counting have
            // already finished in UpdateInner's body.
            return () => {
                t2_.Text = string.Format("{0} days",unique_days.Count);
                t2_.Color = Theme.GetTheme().DashboardWidgetValueColor;
                    AccessibilityLabel = string.Format(Catalog.GetString("Survey Result {0}", "Accessibility text"), t2_.Text);

                // The text width changes here, so the cached layout must be dropped for the value
                // to be centred again.
                InvalidateWidget();
            };
        }

        void Layout(double width)
        {
            double m = NCM(MARGIN);

            icon_.Top = NCM(MARGIN);
            // The bits are stacked top to bottom: icon, name, value. Each one's Top is taken from
            // the previous one's Bottom, so the icon must be placed first.
            t0_.Top = icon_.Bottom;
            t0_.CenterX = width / 2;
            icon_.CenterX = width / 2;
            t2_.Top = t0_.Bottom;
            t2_.CenterX = width / 2;


        }

        public void InvalidateWidget()
        {
            Invalidate();
            ForceLayout();
            // This is reset after Invalidate and ForceLayout so that the next Draw recentres the
            // bits for the new text, even if the width is unchanged.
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
            // Draw passes the real width. This usually differs from the 60 used in OnMeasure, so
            // the first real draw lays the bits out again.
            LayoutIfNecessary(rect.Width);
            Theme.GetTheme().DrawWidgetBackground(Factory.Graphics, ctx, rect);
            Bits.DrawBits(ctx, new IBit[] { icon_, t0_, t2_ });

        }

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            // Lays out for a nominal 60-unit width and asks for 60 by XFullHeight(). The final
            // width is settled in Draw.
            LayoutIfNecessary(60);
            return new SizeRequest(new Xamarin.Forms.Size(60, XFullHeight()));
        }



    }
}
