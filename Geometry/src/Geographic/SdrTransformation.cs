/*
 * Converts geodetic latitude, longitude in radians and altitude into Earth-centred Cartesian
 * coordinates on an ellipsoid.
 */
using System;

namespace Geometry.Geographic
{
    public class SdrTransformation
    {
        #region Transform geo to ECEF
        private static double a = 6378137.0;
        private static double e2 = 0.00669437999;
        public static double[] GeoToECEF(double lat, double lon, double alt)
        {
            // N is the prime vertical radius of curvature, which grows from a at the equator
            // toward the poles.
            double N = a / (Math.Sqrt(1 - e2 * Math.Pow(Math.Sin(lat), 2)));
            double x = (N + alt) * Math.Cos(lat) * Math.Cos(lon);
            double y = (N + alt) * Math.Cos(lat) * Math.Sin(lon);
            double z = ((1 - e2) * N + alt) * Math.Sin(lat);
            return new double[] { x, y, z };
        }
        #endregion
    }
}
