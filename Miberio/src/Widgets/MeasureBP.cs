/*
 * Draws one of two blood-pressure device icons, chosen by the local parameter
 * "bloodpressure-device-selection", and opens BloodPressurePage in measure mode on tap. The
 * constructor creates both icons, subscribes to local parameter messages, schedules a delayed
 * accessibility update and reads the selection. LocalParamsUpdated rereads the selection and
 * invalidates, so the next Draw picks the matching icon through is_bp1_. Both icons share one
 * position, and only one is painted.
 */
using System;
using SelviTro;
using Xamarin.Forms;
using NGraphics;
using Newtonsoft.Json;
using System.Collections.Generic;
using Vernacular;
using System.Threading.Tasks;
using Rect = NGraphics.Rect;
using Size = Xamarin.Forms.Size;

namespace Miberio.Widgets
{
    [WidgetDef]
    public class MeasureBP : NControlTapView,IWidget, ILocalParamSubscriber
    {
        public static string Category = WidgetCategory.QUICK_MEASURE;
        public static string Title = Catalog.MarkString ("Blood Pressure");
        public static string Description = Catalog.MarkString ("Take a quick measurement with your Miberio Blood Pressure Monitor");
        protected WidgetServices Factory
        {
            get;
            private set;
        }

        private double ICON_HEIGHT = 0.6;

        private IconBit icon1_;
        private IconBit icon2_;
        double layout_ = double.NaN;
        /// <summary>
        /// Chooses the icon in Draw: true paints icon1_ and false paints icon2_. UpdateType
        /// rewrites it each time.
        /// </summary>
        private bool is_bp1_;


        public MeasureBP (WidgetServices factory) : base (CommonApp.CurrentCommonApp.getGraphicsPlatform ())
        {
            Factory = factory;
            icon1_ = new IconBit (Graphics, NCM (ICON_HEIGHT));
            icon2_ = new IconBit (Graphics, NCM (ICON_HEIGHT));
            icon1_.Name = "device_icon_bloodpressure";
            icon2_.Name = "device_icon_bloodpressure2_pink";
            // Subscribing comes before UpdateType. The constructor reads the current selection
            // once, and later changes arrive through LocalParamsUpdated.
            MessageCenterUtils.LocalParamsUpdated(this);
            Update ();
            UpdateType ();
        }

        #region ILocalParamSubscriber implementation

        public void LocalParamsUpdated(ISet<string> names)
        {
            // A null set, or one naming the selection parameter, rereads the selection and
            // invalidates so the drawn icon changes.
            if (names == null || names.Contains ("bloodpressure-device-selection")) {
                UpdateType ();
                InvalidateWidget ();
            }
        }

        #endregion

        #region IWidget implementation

        public int GetSpan ()
        {
            return 1;
        }

        private void UpdateType()
        {
            // Determine BPM type for specific icon
            string dev_sel = CommonApp.CurrentCommonApp.getDataModel ().GetLocalParameter ("bloodpressure-device-selection", string.Empty);
            // With the string.Empty default, an unset selection leaves is_bp1_ true. Only the
            // exact, case-sensitive value "bloodpressure2" switches to icon2_.
            is_bp1_ = true;
            if (dev_sel.Equals ("bloodpressure2")) {
                is_bp1_ = false;
            }
        }

        private void Update()
        {
            // Force a UI change after the initial animation delay
            Task.Delay((int)AnimateDelays.TOTALDELAY).ContinueWith((t) => {
                // Task.Delay waits TOTALDELAY milliseconds after the cast to int. Its continuation
                // is not on the UI thread, so the label and invalidation are posted through
                // BeginInvokeOnMainThread.
                string alabel = Catalog.GetString ("Take a quick measurement with your Miberio Blood Pressure Monitor", "Accessibility text");
                Device.BeginInvokeOnMainThread (() => {
                    AccessibilityLabel = alabel;
                    InvalidateWidget ();
                });
            });
        }

        #endregion

        // Layout all elements
        private void Layout(double width){
            icon1_.CenterX = width / 2;
            // Both icons get the same centre. The vertical centre is half of
            // NCM(Sizes.WidgetHeightDouble), not half of the drawn rect's height.
            icon1_.CenterY = NCM(Sizes.WidgetHeightDouble) / 2;
            icon2_.CenterX = width / 2;
            icon2_.CenterY = NCM(Sizes.WidgetHeightDouble) / 2;
        }

        private void MeasureComplete(IList<string> trackers, string source){
        }

        public override void OnTap (double point_x, double point_y)
        {
            // The page is created here, before the push, and the lambda only returns it;
            // MeasureComplete is passed to Measure as its callback.
            BloodPressurePage page = BloodPressurePage.Measure (MeasureComplete);           
            IMiberioEx.PushDirectIfNot<BloodPressurePage>(CommonApp.CurrentCommonApp, () => page, Direction.RightToLeft);
        }

        public void DateChanged ()
        {
        }

        public void CloseDown ()
        {
        }

        #region implemented abstract members of NControlView

        public void InvalidateWidget ()
        {
            Invalidate ();
            ForceLayout ();
            // Clearing layout_ after ForceLayout makes the next Draw rerun Layout.
            layout_ = double.NaN;
        }

        protected void LayoutIfNecessary(double width)
        {
            // Layout reruns only when the width changes or after layout_ is reset to NaN.
            if (width != layout_)
            {
                layout_ = width;
                Layout (width);
                Invalidate ();
            }
        }

        public override void Draw (ICanvas ctx, Rect rect)
        {
            LayoutIfNecessary (rect.Width);
            Theme.GetTheme ().DrawWidgetBackground (Factory.Graphics, ctx, rect);
            // Only the icon chosen by is_bp1_ is painted; the other stays unused until the
            // selection changes.
            Bits.DrawBits (ctx, is_bp1_ ? icon1_ : icon2_);
        }

        #endregion

        #region implemented abstract members of View

        protected override Xamarin.Forms.SizeRequest OnMeasure (double widthConstraint, double heightConstraint)
        {
            // Layout is done for width 60, and 60 is requested; a Draw at another width lays out
            // again.
            LayoutIfNecessary (60);
            return new SizeRequest (new Size (60, XFullHeight ()));
        }

        #endregion


    }
}
