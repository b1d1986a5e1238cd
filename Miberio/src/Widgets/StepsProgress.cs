/*
 * Shows how the day's step count differs from the previous day, drawn as a signed number whose
 * colour depends on the difference. It sits under an icon with a two-line label and above a
 * footer, and a tap opens ActivityPage. UpdateInner sums "Steps" for the target day and the day
 * before. For today both windows end at the current time of day. It writes the text and colour,
 * and returns an action that sets the accessibility label and invalidates. Data updates for
 * "Steps" or "Step-target", and DateChanged, restart the Updater.
 */
using System;
using Xamarin.Forms;
using NGraphics;
using Newtonsoft.Json;
using System.Collections.Generic;
using Vernacular;
using System.Diagnostics;
using SelviTro;
using Rect = NGraphics.Rect;
using Size = Xamarin.Forms.Size;

namespace Miberio.Widgets
{
    [WidgetDef]
    public class StepsProgress : NControlTapView, IWidget, IDataSubscriber
    {
        public static string Category = WidgetCategory.ACTIVITY;
        public static string Title = Catalog.MarkString ("Steps Progress");
        public static string Description = Catalog.MarkString ("Displays how your step count compares to yesterday at this time");

        protected WidgetServices Factory
        {
            get;
            private set;
        }

        private double MARGIN = 0.1;
        private double ICON_HEIGHT = 0.6;

        private IconBit icon_;
        // Title Text (e.g. Activity Category)
        private TextBit t0_;
        // Title Text (e.g. Activity Category)
        private TextBit t0a_;

        // Steps Progress
        private TextBit t1_;

        /// <summary>
        /// Footer text. The constructor's text is replaced by UpdateInner on every run.
        /// </summary>
        private TextBit t2_;

        /// <summary>
        /// Width of the last layout. NaN never equals a width, so it forces a relayout.
        /// </summary>
        double layout_ = double.NaN;

        private Updater updater_;

        public StepsProgress (WidgetServices factory) : base (CommonApp.CurrentCommonApp.getGraphicsPlatform ())
        {
            Factory = factory;

            updater_ = new Updater ("Steps Progress Widget", 20 /* ms */, UpdateInner);

            icon_ = new IconBit (Graphics, "tracker_icon_steps", NCM (ICON_HEIGHT));
            t0_ = new TextBit (Graphics, factory.MediumFont) { Text = Catalog.GetString ("Steps"), Color = Theme.GetTheme ().DashboardWidgetTrackerNameColor };
            t0a_ = new TextBit (Graphics, factory.MediumFont) { Text = Catalog.GetString ("Progress"), Color = Theme.GetTheme ().DashboardWidgetTrackerNameColor };
            t1_ = new TextBit(Graphics, factory.ExtraLargeFont){Color = Theme.GetTheme().NoValueTextColor, Text = "--"};
            t2_ = new TextBit (Graphics, factory.SmallFont) { Text = Catalog.GetString ("compared to yesterday"), Color = Theme.GetTheme ().DashboardWidgetTrackerNameColor };

            MessageCenterUtils.DataUpdated (this);

            updater_.Run ();
        }

        public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date){
            // Either name, or a null set, reruns both sums and the comparison.
            if (names == null || names.Contains ("Steps") || names.Contains("Step-target")) {
                updater_.Run ();
            }
        }

