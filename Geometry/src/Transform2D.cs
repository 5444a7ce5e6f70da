using System;
using Algebra;

namespace Geometry
{
    /// <summary>
    /// Transform in 2D
    /// </summary>
    public abstract class Transform2D
    {
        //Matrix
        protected Matrix h;
        protected Matrix invH;
        /// <summary>
        /// Type of transformation
        /// </summary>
        protected TransfType transformationType;

        /// <summary>
        /// Transformation matrix (3X3)
        /// </summary>
        public Matrix TransfMatrix
        {
            get { return h; }
            set
            {
                if ((value.M != 3) | (value.N != 3))
                    throw new ArgumentException("2D Homography Matrix must be 3*3");

                h = value;
                invH = h.Inv();
            }
        }

        /// <summary>
        /// Inverse transformation matrix (3X3) 
        /// </summary>
        public Matrix InvTransfMatrix { get { return invH; } }
        /// <summary>
        /// Transformation Type, only read accessible
        /// </summary>
        public TransfType TransformationType { get { return transformationType; } }

        /// <summary>
        /// Default constructor
        /// </summary>
        public Transform2D()
        {
            h = new Matrix(3, 3, MatrixType.Eye);
            invH = new Matrix(3, 3, MatrixType.Eye);
            transformationType = TransfType.Unknown;
        }

        public Transform2D(Matrix H)
        {
            if ((H.M != 3) | (H.N != 3))
                throw new ArgumentException("2D Homography Matrix must be 3*3");

            h = H;
            invH = h.Inv();
            transformationType = TransfType.Unknown;
        }

        //
        //Apply 
        //
        #region Apply

        /// <summary>
        /// Apply the inverse transformation to an image point (x, y) --> (xt, yt)
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public ImPoint[] ApplyInverse(ImPoint[] x)
        {
            int n = x.Length;
            var res = new ImPoint[n];

            for (int i = 0; i < n; i++)
            {
                var pr = ApplyInverse(x[i].X, x[i].Y);
                res[i] = new ImPoint(pr[0], pr[1]);
                res[i].Name = x[i].Name;
                res[i].Id = x[i].Id;
            }

            return res;
        }

        /// <summary>
        /// Apply the inverse transformation to a point (x) --> (xt)
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public PointD2D ApplyInverse(PointD2D x)
        {
            return new PointD2D(invH * PointD2D.HomToDouble(x));
        }

        /// <summary>
        /// Apply the inverse transformation to a set of points (x(i)) --> (xt(i))
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public PointD2D[] ApplyInverse(PointD2D[] x)
        {
            int n = x.Length;
            var res = new PointD2D[n];

            for (int i = 0; i < n; i++)
                res[i] = ApplyInverse(x[i]);

            return res;
        }

        /// <summary>
        /// Apply the inverse transformation to an image point float (x, y) --> (xt, yt)
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public PointFloat2D ApplyInverse(PointFloat2D x)
        {
            return new PointFloat2D((double[])(invH * PointFloat2D.HomToDouble(x)));
        }

        /// <summary>
        /// Apply the inverse transformation to a set of image points (x(i), y(i)) --> (xt(i), yt(i))
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public PointFloat2D[] ApplyInverse(PointFloat2D[] x)
        {
            int n = x.Length;
            var res = new PointFloat2D[n];

            for (int i = 0; i < n; i++)
                res[i] = ApplyInverse(x[i]);

            return res;
        }

        /// <summary>
        /// Apply the inverse transformation to an image point float (x, y) --> (xt, yt)
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public PointF2D ApplyInverse(PointF2D x)
        {
            return new PointF2D(invH * PointF2D.HomToDouble(x));
        }

        /// <summary>
        /// Apply the inverse transformation to a set of image points (x(i), y(i)) --> (xt(i), yt(i))
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public PointF2D[] ApplyInverse(PointF2D[] x)
        {
            int n = x.Length;
            var res = new PointF2D[n];

            for (int i = 0; i < n; i++)
                res[i] = ApplyInverse(x[i]);

            return res;
        }


        /// <summary>
        /// Apply the inverse transformation to an image point (x, y) --> (xt, yt)
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public double[] ApplyInverse(double x, double y)
        {
            var pt = (double[])(invH * new double[] { x, y, 1 });
            return new double[] { pt[0] / pt[2], pt[1] / pt[2] };
        }

        /// <summary>
        /// Apply the inverse transformation to a set of image points  (x(i), y(i)) --> (xt(i), yt(i)). 
        /// Each image point is a row of the matrix
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public double[,] ApplyInverse(double[,] x)
        {
            int n = x.GetLength(0);
            var res = new double[n, 2];

            for (int i = 0; i < n; i++)
            {
                var pt = (double[])(invH * new double[] { x[i, 0], x[i, 1], 1 });
                res[i, 0] = pt[0] / pt[2];
                res[i, 1] = pt[1] / pt[2];
            }

            return res;
        }


