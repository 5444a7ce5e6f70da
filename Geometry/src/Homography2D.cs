using System;
using Algebra;

namespace Geometry
{
    /// <summary>
    /// Class for 2D Homography. Transfrom that preserves incidence.
    /// </summary>
    public class Homography2D : Transform2D
    {
        public Homography2D(Matrix H)
            : base(H)
        {
            transformationType = TransfType.Homography;
        }

        /// <summary>
        /// Force the affinity property to the Homography. It wiil be exact at the prescribed image point
        /// </summary>
        /// <param name="x0"></param>
        /// <param name="y0"></param>
        /// <returns></returns>
        public Affine2D ForceAffine(double x0, double y0)
        {
            var ad = h.matrix[2, 0] * x0 + h.matrix[2, 1] * y0 + h.matrix[2, 2];

            var a1 = h.matrix[0, 0] / ad;
            var a2 = h.matrix[0, 1] / ad;
            var a3 = h.matrix[0, 2] / ad;
            var a4 = h.matrix[1, 0] / ad;
            var a5 = h.matrix[1, 1] / ad;
            var a6 = h.matrix[1, 2] / ad;

            return new Affine2D(a3, a1, a2, a6, a4, a5);
        }



        /// <summary>
        /// Find the 2D homography (3X3 matrix) that transforms at best the first set of points x1(i) and the second one x2(i) (least square)
        /// </summary>
        /// <param name="x1"></param>
        /// <param name="x2"></param>
        /// <param name="Normalize"></param>
        /// <returns></returns>
        public static Homography2D Estimate(PointFloat2D[] x1, PointFloat2D[] x2, bool Normalize = true)
        {
            //Check data
            int N = x1.Length;
            if (x2.Length != N) { throw new ArgumentException("The data sets have different length"); }
            if (N < 4) { throw new ArgumentException("At least 4 points correspondences are required to estimate homography"); }

            // fit the Homography
            return EvalTransform(x1, x2, Normalize);
        }
        
        /// <summary> Find the 2D homography (3X3 matrix) that transforms at best the first set of points x1(i) and the second one x2(i) (least square) </summary>
        /// <param name="x1"></param>
        /// <param name="x2"></param>
        /// <param name="Normalize"></param>
        /// <returns></returns>
        public static Homography2D Estimate(PointF2D[] x1, PointF2D[] x2, bool Normalize = true)
        {
            //Check data
            int N = x1.Length;
            if (x2.Length != N) { throw new ArgumentException("The data sets have different length"); }
            if (N < 4) { throw new ArgumentException("At least 4 points correspondences are required to estimate homography"); }

            // fit the Homography
            return EvalTransform(x1, x2, Normalize);
        }
        
        /// <summary> Find the 2D homography (3X3 matrix) that transforms at best the first set of points x1(i) and the second one x2(i) (least square) </summary>
        /// <param name="x1"></param>
        /// <param name="x2"></param>
        /// <param name="Normalize"></param>
        /// <returns></returns>
        public static Homography2D Estimate(PointD2D[] x1, PointD2D[] x2, bool Normalize = true)
        {
            //Check data
            int N = x1.Length;
            if (x2.Length != N) { throw new ArgumentException("The data sets have different length"); }
            if (N < 4) { throw new ArgumentException("At least 4 points correspondences are required to estimate homography"); }

            // fit the Homography
            return EvalTransform(x1, x2, Normalize);
        }

        /// <summary>
        /// Transformation estimation based on the DLT norm algorithm, least squares. 4 points at least
        /// </summary>
        /// <param name="x1"></param>
        /// <param name="x2"></param>
        /// <param name="Normalize"></param>
        /// <returns></returns>
        private static Homography2D EvalTransform(PointFloat2D[] x1, PointFloat2D[] x2, bool Normalize)
        {
            //
            //Normalization, conditioning
            //
            Helmert2D T1 = null, T2 = null;
            if (Normalize)
            {
                T1 = PointFloat2D.NormMatrix(x1);
                T2 = PointFloat2D.NormMatrix(x2);
                x1 = T1.Apply(x1);
                x2 = T2.Apply(x2);
            }
            //
            //Compile Kernel
            //
            var kern = CompileKernel(ref x1, ref x2);
            //
            //SVD Decomposition
            //
            SVD Decomposer = new SVD(kern);
            Matrix sv = Decomposer.VSolution(1);
            sv.Reshape(3, 3, MatrixDirection.Row);
            //
            //Denormalization
            if (Normalize)
            {
                return new Homography2D(T1.InvTransfMatrix * sv * T2.TransfMatrix);
            }
            else
            {
                return new Homography2D(sv);
            }
        }