        ~StepsProgress(){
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

            // Yesterday's window is the full day before TargetDate, from midnight to midnight.
            var ystoday_from = Factory.TargetDate.Date.AddDays (-1);
            var ystoday_to = ystoday_from.AddDays (1);

            // For today both windows stop at the same time of day. For example, at 14:30 today
            // counts 00:00–14:30 today and yesterday counts 00:00–14:30 yesterday. Other days
            // compare two whole days.
            if (PrettyDate.IsToday (from)) {
                to = DateTime.Now;
                ystoday_to = to.AddDays (-1);
            }

            double today_v = CommonApp.CurrentCommonApp.getDataModel ().SmartSummedNumericDataForTracker ("Steps", from, to);
            double yesterday_v = CommonApp.CurrentCommonApp.getDataModel ().SmartSummedNumericDataForTracker ("Steps", ystoday_from, ystoday_to);
            // Positive means more steps than yesterday's window. For example, today 5200 and
            // yesterday 4800 give +400.
            double progress = today_v - yesterday_v;
            string alabel;
            // The text and colour are reset first so no branch keeps values from the previous run.
            t1_.Text = "";
            t1_.Color = Theme.GetTheme ().DashboardWidgetValueColor;
            // Only a positive difference gets an explicit "+". Negative values rely on how
            // progress.ToString formats the sign.
            if (progress > 0) {
                t1_.Color = NGraphics.Color.FromBytes (169, 201, 54);
                t1_.Text = "+";
                alabel = string.Format (Catalog.GetString ("Steps progress: {0:F0} more steps than this time yesterday", "Accessibility text"), progress);
            } else if (progress < 0) {
                // The label reads the magnitude by negating progress. For example, -300 is read as
                // "300 less steps".
                alabel = string.Format (Catalog.GetString ("Steps progress: {0:F0} less steps than this time yesterday", "Accessibility text"), -progress);
                // Below -500 uses one colour; from -500 up to just below zero uses another, the
                // same one that an exact tie uses. For example, -700 takes the first and -200 the
                // second.
                if (progress < -500) {
                    t1_.Color = NGraphics.Color.FromBytes (255, 51, 54);
                } else {
                    t1_.Color = NGraphics.Color.FromBytes (255, 187, 0);
                }
            } else {
                alabel = Catalog.GetString ("Steps progress: Same steps as this time yesterday", "Accessibility text");
                t1_.Color = NGraphics.Color.FromBytes (255, 187, 0);
            }
            t2_.Text = Catalog.GetString ("+/- same time yesterday");
            // Appended after the optional "+" set above; for example, a difference of 400 shows
            // "+" followed by 400 in MetricFormat.
            t1_.Text += progress.ToString(MetaData.STEPS.MetricFormat);
            return () => {
                AccessibilityLabel = alabel;
                InvalidateWidget ();
            };
        }

        // Layout all elements
        private void Layout(double width){
            // The icon is placed at the top-left margin. t0_ is top-aligned and t0a_
            // bottom-aligned beside it, so the two label lines span the icon's height. The value
            // and footer are centred below.
            double margin = NCM (MARGIN);
            icon_.Top = margin;
            icon_.Left = margin;
            t0_.Top = icon_.Top;
            t0_.Left = icon_.Right + margin;
            t0a_.Bottom = icon_.Bottom;
            t0a_.Left = icon_.Right + margin;
            t1_.Top = icon_.Bottom + margin;
            t1_.CenterX = width / 2;
            // The footer sits 3 units below the value's bottom, independent of the margin.
            t2_.Top = t1_.Bottom + 3;
            t2_.CenterX = width / 2;

        }

        public override void OnTap (double point_x, double point_y)
        {
            // PushDirectIfNot receives a lambda that builds an ActivityPage for the target day.
            Func<Xamarin.Forms.View> with_nav_ = () => new ActivityPage (Factory.TargetDate.Date);
            IMiberioEx.PushDirectIfNot<ActivityPage> (CommonApp.CurrentCommonApp, with_nav_, Direction.RightToLeft);
        }

        #region implemented abstract members of NControlView

        public void InvalidateWidget ()
        {
            Invalidate ();
            ForceLayout ();
            // layout_ is reset after ForceLayout, so the next LayoutIfNecessary reruns Layout
            // regardless of width.
            layout_ = double.NaN;
        }

        protected void LayoutIfNecessary(double width)
        {
            // Layout reruns only on a changed width or after layout_ is reset to NaN.
            if (width != layout_)
            {
                layout_ = width;
                Layout (width);
                Invalidate ();
            }
        }

        public override void Draw (ICanvas ctx, Rect rect)
        {
            // Positions are updated before painting the icon, both title lines, the value and the
            // footer.
            LayoutIfNecessary (rect.Width);
            Theme.GetTheme ().DrawWidgetBackground (Factory.Graphics, ctx, rect);
            Bits.DrawBits (ctx, icon_, t0_, t0a_, t1_, t2_);
        }

        #endregion

        #region implemented abstract members of View

        protected override SizeRequest OnMeasure (double widthConstraint, double heightConstraint)
        {
            // The layout follows widthConstraint, but the requested width is fixed at 60.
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
            // The allocated width drives the layout here. Invalidate after the base call redraws
            // with the new positions.
            LayoutIfNecessary (width);
            base.LayoutChildren (x, y, width, height);
            Invalidate ();
        }
        #endregion
    }
}
