// Stands in for NGraphics' CanvasCanvas: an NGraphics ICanvas that draws on an Android.Graphics.Canvas.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;

namespace NGraphics
{
	public class CanvasCanvas : ICanvas
	{
		protected readonly Canvas graphics;
		bool clipped_;

		public CanvasCanvas(Canvas canvas)
		{
			graphics = canvas;
		}

		internal static Typeface TypefaceOf(Font font)
		{
			bool bold = font.Weight != null && font.Weight.IndexOf("bold", StringComparison.OrdinalIgnoreCase) >= 0;
			return Typeface.Create(font.Name, bold ? TypefaceStyle.Bold : TypefaceStyle.Normal);
		}

		internal static Paint TextPaint(Font font)
		{
			var paint = new Paint(PaintFlags.AntiAlias);
			paint.TextSize = (float)font.Size;
			paint.SetTypeface(TypefaceOf(font));
			return paint;
		}

		internal static TextMetrics Measure(string text, Font font)
		{
			using (Paint paint = TextPaint(font))
			{
				Paint.FontMetrics fm = paint.GetFontMetrics();
				return new TextMetrics(paint.MeasureText(text ?? ""), -fm.Ascent, fm.Descent);
			}
		}

		static Android.Graphics.Color ColorOf(Color c)
		{
			return new Android.Graphics.Color((int)Math.Round(c.R * 255), (int)Math.Round(c.G * 255), (int)Math.Round(c.B * 255), (int)Math.Round(c.A * 255));
		}

		/// <summary>
		/// Any brush other than a SolidBrush gives no paint, so shapes with a gradient brush get no
		/// fill here, whereas NGraphics paints linear and radial gradients.
		/// </summary>
		static Paint FillPaint(Brush brush)
		{
			var solid = brush as SolidBrush;
			if (solid == null)
				return null;
			var paint = new Paint(PaintFlags.AntiAlias);
			paint.SetStyle(Paint.Style.Fill);
			paint.Color = ColorOf(solid.Color);
			return paint;
		}

		static Paint StrokePaint(Pen pen)
		{
			if (pen == null)
				return null;
			var paint = new Paint(PaintFlags.AntiAlias);
			paint.SetStyle(Paint.Style.Stroke);
			paint.Color = ColorOf(pen.Color);
			paint.StrokeWidth = (float)pen.Width;
			if (pen.DashPattern != null && pen.DashPattern.Count > 0)
				paint.SetPathEffect(new DashPathEffect(pen.DashPattern.ToArray(), 0));
			return paint;
		}

		void DrawWith(Action<Paint> draw, Pen pen, Brush brush)
		{
			using (Paint fill = FillPaint(brush))
				if (fill != null)
					draw(fill);
			using (Paint stroke = StrokePaint(pen))
				if (stroke != null)
					draw(stroke);
		}

		public void Clip(Rect rect)
		{
			if (clipped_)
				graphics.Restore();
			graphics.Save();
			clipped_ = true;
			graphics.ClipRect(rect.GetRectF());
		}

		public TextMetrics MeasureText(string text, Font font)
		{
			return Measure(text, font);
		}

		/// <summary>The text's top sits at the frame's top; it is placed left, centre or right within the frame.</summary>
		public void DrawText(string text, Rect frame, Font font, TextAlignment alignment, Pen pen, Brush brush)
		{
			using (Paint paint = TextPaint(font))
			{
				float x = (float)frame.X;
				if (alignment == TextAlignment.Center)
				{
					paint.TextAlign = Android.Graphics.Paint.Align.Center;
					x = (float)(frame.X + frame.Width / 2);
				}
				else if (alignment == TextAlignment.Right)
				{
					paint.TextAlign = Android.Graphics.Paint.Align.Right;
					x = (float)frame.Right;
				}
				float y = (float)frame.Y - paint.GetFontMetrics().Ascent;
				DrawTextWith(paint, text, x, y, pen, brush);
			}
		}

		public void DrawText(string text, Point point, Font font, Brush brush)
		{
			using (Paint paint = TextPaint(font))
				DrawTextWith(paint, text, (float)point.X, (float)point.Y, null, brush);
		}

		void DrawTextWith(Paint paint, string text, float x, float y, Pen pen, Brush brush)
		{
			// A brush that is not a SolidBrush draws no text fill here, as it draws no fill for
			// shapes.
			var solid = brush as SolidBrush;
			if (solid != null)
			{
				paint.SetStyle(Android.Graphics.Paint.Style.Fill);
				paint.Color = ColorOf(solid.Color);
				graphics.DrawText(text, x, y, paint);
			}
			if (pen != null)
			{
				paint.SetStyle(Android.Graphics.Paint.Style.Stroke);
				paint.Color = ColorOf(pen.Color);
				paint.StrokeWidth = (float)pen.Width;
				graphics.DrawText(text, x, y, paint);
			}
		}