        /// <summary>
        /// Transformation estimation based on the DLT norm algorithm, least squares. 4 points at least
        /// </summary>
        /// <param name="x1"></param>
        /// <param name="x2"></param>
        /// <param name="Normalize"></param>
        /// <returns></returns>
        private static Homography2D EvalTransform(PointF2D[] x1, PointF2D[] x2, bool Normalize = true)
        {
            //
            //Normalization, conditioning
            //
            Helmert2D T1 = null, T2 = null;
            if (Normalize)
            {
                T1 = PointF2D.NormMatrix(x1);
                T2 = PointF2D.NormMatrix(x2);
                x1 = T1.Apply(x1);
                x2 = T2.Apply(x2);
            }
            //
            //Compile Kernel
            //
            var kern = CompileKernel(ref x1, ref x2);
            //
            //SVD Decomposition
            //
            SVD Decomposer = new SVD(kern);
            Matrix sv = Decomposer.VSolution(1);
            sv.Reshape(3, 3, MatrixDirection.Row);
            //
            //Denormalization
            if (Normalize)
            {
                return new Homography2D(T1.InvTransfMatrix * sv * T2.TransfMatrix);
            }
            else
            {
                return new Homography2D(sv);
            }
        }

        /// <summary>
        /// Transformation estimation based on the DLT norm algorithm, least squares. 4 points at least
        /// </summary>
        /// <param name="x1"></param>
        /// <param name="x2"></param>
        /// <param name="Normalize"></param>
        /// <returns></returns>
        private static Homography2D EvalTransform(PointD2D[] x1, PointD2D[] x2, bool Normalize = true)
        {
            var xx1 = PointD2D.ToDouble(x1);
            var xx2 = PointD2D.ToDouble(x2);
            //
            //Normalization, conditioning
            //
            Helmert2D T1 = null, T2 = null;
            if (Normalize)
            {
                T1 = PointD2D.NormMatrix(xx1);
                T2 = PointD2D.NormMatrix(xx2);
                xx1 = T1.Apply(xx1);
                xx2 = T2.Apply(xx2);
            }
            //
            //Compile Kernel
            //
            Matrix kern = CompileKernel(ref xx1, ref xx2);
            //
            //SVD Decomposition
            //
            SVD Decomposer = new SVD(kern);
            Matrix sv = Decomposer.VSolution(1);
            sv.Reshape(3, 3, MatrixDirection.Row);
            //
            //Denormalization
            if (Normalize)
            {
                return new Homography2D(T1.InvTransfMatrix * sv * T2.TransfMatrix);
            }
            else
            {
                return new Homography2D(sv);
            }
        }

        private static Matrix CompileKernel(ref PointF2D[] x1, ref PointF2D[] x2)
        {
            int N = x1.Length;
            Matrix kern = new Matrix(3 * N, 9, MatrixType.Zeros);

            for (int i = 0; i < N; i++)
            {
                kern[3 * i, 3] = -x1[i].HPt[2] * x2[i].HPt[0];
                kern[3 * i, 4] = -x1[i].HPt[2] * x2[i].HPt[1];
                kern[3 * i, 5] = -x1[i].HPt[2] * x2[i].HPt[2];
                kern[3 * i, 6] = x1[i].HPt[1] * x2[i].HPt[0];
                kern[3 * i, 7] = x1[i].HPt[1] * x2[i].HPt[1];
                kern[3 * i, 8] = x1[i].HPt[1] * x2[i].HPt[2];

                kern[3 * i + 1, 0] = x1[i].HPt[2] * x2[i].HPt[0];
                kern[3 * i + 1, 1] = x1[i].HPt[2] * x2[i].HPt[1];
                kern[3 * i + 1, 2] = x1[i].HPt[2] * x2[i].HPt[2];
                kern[3 * i + 1, 6] = -x1[i].HPt[0] * x2[i].HPt[0];
                kern[3 * i + 1, 7] = -x1[i].HPt[0] * x2[i].HPt[1];
                kern[3 * i + 1, 8] = -x1[i].HPt[0] * x2[i].HPt[2];

                kern[3 * i + 2, 0] = -x1[i].HPt[1] * x2[i].HPt[0];
                kern[3 * i + 2, 1] = -x1[i].HPt[1] * x2[i].HPt[1];
                kern[3 * i + 2, 2] = -x1[i].HPt[1] * x2[i].HPt[2];
                kern[3 * i + 2, 3] = x1[i].HPt[0] * x2[i].HPt[0];
                kern[3 * i + 2, 4] = x1[i].HPt[0] * x2[i].HPt[1];
                kern[3 * i + 2, 5] = x1[i].HPt[0] * x2[i].HPt[2];

            }

            return kern;
        }

