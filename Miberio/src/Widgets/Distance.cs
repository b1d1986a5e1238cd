/*
 * Shows a tile with an icon, a label and the day's summed "Distance" value for Factory.TargetDate,
 * and opens ActivityPage on tap. The constructor creates the bits with a "--" placeholder,
 * subscribes to data and parameter messages, and starts the Updater. DataUpdated, ParamsUpdated
 * and DateChanged restart the Updater. UpdateInner only runs the query. The action it returns
 * formats the value, sets text, colour and accessibility label, and invalidates, so t2_ changes
 * only when that action runs. Draw then lays out on a width change and paints the background and
 * bits.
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
    public class Distance : NControlTapView, IWidget, IDataSubscriber, IParamSubscriber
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
        /// Width of the last layout. NaN marks "not laid out" because it never equals a width.
        /// </summary>
        double layout_ = double.NaN;

        private Updater updater_;

        public static string Category = WidgetCategory.ACTIVITY;
        public static string Title = Catalog.MarkString ("Distance Walked");
        public static string Description = Catalog.MarkString ("Displays your most recent distance walked");

        public Distance (WidgetServices factory) : base (CommonApp.CurrentCommonApp.getGraphicsPlatform ())
        {
            Factory = factory;

            updater_ = new Updater ("Distance Walked Widget", 20 /* ms */, UpdateInner);

            icon_ = new IconBit (Graphics, "tracker_icon_steps", NCM (ICON_HEIGHT));
            t0_ = new TextBit (Graphics, factory.LargeFont) { Text = Catalog.GetString (TrackerShortLabels.DISTANCE), Color = Theme.GetTheme ().DashboardWidgetTrackerNameColor };
            t2_ = new TextBit(Graphics, factory.ExtraLargeFont){Color = Theme.GetTheme().NoValueTextColor, Text = "--"};

            MessageCenterUtils.DataUpdated (this);
            MessageCenterUtils.ParamsUpdated (this);

            updater_.Run ();
        }

        public void ParamsUpdated(ISet<string> names){
            // A "user-units" change, or a null set, reruns the whole update, including the query.
            if (names == null || names.Contains ("user-units")) {
                updater_.Run ();
            }
        }

        public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date){
            // Only "Distance" among data names triggers a refresh; a null set is treated as a
            // match.
            if (names == null || names.Contains ("Distance")) {
                updater_.Run ();
            }
        }

        ~Distance(){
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
            // The query covers the full calendar day of TargetDate: from its midnight up to the
            // next midnight.
            var to = Factory.TargetDate.Date.AddDays (1);
            var from = Factory.TargetDate.Date;
            double today_v = CommonApp.CurrentCommonApp.getDataModel ().SmartSummedNumericDataForTracker ("Distance", from, to);
            // Formatting and colouring happen inside the returned action, not before it. t2_
            // therefore keeps its previous text and colour until the action runs, and today_v is
            // captured by the closure.
            return () => {
                string text = MetaData.DISTANCE.ToHumanString(today_v);
                var color = MetaData.DISTANCE.ragColor (today_v, Theme.GetTheme ().DashboardWidgetValueColor);
                t2_.Text = text;
                t2_.Color = color;
                // t2_.Text was set just above in the same action, so the label carries the newly
                // formatted value.
                AccessibilityLabel = string.Format (Catalog.GetString ("Distance walked {0}", "Accessibility text"), t2_.Text);
                InvalidateWidget ();
            };
        }

        // Layout all elements
        private void Layout(double width){
            double margin = NCM (MARGIN);
            // The icon sits at the top margin; the label follows the icon's Bottom and the value
            // follows the label's Bottom, all centred on width / 2.
            icon_.Top = margin;
            t0_.Top = icon_.Bottom;
            t0_.CenterX = width / 2;
            icon_.CenterX = width / 2;
            t2_.Top = t0_.Bottom;
            t2_.CenterX = width / 2;

        }

        public override void OnTap (double point_x, double point_y)
        {
            Func<Xamarin.Forms.View> with_nav_ = () => new ActivityPage (Factory.TargetDate.Date);
            // PushDirectIfNot receives a lambda, so the ActivityPage for the target day is
            // constructed only if the lambda is invoked.
            IMiberioEx.PushDirectIfNot<ActivityPage> (CommonApp.CurrentCommonApp, with_nav_, Direction.RightToLeft);
        }

        #region implemented abstract members of NControlView

        public void InvalidateWidget ()
        {
            Invalidate ();
            ForceLayout ();
            // NaN is set after ForceLayout, so whichever width the next LayoutIfNecessary
            // receives, Layout reruns.
            layout_ = double.NaN;
        }

        protected void LayoutIfNecessary(double width)
        {
            // For example, OnMeasure lays out at 60; a Draw with a 320-wide rect differs from 60
            // and lays out again, and a second Draw at 320 does not.
            if (width != layout_)
            {
                layout_ = width;
                Layout (width);
                Invalidate ();
            }
        }

        public override void Draw (ICanvas ctx, Rect rect)
        {
            // Positions must be updated before DrawBits paints the icon and both texts.
            LayoutIfNecessary (rect.Width);
            Theme.GetTheme ().DrawWidgetBackground (Factory.Graphics, ctx, rect);
            Bits.DrawBits (ctx, icon_, t0_, t2_);
        }

        #endregion

        #region implemented abstract members of View

        protected override SizeRequest OnMeasure (double widthConstraint, double heightConstraint)
        {
            // The request always reports width 60, whatever widthConstraint is; the height comes
            // from XFullHeight.
            LayoutIfNecessary (60);
            return new SizeRequest (new Size (60, XFullHeight ()));
        }

        #endregion
    }
}
