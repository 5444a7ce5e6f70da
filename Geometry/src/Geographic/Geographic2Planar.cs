/*
 * Converts geodetic positions into local east-north-up coordinates centred on a fixed origin. The
 * constructor rotates the origin's ECEF position once and caches it. Each GeoToPlanar call rotates
 * the point's ECEF position with the same matrix and subtracts that cache, so the origin itself
 * maps to {0, 0, 0}. Angles go straight into Math.Sin and Math.Cos, so latitude and longitude must
 * be in radians.
 */
using System;

namespace Geometry.Geographic
{
    public class Geographic2Planar
    {
        double[] origin;
        double[] originCoordinates;
        double[,] Renu;

        public Geographic2Planar(double originLat, double originLon, double originAlt)
        {
            InitializeGeoToPlanar(originLat, originLon, originAlt);
        }

        private void InitializeGeoToPlanar(double lat, double lon, double alt)
        {
            double[] originECEF = SdrTransformation.GeoToECEF(lat, lon, alt);
            originCoordinates = new double[] { lat, lon, alt };
            // Rows are the east, north and up unit vectors at the origin, expressed in ECEF axes.
            Renu = new double[,] {
                { -Math.Sin(lon), Math.Cos(lon), 0 },
                { -Math.Cos(lon) * Math.Sin(lat), -Math.Sin(lon) * Math.Sin(lat), Math.Cos(lat) },
                { Math.Cos(lon) * Math.Cos(lat), Math.Sin(lon) * Math.Cos(lat), Math.Sin(lat) }};
            double ox = Renu[0, 0] * originECEF[0] + Renu[0, 1] * originECEF[1] + Renu[0, 2] * originECEF[2];
            double oy = Renu[1, 0] * originECEF[0] + Renu[1, 1] * originECEF[1] + Renu[1, 2] * originECEF[2];
            double oz = Renu[2, 0] * originECEF[0] + Renu[2, 1] * originECEF[1] + Renu[2, 2] * originECEF[2];
            origin = new double[] { ox, oy, oz };
        }
        public double[] GeoToPlanar(double lat, double lon, double alt)
        {
            double[] ECEF = SdrTransformation.GeoToECEF(lat, lon, alt);
            double x = Renu[0, 0] * ECEF[0] + Renu[0, 1] * ECEF[1] + Renu[0, 2] * ECEF[2];
            double y = Renu[1, 0] * ECEF[0] + Renu[1, 1] * ECEF[1] + Renu[1, 2] * ECEF[2];
            double z = Renu[2, 0] * ECEF[0] + Renu[2, 1] * ECEF[1] + Renu[2, 2] * ECEF[2];
            // Because the rotation is linear, subtracting after rotating gives the same result as
            // rotating the ECEF difference.
            return new double[] { x - origin[0], y - origin[1], z - origin[2] };
        }
    }
}
