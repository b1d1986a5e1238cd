/*
 * Draws a semicircular blood pressure gauge from a source that supplies the current cuff pressure
 * and, once known, a high and a low reading. The constructor measures the legend and value text
 * once, so Draw can size the dial to fit its rectangle. Draw paints eight alternating colored
 * bands, legend labels, the numeric value with its units, an optional arc between the high and low
 * readings, a hub arc and a triangular pointer. PressureToAngle and RadiusPoint place every shape,
 * so all parts share one pressure-to-position mapping.
 */
using System;
using System.Collections.Generic;
using NGraphics;

namespace Miberio
{
	public class BloodPressure2Animation : NControlViewBase
	{
		private IBloodPressure2AnimationSource source_;
		private Font legend_font_;
		private Font value_font_;
		/// <summary>
		/// Room reserved for text, measured in the constructor; Draw subtracts it when choosing the
		/// dial radius so labels and the value fit inside rect.
		/// </summary>
		private double legend_text_width_;
		private double value_text_height_;
		private double legend_text_height_;

		static Color MeasureColor = NGraphics.Colors.Red;
		static Color PointerColor = NGraphics.Colors.DarkGray;

		static Color LegendColor = Colors.A8_BLUE_N;
		static Color ValueColor = Colors.A8_BLUE_N;

		/// <summary>
		/// Brushes are static, so one instance of each is shared by every gauge.
		/// </summary>
		static SolidBrush legend_brush_ = new SolidBrush (LegendColor);
		static SolidBrush pointer_brush_ = new SolidBrush (PointerColor);
		static SolidBrush value_brush_ = new SolidBrush (ValueColor);

		static double MinPressure = 0; // mm per Hg
		static double MaxPressure = 300; // mm per Hg
		/// <summary>
		/// Pressure 0 maps to MaxAngle (160 degrees, left end) and 300 maps to MinAngle (20
		/// degrees, right end), so both ends of the dial sit 20 degrees above horizontal.
		/// </summary>
		static double MinAngle = 20 * Math.PI / 180; // Radians
		static double MaxAngle = Math.PI - MinAngle; // Radians
		static double InnerRadius = 0.7; // as a fraction of the outer radius
		static double PointerRadius = 0.9; // as a fraction of the outer radius
		static double MeasureRadius = 0.6; // as a fraction of the outer radius
		static double HubRadius = 0.5;
		// as a fraction of the outer radius
		static double PointerRootAngle = 5 * Math.PI / 180; // Radians
		static double ZoneSpacing = 1 * Math.PI / 180; // Radians
		static double LegendSizeCM = 0.3;
		// Size of the legend text
		static double ValueSizeCM = 0.3; // Size of the value text
		/// <summary>
		/// HubWidth and MeasureWidth are pen widths as fractions of the outer radius; Draw
		/// multiplies them by size.
		/// </summary>
		static double HubWidth = 0.15;
		static double MeasureWidth = 0.1;
		static double SpacingSizeCM = (LegendSizeCM / 3); // Size of the space between items

		/// <summary>
		/// One colored band of the dial, with bounds in pressure units; show_legend labels the
		/// band's start value at its start edge.
		/// </summary>
		class Zone
		{
			public Color color;
			public double start;
			public double end;
			public bool show_legend;
		}

		/// <summary>
		/// Eight bands of 37.5 each alternate two colors and tile 0 to 300 without overlap; legends
		/// appear at 0 and 150, and Draw adds a closing one at 300.
		/// </summary>
		static List<Zone> Zones = new List<Zone> () {
			new Zone () {
				show_legend = true,
				color = Colors.A8_BLUE_N,
				start = 0,
				end = 37.5
			},
			new Zone () {
				show_legend = false,
				color = Colors.A8_PINK_N,
				start = 37.5,
				end = 75
			},
			new Zone () {
				show_legend = false,
				color = Colors.A8_BLUE_N,
				start = 75,
				end = 112.5
			},
			new Zone () {
				show_legend = false,
				color = Colors.A8_PINK_N,
				start = 112.5,
				end = 150
			},
			new Zone () {
				show_legend = true,
				color = Colors.A8_BLUE_N,
				start = 150,
				end = 187.5
			},
			new Zone () {
				show_legend = false,
				color = Colors.A8_PINK_N,
				start = 187.5,
				end = 225
			},
			new Zone () {
				show_legend = false,
				color = Colors.A8_BLUE_N,
				start = 225,
				end = 262.5
			},
			new Zone () {
				show_legend = false,
				color = Colors.A8_PINK_N,
				start = 262.5,
				end = 300
			},
		};

