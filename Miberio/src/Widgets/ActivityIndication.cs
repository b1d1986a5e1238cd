/*
 * Dashboard tile that shows the day's manual activity level as Low, Medium or High. The
 * constructor builds an icon and two text bits, subscribes to data updates and queues a first
 * refresh through the updater. Each refresh, whether from construction, a matching data update or
 * a date change, reruns UpdateInner. UpdateInner queries the target day's entries, sets the value
 * text and colour, and returns an action that sets the accessibility label and invalidates the
 * widget. Layout is cached per width in layout_ and shared by measure, layout and draw; a tap
 * opens the activity page for the target date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using NGraphics;
using Xamarin.Forms;
using SelviTro;
using Color = Xamarin.Forms.Color;
using Rect = NGraphics.Rect;
using Size = Xamarin.Forms.Size;

namespace Miberio.Widgets
{
    [WidgetDef]
    public class ActivityIndication : NControlTapView, IWidget, IDataSubscriber
    {
        public static string Category = WidgetCategory.ACTIVITY;
        public static string Title = Vernacular.Catalog.MarkString("Activity Indicator", null);
        public static string Description = Vernacular.Catalog.MarkString("Displays today's activity levels", null);
        public static List<string> DashboardWhiteList = new List<string> { WidgetTag.Not_A8 };


        // Components
        protected WidgetServices Factory { get; private set; }
        IconBit icon_;
        TextBit t0_, t1_;
        Updater updater_;
        double MARGIN = 0.1;
        double ICON_HEIGHT = 0.7;


        // State
        double layout_ = double.NaN;


        // Life cycle
        public ActivityIndication(WidgetServices factory) : base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
        {
            // Remember inputs
            Factory = factory;


            // All refreshes are requested with Run(0) on this updater, which is built around
            // UpdateInner.
            updater_ = new Updater("Steps Widget", 20, UpdateInner);


            // Create widget
            icon_ = new IconBit(Graphics, "tracker_icon_steps", NCM(ICON_HEIGHT));
            t0_ = new TextBit(Graphics, factory.LargeFont)
            {
                Text = Vernacular.Catalog.GetString("Activity Level"),
                Color = Theme.GetTheme().DashboardWidgetTrackerNameColor
            };
            // Starts as the "--" placeholder in the no-value colour until the first refresh fills
            // it in.
            t1_ = new TextBit(Graphics, factory.ExtraLargeFont)
            {
                Text = "--",
                Color = Theme.GetTheme().NoValueTextColor
            };


            // Subscribe to the entire data stream for initial update
            MessageCenterUtils.DataUpdated(this);


            // Do first load right now
            updater_.Run(0);
        }

        public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
        {
            // A null name set means anything may have changed; otherwise only changes to the
            // manual activity tracker trigger a refresh.
            if (names == null || names.Contains("Asthma-Manual-Activity"))
            {
                updater_.Run(0);
            }
        }

        ~ActivityIndication()
        {

        }

        public void CloseDown()
        {
            // Call when the widget is removed, so the message center stops delivering DataUpdated
            // to it.
            MessageCenterUtils.Unsubscribe(this);
        }

        public int GetSpan() { return 2; }

        public void DateChanged()
        {
            updater_.Run(0);
        }

        public Color DefaultBGColor() { return Theme.GetTheme().DashboardWidgetBGColor; }

        Action UpdateInner()
        {
            // The query window covers the whole target day: for a target of 14:30 on some day,
            // start is that midnight and stop is the next midnight.
            DateTime stop_time = Factory.TargetDate.Date.AddDays(1);
            DateTime start_time = Factory.TargetDate.Date;

            List<JsonItem> surveys = new List<JsonItem> { };

            // Each row returned by the data model is captured as a JsonItem; only the first one is
            // read below.
            CommonApp.CurrentCommonApp.getDataModel().JsonDataForTracker("Asthma-Manual-Activity", start_time, stop_time,
                (arg1, arg2, arg3) =>
                {
                    surveys.Add(new JsonItem()
                    {
                        StartDate = arg1,
                        Value = arg2,
                        Guid = arg3
                    });
                });

            // Reset to the placeholder first, so a day with no entries clears any value shown for
            // a previous date.
            t1_.Text = "--";
            t1_.Color = Theme.GetTheme().NoValueTextColor;

            if (surveys.Count > 0)
            {
                // The stored value is a JSON string, so deserializing the quoted value yields the
                // plain answer text compared below.
                String response = JsonConvert.DeserializeObject<string>(surveys[0].Value);
                if( response == "Low Levels of Activity" )
                {
                    t1_.Text = "Low";
                }
                else if (response == "Medium Levels of Activity")
                {
                    t1_.Text = "Medium";

                }
                else if (response == "High Levels of Activity")
                {
                    t1_.Text = "High";
                }
                // Any entry switches to the value colour, even when its answer matches none of the
                // three strings and the text stays "--".
                t1_.Color = Theme.GetTheme().DashboardWidgetValueColor;
            }

            // The returned action sets the accessibility label from the final text, reading "not
            // recorded" for the placeholder, then invalidates so the new text is drawn.
            return () =>
            {
                AccessibilityLabel = String.Format(Vernacular.Catalog.GetString("Activity Level {0}"),
                    t1_.Text == "--" ? "not recorded" : t1_.Text);
                InvalidateWidget();
            };
        }


        /// <summary>
        /// Stacks icon, title and value downward from the top margin, each centred horizontally;
        /// with a width of 300, all three are centred at x = 150.
        /// </summary>
        void Layout(double width)
        {
            double m = NCM(MARGIN);
            icon_.Top = m;
            t0_.Top = icon_.Bottom;
            t0_.CenterX = width / 2;
            icon_.CenterX = width / 2;
            t1_.Top = t0_.Bottom;
            t1_.CenterX = width / 2;
        }


        // User interactions

        public override void OnTap(double point_x, double point_y)
        {
            CommonApp.CurrentCommonApp.Log("Steps Widget Tap");
            // The page is built by the lambda and dated to the start of the target day.
            CommonApp.CurrentCommonApp.PushDirectIfNot<ActivityPage>(
                () => new ActivityPage(Factory.TargetDate.Date),
                Direction.RightToLeft);
        }

        // Drawing and system interactions

        public void InvalidateWidget()
        {
            // Resetting layout_ to NaN makes the next LayoutIfNecessary call lay out again
            // regardless of width, since NaN never equals a width.
            Invalidate();
            ForceLayout();
            layout_ = double.NaN;
        }

        protected void LayoutIfNecessary(double width)
        {
            // layout_ starts as NaN, which compares unequal to every width, so the first call
            // always lays out; later calls skip the work until the width changes.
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
            Bits.DrawBits(ctx, icon_, t0_, t1_);
        }

        protected override Xamarin.Forms.SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            LayoutIfNecessary(widthConstraint);
            // The requested width is a fixed 60; the height comes from XFullHeight.
            return new SizeRequest(new Size(60, XFullHeight()));
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            LayoutIfNecessary(width);
            base.LayoutChildren(x, y, width, height);
            Invalidate();
        }
    }
}
