// Stand-in for NGraphics: ICanvas and the CanvasEx helpers, written from the project's callers.
using System.Collections.Generic;

namespace NGraphics
{
	/// <summary>
	/// A surface to draw on. Coordinates are canvas units with the origin at the top left.
	/// The helpers in CanvasEx are all built on these members.
	/// </summary>
	public interface ICanvas
	{
		/// <summary>
		/// Limits later drawing to rect, replacing any earlier clip.
		/// </summary>
		void Clip (Rect rect);

		TextMetrics MeasureText (string text, Font font);

		/// <summary>
		/// Draws text inside frame, aligned horizontally as given; pen outlines it, brush fills it (either may be null).
		/// </summary>
		void DrawText (string text, Rect frame, Font font, TextAlignment alignment, Pen pen, Brush brush);

		/// <summary>
		/// Draws text with its baseline starting at point.
		/// </summary>
		void DrawText (string text, Point point, Font font, Brush brush);

		void DrawPath (IEnumerable<PathOp> ops, Pen pen, Brush brush);

		/// <summary>
		/// A rectangle whose corners are rounded with the radii of corner (zero for square corners).
		/// </summary>
		void DrawRectangle (Rect frame, Size corner, Pen pen, Brush brush);

		/// <summary>
		/// The ellipse inscribed in frame.
		/// </summary>
		void DrawEllipse (Rect frame, Pen pen, Brush brush);

		/// <summary>
		/// Draws image scaled into frame with the given opacity (0 to 1).
		/// </summary>
		void DrawImage (IImage image, Rect frame, double alpha);
	}

	public static class CanvasEx
	{
		public static void DrawLine (this ICanvas canvas, Point start, Point end, Pen pen)
		{
			canvas.DrawPath (new PathOp[] { new MoveTo (start), new LineTo (end) }, pen, null);
		}

		public static void DrawLine (this ICanvas canvas, Point start, Point end, Color color, double width = 1.0)
		{
			canvas.DrawLine (start, end, new Pen (color, width));
		}

		public static void DrawLine (this ICanvas canvas, double x1, double y1, double x2, double y2, Color color, double width = 1.0)
		{
			canvas.DrawLine (new Point (x1, y1), new Point (x2, y2), new Pen (color, width));
		}

		public static void DrawText (this ICanvas canvas, string text, Point point, Font font, Color color)
		{
			canvas.DrawText (text, point, font, new SolidBrush (color));
		}

		public static void DrawRectangle (this ICanvas canvas, Rect frame, Pen pen, Brush brush)
		{
			canvas.DrawRectangle (frame, new Size (0), pen, brush);
		}

		public static void FillRectangle (this ICanvas canvas, Rect frame, Color color)
		{
			canvas.DrawRectangle (frame, new Size (0), null, new SolidBrush (color));
		}

		public static void FillRectangle (this ICanvas canvas, double x, double y, double width, double height, Color color)
		{
			canvas.FillRectangle (new Rect (x, y, width, height), color);
		}

		public static void FillRoundedRectangle (this ICanvas canvas, Rect frame, double radius, Color color)
		{
			canvas.DrawRectangle (frame, new Size (radius), null, new SolidBrush (color));
		}

		public static void StrokeRectangle (this ICanvas canvas, Rect frame, Color color, double width = 1.0)
		{
			canvas.DrawRectangle (frame, new Size (0), new Pen (color, width), null);
		}

		public static void FillEllipse (this ICanvas canvas, Rect frame, Color color)
		{
			canvas.DrawEllipse (frame, null, new SolidBrush (color));
		}

		public static void FillEllipse (this ICanvas canvas, double x, double y, double width, double height, Color color)
		{
			canvas.FillEllipse (new Rect (x, y, width, height), color);
		}

		public static void FillPath (this ICanvas canvas, IEnumerable<PathOp> ops, Color color)
		{
			canvas.DrawPath (ops, null, new SolidBrush (color));
		}
	}
}
