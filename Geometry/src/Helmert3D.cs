using System;
using System.Linq;
using Algebra;
using MathNet.Numerics.LinearAlgebra;

namespace Geometry
{
    /// <summary>
    /// 3D Helmert (7 parameters similarity): x' = s * R * (x + t)
    /// </summary>
    public class Helmert3D : Transform3D
    {
        private Rotation3D rotation;

        /// <summary>
        /// The rotation of the transformation
        /// </summary>
        public Rotation3D Rotation { get { return rotation; } }

        /// <summary>
        /// Helmert from translation t (applied first), rotation R and scale s
        /// </summary>
        public Helmert3D(double[] t, Rotation3D R, double s)
        {
            transformationType = TransfType.Conformal;
            rotation = R;
            Matrix sR = s * R.RotationMatrix;
            h.SetSubMatrix(0, 2, 0, 2, sR);
            h.SetSubMatrix(0, 2, 3, 3, sR * t);
            invH.SetSubMatrix(0, 2, 0, 2, R.RotationMatrix.Trans() / s);
            invH.SetSubMatrix(0, 2, 3, 3, -new Matrix(t));
        }

        /// <summary>
        /// Least squares similarity that maps the points I onto the points X (closed form, SVD of the cross covariance)
        /// </summary>
        public static Helmert3D Estimate(GroundPoint[] X, GroundPoint[] I)
        {
            int n = X.Length;
            if (I.Length != n) throw new ArgumentException("The data sets have different length");
            if (n < 3) throw new ArgumentException("At least 3 points are required to estimate a 3D Helmert");

            var x = Matrix<double>.Build.Dense(3, n, (r, c) => X[c].Point[r]);
            var y = Matrix<double>.Build.Dense(3, n, (r, c) => I[c].Point[r]);
            var cx = x.RowSums() / n;
            var cy = y.RowSums() / n;
            for (int c = 0; c < n; c++)
            {
                x.SetColumn(c, x.Column(c) - cx);
                y.SetColumn(c, y.Column(c) - cy);
            }

            var svd = (x * y.Transpose()).Svd(true);
            var d = Matrix<double>.Build.DenseIdentity(3);
            if ((svd.U * svd.VT).Determinant() < 0) d[2, 2] = -1;
            var R = svd.U * d * svd.VT;
            double s = svd.S.Take(3).Select((v, i) => v * d[i, i]).Sum() / y.FrobeniusNorm() / y.FrobeniusNorm();

            // x = s R (y + t)  =>  t = R' cx / s - cy
            var t = R.Transpose() * cx / s - cy;
            return new Helmert3D(t.ToArray(), new Rotation3D(R), s);
        }
    }
}
