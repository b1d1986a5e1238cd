// Stand-in for NGraphics: Path and its operations, written from the project's callers.
using System.Collections.Generic;

namespace NGraphics
{
	/// <summary>
	/// One step of a path outline.
	/// </summary>
	public abstract class PathOp
	{
	}

	/// <summary>
	/// Starts a new figure at Point.
	/// </summary>
	public class MoveTo : PathOp
	{
		public Point Point;

		public MoveTo (Point point)
		{
			Point = point;
		}
	}

	/// <summary>
	/// A straight line from the current point to Point.
	/// </summary>
	public class LineTo : PathOp
	{
		public Point Point;

		public LineTo (Point point)
		{
			Point = point;
		}
	}

	/// <summary>
	/// An elliptical arc of radii Radius from the current point to Point, in the manner of SVG's "A" command.
	/// </summary>
	public class ArcTo : PathOp
	{
		public Size Radius;
		public bool LargeArc;
		public bool SweepClockwise;
		public Point Point;

		public ArcTo (Size radius, bool largeArc, bool sweepClockwise, Point point)
		{
			Radius = radius;
			LargeArc = largeArc;
			SweepClockwise = sweepClockwise;
			Point = point;
		}
	}

	/// <summary>
	/// Closes the figure back to its starting point.
	/// </summary>
	public class ClosePath : PathOp
	{
	}

	/// <summary>
	/// A list of path operations drawn with an optional pen and brush.
	/// </summary>
	public class Path : IDrawable
	{
		public Pen Pen { get; set; }
		public Brush Brush { get; set; }

		public List<PathOp> Operations { get; private set; }

		public Path (Pen pen = null, Brush brush = null)
		{
			Pen = pen;
			Brush = brush;
			Operations = new List<PathOp> ();
		}

		public void MoveTo (Point point)
		{
			Operations.Add (new NGraphics.MoveTo (point));
		}

		public void MoveTo (double x, double y)
		{
			MoveTo (new Point (x, y));
		}

		public void LineTo (Point point)
		{
			Operations.Add (new NGraphics.LineTo (point));
		}

		public void LineTo (double x, double y)
		{
			LineTo (new Point (x, y));
		}

		public void ArcTo (Size radius, bool largeArc, bool sweepClockwise, Point point)
		{
			Operations.Add (new NGraphics.ArcTo (radius, largeArc, sweepClockwise, point));
		}

		public void Close ()
		{
			Operations.Add (new ClosePath ());
		}

		public void Draw (ICanvas canvas)
		{
			canvas.DrawPath (Operations, Pen, Brush);
		}
	}
}
