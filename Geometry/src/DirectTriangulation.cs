/*
 * Intersects two image rays from a pair of PinCamera objects by the midpoint method. The
 * constructor stores the baseline b, the first camera centre C, a matrix from each camera's
 * rotation and each camera's interior orientation. FwdIntersection turns two image points into ray
 * directions and returns the point halfway between the rays where they come closest.
 */
using Algebra;

namespace Geometry
{
    public class DirectTriangulation
    {
        private Matrix R1, R2;
        private Matrix C, b;
        private Matrix a1, a2;
        private Matrix s, t;
        private OiParam Oi1, Oi2;
        private double lambda0, mu0;
        private double dst, dtb,dsb,denom;
        public DirectTriangulation(PinCamera camera1, PinCamera camera2)
        {
            this.b = new Matrix(new double[] { camera2.OE.CameraCenter.X - camera1.OE.CameraCenter.X, 
                camera2.OE.CameraCenter.Y - camera1.OE.CameraCenter.Y, camera2.OE.CameraCenter.Z - camera1.OE.CameraCenter.Z });
            
            this.C = new Matrix(new double[] { camera1.OE.CameraCenter.X, camera1.OE.CameraCenter.Y, camera1.OE.CameraCenter.Z });

            this.R1 = camera1.OE.Rotation.RotationMatrix.Trans();
            this.R2 = camera2.OE.Rotation.RotationMatrix.Trans();
            this.Oi1 = camera1.OI;
            this.Oi2 = camera2.OI;
        }

        public GroundPoint FwdIntersection(ImPoint Point1, ImPoint Point2)
        {
            // The points take the matching camera's interior orientation before FrameCoords is
            // read.
            Point1.OI = Oi1;
            Point2.OI = Oi2;
            Matrix A1 = Point1.FrameCoords;
            Matrix A2 = Point2.FrameCoords;
            a1 = R1 * A1;
            a2 = R2 * A2;
            s = a1 / a1.Norm();
            t = a2 / a2.Norm();
            this.dst = Matrix.Dot(this.s, this.t);
            this.dtb = Matrix.Dot(this.t, this.b);
            this.dsb = Matrix.Dot(this.s, this.b);
            this.denom = 1.0 - this.dst * this.dst;

            // Setting to zero the derivatives of |lambda*s - mu*t - b|² gives these closed forms
            // for the distances along the unit rays s and t. For parallel rays dst is ±1 and denom
            // is zero, so the results are not finite.
            lambda0 = (-dst*dtb + dsb) / denom;
            mu0 = (dst * dsb - dtb) / denom;
            // This is the midpoint of C + lambda0*s and the second centre C + b plus mu0*t.
            Matrix X = (C + .5 *(lambda0 * s  + b + mu0 * t));
            return new GroundPoint(X);
        }
    }
}
