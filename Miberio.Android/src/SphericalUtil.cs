using System.Collections.Generic;
using System;

using Android.Gms.Maps.Model;

namespace Miberio.Android
{
    /// <summary>
    /// Utility functions for spherical geometry.
    /// </summary>
    public static class SphericalUtil
    {
        /// <summary>
        /// Returns the heading from one LatLng to another LatLng. Headings are
        /// expressed in degrees clockwise from North within the range [-180,180).
        /// </summary>
        /// @return The heading in degrees clockwise from north.
        public static double ComputeHeading(LatLng from, LatLng to)
        {
            double fromLat = MathUtil.ToRadians(from.Latitude);
            double fromLng = MathUtil.ToRadians(from.Longitude);
            double toLat = MathUtil.ToRadians(to.Latitude);
            double toLng = MathUtil.ToRadians(to.Longitude);
            double dLng = toLng - fromLng;
            double heading = Math.Atan2(
                    Math.Sin(dLng) * Math.Cos(toLat),
                    Math.Cos(fromLat) * Math.Sin(toLat) - Math.Sin(fromLat) * Math.Cos(toLat) * Math.Cos(dLng));
            // Atan2 returns radians in [-π, π]. Wrapping maps +180 to -180, so the result stays in
            // [-180, 180).
            return MathUtil.Wrap(MathUtil.ToDegrees(heading), -180, 180);
        }

        /// <summary>
        /// Returns the LatLng resulting from moving a distance from an origin
        /// in the specified heading (expressed in degrees clockwise from north).
        /// @param from     The LatLng from which to start.
        /// @param distance The distance to travel.
        /// 
        /// @param heading  The heading in degrees clockwise from north.
        /// </summary>
        public static LatLng ComputeOffset(LatLng from, double distance, double heading)
        {
            // Turns meters into an angle on the unit sphere using the mean Earth radius of 6371009
            // m. The same radius is used throughout this class.
            distance /= 6371009;
            heading = MathUtil.ToRadians(heading);

            double fromLat = MathUtil.ToRadians(from.Latitude);
            double fromLng = MathUtil.ToRadians(from.Longitude);
            double cosDistance = Math.Cos(distance);
            double sinDistance = Math.Sin(distance);
            double sinFromLat = Math.Sin(fromLat);
            double cosFromLat = Math.Cos(fromLat);
            // Sine of the destination latitude by the spherical law of cosines.
            double sinLat = cosDistance * sinFromLat + sinDistance * cosFromLat * Math.Cos(heading);
            double dLng = Math.Atan2(
                    sinDistance * cosFromLat * Math.Sin(heading),
                    cosDistance - sinFromLat * sinLat);
            return new LatLng(MathUtil.ToDegrees(Math.Asin(sinLat)), MathUtil.ToDegrees(fromLng + dLng));
        }

        /// <summary>
        /// Returns the location of origin when provided with a LatLng destination,
        /// meters travelled and original heading. Headings are expressed in degrees
        /// clockwise from North. This function returns null when no solution is
        /// available.
        /// @param to       The destination LatLng.
        /// @param distance The distance travelled, in meters.
        /// 
        /// @param heading  The heading in degrees clockwise from north.
        /// </summary>
        public static LatLng ComputeOffsetOrigin(LatLng to, double distance, double heading)
        {
            heading = MathUtil.ToRadians(heading);
            // Same mean Earth radius as ComputeOffset, so the two stay inverse to each other.
            distance /= 6371009;

            double n1 = Math.Cos(distance);
            double n2 = Math.Sin(distance) * Math.Cos(heading);
            double n3 = Math.Sin(distance) * Math.Sin(heading);
            double n4 = Math.Sin(MathUtil.ToRadians(to.Latitude));
            // There are two solutions for b. b = n2 * n4 +/- Math.Sqrt(), and we're
            // taking the larger value here. This emulates the C++ behavior where it
            // gets solutions from the "right" to the "left" of the unit circle. Also,
            // note that using the larger value, combined with the modulo below, is
            // not equivalent to taking the absolute value of the entire term after the
            // +/- symbol.
            double discriminant = n2 * n2 * n1 * n1 + n1 * n1 * n1 * n1 - n1 * n1 * n4 * n4;
            if (discriminant < 0) {
                // No real solution which would make sense in LatLng-space.
                return null;
            }
            double b = n2 * n4 + Math.Sqrt(discriminant);
            b /= n1 * n1 + n2 * n2;
            // a and b act as the sine and cosine of the origin latitude, so Atan2(a, b) yields it.
            double a = (n4 - n2 * b) / n1;
            double fromLatRadians = Math.Atan2(a, b);
            // If the larger root gives a latitude beyond ±90°, the smaller root is tried before
            // giving up.
            if (fromLatRadians < -Math.PI/2 || fromLatRadians > Math.PI/2) {
                b = n2 * n4 - Math.Sqrt(discriminant);
                b /= n1 * n1 + n2 * n2;
                fromLatRadians = Math.Atan2(a, b);
            }
            if (fromLatRadians < -Math.PI/2 || fromLatRadians > Math.PI/2) {
                // No solution which would make sense in LatLng-space.
                return null;
            }
            double fromLngRadians = MathUtil.ToRadians(to.Longitude) -
                    Math.Atan2(n3, n1 * Math.Cos(fromLatRadians) - n2 * Math.Sin(fromLatRadians));
            return new LatLng(MathUtil.ToDegrees(fromLatRadians), MathUtil.ToDegrees(fromLngRadians));
        }

