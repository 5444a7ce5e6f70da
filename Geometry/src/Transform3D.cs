using System;
using System.Collections.Generic;
using System.Linq;
using Algebra;

namespace Geometry
{
    /// <summary>
    /// Transform in 3D, as a 4X4 homogeneous matrix
    /// </summary>
    public abstract class Transform3D
    {
        //Matrix
        protected Matrix h;
        protected Matrix invH;
        /// <summary>
        /// Type of transformation
        /// </summary>
        protected TransfType transformationType;

        /// <summary>
        /// Transformation matrix (4X4)
        /// </summary>
        public Matrix TransfMatrix { get { return h; } }

        /// <summary>
        /// Inverse transformation matrix (4X4)
        /// </summary>
        public Matrix InvTransfMatrix { get { return invH; } }

        /// <summary>
        /// Default constructor: identity
        /// </summary>
        public Transform3D()
        {
            h = new Matrix(4, 4, MatrixType.Eye);
            invH = new Matrix(4, 4, MatrixType.Eye);
            transformationType = TransfType.Unknown;
        }

        /// <summary>
        /// Apply the transformation to a point (x) --> (xt)
        /// </summary>
        public virtual PointFloat3D Apply(PointFloat3D x)
        {
            var pt = Apply(x.X, x.Y, x.Z);
            return new PointFloat3D(pt[0], pt[1], pt[2]);
        }

        /// <summary>
        /// Apply the transformation to a ground point, keeping its name and id
        /// </summary>
        public virtual GroundPoint Apply(GroundPoint x)
        {
            var pt = Apply(x.X, x.Y, x.Z);
            return new GroundPoint(pt[0], pt[1], pt[2]) { Name = x.Name, Id = x.Id };
        }

        /// <summary>
        /// Apply the transformation to a set of points
        /// </summary>
        public IEnumerable<PointFloat3D> Apply(IEnumerable<PointFloat3D> x)
        {
            return x.Select(p => Apply(p)).ToArray();
        }

        /// <summary>
        /// Apply the transformation to a set of ground points
        /// </summary>
        public IEnumerable<GroundPoint> Apply(IEnumerable<GroundPoint> x)
        {
            return x.Select(p => Apply(p)).ToArray();
        }

        /// <summary>
        /// Entries of the 3X3 linear part, row by row (for a Rotation3D its rotation matrix, as read by Rotation3D.FromArray)
        /// </summary>
        public double[] ToArray()
        {
            var res = new double[9];
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    res[3 * i + j] = h.matrix[i, j];
            return res;
        }

        private double[] Apply(double x, double y, double z)
        {
            var pt = (double[])(h * new double[] { x, y, z, 1 });
            return new double[] { pt[0] / pt[3], pt[1] / pt[3], pt[2] / pt[3] };
        }
    }
}
