using System;
using System.Linq;
using Algebra;

namespace Geometry
{
    /// <summary>
    /// Class for a 2D rotation
    /// </summary>
    public class Rotation2D : Transform2D
    {
        /// <summary>
        /// Give or return the rotation angle of the 2D rotation
        /// </summary>
        public double Rotation
        {
            get { return Math.Atan2(h.matrix[1, 0], h.matrix[0, 0]); }
            set
            {
                h[0, 0] = Math.Cos(value);
                h[0, 1] = -Math.Sin(value);
                h[1, 0] = Math.Sin(value);
                h[1, 1] = Math.Cos(value);

                invH = h.Trans();
            }
        }

        /// <summary>
        /// Default constructor, rotation angle = 0
        /// </summary>
        public Rotation2D()
        {
            transformationType = TransfType.Rotation;
        }
        /// <summary>
        /// Rotation from trnsormation matrix
        /// </summary>
        /// <param name="R"></param>
        public Rotation2D(Matrix R) : base(R)
        {
            transformationType = TransfType.Rotation;
        }

        /// <summary>
        /// Rotation from angle value, acw
        /// </summary>
        /// <param name="teta"></param>
        public Rotation2D(double teta) : this()
        {
            h[0, 0] = Math.Cos(teta);
            h[0, 1] = -Math.Sin(teta);
            h[1, 0] = Math.Sin(teta);
            h[1, 1] = Math.Cos(teta);

            invH = h.Trans();
        }
    }
}
