/*
 * Converts NGraphics points and rectangles to Android float types, and radians to degrees.
 */
using System;

using Android.Content.Res;
using Android.Graphics;

namespace NGraphics
{
	public static class Conversions {
		public static PointF GetPointF (this Point point) {
			return new PointF((float)point.X, (float)point.Y);
		}

		public static RectF GetRectF (this Rect frame) {
			// The right and bottom edges are origin plus size, so X 10 with Width 5 gives a right
			// edge of 15.
			return new RectF((float)frame.X, (float)frame.Y, (float)(frame.X + frame.Width), (float)(frame.Y + frame.Height));
		}

		public static float RadToDeg (float rad)
		{
			// For example, PI radians gives 180 degrees.
			return (rad / (float)System.Math.PI) * 180f;
		}
	}
}
