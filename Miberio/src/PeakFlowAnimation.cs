/*
 * Draws two meter images side by side, each with a ball whose height follows the source's PEF or
 * FEV1 against its maximum, and a label beside each ball. Layout is recomputed only when the draw
 * size changes, and the source is read on every draw.
 */
using NGraphics;

namespace Miberio
{
	public class PeakFlowAnimation : NGraphics.NControlViewBase
	{
		PeakFlowAnimationSource source_;

		NGraphics.IImage pef_meter;
		NGraphics.IImage fev_meter;
		NGraphics.IImage meter_ball;
		NGraphics.Rect geometry_;

		NGraphics.Font font_;
		double bar_offset;
		double bar_height;
		double bar_width;
		double ball_size;

		NGraphics.Rect pef_rect;
		NGraphics.Rect fev_rect;

		double ball_top;
		double ball_bottom;
		double ball_range;
		NGraphics.Brush brush_;

		public PeakFlowAnimation(PeakFlowAnimationSource source) : base(CommonApp.CurrentCommonApp.getGraphicsPlatform())
		{
			source_ = source;

			pef_meter = Graphics.LoadResourceImage("peakflow_pef");
			fev_meter = Graphics.LoadResourceImage("peakflow_fev");
			meter_ball = Graphics.LoadResourceImage("metal_ball");

			brush_ = new NGraphics.SolidBrush(Colors.A8_BLUE_N);
		}

		/// <summary>
		/// Caches layout per size; a call with the same width and height keeps the earlier values.
		/// </summary>
		void Setup(NGraphics.Rect geometry)
		{
			if (geometry.Width != geometry_.Width || geometry.Height != geometry_.Height)
			{
			geometry_ = geometry;
				// The bars fill the middle 14/16 of the height below a 1/16 margin; a height of
				// 800 gives offset 50 and bar height 700.
				bar_offset = geometry.Height / 16.0;
				bar_height = 14 * geometry.Height / 16.0;

				// Width follows the PEF image's aspect ratio, and both bars use it.
				bar_width = bar_height * pef_meter.Size.Width / pef_meter.Size.Height;
				ball_size = bar_width * 5.0 / 6.0; // adjust to make sure balls align with bar width

				pef_rect = new NGraphics.Rect(geometry.Center.X - bar_width, bar_offset, bar_width, bar_height);
				fev_rect = new NGraphics.Rect(geometry.Center.X, bar_offset, bar_width, bar_height);

				// find where 0 level should be
				ball_top = bar_offset;
				// Zero sits 333/400 down the bar: for offset 50 and height 700, ball_bottom is
				// 632.75 and ball_range 582.75.
				ball_bottom = bar_offset + 333 * bar_height / 400.0;
				ball_range = ball_bottom - ball_top;


				font_ = new NGraphics.Font(Graphics.FontName, geometry.Height / 24.0);
			}
		}

		public override void Draw(NGraphics.ICanvas canvas, NGraphics.Rect rect)
		{
			Setup(rect);

			var fev1 = source_.GetFev1();
			var pef = source_.GetPEF();

			var message_fev1 = string.Format("FEV₁\n{0:F2}\nL", fev1);
			var message_pef = string.Format("PEF\n{0:F0}\nL/min", pef);


			// Dividing by 1.2 times the maximum puts a reading equal to the maximum at 5/6 of the
			// range; PEF 300 with maximum 500 gives 300/600 = 0.5.
			var percent_pef = source_.GetPEF() / (6.0 *  source_.GetMaxPEF() / 5.0);
			var percent_fev = source_.GetFev1() / (6.0 * source_.GetMaxFev1() / 5.0);

			var message_fev_size = canvas.MeasureText(message_fev1, font_);
			var message_pef_size = canvas.MeasureText(message_pef, font_);



			// clean up end conditions
			if (percent_fev < 0.0) percent_fev = 0;
			if (percent_fev > 1.0) percent_fev = 1.0;
			if (percent_pef < 0.0) percent_pef = 0;
			if (percent_pef > 1.0) percent_pef = 1.0;

			// Screen y grows downward, so a larger fraction raises the ball.
			var pef_level = ball_bottom - ball_range * percent_pef;
			var fev_level = ball_bottom - ball_range * percent_fev;

			var pef_level_rect = new NGraphics.Rect(rect.Center.X - bar_width, pef_level, ball_size, ball_size);
			var fev_level_rect = new NGraphics.Rect(rect.Center.X, fev_level, ball_size, ball_size);

			// The PEF label sits left of the PEF bar with a gap of bar_width/6, centred vertically
			// on its ball.
			var message_pef_rect = new NGraphics.Rect(rect.Center.X - bar_width - message_pef_size.Width - bar_width / 6.0, pef_level_rect.Center.Y - message_pef_size.Size.Height / 2, message_pef_size.Size.Width, message_pef_size.Size.Height);
			var message_fev_rect = new NGraphics.Rect(rect.Center.X + bar_width, fev_level_rect.Center.Y - message_fev_size.Size.Height/ 2, message_fev_size.Size.Width, message_fev_size.Size.Height);

			canvas.DrawImage(pef_meter, pef_rect, 1);
			canvas.DrawImage(fev_meter, fev_rect, 1);

			canvas.DrawImage(meter_ball, pef_level_rect, 1);
			canvas.DrawImage(meter_ball, fev_level_rect, 1);

			canvas.DrawText(message_pef, message_pef_rect, font_, NGraphics.TextAlignment.Right, null, brush_);
			canvas.DrawText(message_fev1, message_fev_rect, font_, NGraphics.TextAlignment.Left, null, brush_);

		}
	}
}
