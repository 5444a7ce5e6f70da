using Algebra;

namespace Geometry
{
    /// <summary>
    /// 2D roto-translation (rigid transform)
    /// </summary>
    public class RotoTraslation2D : Transform2D
    {
        /// <summary>
        /// Roto-translation from a transformation matrix
        /// </summary>
        public RotoTraslation2D(Matrix H) : base(H)
        {
            transformationType = TransfType.RotoTransl;
        }
    }
}