		/// <summary>
		/// Fonts and text extents are computed once here because Draw needs them on every call.
		/// legend_text_width_ is the wider of the labels for the first and last zones' start
		/// values; value_text_height_ stacks the height of "0" and of the units line, matching the
		/// two lines Draw writes under the hub.
		/// </summary>
		public BloodPressure2Animation (IBloodPressure2AnimationSource source) : base (CommonApp.CurrentCommonApp.getGraphicsPlatform ())
		{
			source_ = source;
			legend_font_ = new Font (Graphics.FontName, NCM (LegendSizeCM));
			value_font_ = new Font (Graphics.FontName, NCM (ValueSizeCM));
			int count = Zones.Count;
			var legend_start_size = Graphics.MeasureText (Zones [0].start.ToString (MetaData.SYS.MetricFormat), legend_font_);
			var legend_end_size = Graphics.MeasureText (Zones [count - 1].start.ToString (MetaData.SYS.MetricFormat), legend_font_);
			legend_text_width_ = Math.Max (legend_start_size.Width, legend_end_size.Width);
			legend_text_height_ = Math.Max (legend_start_size.Size.Height, legend_end_size.Size.Height);
			var value_size = Graphics.MeasureText ("0", value_font_);
			var value_units = Graphics.MeasureText (Vernacular.Catalog.GetString (MetaData.SYS.MetricUnits), value_font_);
			value_text_height_ = value_size.Size.Height + value_units.Size.Height;
		}

		/// <summary>
		/// Linear and decreasing, so the gauge reads left to right. Example: 75 gives 160 - 140 *
		/// 0.25 = 125 degrees, and 150 gives 90, straight up.
		/// </summary>
		double PressureToAngle (double value)
		{
			return MaxAngle - (MaxAngle - MinAngle) * ((value - MinPressure) / (MaxPressure - MinPressure));
		}

		/// <summary>
		/// Angles run counterclockwise from the positive X axis; Y is subtracted because screen Y
		/// grows downward, so 90 degrees lands directly above center.
		/// </summary>
		Point RadiusPoint (Point center, double angle, double radius)
		{
			return new Point (center.X + (Math.Cos (angle) * radius), center.Y - (Math.Sin (angle) * radius));
		}

