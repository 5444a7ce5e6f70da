using System;
using Algebra;

namespace Geometry
{
    /// <summary>
    /// 2D Helmert (conformal, 4 parameters similarity): x' = s * R * (x + t)
    /// </summary>
    public class Helmert2D : Transform2D
    {
        /// <summary>
        /// Helmert from a transformation matrix
        /// </summary>
        public Helmert2D(Matrix H) : base(H)
        {
            transformationType = TransfType.Conformal;
        }

        /// <summary>
        /// Helmert from translation t (applied first), rotation angle (radians, acw) and scale s
        /// </summary>
        public Helmert2D(double[] t, double angleRad, double s)
        {
            transformationType = TransfType.Conformal;
            double c = s * Math.Cos(angleRad), sn = s * Math.Sin(angleRad);
            h[0, 0] = c;
            h[0, 1] = -sn;
            h[1, 0] = sn;
            h[1, 1] = c;
            h[0, 2] = c * t[0] - sn * t[1];
            h[1, 2] = sn * t[0] + c * t[1];

            invH = h.Inv();
        }
    }
}
