using Algebra;

namespace Geometry
{
    /// <summary>
    /// 3D roto-translation: x' = R * (x - t), e.g. to coordinates barycentric in t
    /// </summary>
    public class RotoTraslation3D : Transform3D
    {
        /// <summary>
        /// Roto-translation from rotation R and origin t
        /// </summary>
        public RotoTraslation3D(Rotation3D R, double[] t)
        {
            transformationType = TransfType.RotoTransl;
            h.SetSubMatrix(0, 2, 0, 2, R.RotationMatrix);
            h.SetSubMatrix(0, 2, 3, 3, -(R.RotationMatrix * t));
            invH.SetSubMatrix(0, 2, 0, 2, R.RotationMatrix.Trans());
            invH.SetSubMatrix(0, 2, 3, 3, new Matrix(t));
        }
    }
}
