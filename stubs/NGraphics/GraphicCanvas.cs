// Stand-in for NGraphics: GraphicCanvas, written from the project's callers (PlatformEx.CreateGraphicCanvas).
using System.Collections.Generic;

namespace NGraphics
{
	/// <summary>
	/// An off-screen canvas of a given size. This stand-in keeps no picture: drawing calls are
	/// accepted and dropped, and text is measured from the font size and the number of characters.
	/// </summary>
	public class GraphicCanvas : ICanvas
	{
		/// <summary>
		/// Average advance of a character and the ascent/descent, as fractions of the font size.
		/// </summary>
		const double CharWidth = 0.55;
		const double AscentRatio = 0.8;
		const double DescentRatio = 0.2;

		public Size Size { get; private set; }
		public IPlatform Platform { get; private set; }

		public GraphicCanvas (Size size, IPlatform platform)
		{
			Size = size;
			Platform = platform;
		}

		public TextMetrics MeasureText (string text, Font font)
		{
			var size = font != null ? font.Size : new Font ().Size;
			var length = text != null ? text.Length : 0;
			return new TextMetrics (length * size * CharWidth, size * AscentRatio, size * DescentRatio);
		}

		public void Clip (Rect rect)
		{
		}

		public void DrawText (string text, Rect frame, Font font, TextAlignment alignment, Pen pen, Brush brush)
		{
		}

		public void DrawText (string text, Point point, Font font, Brush brush)
		{
		}

		public void DrawPath (IEnumerable<PathOp> ops, Pen pen, Brush brush)
		{
		}

		public void DrawRectangle (Rect frame, Size corner, Pen pen, Brush brush)
		{
		}

		public void DrawEllipse (Rect frame, Pen pen, Brush brush)
		{
		}

		public void DrawImage (IImage image, Rect frame, double alpha)
		{
		}
	}
}