		public override void Draw (ICanvas canvas, Rect rect)
		{
			int count = Zones.Count;
			double value = source_.GetPressure ();
			// The value is clamped to 0..300 so the pointer never leaves the dial.
			if (value > MaxPressure) {
				value = MaxPressure;
			} else if (value < MinPressure) {
				value = MinPressure;
			}
			double spacing = NCM (SpacingSizeCM);
			// mw is the inner edge of the hub stroke, 0.5 - 0.075 = 0.425 of the radius.
			double mw = (HubRadius - HubWidth / 2);
			// dx is the largest radius whose end points, cos(20 degrees) of the radius from
			// center, still leave room beside them for a legend and spacing.
			double dx = ((rect.Width / 2 - legend_text_width_ - spacing) / Math.Cos (MinAngle));
			// dy solves legend height + size + text_dy + value text + spacing = rect height, with
			// text_dy = -size * sin(20 degrees) * mw; the divisor is about 1 - 0.145 = 0.855.
			// Taking the smaller of dx and dy keeps the dial inside both limits.
			double dy = (rect.Height - spacing - value_text_height_ - legend_text_height_) / (1 - mw * Math.Sin (MinAngle));
			double size = Math.Min (dx, dy);
			// The center lies size below a legend line at the top of rect, so the arc's top
			// touches that line.
			Point center = rect.Center.offsetY (-rect.Height / 2 + size + legend_text_height_);
			// Negative, so the value text starts above the center, level with where the hub's
			// inner edge meets the dial ends.
			double text_dy = -size * Math.Sin (MinAngle) * mw;
			Size outer_size = new Size (1.0 * size);
			for (int index = 0; index < count; index++) {
				double start_angle = PressureToAngle (Zones [index].start);
				double end_angle = PressureToAngle (Zones [index].end);
				// The label angle is kept before the gap is cut, so labels mark the true band
				// boundary.
				double legend_angle = start_angle;
				// Start angles exceed end angles, so these adjustments pull each interior edge
				// inward, leaving 2 degrees between neighbors; the outer ends of the first and
				// last bands stay at 160 and 20 degrees.
				if (index > 0) {
					start_angle -= ZoneSpacing;
				}
				if (index < count - 1) {
					end_angle += ZoneSpacing;
				}
				// Outline: inner start, outer start, clockwise arc along the outer rim to outer
				// end, then straight lines back through inner end to the first point.
				Point p1 = RadiusPoint (center, start_angle, InnerRadius * size);
				Point p2 = RadiusPoint (center, start_angle, 1.0 * size);
				Point p3 = RadiusPoint (center, end_angle, 1.0 * size);
				Point p4 = RadiusPoint (center, end_angle, InnerRadius * size);
				Path path = new Path (null, null);
				path.MoveTo (p1);
				path.LineTo (p1);
				path.LineTo (p2);
				path.ArcTo (outer_size, false, true, p3);
				path.LineTo (p4);
				path.LineTo (p1);
				path.Close ();
				canvas.DrawPath (path.Operations, null, new SolidBrush (Zones [index].color));
				if (Zones [index].show_legend) {
					DrawLegend (canvas, size, center, legend_angle, Zones [index].start.ToString (MetaData.SYS.MetricFormat));
				}
			}
			// Closing label at the last band's end value, 300, at the right end of the dial.
			DrawLegend (canvas, size, center, PressureToAngle (Zones [count - 1].end), Zones [count - 1].end.ToString (MetaData.SYS.MetricFormat));
			double hub_radius = HubRadius * size;
			var sysstring = value.ToString (MetaData.SYS.MetricFormat);
			var sis = Graphics.MeasureText (sysstring, value_font_);
			canvas.DrawText (sysstring, center.offset (-sis.Width / 2, text_dy + sis.Ascent), value_font_, value_brush_);
			var text = Vernacular.Catalog.GetString (MetaData.SYS.MetricUnits);
			var ts = Graphics.MeasureText (text, value_font_);
			canvas.DrawText (text, center.offset (-ts.Width / 2, text_dy + sis.Size.Height + ts.Ascent), value_font_, value_brush_);
			int hi_pressure = source_.GetHiPressure ();
			int lo_pressure = source_.GetLoPressure ();
			// The arc appears only when the high reading exceeds a non-negative low, so -1 or
			// equal readings hide it. Example: high 140 and low 90 draw from 118 to about 94.7
			// degrees at 0.6 of the radius.
			if (hi_pressure > lo_pressure && lo_pressure >= 0) {
				double size2 = MeasureRadius * size;
				double hi_angle = PressureToAngle (hi_pressure);
				double lo_angle = PressureToAngle (lo_pressure);
				Point pt1 = RadiusPoint (center, hi_angle, size2);
				Point pt2 = RadiusPoint (center, lo_angle, size2);
				Path path2 = new Path (new Pen (MeasureColor, size * MeasureWidth), null);
				path2.MoveTo (pt2);
				path2.ArcTo (new Size (size2), false, true, pt1);
				path2.Draw (canvas);
			}
			// The hub arc extends half the pointer's base width past each dial end, so the pointer
			// base stays on the hub at 0 and at 300.
			Path part = new Path (new Pen (PointerColor, size * HubWidth), null);
			part.MoveTo (RadiusPoint (center, (MinAngle - PointerRootAngle / 2), hub_radius));
			part.ArcTo (new Size (hub_radius), false, false, RadiusPoint (center, (MaxAngle + PointerRootAngle / 2), hub_radius));
			part.Draw (canvas);
			double angle = PressureToAngle (value);
			// Pointer triangle: a base 5 degrees wide on the hub circle and a tip at 0.9 of the
			// radius.
			Point pp1 = RadiusPoint (center, angle - PointerRootAngle / 2, hub_radius);
			Point pp2 = RadiusPoint (center, angle + PointerRootAngle / 2, hub_radius);
			Point pp3 = RadiusPoint (center, angle, PointerRadius * size);
			Path pointer_path = new Path (null, pointer_brush_);
			pointer_path.MoveTo (pp3);
			pointer_path.LineTo (pp2);
			pointer_path.LineTo (pp1);
			pointer_path.Close ();
			pointer_path.Draw (canvas);
		}

		/// <summary>
		/// Labels near the left end (above 134 degrees) end just before the point, those near the
		/// right end (below 46 degrees) start just after it, and others are centered just above it;
		/// with the shown zones, 0 goes left, 300 right and 150 above.
		/// </summary>
		void DrawLegend (NGraphics.ICanvas canvas, double size, Point center, double legend_angle, string legend)
		{
			double spacing = NCM (SpacingSizeCM);
			Point pt = RadiusPoint (center, legend_angle, 1.0 * size);
			var ts = Graphics.MeasureText (legend, legend_font_);
			if (legend_angle > 3 * Math.PI / 4 - ZoneSpacing) {
				canvas.DrawText (legend, pt.offsetX (-ts.Width - spacing), legend_font_, legend_brush_);
			} else if (legend_angle < Math.PI / 4 + ZoneSpacing) {
				canvas.DrawText (legend, pt.offsetX (spacing), legend_font_, legend_brush_);
			} else {
				canvas.DrawText (legend, pt.offset (-ts.Width / 2, -spacing), legend_font_, legend_brush_);
			}
		}
	}
}
