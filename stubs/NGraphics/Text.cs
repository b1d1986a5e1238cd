// Stand-in for NGraphics: Font and TextMetrics, written from the project's callers.
namespace NGraphics
{
	public class Font
	{
		public string Name { get; set; }

		/// <summary>
		/// The height of the font in canvas units.
		/// </summary>
		public double Size { get; set; }

		/// <summary>
		/// A CSS-style weight such as "500"; null for the font's normal weight.
		/// </summary>
		public string Weight { get; set; }

		public Font ()
			: this (null, 16)
		{
		}

		public Font (string name, double size)
		{
			Name = name;
			Size = size;
		}

		/// <summary>
		/// A copy of this font at another size.
		/// </summary>
		public Font WithSize (double size)
		{
			return new Font (Name, size) { Weight = Weight };
		}

		/// <summary>
		/// A copy of this font with another weight; this font is unchanged.
		/// </summary>
		public Font WithWeight (string weight)
		{
			return new Font (Name, Size) { Weight = weight };
		}
	}

	/// <summary>
	/// The extent of a measured string: Ascent above the baseline, Descent below it.
	/// </summary>
	public struct TextMetrics
	{
		public double Width;
		public double Ascent;
		public double Descent;

		public TextMetrics (double width, double ascent, double descent)
		{
			Width = width;
			Ascent = ascent;
			Descent = descent;
		}

		/// <summary>
		/// Width by the full line height (ascent plus descent).
		/// </summary>
		public Size Size { get { return new Size (Width, Ascent + Descent); } }
	}
}
