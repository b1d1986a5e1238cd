/*
 * Draws two meter images side by side, each with a ball whose height reflects a PEF or FEV₁
 * reading against its maximum, and a text label beside each ball. DiscoveredPeakFlow is a separate
 * plain holder of an identifier, a signal value and a Guid. Setup loads the images once and
 * recomputes the layout only when the drawing size changes, and Draw reuses that cached layout.
 * Binding to a PeakFlowGraphViewSource makes any property change of the source redraw the view.
 */
using System;

using NGraphics;
using NControl.Abstractions;
using Xamarin.Forms;
using Rect = NGraphics.Rect;
using Font = NGraphics.Font;
using Color = NGraphics.Color;
using Brush = NGraphics.Brush;
using TextAlignment = NGraphics.TextAlignment;

using Miberio.Helpers;
using System.Runtime.InteropServices;

using Miberio.Core.ViewModels;

namespace Miberio.Core.ViewModels
{
   public class DiscoveredPeakFlow
   {
      public DiscoveredPeakFlow() { }

      public string Identifier { get; set; }
      public int Rssi { get; set; }
      public Guid Guid { get; set; }
   }


	public class PeakFlowGraphView : NControl.Abstractions.NControlView
	{
		private IImage pef_meter;
		private IImage fev_meter;
		private IImage meter_ball;

		private PeakFlowGraphViewSource source;

		/// <summary>
		/// Last laid-out size; it starts at zero, so the first non-empty rect triggers layout.
		/// </summary>
		private Rect geometry_;
		private Font  font_;
		private static Color red_color   = FormsExtensions.ToNGraphics(UI.ColorGBPink);
		private static Color amber_color = FormsExtensions.ToNGraphics(UI.ColorGBOrange);
		private static Color green_color = FormsExtensions.ToNGraphics(UI.ColorGBGreen);
		private static Color blue_color = FormsExtensions.ToNGraphics(UI.ColorBlue);
      private static string font_name = null;

      private double bar_offset, bar_height, bar_width, ball_size;

      private Rect pef_rect, fev_rect;
      private double ball_top, ball_bottom, ball_range;

      private Brush brush_;


		public PeakFlowGraphView ()
		{
		}

      protected override void OnBindingContextChanged()
      {
         base.OnBindingContextChanged();

         source = BindingContext as PeakFlowGraphViewSource;
         if (source != null)
         {
            source.PropertyChanged += (object sender, System.ComponentModel.PropertyChangedEventArgs e) =>
            {
               Invalidate();
            };
         }
      }

		private void Setup(Rect geometry) {
			// meter_ball doubles as the flag that all three images and the brush are loaded.
			if (meter_ball == null) {
				pef_meter = FormsExtensions.GetResourceImage("ViewModels.Devices.peakflow_pef.png");
				fev_meter = FormsExtensions.GetResourceImage("ViewModels.Devices.peakflow_fev.png");
				meter_ball = FormsExtensions.GetResourceImage("ViewModels.Devices.metal_ball.png");
				brush_ = new SolidBrush(FormsExtensions.ToNGraphics(UI.ColorBlue));
			}

			if (geometry.Width != geometry_.Width || geometry.Height != geometry_.Height) {
				geometry_ = geometry;

            // Example: a 320-high rect with a 100×400 meter image gives bar_offset 20, bar_height
            // 280, bar_width 70, ball_size about 58.3, ball_bottom about 253.1 and a 10-point
            // font.
            bar_offset = geometry.Height / 16.0;
            bar_height = 14.0 * geometry.Height / 16.0;
            // Width keeps the meter image's aspect ratio.
            bar_width = bar_height * pef_meter.Size.Width / pef_meter.Size.Height;
            ball_size = 5.0 * bar_width / 6.0;

            pef_rect = new Rect(geometry.Center.X - bar_width, bar_offset, bar_width, bar_height);
            fev_rect = new Rect(geometry.Center.X, bar_offset, bar_width, bar_height);

            ball_top = bar_offset;
            // The ball's top edge moves from the bar's top down to 333/400 of the bar height.
            ball_bottom = bar_offset + 333.0 * bar_height / 400.0;
            ball_range = ball_bottom - ball_top;

            font_ = new Font(font_name, geometry.Height / 32.0);
			}
		}

		public override void Draw (ICanvas canvas, Rect rect) {
         this.Setup(rect);

         if (source == null)
            return;

         string sfev1 = string.Format("FEV₁\n{0:F2}\nL", source.GetFev1());
         string spef = string.Format("PEF\n{0:F0}\nL/min", source.GetPEF());

         // The scale top is 6/5 of the maximum, so a reading at the maximum sits at 5/6 of the
         // range; PEF 400 against a 500 maximum gives 400/600 ≈ 0.667. A zero maximum gives
         // infinity for a positive reading, which the clamps cut to 1, and NaN for a zero reading,
         // which passes the clamps unchanged.
         double ppef = source.GetPEF() / (6.0 * source.GetMaxPEF() / 5.0);
         double pfev = source.GetFev1() / (6.0 * source.GetMaxFev1() / 5.0);

         TextMetrics tfev = canvas.MeasureText(sfev1, font_);
         TextMetrics tpef = canvas.MeasureText(spef, font_);

         if (pfev < 0.0) pfev = 0.0;
         if (pfev > 1.0) pfev = 1.0;
         if (ppef < 0.0) ppef = 0.0;
         if (ppef > 1.0) ppef = 1.0;

         // Canvas y grows downward, so a larger ratio moves the ball up from ball_bottom.
         double pefy = ball_bottom - ball_range * ppef;
         double fevy = ball_bottom - ball_range * pfev;

         // Each ball sits at its bar's left edge and is 5/6 of the bar's width.
         Rect pef_ball_rect = new Rect( rect.Center.X - bar_width, pefy , ball_size, ball_size );
         Rect fev_ball_rect = new Rect( rect.Center.X, fevy, ball_size, ball_size );

         // The PEF label ends a sixth of a bar width left of the PEF bar and the FEV₁ label starts
         // at the FEV₁ bar's right edge; each is centred vertically on its ball.
         Rect pef_text_rect = new Rect(rect.Center.X - bar_width - tpef.Width - bar_width / 6.0, pef_ball_rect.Center.Y - (tpef.Size.Height / 2.0), tpef.Size.Width, tpef.Size.Height);
         Rect fev_text_rect = new Rect(rect.Center.X + bar_width, fev_ball_rect.Center.Y - (tfev.Size.Height / 2.0), tfev.Size.Width, tfev.Size.Height);

         // Meters are drawn before balls so the balls sit on top.
         canvas.DrawImage(pef_meter, pef_rect, 1.0);
         canvas.DrawImage(fev_meter, fev_rect, 1.0);

         canvas.DrawImage(meter_ball, pef_ball_rect, 1.0);
         canvas.DrawImage(meter_ball, fev_ball_rect, 1.0);

         canvas.DrawText(spef, pef_text_rect, font_, TextAlignment.Right, null, brush_);
         canvas.DrawText(sfev1, fev_text_rect, font_, TextAlignment.Left, null, brush_);

      }
   }
}