		public void DrawPath(IEnumerable<PathOp> ops, Pen pen, Brush brush)
		{
			using (var path = new Android.Graphics.Path())
			{
				Point current = new Point(0, 0);
				// Ops other than these four, such as a CurveTo, are skipped here, while NGraphics
				// adds them to the path.
				foreach (PathOp op in ops)
				{
					if (op is MoveTo m)
					{
						path.MoveTo((float)m.Point.X, (float)m.Point.Y);
						current = m.Point;
					}
					else if (op is LineTo l)
					{
						path.LineTo((float)l.Point.X, (float)l.Point.Y);
						current = l.Point;
					}
					else if (op is ArcTo a)
					{
						AddArc(path, current, a);
						current = a.Point;
					}
					else if (op is ClosePath)
					{
						path.Close();
					}
				}
				DrawWith(p => graphics.DrawPath(path, p), pen, brush);
			}
		}

		/// <summary>An SVG-style elliptical arc from the current point, turned into the oval and angles Android's arcTo takes.</summary>
		static void AddArc(Android.Graphics.Path path, Point from, ArcTo a)
		{
			double rx = Math.Abs(a.Radius.Width), ry = Math.Abs(a.Radius.Height);
			double x1 = from.X, y1 = from.Y, x2 = a.Point.X, y2 = a.Point.Y;
			if (rx == 0 || ry == 0 || (x1 == x2 && y1 == y2))
			{
				path.LineTo((float)x2, (float)y2);
				return;
			}
			double dx = (x1 - x2) / 2, dy = (y1 - y2) / 2;
			double lambda = (dx * dx) / (rx * rx) + (dy * dy) / (ry * ry);
			if (lambda > 1)
			{
				rx *= Math.Sqrt(lambda);
				ry *= Math.Sqrt(lambda);
			}
			double num = rx * rx * ry * ry - rx * rx * dy * dy - ry * ry * dx * dx;
			double den = rx * rx * dy * dy + ry * ry * dx * dx;
			double coef = Math.Sqrt(Math.Max(0, num / den)) * (a.LargeArc == a.SweepClockwise ? -1 : 1);
			double cxp = coef * rx * dy / ry, cyp = -coef * ry * dx / rx;
			double cx = cxp + (x1 + x2) / 2, cy = cyp + (y1 + y2) / 2;
			double start = Math.Atan2((y1 - cy) / ry, (x1 - cx) / rx);
			double end = Math.Atan2((y2 - cy) / ry, (x2 - cx) / rx);
			double sweep = end - start;
			if (a.SweepClockwise && sweep < 0)
				sweep += 2 * Math.PI;
			else if (!a.SweepClockwise && sweep > 0)
				sweep -= 2 * Math.PI;
			var oval = new RectF((float)(cx - rx), (float)(cy - ry), (float)(cx + rx), (float)(cy + ry));
			path.ArcTo(oval, Conversions.RadToDeg((float)start), Conversions.RadToDeg((float)sweep));
		}

		public void DrawRectangle(Rect frame, Size corner, Pen pen, Brush brush)
		{
			RectF r = frame.GetRectF();
			if (corner.Width > 0 || corner.Height > 0)
				DrawWith(p => graphics.DrawRoundRect(r, (float)corner.Width, (float)corner.Height, p), pen, brush);
			else
				DrawWith(p => graphics.DrawRect(r, p), pen, brush);
		}

		public void DrawEllipse(Rect frame, Pen pen, Brush brush)
		{
			RectF r = frame.GetRectF();
			DrawWith(p => graphics.DrawOval(r, p), pen, brush);
		}

		/// <summary>Draws a bitmap image (as this platform makes them) into the frame at the given opacity.</summary>
		public void DrawImage(IImage image, Rect frame, double alpha)
		{
			var bi = image as BitmapImage;
			if (bi == null || bi.Bitmap == null)
				return;
			using (var paint = new Paint(PaintFlags.AntiAlias))
			{
				paint.Alpha = (int)Math.Round(Math.Clamp(alpha, 0, 1) * 255);
				graphics.DrawBitmap(bi.Bitmap, null, frame.GetRectF(), paint);
			}
		}
	}
}
