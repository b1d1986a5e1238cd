/*
 * Shows a tile with an icon, a label and the day's summed "Calories" value for Factory.TargetDate,
 * and opens ActivityPage on tap. The constructor prepares the bits with a "--" placeholder,
 * subscribes to data messages and starts the Updater, which DataUpdated and DateChanged restart.
 * UpdateInner reads the data model and writes the value text and colour. It then returns an action
 * that sets the accessibility label from that text and invalidates the widget. Draw lays out only
 * when the width differs from the cached one, then paints the background, icon, label and value.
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
    public class CaloriesBurned : NControlTapView, IWidget, IDataSubscriber
    {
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
        // Value Text (e.g. Calories)
        private TextBit t2_;

        /// <summary>
        /// Width of the last layout. NaN never equals any width, so it forces the next
        /// LayoutIfNecessary call to lay out.
        /// </summary>
        double layout_ = double.NaN;

        private Updater updater_;

        public static string Category = WidgetCategory.ACTIVITY;
        public static string Title = Catalog.MarkString ("Calories Burned");
        public static string Description = Catalog.MarkString ("Displays your most recent calories burned");

        public CaloriesBurned (WidgetServices factory) : base (CommonApp.CurrentCommonApp.getGraphicsPlatform ())
        {
            Factory = factory;

            updater_ = new Updater ("Calories Burned Widget", 20 /* ms */, UpdateInner);

            icon_ = new IconBit (Graphics, "tracker_icon_calories", NCM (ICON_HEIGHT));
            t0_ = new TextBit (Graphics, factory.LargeFont) { Text = Catalog.GetString (TrackerShortLabels.CALORIES), Color = Theme.GetTheme ().DashboardWidgetTrackerNameColor };
            t2_ = new TextBit(Graphics, factory.ExtraLargeFont){Color = Theme.GetTheme().NoValueTextColor, Text = "--"};

            MessageCenterUtils.DataUpdated (this);

            updater_.Run ();
        }

        public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date){
            // Only a "Calories" change, or a null set meaning the changes are unspecified, reruns
            // the update.
            if (names == null || names.Contains ("Calories")) {
                updater_.Run ();
            }
        }

        ~CaloriesBurned(){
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
            // The window runs from TargetDate's midnight to the following midnight, so the time of
            // day in TargetDate does not matter.
            var to = Factory.TargetDate.Date.AddDays (1);
            var from = Factory.TargetDate.Date;
            double today_v = CommonApp.CurrentCommonApp.getDataModel ().SmartSummedNumericDataForTracker ("Calories", from, to);
            string text = MetaData.CALORIES.ToHumanString(today_v);
            // ragColor receives the theme's value colour as its second argument. The colour it
            // returns replaces the NoValueTextColor that the constructor set for the placeholder.
            var color = MetaData.CALORIES.ragColor (today_v, Theme.GetTheme ().DashboardWidgetValueColor);
            t2_.Text = text;
            t2_.Color = color;
            return () => {
                // t2_.Text was assigned above, before this action was returned, so the label reads
                // the new value.
                AccessibilityLabel = string.Format (Catalog.GetString ("Calories burned {0}", "Accessibility text"), t2_.Text);
                InvalidateWidget ();
            };
        }

        // Layout all elements
        private void Layout(double width){
            double margin = NCM (MARGIN);
            icon_.Top = margin;
            // The bits stack vertically: the icon at the top margin, the label under the icon's
            // bottom, and the value under the label's bottom. All three are centred on width / 2.
            t0_.Top = icon_.Bottom;
            t0_.CenterX = width / 2;
            icon_.CenterX = width / 2;
            t2_.Top = t0_.Bottom;
            t2_.CenterX = width / 2;

        }

        public override void OnTap (double point_x, double point_y)
        {
            // The lambda builds the ActivityPage for the target day only when PushDirectIfNot
            // invokes it.
            Func<Xamarin.Forms.View> with_nav_ = () => new ActivityPage (Factory.TargetDate.Date);
            IMiberioEx.PushDirectIfNot<ActivityPage> (CommonApp.CurrentCommonApp, with_nav_, Direction.RightToLeft);
        }

        #region implemented abstract members of NControlView

        public void InvalidateWidget ()
        {
            Invalidate ();
            ForceLayout ();
            // Resetting layout_ to NaN after ForceLayout makes the next Draw rerun Layout even at
            // an unchanged width.
            layout_ = double.NaN;
        }

        protected void LayoutIfNecessary(double width)
        {
            // The comparison is exact. A layout at 60 from OnMeasure followed by a Draw at any
            // other width lays out again.
            if (width != layout_)
            {
                layout_ = width;
                Layout (width);
                Invalidate ();
            }
        }

        public override void Draw (ICanvas ctx, Rect rect)
        {
            // Layout must come before DrawBits, so the bits are placed for this rect's width.
            LayoutIfNecessary (rect.Width);
            Theme.GetTheme ().DrawWidgetBackground (Factory.Graphics, ctx, rect);
            Bits.DrawBits (ctx, icon_, t0_, t2_);
        }

        #endregion

        #region implemented abstract members of View

        protected override SizeRequest OnMeasure (double widthConstraint, double heightConstraint)
        {
            // The requested width is fixed at 60; only the height comes from XFullHeight.
            LayoutIfNecessary (60);
            return new SizeRequest (new Size (60, XFullHeight ()));
        }

        #endregion
    }
}