        /// <summary>
        /// Apply the transformation to an image point (x, y) --> (xt, yt)
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public ImPoint[] Apply(ImPoint[] x)
        {
            int n = x.Length;
            var res = new ImPoint[n];

            for (int i = 0; i < n; i++)
            {
                var pr = Apply(x[i].X, x[i].Y);
                res[i] = new ImPoint(pr[0], pr[1]);
                res[i].Name = x[i].Name;
                res[i].Id = x[i].Id;
            }

            return res;
        }

        /// <summary>
        /// Apply the transformation to a point (x) --> (xt)
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public PointD2D Apply(PointD2D x)
        {
            return new PointD2D(h * PointD2D.HomToDouble(x));
        }

        /// <summary>
        /// Apply the transformation to a set of points (x(i)) --> (xt(i))
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public PointD2D[] Apply(PointD2D[] x)
        {
            int n = x.Length;
            var res = new PointD2D[n];

            for (int i = 0; i < n; i++)
                res[i] = Apply(x[i]);

            return res;
        }

        /// <summary>
        /// Apply the transformation to an image point float (x, y) --> (xt, yt)
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public PointFloat2D Apply(PointFloat2D x)
        {
            return new PointFloat2D((double[])(h * PointFloat2D.HomToDouble(x)));
        }

        /// <summary>
        /// Apply the transformation to a set of image points float (x(i), y(i)) --> (xt(i), yt(i))
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public PointFloat2D[] Apply(PointFloat2D[] x)
        {
            int n = x.Length;
            var res = new PointFloat2D[n];

            for (int i = 0; i < n; i++)
                res[i] = Apply(x[i]);

            return res;
        }

        /// <summary>
        /// Apply the transformation to an image point float (x, y) --> (xt, yt)
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public PointF2D Apply(PointF2D x)
        {
            return new PointF2D(h * PointF2D.HomToDouble(x));
        }

        /// <summary>
        /// Apply the transformation to a set of image points float (x(i), y(i)) --> (xt(i), yt(i))
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public PointF2D[] Apply(PointF2D[] x)
        {
            int n = x.Length;
            var res = new PointF2D[n];

            for (int i = 0; i < n; i++)
                res[i] = Apply(x[i]);

            return res;
        }

        /// <summary>
        /// Apply the transformation to an image point (x, y) --> (xt, yt)
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public double[] Apply(double x, double y)
        {
            var pt = (double[])(h * new double[] { x, y, 1 });
            return new double[] { pt[0] / pt[2], pt[1] / pt[2] };
        }

        /// <summary>
        /// Apply the transformation to a set of image points  (x(i), y(i)) --> (xt(i), yt(i)). 
        /// Each image point is a row of the matrix
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public double[,] Apply(double[,] x)
        {
            int n = x.GetLength(0);
            var res = new double[n, 2];

            for (int i = 0; i < n; i++)
            {
                var pt = (double[])(h * new double[] { x[i, 0], x[i, 1], 1 });
                res[i, 0] = pt[0] / pt[2];
                res[i, 1] = pt[1] / pt[2];
            }

            return res;
        }
        #endregion

        #region Operators

        /// <summary>
        /// Return a 2D transform that best describes the first transform followed by the second transformation AB (x)= B(A(x))
        /// </summary>
        /// <param name="A"></param>
        /// <param name="B"></param>
        /// <returns></returns>
        public static Transform2D operator *(Transform2D A, Transform2D B)
        {
            (A, B) = (B, A); // the products below then read B.H·A.H, so A is applied first
            if (A.TransformationType == TransfType.Translation && B.transformationType == TransfType.Translation)
                return new Translation2D(A.TransfMatrix * B.TransfMatrix);

            else if (A.TransformationType == TransfType.Rotation && B.transformationType == TransfType.Rotation)
                return new Rotation2D(A.TransfMatrix * B.TransfMatrix);

            else if ((A.TransformationType == TransfType.Translation && B.transformationType == TransfType.Rotation) ||
                (A.TransformationType == TransfType.Rotation && B.transformationType == TransfType.Translation))
                return new RotoTraslation2D(A.TransfMatrix * B.TransfMatrix);

            else if (A.TransformationType < TransfType.Similarity &&
                B.TransformationType < TransfType.Similarity)
                return new RotoTraslation2D(A.TransfMatrix * B.TransfMatrix);

            else if (A.TransformationType < TransfType.Affine &&
                B.TransformationType < TransfType.Affine)
                return new Helmert2D(A.TransfMatrix * B.TransfMatrix);

            else if (A.TransformationType < TransfType.Projective &&
                B.TransformationType < TransfType.Projective)
                return new Affine2D(A.TransfMatrix * B.TransfMatrix);

            else if (A.TransformationType == TransfType.Homography || B.transformationType == TransfType.Homography)
                return new Homography2D(A.TransfMatrix * B.TransfMatrix);
            else
                return new Homography2D(A.TransfMatrix * B.TransfMatrix);

        }
        #endregion

    }
}
