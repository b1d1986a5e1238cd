// Stand-in for NGraphics: Color and Colors, written from the project's callers.
using System;
using System.Globalization;

namespace NGraphics
{
	/// <summary>
	/// A colour with red, green, blue and alpha components from 0 to 1.
	/// </summary>
	public struct Color : IEquatable<Color>
	{
		/// <summary>
		/// Unlike NGraphics, where R, G, B and A are bytes from 0 to 255 and only Red, Green and
		/// Blue give 0-to-1 values, this stub stores all four as doubles from 0 to 1. This means R
		/// and Red return the same number here.
		/// </summary>
		public double R { get; }
		public double G { get; }
		public double B { get; }
		public double A { get; }

		public double Red { get { return R; } }
		public double Green { get { return G; } }
		public double Blue { get { return B; } }

		public Color (double r, double g, double b, double a = 1.0)
		{
			R = r;
			G = g;
			B = b;
			A = a;
		}

		/// <summary>
		/// Parses "#RGB", "#RRGGBB" or "#AARRGGBB" (the leading '#' is optional); anything else throws FormatException.
		/// </summary>
		public Color (string hex)
			: this ()
		{
			if (hex == null)
				throw new ArgumentNullException ("hex");
			var s = hex.Trim ();
			if (s.StartsWith ("#", StringComparison.Ordinal))
				s = s.Substring (1);
			uint v;
			if (!uint.TryParse (s, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out v))
				throw new FormatException ("Not a colour: " + hex);
			switch (s.Length) {
			case 3:
				R = ((v >> 8) & 0xf) * 17 / 255.0;
				G = ((v >> 4) & 0xf) * 17 / 255.0;
				B = (v & 0xf) * 17 / 255.0;
				A = 1.0;
				break;
			case 6:
				R = ((v >> 16) & 0xff) / 255.0;
				G = ((v >> 8) & 0xff) / 255.0;
				B = (v & 0xff) / 255.0;
				A = 1.0;
				break;
			case 8:
				A = ((v >> 24) & 0xff) / 255.0;
				R = ((v >> 16) & 0xff) / 255.0;
				G = ((v >> 8) & 0xff) / 255.0;
				B = (v & 0xff) / 255.0;
				break;
			default:
				throw new FormatException ("Not a colour: " + hex);
			}
		}

		public static Color FromBytes (byte r, byte g, byte b, byte a = 255)
		{
			return new Color (r / 255.0, g / 255.0, b / 255.0, a / 255.0);
		}

		public Color WithAlpha (double alpha)
		{
			return new Color (R, G, B, alpha);
		}

		public bool Equals (Color other)
		{
			return R == other.R && G == other.G && B == other.B && A == other.A;
		}

		public override bool Equals (object obj)
		{
			return obj is Color && Equals ((Color)obj);
		}

		public override int GetHashCode ()
		{
			return HashCode.Combine (R, G, B, A);
		}

		public static bool operator == (Color a, Color b)
		{
			return a.Equals (b);
		}

		public static bool operator != (Color a, Color b)
		{
			return !a.Equals (b);
		}

		public override string ToString ()
		{
			return string.Format (CultureInfo.InvariantCulture, "Color({0}, {1}, {2}, {3})", R, G, B, A);
		}
	}

	public static class Colors
	{
		public static readonly Color Black = new Color (0, 0, 0);
		public static readonly Color White = new Color (1, 1, 1);
		public static readonly Color Red = new Color (1, 0, 0);
		public static readonly Color Green = new Color (0, 1, 0);
		public static readonly Color Blue = new Color (0, 0, 1);
		public static readonly Color DarkGray = new Color (0.25, 0.25, 0.25);
	}
}
