/*
 * Shows a tile with an icon, a label and the summed "Duration" value for the calendar day of
 * Factory.TargetDate, and opens ActivityPage when tapped. The constructor builds the bits with a
 * "--" placeholder, subscribes to data and parameter messages, and starts the Updater.
 * DataUpdated, ParamsUpdated and DateChanged restart the Updater. UpdateInner queries the data
 * model, writes the value text and colour, and returns an action that sets the accessibility label
 * and calls InvalidateWidget. InvalidateWidget clears the cached width in layout_, so the next
 * Draw reruns Layout before painting the background and the three bits.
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
    public class ActiveTime : NControlTapView, IWidget, IDataSubscriber, IParamSubscriber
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
        /// Width used by the last Layout. NaN compares unequal to every width, including NaN, so
        /// while this holds NaN, LayoutIfNecessary always lays out.
        /// </summary>
        double layout_ = double.NaN;

        private Updater updater_;

        public static string Category = WidgetCategory.ACTIVITY;
        public static string Title = Catalog.MarkString ("Active Time");
        public static string Description = Catalog.MarkString ("Displays your most recent activity time");

        public ActiveTime (WidgetServices factory) : base (CommonApp.CurrentCommonApp.getGraphicsPlatform ())
        {
            Factory = factory;

            // UpdateInner is handed to the Updater as a delegate; this class never calls it
            // directly, only through updater_.Run.
            updater_ = new Updater ("Active Time Widget", 20 /* ms */, UpdateInner);

            icon_ = new IconBit (Graphics, "tracker_icon_duration", NCM (ICON_HEIGHT));
            t0_ = new TextBit (Graphics, factory.LargeFont) { Text = Catalog.GetString (TrackerShortLabels.DURATION), Color = Theme.GetTheme ().DashboardWidgetTrackerNameColor };
            t2_ = new TextBit(Graphics, factory.ExtraLargeFont){Color = Theme.GetTheme().NoValueTextColor, Text = "--"};

            MessageCenterUtils.DataUpdated (this);
            MessageCenterUtils.ParamsUpdated (this);

            updater_.Run ();
        }

        public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date){
            // A null set is treated as "anything may have changed", so it refreshes exactly like a
            // set containing "Duration".
            if (names == null || names.Contains ("Duration")) {
                updater_.Run ();
            }
        }

        public void ParamsUpdated(ISet<string> names){
            // Among parameter changes only "user-units" reruns the update; a null set counts as a
            // match.
            if (names == null || names.Contains ("user-units")) {
                updater_.Run ();
            }
        }

        ~ActiveTime(){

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
            // The query window is the whole calendar day of TargetDate. For example, a target at
            // 14:20 gives a window from that day's 00:00 up to the next day's 00:00, whatever the
            // time part was.
            var to = Factory.TargetDate.Date.AddDays (1);
            var from = Factory.TargetDate.Date;
            double today_v = CommonApp.CurrentCommonApp.getDataModel ().SmartSummedNumericDataForTracker ("Duration", from, to);
            string text = MetaData.DURATION.ToHumanString(today_v);
            var color = MetaData.DURATION.ragColor (today_v, Theme.GetTheme ().DashboardWidgetValueColor);
            // Text and colour are assigned here, before the returned action runs; only the
            // accessibility label and the invalidation wait for the action.
            t2_.Text = text;
            t2_.Color = color;
            return () => {
                // The label formats today_v again with ToHumanString rather than reading t2_.Text.
                AccessibilityLabel = string.Format (Catalog.GetString ("Active Time {0}"), MetaData.DURATION.ToHumanString (today_v));
                InvalidateWidget ();
            };
        }

        // Layout all elements
        private void Layout(double width){
            double margin = NCM (MARGIN);
            icon_.Top = margin;
            t0_.Top = icon_.Bottom;
            // The label is restored to its full text on every layout, so truncation always starts
            // from the whole string. Without this, a later layout at a wider width would keep text
            // that an earlier, narrower layout had already shortened.
            t0_.Text = Catalog.GetString (TrackerShortLabels.DURATION);
            t0_.CenterX = width / 2;
            // Truncation starts only when the label overruns width minus one margin, but it then
            // trims until the label fits within width minus four margins, leaving room for the
            // appended "...". For example, with width 200 and margin 10, trimming starts when
            // Right exceeds 190 and continues until Right is at most 160.
            if (t0_.Right > width - margin) {
                while (t0_.Right > width - 4 * margin) {
                    t0_.Text = t0_.Text.Remove (t0_.Text.Length - 1);
                    // The label is re-centred after each removed character, so the loop test reads
                    // Right for the shortened text at its centred position.
                    t0_.CenterX = width / 2;
                }
                t0_.Text = t0_.Text + "...";
                t0_.CenterX = width / 2;
            }
            // Icon, label and value share the horizontal centre. Vertically they stack from the
            // top margin, each starting at the previous bit's Bottom.
            icon_.CenterX = width / 2;
            t2_.Top = t0_.Bottom;
            t2_.CenterX = width / 2;

        }

        public override void OnTap (double point_x, double point_y)
        {
            // The page is not built here; PushDirectIfNot receives this lambda, which creates an
            // ActivityPage for the target day.
            Func<Xamarin.Forms.View> with_nav_ = () => new ActivityPage (Factory.TargetDate.Date);
            IMiberioEx.PushDirectIfNot<ActivityPage> (CommonApp.CurrentCommonApp, with_nav_, Direction.RightToLeft);
        }

        #region implemented abstract members of NControlView

        public void InvalidateWidget ()
        {
            Invalidate ();
            ForceLayout ();
            // layout_ is reset after ForceLayout, so the next LayoutIfNecessary reruns Layout at
            // whatever width it receives.
            layout_ = double.NaN;
        }

        protected void LayoutIfNecessary(double width)
        {
            // For example, two draws at width 320 run Layout once; a following draw at width 300
            // runs it again.
            if (width != layout_)
            {
                layout_ = width;
                Layout (width);
                Invalidate ();
            }
        }

        public override void Draw (ICanvas ctx, Rect rect)
        {
            // Layout runs before any painting, so the bits are positioned for this rect's width.
            LayoutIfNecessary (rect.Width);
            Theme.GetTheme ().DrawWidgetBackground (Factory.Graphics, ctx, rect);
            Bits.DrawBits (ctx, icon_, t0_, t2_);
        }
            
        #endregion

        #region implemented abstract members of View

        protected override SizeRequest OnMeasure (double widthConstraint, double heightConstraint)
        {
            // Layout is computed for, and the request reports, a width of 1000. When Draw later
            // gets a different rect width, layout_ no longer matches and Layout reruns.
            LayoutIfNecessary (1000);
            return new SizeRequest (new Size (1000, XFullHeight ()));
        }

        #endregion
    }
}
