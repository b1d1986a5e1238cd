/*
 * Shows a single device icon tile that starts a pulse oximeter measurement when tapped. Which of
 * its two icons is drawn follows the local device-selection parameter, which is read at
 * construction and again whenever that parameter is broadcast. Unlike the tracker tiles, it has no
 * updater or data subscription, and its accessibility label is set once after a fixed delay.
 */
using System;
using Xamarin.Forms;
using NGraphics;
using Newtonsoft.Json;
using Vernacular;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rect = NGraphics.Rect;
using Size = Xamarin.Forms.Size;

namespace Miberio.Widgets
{
	[WidgetDef]
    public class MeasureOxygen : NControlTapView, IWidget, ILocalParamSubscriber
	{
		public static string Category = WidgetCategory.QUICK_MEASURE;
        public static string Title = Vernacular.Catalog.MarkString("Pulse Oximeter");
        public static string Description = Vernacular.Catalog.MarkString("Take a quick measurement with your Miberio Pulse Oximeter or Pulse Oximeter2");

        private IconBit icon1_, icon2_;
        /// <summary>
        /// True draws icon1_ and false draws icon2_. Only an exact match of the selection parameter
        /// to "pulseox2" makes it false.
        /// </summary>
        private bool is_po1_;
        protected WidgetServices Factory { get; private set; }

		private double ICON_HEIGHT = 0.7;

		public MeasureOxygen(WidgetServices factory) : base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
        {
			Factory = factory;
            icon1_ = new IconBit(Graphics, NCM(ICON_HEIGHT)) { Name = "device_icon_pulseox" };
            icon2_ = new IconBit(Graphics, NCM(ICON_HEIGHT)) { Name = "device_icon_pulseox2" };
            MessageCenterUtils.LocalParamsUpdated(this);
            Update();
            UpdateType();
		}

		public void LocalParamsUpdated(ISet<string> names)
        {
			if (names == null || names.Contains("pulseox-device-selection"))
			{
                UpdateType();
                InvalidateWidget();
			}
		}

		public int GetSpan()
        {
			return 1;
		}

        void UpdateType()
        {
            string wsel = CommonApp.CurrentCommonApp.getDataModel().GetLocalParameter("pulseox-device-selection");
            is_po1_ = true;
            // Equals is called on the literal, so a null parameter simply compares false and the
            // first device stays selected.
            if("pulseox2".Equals(wsel))
            {
                is_po1_ = false;
            }
        }

        void Update()
        {
            // Task.Delay takes milliseconds. The continuation may run off the UI thread, so the
            // label change and the invalidation are posted back through BeginInvokeOnMainThread.
            Task.Delay((int)AnimateDelays.TOTALDELAY).ContinueWith((t) =>
            {
                string alabel = Catalog.GetString("Take a quick measurement with your Miberio Pulse Oximeter", "Accessibility text");
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() => {
                    AccessibilityLabel = alabel;
                    InvalidateWidget();
                });
            });
        }

		// Map our logical space onto the bitmap
		private void Layout(double width)
		{
            // Both icons get the same centre, the middle of the widget's width and height, so
            // switching device needs no new layout.
            icon1_.CenterX = width / 2;
            icon1_.CenterY = NCM(Sizes.WidgetHeightDouble) / 2;

            icon2_.CenterX = width / 2;
            icon2_.CenterY = NCM(Sizes.WidgetHeightDouble) / 2;
        }

        void MeasureComplete(IList<string> trackers, string source)
        {
            CommonApp.CurrentCommonApp.Pop();
        }

        public override void OnTap(double point_x, double point_y)
        {
            // The page is built with MeasureComplete as its callback before the push. When a
            // measurement completes, that callback pops the top page.
            PulseOxPage page = PulseOxPage.Measure(MeasureComplete);
            IMiberioEx.PushDirectIfNot<PulseOxPage>(CommonApp.CurrentCommonApp, () => page, Direction.RightToLeft);
        }

		public void DateChanged()
		{
		}

		public void CloseDown()
		{
		}

        // ---------- Basic infrastructure ---------------
        public void InvalidateWidget()
		{
			Invalidate();
			ForceLayout();
			layout_ = double.NaN;
		}

		private double layout_ = double.NaN;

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
			LayoutIfNecessary(rect.Width);
            Theme.GetTheme().DrawWidgetBackground(Factory.Graphics, ctx, rect);
            // Only the icon that matches the current selection is drawn.
            Bits.DrawBits(ctx, is_po1_ ? icon1_ : icon2_);
        }

		protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
		{
			LayoutIfNecessary(60);
			return new SizeRequest(new Size(60, XFullHeight()));
		}
	}
}
