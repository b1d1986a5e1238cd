// Stand-in for NGraphics: Point, Size and Rect, written from the project's callers.
using System;
using System.Globalization;

namespace NGraphics
{
	public struct Point : IEquatable<Point>
	{
		public double X;
		public double Y;

		public Point (double x, double y)
		{
			X = x;
			Y = y;
		}

		/// <summary>
		/// This point moved by (dx, dy).
		/// </summary>
		public Point offset (double dx, double dy)
		{
			return new Point (X + dx, Y + dy);
		}

		public Point offsetX (double dx)
		{
			return new Point (X + dx, Y);
		}

		public Point offsetY (double dy)
		{
			return new Point (X, Y + dy);
		}

		public bool Equals (Point other)
		{
			return X == other.X && Y == other.Y;
		}

		public override bool Equals (object obj)
		{
			return obj is Point && Equals ((Point)obj);
		}

		public override int GetHashCode ()
		{
			return HashCode.Combine (X, Y);
		}

		public static bool operator == (Point a, Point b)
		{
			return a.Equals (b);
		}

		public static bool operator != (Point a, Point b)
		{
			return !a.Equals (b);
		}

		public override string ToString ()
		{
			return string.Format (CultureInfo.InvariantCulture, "({0}, {1})", X, Y);
		}
	}

	public struct Size : IEquatable<Size>
	{
		public double Width;
		public double Height;

		public Size (double width, double height)
		{
			Width = width;
			Height = height;
		}

		/// <summary>
		/// A square of side size.
		/// </summary>
		public Size (double size)
			: this (size, size)
		{
		}

		public bool Equals (Size other)
		{
			return Width == other.Width && Height == other.Height;
		}

		public override bool Equals (object obj)
		{
			return obj is Size && Equals ((Size)obj);
		}

		public override int GetHashCode ()
		{
			return HashCode.Combine (Width, Height);
		}

		public static bool operator == (Size a, Size b)
		{
			return a.Equals (b);
		}

		public static bool operator != (Size a, Size b)
		{
			return !a.Equals (b);
		}

		public override string ToString ()
		{
			return string.Format (CultureInfo.InvariantCulture, "{0} x {1}", Width, Height);
		}
	}

	/// <summary>
	/// An axis-aligned rectangle: origin (X, Y) at the top left, then Width and Height.
	/// </summary>
	public struct Rect : IEquatable<Rect>
	{
		/// <summary>
		/// The tolerance of Equivalent.
		/// </summary>
		const double Epsilon = 1e-6;

		public double X;
		public double Y;
		public double Width;
		public double Height;

		public Rect (double x, double y, double width, double height)
		{
			X = x;
			Y = y;
			Width = width;
			Height = height;
		}

		public double Left { get { return X; } }
		public double Top { get { return Y; } }
		public double Right { get { return X + Width; } }
		public double Bottom { get { return Y + Height; } }

		public Point Center { get { return new Point (X + Width / 2, Y + Height / 2); } }

		public Size Size { get { return new Size (Width, Height); } }

		/// <summary>
		/// This rectangle grown by d on every side (shrunk when d is negative).
		/// </summary>
		public Rect GetInflated (double d)
		{
			return new Rect (X - d, Y - d, Width + 2 * d, Height + 2 * d);
		}

		/// <summary>
		/// Makes Width and Height non-negative, keeping the same corners.
		/// </summary>
		public void Normalise ()
		{
			if (Width < 0) {
				X += Width;
				Width = -Width;
			}
			if (Height < 0) {
				Y += Height;
				Height = -Height;
			}
		}

		/// <summary>
		/// Shrinks this rectangle to its overlap with other; returns whether any area is left.
		/// When they do not overlap, this rectangle is left unchanged.
		/// </summary>
		public bool Intersect (Rect other)
		{
			var left = Math.Max (Left, other.Left);
			var top = Math.Max (Top, other.Top);
			var right = Math.Min (Right, other.Right);
			var bottom = Math.Min (Bottom, other.Bottom);
			if (right <= left || bottom <= top)
				return false;
			X = left;
			Y = top;
			Width = right - left;
			Height = bottom - top;
			return true;
		}

		/// <summary>
		/// Whether other has the same position and size, allowing for rounding.
		/// </summary>
		public bool Equivalent (Rect other)
		{
			return Math.Abs (X - other.X) < Epsilon && Math.Abs (Y - other.Y) < Epsilon
				&& Math.Abs (Width - other.Width) < Epsilon && Math.Abs (Height - other.Height) < Epsilon;
		}

		public bool Equals (Rect other)
		{
			return X == other.X && Y == other.Y && Width == other.Width && Height == other.Height;
		}

		public override bool Equals (object obj)
		{
			return obj is Rect && Equals ((Rect)obj);
		}

		public override int GetHashCode ()
		{
			return HashCode.Combine (X, Y, Width, Height);
		}

		public static bool operator == (Rect a, Rect b)
		{
			return a.Equals (b);
		}

		public static bool operator != (Rect a, Rect b)
		{
			return !a.Equals (b);
		}

		public override string ToString ()
		{
			return string.Format (CultureInfo.InvariantCulture, "[{0}, {1}, {2}, {3}]", X, Y, Width, Height);
		}
	}
}
