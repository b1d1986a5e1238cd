// Stand-in for NGraphics: Brush, SolidBrush and Pen, written from the project's callers.
using System.Collections.Generic;

namespace NGraphics
{
	/// <summary>
	/// What fills a shape or text.
	/// </summary>
	public abstract class Brush
	{
	}

	public class SolidBrush : Brush
	{
		public Color Color { get; set; }

		public SolidBrush (Color color)
		{
			Color = color;
		}
	}

	/// <summary>
	/// What strokes a line or outline: a colour and a width, optionally dashed.
	/// </summary>
	public class Pen
	{
		public Color Color { get; set; }
		public double Width { get; set; }

		/// <summary>
		/// Alternating dash and gap lengths, in multiples of Width; null for a solid line.
		/// </summary>
		public List<float> DashPattern { get; set; }

		public Pen (Color color, double width = 1.0)
		{
			Color = color;
			Width = width;
		}
	}
}