        /// <summary>
        /// Returns the LatLng which lies the given fraction of the way between the
        /// origin LatLng and the destination LatLng.
        /// @param from     The LatLng from which to start.
        /// @param to       The LatLng toward which to travel.
        /// @param fraction A fraction of the distance to travel.
        /// 
        /// @return The interpolated LatLng.
        /// </summary>
        public static LatLng Interpolate(LatLng from, LatLng to, double fraction)
        {
            // http://en.wikipedia.org/wiki/Slerp
            double fromLat = MathUtil.ToRadians(from.Latitude);
            double fromLng = MathUtil.ToRadians(from.Longitude);
            double toLat = MathUtil.ToRadians(to.Latitude);
            double toLng = MathUtil.ToRadians(to.Longitude);
            double cosFromLat = Math.Cos(fromLat);
            double cosToLat = Math.Cos(toLat);

            // Computes Spherical interpolation coefficients.
            double angle = ComputeAngleBetween(from, to);
            double sinAngle = Math.Sin(angle);
            // When the points coincide or are antipodal, the angle's sine is near zero and
            // dividing by it would blow up, so the start point is returned.
            if (sinAngle < 1E-6) {
                return from;
            }
            // Slerp weights: fraction 0 gives a = 1 and b = 0, the start, and fraction 1 gives the
            // end. Values outside 0 to 1 extrapolate along the great circle.
            double a = Math.Sin((1 - fraction) * angle) / sinAngle;
            double b = Math.Sin(fraction * angle) / sinAngle;

            // Converts from polar to vector and interpolate.
            double x = a * cosFromLat * Math.Cos(fromLng) + b * cosToLat * Math.Cos(toLng);
            double y = a * cosFromLat * Math.Sin(fromLng) + b * cosToLat * Math.Sin(toLng);
            double z = a * Math.Sin(fromLat) + b * Math.Sin(toLat);

            // Converts interpolated vector back to polar.
            double lat = Math.Atan2(z, Math.Sqrt(x * x + y * y));
            double lng = Math.Atan2(y, x);
            return new LatLng(MathUtil.ToDegrees(lat), MathUtil.ToDegrees(lng));
        }

        /// <summary>
        /// Returns distance on the unit sphere; the arguments are in radians.
        /// </summary>
        private static double DistanceRadians(double lat1, double lng1, double lat2, double lng2) {
            // The haversine form stays accurate for short distances, where the plain cosine
            // formula loses precision.
            return MathUtil.ArcHav(MathUtil.HavDistance(lat1, lat2, lng1 - lng2));
        }

        /// <summary>
        /// Returns the angle between two LatLngs, in radians. This is the same as the distance
        /// on the unit sphere.
        /// </summary>
        internal static double ComputeAngleBetween(LatLng from, LatLng to) {
            return DistanceRadians(MathUtil.ToRadians(from.Latitude), MathUtil.ToRadians(from.Longitude),
                    MathUtil.ToRadians(to.Latitude), MathUtil.ToRadians(to.Longitude));
        }

