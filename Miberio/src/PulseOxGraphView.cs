/*
 * Draws a pulse oximeter readout on a black background: SpO₂, pulse and perfusion index values
 * with titles, three icons, and a plethysmograph trace. All values come from a
 * PulseOxGraphViewSource taken from the binding context. Any PropertyChanged on that source
 * invalidates the view. Draw first calls Setup, which rebuilds fonts and scale only when the
 * drawing rectangle changes and loads the icons once.
 */
using System;
using System.Linq;
using NControl.Abstractions;
using NGraphics;
using Miberio.Core.ViewModels;

namespace Miberio
{
	public class PulseOxGraphView : NControlView
	{
		static Color red_color = Helpers.UI.ColorPrimaryPink.ToNGraphicsWithAlpha (1);

		static Color amber_color = Helpers.UI.ColorPrimaryOrange.ToNGraphicsWithAlpha (1);

		static Color green_color = Helpers.UI.ColorPrimaryGreen.ToNGraphicsWithAlpha (1);

		static Color blue_color = Helpers.UI.ColorBlue.ToNGraphicsWithAlpha (1);

		static string font_name = null;

		static Brush red_brush = new SolidBrush (red_color);

		static Brush amber_brush = new SolidBrush (amber_color);

		static Brush green_brush = new SolidBrush (green_color);

		static Brush black_brush = new SolidBrush (NGraphics.Colors.Black);

		Pen line_pen;

		Font large_font;

		Font medium_font;

		Font small_font;

		double xpixels_per_sample;

		double ypixels_per_sample;

		double lmargin;

		double rmargin;

		double ymargin;

		NGraphics.IImage spo2_icon;

		NGraphics.IImage hr_icon;

		NGraphics.IImage bt_icon;

		NGraphics.Rect spo2_rect;

		NGraphics.Rect hr_rect;

		NGraphics.Rect bt_rect;

		/// <summary>
		/// Draw reads from this directly, so the binding context must be a PulseOxGraphViewSource
		/// before the view draws.
		/// </summary>
		PulseOxGraphViewSource source;

		/// <summary>
		/// The last rectangle Setup sized for; comparing against it avoids rebuilding fonts on
		/// every draw.
		/// </summary>
		NGraphics.Rect geometry_;

		public PulseOxGraphView()
		{
		}

		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged ();
			source = BindingContext as PulseOxGraphViewSource;
			if (source != null) {
				source.PropertyChanged += (sender, e) => Invalidate ();
			}
		}

		private void Setup(NGraphics.Rect geometry)
		{
			if (geometry != geometry_) {
				geometry_ = geometry;
				// Font sizes scale with width: a 320-wide view gives large 106.7, medium 40 and
				// small 20.
				large_font = new Font { Size = geometry.Width/3, Name = font_name };
				medium_font = new Font { Size = geometry.Width/8, Name = font_name };
				small_font = new Font { Size = geometry.Width/16, Name = font_name };
				xpixels_per_sample = 1;
				// The trace uses one pixel per sample across and 7/16 of the height per unit of
				// value, with its baseline at 15/16 of the height and margins at 1/16 and 15/16 of
				// the width.
				ypixels_per_sample = 7*geometry.Height/16;
				line_pen = new Pen(blue_color, xpixels_per_sample*4);
				ymargin = geometry.Height * 15/16;
				lmargin = geometry.Width * 1/16;
				rmargin = geometry.Width * 15/16;
			}

			if (spo2_icon == null) {
				spo2_icon = FormsExtensions.GetResourceImage ("ViewModels.Devices.spo2_icon.png");
				hr_icon = FormsExtensions.GetResourceImage ("ViewModels.Devices.hr_icon.png");
				bt_icon = FormsExtensions.GetResourceImage ("ViewModels.Devices.bluetooth.png");
			}
		}

		/// <summary>
		/// Zero or below means no reading and shows amber. For example, 35 or 130 is red, 45 or 115
		/// is amber, and 50 to 109 is green.
		/// </summary>
		public Brush getPulseColor(int pulse)
		{
			if (pulse <= 0) {
				return amber_brush;
			} else if (pulse < 40 || pulse >= 130) {
				return red_brush;
			} else if (pulse < 50 || pulse >= 110) {
				return amber_brush;
			}
			return green_brush;
		}

		/// <summary>
		/// Zero gives amber, 93 red, 94–95 amber, and 96 or above green.
		/// </summary>
		public Brush getSpO2Color(int spo2)
		{
			if (spo2 <= 0) {
				return amber_brush;
			}
			else if (spo2 < 94) {
				return red_brush;
			} else if (spo2 < 96) {
				return amber_brush;
			}
			return green_brush;
		}

