/*
 * Draws a translucent window of width_days_ ending at target_date_ over the hospitalisation band,
 * and lets a tap move it. The window is anchored by its right edge. drawData sets that edge to the
 * visible maximum on first draw and recentres it on each tap, then clears the tap so each tap is
 * applied once.
 */
using System;
using NGraphics;

using Xamarin.Forms;
using SelviTro;

using Color = NGraphics.Color;

namespace Miberio.Graph
{
	public class OverviewPlot : DrawDelegate
	{
		double width_days_ = 1;
		public double Width
		{
			set
			{
				double max_gap = source_.xMaxValue - source_.xMinValue;
				// The width is clamped to the data's x span, then raised to at least 1.
				value = Math.Min (value, max_gap);
				value = Math.Max (value, 1);

				// Before the first draw only the width is stored. Widening keeps the right edge
				// but moves it right as needed so the left edge stays at or after xMinValue.
				// Narrowing keeps the centre: an old width of 10 ending at 50 has centre 45, so a
				// new width of 4 ends at 47.
				if (target_date_ != DateTime.MinValue)
				{
					if (value >= width_days_)
					{
						var right_x = source_.xForDate(target_date_);

						if (right_x - value < source_.xMinValue) {
							right_x = value + source_.xMinValue;
						}
						if (right_x > source_.xMaxValue) {
							right_x = source_.xMaxValue;
						}
						target_date_ = source_.dateForX (right_x);
					}
					else
					{
						var old_half_width = width_days_ / 2;
						var new_half_width = value / 2;

						var centre_x = source_.xForDate(target_date_) - old_half_width;

						if (centre_x - new_half_width < source_.xMinValue) {
							centre_x = new_half_width + source_.xMinValue;
						}
						if (centre_x + new_half_width > source_.xMaxValue) {
							centre_x = source_.xMaxValue - new_half_width;
						}
						target_date_ = source_.dateForX (centre_x + new_half_width);
					}
						
				}
				width_days_ = value;
			}
		}

		public bool axisLines{get{ return false; }}

		DateTime target_date_ = DateTime.MinValue;
		public Color cursorColor = Colors.A8_BLUE_N.WithAlpha(0.3);

		DataSource source_;

		public OverviewPlot (DataSource source)
		{
			source_ = source;
		}

		public double selectedX(IGraphView graph)
		{
			return Double.NaN;
		}

		public View key{ get {return null;} }

		public bool viewTapped ()
		{
			return true;
		}

		public DateTime TargetDate
		{
			get 
			{
				return target_date_;
			}
			set
			{
				if (value != target_date_)
				{
					target_date_ = value;
				}
			}
		}

		public void drawData(IGraphView graph, ICanvas ctx)
		{
			graph.drawHospitalisation(ctx, 0.5);
			if (target_date_ == DateTime.MinValue)
				target_date_ = graph.DataSource.dateForX(graph.xVisibleMax );
			
			if (graph.tapPosition >= 0) 
			{
				var x = graph.xForXpos(graph.tapPosition) + width_days_/2;
				// The right edge is kept between xVisibleMin plus the width and xVisibleMax, so a
				// tap near either side of the plot still keeps the window in view.
				x = Math.Max(Math.Min(x, graph.xVisibleMax), graph.xVisibleMin+ width_days_);
				target_date_ = graph.DataSource.dateForX(x);
			}
			graph.resetTapPosition();
			var rightx = graph.DataSource.xForDate(target_date_);

			var leftpos = graph.xPosForX(rightx-width_days_);
			var rightpos = graph.xPosForX(rightx);

			ctx.FillRectangle
			(
				leftpos, graph.graphRect.Top,
				rightpos -leftpos, graph.graphRect.Bottom,
				cursorColor
			);
		}


		public string labelForY(IGraphView graph, double y)
		{
			return null;
		}

		public double tickInterval(IGraphView graph)
		{
			return 0;
		}
	}
}
