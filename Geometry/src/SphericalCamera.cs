/*
 * Maps a 3D point to pixel coordinates on a spherical panorama: azimuth in the camera's rotated
 * frame gives the column, elevation the row.
 */
using System;
using Algebra;

namespace Geometry
{
    public class SphericalCamera
    {
        public OeParam OeParameters { get; set; }

        public int ImageWidth { get; set; }

        public int ImageHeigth { get; set; }

        public double F { get; protected set; }

        public PointFloat2D Project(PointFloat3D X)
        {
            if (F == 0)
            {
                // An unset F makes 2π radians span ImageWidth.
                F = ImageWidth / (2 * Math.PI);
            }

            var Xc = X - OeParameters.CameraCenter;

            Xc = OeParameters.Rotation.Apply(Xc);

            var x = -F * Math.Atan2(Xc.Y, Xc.X);
            // Negative columns wrap by one image width.
            if (x < 0)
            {
                x += ImageWidth;

            }

            var y = ImageHeigth * 0.5 - F * Math.Atan(Xc.Z / Math.Sqrt(Xc.X * Xc.X + Xc.Y * Xc.Y));

            return new PointFloat2D((float)x, (float)y);
        }


    }
}