        private static Matrix CompileKernel(ref double[,] x1, ref double[,] x2)
        {
            int N = x1.GetLength(0);
            Matrix kern = new Matrix(3 * N, 9, MatrixType.Zeros);

            for (int i = 0; i < N; i++)
            {
                kern[3 * i, 3] = -x2[i, 0];
                kern[3 * i, 4] = -x2[i, 1];
                kern[3 * i, 5] = -1;
                kern[3 * i, 6] = x1[i, 1] * x2[i, 0];
                kern[3 * i, 7] = x1[i, 1] * x2[i, 1];
                kern[3 * i, 8] = x1[i, 1];

                kern[3 * i + 1, 0] = x2[i, 0];
                kern[3 * i + 1, 1] = x2[i, 1];
                kern[3 * i + 1, 2] = 1;
                kern[3 * i + 1, 6] = -x1[i, 0] * x2[i, 0];
                kern[3 * i + 1, 7] = -x1[i, 0] * x2[i, 1];
                kern[3 * i + 1, 8] = -x1[i, 0];

                kern[3 * i + 2, 0] = -x1[i, 1] * x2[i, 0];
                kern[3 * i + 2, 1] = -x1[i, 1] * x2[i, 1];
                kern[3 * i + 2, 2] = -x1[i, 1];
                kern[3 * i + 2, 3] = x1[i, 0] * x2[i, 0];
                kern[3 * i + 2, 4] = x1[i, 0] * x2[i, 1];
                kern[3 * i + 2, 5] = x1[i, 0];
            }

            return kern;
        }

        private static Matrix CompileKernel(ref PointFloat2D[] x1, ref PointFloat2D[] x2)
        {
            int N = x1.Length;
            Matrix kern = new Matrix(3 * N, 9, MatrixType.Zeros);

            for (int i = 0; i < N; i++)
            {
                kern[3 * i, 3] = -x2[i].X;
                kern[3 * i, 4] = -x2[i].Y;
                kern[3 * i, 5] = -1;
                kern[3 * i, 6] = x1[i].Y * x2[i].X;
                kern[3 * i, 7] = x1[i].Y * x2[i].Y;
                kern[3 * i, 8] = x1[i].Y;

                kern[3 * i + 1, 0] = x2[i].X;
                kern[3 * i + 1, 1] = x2[i].Y;
                kern[3 * i + 1, 2] = 1;
                kern[3 * i + 1, 6] = -x1[i].X * x2[i].X;
                kern[3 * i + 1, 7] = -x1[i].X * x2[i].Y;
                kern[3 * i + 1, 8] = -x1[i].X;

                kern[3 * i + 2, 0] = -x1[i].Y * x2[i].X;
                kern[3 * i + 2, 1] = -x1[i].Y * x2[i].Y;
                kern[3 * i + 2, 2] = -x1[i].Y;
                kern[3 * i + 2, 3] = x1[i].X * x2[i].X;
                kern[3 * i + 2, 4] = x1[i].X * x2[i].Y;
                kern[3 * i + 2, 5] = x1[i].X;

            }

            return kern;
        }

        public static Homography2D FromArray(Double[] p)
        {
            return new Homography2D(new Matrix(new double[,] {
                { p[0], p[1], p[2] },
                { p[3], p[4], p[5] },
                { p[6], p[7], p[8] }
            }));
        }
        public static Double[] ToArray(Homography2D H)
        {
            return new Double[]
            {
                H.TransfMatrix.matrix[0, 0],
                H.TransfMatrix.matrix[0, 1],
                H.TransfMatrix.matrix[0, 2],
                H.TransfMatrix.matrix[1, 0],
                H.TransfMatrix.matrix[1, 1],
                H.TransfMatrix.matrix[1, 2],
                H.TransfMatrix.matrix[2, 0],
                H.TransfMatrix.matrix[2, 1],
                H.TransfMatrix.matrix[2, 2],
            };
        }
    }
}
