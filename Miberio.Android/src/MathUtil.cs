using System;

namespace Miberio.Android
{
	/// <summary>
	/// Angle and haversine helpers for SphericalUtil.
	/// </summary>
	internal static class MathUtil
	{
		internal static double ToRadians(double degrees)
		{
			return degrees * Math.PI / 180;
		}

		internal static double ToDegrees(double radians)
		{
			return radians * 180 / Math.PI;
		}

		/// <summary>
		/// Wraps n into [min, max); values already inside are kept as they are.
		/// </summary>
		internal static double Wrap(double n, double min, double max)
		{
			return (n >= min && n < max) ? n : Mod(n - min, max - min) + min;
		}

		/// <summary>
		/// Non-negative remainder of x / m.
		/// </summary>
		static double Mod(double x, double m)
		{
			return ((x % m) + m) % m;
		}

		/// <summary>
		/// Haversine: sin²(x / 2).
		/// </summary>
		static double Hav(double x)
		{
			double sinHalf = Math.Sin(x * 0.5);
			return sinHalf * sinHalf;
		}

		/// <summary>
		/// Inverse haversine of a value in [0, 1].
		/// </summary>
		internal static double ArcHav(double x)
		{
			return 2 * Math.Asin(Math.Sqrt(x));
		}

		/// <summary>
		/// Haversine of the angle between two points on the unit sphere, given in radians.
		/// </summary>
		internal static double HavDistance(double lat1, double lat2, double dLng)
		{
			return Hav(lat1 - lat2) + Hav(dLng) * Math.Cos(lat1) * Math.Cos(lat2);
		}
	}
}
