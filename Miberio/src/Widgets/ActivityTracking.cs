/*
 * Dashboard tile that shows whether the phone step counter is running, as On in green or Off in
 * red. It listens both to data updates for step-related trackers and to step-counter status
 * changes. Each of these events, as well as a date change or construction, queues UpdateInner
 * through the updater. UpdateInner builds a PhoneStepCounterPage only to inspect its step counter,
 * sets the value text and colour, and returns an action that sets the accessibility label and
 * invalidates the widget. Layout is cached per width and shared by measure, layout and draw; a tap
 * pushes a new step counter page.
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
    public class ActivityTracking : NControlTapView, IWidget, IDataSubscriber, IPhoneStepCounterSubscriber
    {
        public static string Category = WidgetCategory.ACTIVITY;
        public static string Title = Vernacular.Catalog.MarkString("Activity Tracking", null);
        public static string Description = Vernacular.Catalog.MarkString("Displays the device's activity tracking state.", null);
        public static Boolean RespiratoryWidget = true;

        // Components
        protected WidgetServices Factory { get; private set; }
        IconBit icon_;
        TextBit t0_, t1_;
        Updater updater_;
        DataModel model_;
        double MARGIN = 0.1;
        double ICON_HEIGHT = 0.7;


        // State
        double layout_ = double.NaN;


        // Life cycle
        public ActivityTracking(WidgetServices factory) : base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
        {
            // Remember inputs
            Factory = factory;


            // All refreshes are requested with Run(0) on this updater, which is built around
            // UpdateInner.
            updater_ = new Updater("Activity Tracking Widget", 20, UpdateInner);

            model_ = CommonApp.CurrentCommonApp.getDataModel();

            // Create widget
            icon_ = new IconBit(Graphics, "walking", NCM(ICON_HEIGHT));
            t0_ = new TextBit(Graphics, factory.LargeFont)
            {
                Text = Vernacular.Catalog.GetString("Activity Tracking"),
                Color = Theme.GetTheme().DashboardWidgetTrackerNameColor
            };
            // Starts as Off in red until the first refresh checks the counter.
            t1_ = new TextBit(Graphics, factory.ExtraLargeFont)
            {
                Text = "Off",
                Color = Colors.A8_CAREPLANRED_N
            };


            // Subscribe to the entire data stream for initial update
            MessageCenterUtils.DataUpdated(this);
            // A second subscription, so step-counter status changes reach
            // PhoneStepCounterStatusChanged.
            MessageCenterUtils.SubscribeToPhoneStepCounter(this);

            // Do first load right now
            updater_.Run(0);
        }

        public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
        {
            // Null names means refresh regardless; otherwise only step counts or step targets
            // trigger a refresh.
            if (names == null || names.Contains("Steps") || names.Contains("Step-target"))
            {
                updater_.Run(0);
            }
        }

        ~ActivityTracking()
        {

        }


        public void CloseDown()
        {
            MessageCenterUtils.Unsubscribe(this);
        }

        public int GetSpan() { return 2; }

        public void DateChanged()
        {
            updater_.Run(0);
        }

        public Color DefaultBGColor() { return Theme.GetTheme().DashboardWidgetBGColor; }

        /// <summary>
        /// Supplied as the callback to each PhoneStepCounterPage this widget builds.
        /// </summary>
        void MeasureComplete(IList<string> trackers, string source)
        {

        }

        Action UpdateInner()
        {
            PhoneStepCounterPage page;

            // A page is constructed on every refresh just to reach its step_counter_ field; it is
            // not pushed here.
            page = new PhoneStepCounterPage(MeasureComplete);


            // Defaults to Off in red, which also covers a null step counter.
            t1_.Text = "Off";
            t1_.Color = Colors.A8_CAREPLANRED_N;

            if (page.step_counter_ != null)
            {
                if (page.step_counter_.IsStepCounterFailed())
                {
                    t1_.Text = "Off";
                    t1_.Color = Colors.A8_CAREPLANRED_N;
                }

                // Checked after the failure test, so a counter reporting both failed and running
                // ends up On.
                if (page.step_counter_.IsStepCounterRunning())
                {
                    t1_.Text = "On";
                    t1_.Color = Colors.A8_CAREPLANGREEN_N;
                }
            }



            // The accessibility label is the localised On/Off text; the action then invalidates so
            // the new state is drawn.
            return () =>
            {
                AccessibilityLabel = String.Format(Vernacular.Catalog.GetString(t1_.Text));
                InvalidateWidget();
            };
        }


        /// <summary>
        /// Icon sits at the top margin, title under the icon, value under the title, all centred at
        /// width / 2; with a width of 300 that is x = 150.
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
            CommonApp.CurrentCommonApp.Log("Activity tracking Widget Tap");
            // Pushes a fresh page on each tap, separate from the page UpdateInner builds.
            CommonApp.CurrentCommonApp.PushDirect(new PhoneStepCounterPage(MeasureComplete),
                                                       Direction.RightToLeft);
        }

        // Drawing and system interactions

        public void InvalidateWidget()
        {
            // Resetting layout_ to NaN forces the next LayoutIfNecessary call to lay out, since
            // NaN never equals a width.
            Invalidate();
            ForceLayout();
            layout_ = double.NaN;
        }

        protected void LayoutIfNecessary(double width)
        {
            // layout_ starts as NaN, so the first call always lays out; later calls skip the work
            // until the width changes.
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



        public void PhoneStepCounterStatusChanged()
        {
            // Status changes queue the same refresh as data updates, so the On/Off text follows
            // the counter.
            updater_.Run(0);
        }
    }
}
