using Algebra;

namespace Geometry
{
    /// <summary>
    /// 2D affine transform: X = x0 + a*x + b*y, Y = y0 + c*x + d*y
    /// </summary>
    public class Affine2D : Transform2D
    {
        /// <summary>
        /// Affine from a transformation matrix
        /// </summary>
        public Affine2D(Matrix H) : base(H)
        {
            transformationType = TransfType.Affine;
        }

        /// <summary>
        /// Affine from its six parameters
        /// </summary>
        public Affine2D(double x0, double a, double b, double y0, double c, double d)
        {
            transformationType = TransfType.Affine;
            h[0, 0] = a;
            h[0, 1] = b;
            h[0, 2] = x0;
            h[1, 0] = c;
            h[1, 1] = d;
            h[1, 2] = y0;

            invH = h.Inv();
        }
    }
}