		public override void Draw (ICanvas canvas, NGraphics.Rect rect)
		{
			Setup (rect);

			int spo2 = source.getSpo2();
			int pulse = source.getPulse();
			float perf = source.getPerf();

			// Non-positive readings are shown as dashes.
			string spo2_label = spo2 <= 0 ? "--" : Convert.ToString(spo2);
			string pulse_label = pulse <= 0 ? "--" : Convert.ToString(pulse);
			string perf_label = perf <= 0 ? "--" : Convert.ToString(perf);

			string spo2_title = "SpO₂ (%)";
			string pulse_title = "Pulse (bpm)";
			string perf_title = "PI%";

			var pulse_color = getPulseColor (pulse);
			var spo2_color = getSpO2Color (spo2);

			var pulse_met = canvas.MeasureText (pulse_title, small_font);
			var spo2_met = canvas.MeasureText (spo2_title, small_font);
			// Both titles are measured so their rectangles share the larger ascent and line
			// height; each title starts 1.5 ascents below its value's top.
			var max_mss = Math.Max (pulse_met.Ascent, spo2_met.Ascent);
			var max_m = Math.Max (pulse_met.Ascent + pulse_met.Descent, spo2_met.Ascent + spo2_met.Descent);

			// In fractions of the view, SpO₂ takes the left 45%, pulse the right 45%, and PI% the
			// middle 10%, set slightly higher.
			var spo2_val_rect = new NGraphics.Rect (0, rect.Height * 0.32, rect.Width * 0.45, rect.Height * 0.25);
			var spo2_text_rect = new NGraphics.Rect (0, rect.Height * 0.32 + 1.5 * max_mss, rect.Width * 0.45, 2 * max_m);
			var pulse_val_rect = new NGraphics.Rect (rect.Width * 0.55, rect.Height * 0.32, rect.Width * 0.45, rect.Height * 0.25);
			var pulse_text_rect = new NGraphics.Rect (rect.Width * 0.55, rect.Height * 0.32 + 1.5 * max_mss, rect.Width * 0.45, 2 * max_m);
			var perf_val_rect = new NGraphics.Rect (rect.Width * 0.45, rect.Height * 0.25, rect.Width * 0.1, rect.Height * 0.25);
			var perf_text_rect = new NGraphics.Rect (rect.Width * 0.45, rect.Height * 0.25 + 1.5 * max_mss, rect.Width * 0.1, 2 * max_m);

			// Draw background
			CanvasEx.DrawRectangle (canvas, rect, null, black_brush);

			// Draw SpO2
			canvas.DrawText(spo2_label, spo2_val_rect, large_font, TextAlignment.Center, null, spo2_color); 
			// Draw SpO2 label
			canvas.DrawText(spo2_title, spo2_text_rect, small_font, TextAlignment.Center, null, spo2_color); 

			// Draw pulse
			canvas.DrawText(pulse_label, pulse_val_rect, medium_font, TextAlignment.Center, null, pulse_color); 
			// Draw pulse label
			canvas.DrawText(pulse_title, pulse_text_rect, small_font, TextAlignment.Center, null, pulse_color); 

			// Draw PI%
			canvas.DrawText(perf_label, perf_val_rect, small_font, TextAlignment.Center, null, green_brush);
			// Draw PI% label
			canvas.DrawText(perf_title, perf_text_rect, small_font, TextAlignment.Center, null, green_brush);

			// Draw bluetooth icon
			bt_rect = new NGraphics.Rect (rect.Width *  0.55, rect.Height * 0.02, rect.Height * 0.11, rect.Height * 0.11);
			canvas.DrawImage (bt_icon, bt_rect, 1);

			// Draw SpO2 icon
			spo2_rect = new NGraphics.Rect (rect.Width * 0.65, 0, rect.Height * 0.15 * 1.25, rect.Height * 0.15);
			canvas.DrawImage (spo2_icon, spo2_rect, 1);

			// Draw HR icon
			hr_rect = new NGraphics.Rect (rect.Width * 0.8, 0, rect.Height * 0.15 * 1.25, rect.Height * 0.15);
			canvas.DrawImage (hr_icon, hr_rect, 1);
				
			// Draw Pleth wave
			var count = source.getPlethCount ();
			var path = new NGraphics.Path (line_pen, null);
			for (uint i = 0; i < count; ++i)
			{
				var val = source.getPleth (i);
				var y = ymargin - val * ypixels_per_sample;
				var x = rmargin - i * xpixels_per_sample;
				if (i == 0) {
					path.MoveTo (x, y);
				} else {
					path.LineTo (x, y);
				}
				// The point past the left margin is added before the loop stops; at width 320,
				// samples 0 to 281 are drawn, the last at x = 19.
				if (x < lmargin) {
					break;
				}
			}
			path.Draw (canvas);
		}
	}
}
