/*
 * Shows a tile with an icon, a "Steps" label and the summed "Steps" count for the day of
 * Factory.TargetDate, and opens ActivityPage on tap. The constructor builds the bits with a "--"
 * placeholder, subscribes to data messages and starts the Updater. DataUpdated and DateChanged
 * restart the Updater. UpdateInner queries the data model, sets the count text and colour, and
 * returns an action that sets the accessibility label and invalidates. Layout can be triggered
 * from OnMeasure, LayoutChildren and Draw, and each goes through the width cache in layout_.
 */
using System;
using Xamarin.Forms;
using NGraphics;
using Newtonsoft.Json;
using System.Collections.Generic;
using Vernacular;
using SelviTro;
using Rect = NGraphics.Rect;
using Size = Xamarin.Forms.Size;

namespace Miberio.Widgets
{
    [WidgetDef]
    public class Steps : NControlTapView, IWidget, IDataSubscriber
    {
        public static string Category = WidgetCategory.ACTIVITY;
        public static string Title = Catalog.MarkString ("Today's Steps");
        public static string Description = Catalog.MarkString ("Displays today's step count so far");

        protected WidgetServices Factory
        {
            get;
            private set;
        }

        private double MARGIN = 0.1;
        private double ICON_HEIGHT = 0.7;

        private IconBit icon_;
        // Title Text (e.g. Activity Category)
        private TextBit t0_;

        // Step Count
        private TextBit t1_;

        /// <summary>
        /// Width of the last layout. NaN never equals a width, so it forces a relayout.
        /// </summary>
        double layout_ = double.NaN;

        private Updater updater_;

        public Steps (WidgetServices factory) : base (CommonApp.CurrentCommonApp.getGraphicsPlatform ())
        {
            Factory = factory;

            updater_ = new Updater ("Steps Widget", 20 /* ms */, UpdateInner);

            icon_ = new IconBit (Graphics, "tracker_icon_steps", NCM (ICON_HEIGHT));
            t0_ = new TextBit (Graphics, factory.LargeFont) { Text = Catalog.GetString ("Steps"), Color = Theme.GetTheme ().DashboardWidgetTrackerNameColor };
            t1_ = new TextBit(Graphics, factory.ExtraLargeFont){Color = Theme.GetTheme().NoValueTextColor, Text = "--"};

            MessageCenterUtils.DataUpdated (this);

            updater_.Run ();
        }

        public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date){
            // Besides "Steps", a "Step-target" change also reruns the update; a null set counts as
            // a match.
            if (names == null || names.Contains ("Steps") || names.Contains("Step-target")) {
                updater_.Run ();
            }
        }

        ~Steps(){
        }

        #region IWidget implementation

        public void CloseDown ()
        {
            MessageCenterUtils.Unsubscribe (this);
        }

        public int GetSpan ()
        {
            return 2;
        }

        public void DateChanged ()
        {
            updater_.Run ();
        }

        #endregion

        // Figure out the data and return an action for UI thread execution
        private Action UpdateInner(){
            
            var to = Factory.TargetDate.Date.AddDays (1);
            var from = Factory.TargetDate.Date;
            // The window is the whole calendar day of TargetDate, midnight to midnight.
            double today_v = CommonApp.CurrentCommonApp.getDataModel ().SmartSummedNumericDataForTracker ("Steps", from, to);
            // The count is formatted with STEPS.MetricFormat, while the accessibility label below
            // uses F0. The two can therefore render the same value differently.
            string text = today_v.ToString (MetaData.STEPS.MetricFormat);
            var color = MetaData.STEPS.ragColor(today_v, Theme.GetTheme ().DashboardWidgetValueColor);
            t1_.Text = text;
            t1_.Color = color;
            return () => {
                // F0 gives no decimals; for example, a sum of 1234.6 is read out as 1235.
                AccessibilityLabel = string.Format (Catalog.GetString ("Step Count {0:F0}"), today_v);
                InvalidateWidget ();
            };
        }

        // Layout all elements
        private void Layout(double width){
            double margin = NCM (MARGIN);
            icon_.Top = margin;
            t0_.Top = icon_.Bottom;
            t0_.CenterX = width / 2;
            icon_.CenterX = width / 2;
            t1_.Top = t0_.Bottom;
            t1_.CenterX = width / 2;
        }

        public override void OnTap (double point_x, double point_y)
        {
            // Each tap is logged before the navigation.
            CommonApp.CurrentCommonApp.Log ("Steps Widget Tap");
            Func<Xamarin.Forms.View> with_nav_ = () => new ActivityPage (Factory.TargetDate.Date);
            IMiberioEx.PushDirectIfNot<ActivityPage> (CommonApp.CurrentCommonApp, with_nav_, Direction.RightToLeft);
        }

        #region implemented abstract members of NControlView

        public void InvalidateWidget ()
        {
            Invalidate ();
            ForceLayout ();
            // Resetting layout_ after ForceLayout makes the next LayoutIfNecessary rerun Layout at
            // any width.
            layout_ = double.NaN;
        }

        protected void LayoutIfNecessary(double width)
        {
            // For example, a measure at widthConstraint 320 followed by LayoutChildren at width
            // 320 lays out once; a different allocated width lays out again.
            if (width != layout_)
            {
                layout_ = width;
                Layout (width);
                Invalidate ();
            }
        }

        public override void Draw (ICanvas ctx, Rect rect)
        {
            // Layout runs before painting, so the bits match this rect's width.
            LayoutIfNecessary (rect.Width);
            Theme.GetTheme ().DrawWidgetBackground (Factory.Graphics, ctx, rect);
            Bits.DrawBits (ctx, icon_, t0_, t1_);
        }

        #endregion

        #region implemented abstract members of View

        protected override SizeRequest OnMeasure (double widthConstraint, double heightConstraint)
        {
            // Layout uses the offered widthConstraint, but the request still reports width 60 and
            // XFullHeight for the height.
            LayoutIfNecessary (widthConstraint);
            return new SizeRequest (new Size (60, XFullHeight ()));
        }

        protected override void OnSizeAllocated (double width, double height)
        {
            // Only defers to the base class.
            base.OnSizeAllocated (width, height);
        }

        protected override void LayoutChildren (double x, double y, double width, double height)
        {
            // The allocated width drives the layout here. Invalidate after the base call forces a
            // redraw with the new positions.
            LayoutIfNecessary (width);
            base.LayoutChildren (x, y, width, height);
            Invalidate ();
        }
        #endregion
    }
}