        /// <summary>
        /// Returns the distance between two LatLngs, in meters.
        /// </summary>
        public static double ComputeDistanceBetween(LatLng from, LatLng to) {
            return ComputeAngleBetween(from, to) * 6371009;
        }

        /// <summary>
        /// Returns the length of the given path, in meters, on Earth.
        /// </summary>
        public static double ComputeLength(IList<LatLng> path) {
            // Fewer than two points have no length.
            if (path.Count < 2) {
                return 0;
            }
            double length = 0;
            LatLng prev = path[0];
            double prevLat = MathUtil.ToRadians(prev.Latitude);
            double prevLng = MathUtil.ToRadians(prev.Longitude);
            // The loop starts with path[0] itself, which adds a zero step and saves separate index
            // handling.
            foreach (LatLng point in path) {
                double lat = MathUtil.ToRadians(point.Latitude);
                double lng = MathUtil.ToRadians(point.Longitude);
                length += DistanceRadians(prevLat, prevLng, lat, lng);
                prevLat = lat;
                prevLng = lng;
            }
            // For example, two points one degree of latitude apart give about 0.01745 rad ×
            // 6371009 ≈ 111195 m.
            return length * 6371009;
        }

        /// <summary>
        /// Returns the area of a closed path on Earth.
        /// 
        /// @param path A closed path.
        /// @return The path's area in square meters.
        /// </summary>
        public static double ComputeArea(System.Collections.Generic.IList<LatLng> path) {
            // The absolute value drops the orientation that the signed version keeps.
            return Math.Abs(ComputeSignedArea(path));
        }

        /// <summary>
        /// Returns the signed area of a closed path on Earth. The sign of the area may be used to
        /// determine the orientation of the path.
        /// "inside" is the surface that does not contain the South Pole.
        /// 
        /// @param path A closed path.
        /// @return The loop's area in square meters.
        /// </summary>
        public static double ComputeSignedArea(System.Collections.Generic.IList<LatLng> path) {
            return ComputeSignedArea(path, 6371009);
        }

        /// <summary>
        /// Returns the signed area of a closed path on a sphere of given radius.
        /// The computed area uses the same units as the radius squared.
        /// </summary>
        internal static double ComputeSignedArea(System.Collections.Generic.IList<LatLng> path,
                double radius) {
            int size = path.Count;
            // Fewer than three points enclose no area.
            if (size < 3) { return 0; }
            double total = 0;
            // Starting from the last point includes the closing edge, so the path need not repeat
            // its first point.
            LatLng prev = path[size - 1];
            // This is the form PolarTriangleArea expects: 0 at the North Pole, growing without
            // bound toward the South Pole.
            double prevTanLat = Math.Tan((Math.PI / 2 - MathUtil.ToRadians(prev.Latitude)) / 2);
            double prevLng = MathUtil.ToRadians(prev.Longitude);
            // For each edge, accumulate the signed area of the triangle formed by the North Pole
            // and that edge ("polar triangle").
            foreach (LatLng point in path) {
                double tanLat = Math.Tan((Math.PI / 2 - MathUtil.ToRadians(point.Latitude)) / 2);
                double lng = MathUtil.ToRadians(point.Longitude);
                total += PolarTriangleArea(tanLat, lng, prevTanLat, prevLng);
                prevTanLat = tanLat;
                prevLng = lng;
            }
            // The sum is an area on the unit sphere, and multiplying by the radius squared gives
            // square meters when the radius is in meters.
            return total * (radius * radius);
        }

	    /// <summary>
	    /// Returns the signed area of a triangle which has North Pole as a vertex.
	    /// Formula derived from "Area of a spherical triangle given two edges and the included angle"
	    /// as per "Spherical Trigonometry" by Todhunter, page 71, section 103, point 2.
	    /// See http://books.google.com/books?id=3uBHAAAAIAAJ&pg=PA71
	    /// The arguments named "tan" are tan((pi/2 - latitude)/2).
	    /// </summary>
	    private static double PolarTriangleArea(double tan1, double lng1, double tan2, double lng2)
	    {
	        double deltaLng = lng1 - lng2;
	        double t = tan1 * tan2;
	        // When t is 0, meaning one vertex is at the North Pole, the triangle has no area.
	        return 2 * Math.Atan2(t * Math.Sin(deltaLng), 1 + t * Math.Cos(deltaLng));
	    }
	}
}
