using System;
using System.Linq;
using Algebra;
using Solver;

namespace Geometry
{
    /// <summary>
    /// Pure Tarslation, 2D
    /// </summary>
    public class Translation2D : Transform2D
    {
        /// <summary>
        /// The Translation as an array, direct access
        /// </summary>
        public double[] Translation
        {
            get { return new double[] { h.matrix[0, 2], h.matrix[1, 2] }; }
            set
            {
                h.matrix[0, 2] = value[0];
                h.matrix[1, 2] = value[1];

                invH = h.Inv();
            }
        }

        /// <summary>
        /// Only the translation along X
        /// </summary>
        public double TranslationX
        {
            get { return h.matrix[0, 2]; }
            set
            {
                h.matrix[0, 2] = value;
                invH = h.Inv();
            }
        }

        /// <summary>
        /// Only th translation along Y
        /// </summary>
        public double TranslationY
        {
            get { return h.matrix[1, 2]; }
            set
            {
                h.matrix[1, 2] = value;
                invH = h.Inv();
            }
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public Translation2D()
        {
            transformationType = TransfType.Translation;
        }

        /// <summary>
        /// Translation from a Transformation matrix
        /// </summary>
        /// <param name="T"></param>
        public Translation2D(Matrix T) : base(T)
        {
            if ((T.matrix[0, 0] / T.matrix[2, 2]) != 1 | (T.matrix[1, 1] / T.matrix[2, 2]) != 1 |
                T.matrix[0, 1] != 0 | T.matrix[1, 0] != 0 | T.matrix[2, 0] != 0 |
                T.matrix[2, 1] != 0)
                throw new Exception("Incorrect translation data");

            transformationType = TransfType.Translation;
        }

        /// <summary>
        /// Translation from X and Y value
        /// </summary>
        public Translation2D(double x, double y) : this()
        {
            h[0, 2] = x;
            h[1, 2] = y;
            invH = h.Inv();
        }

        /// <summary>
        /// Translation from an array
        /// </summary>
        /// <param name="t"></param>
        public Translation2D(Double[] t) : this(t[0], t[1]) { }

    }

    /// <summary>
    /// Calss fo estimate a 2D translation usin RANSAC
    /// </summary>
    public class Translation2DEstimation : IRansac
    {
        /// <summary>
        /// The Randsac algorithm
        /// </summary>
        public Ransac Ransac { get; set; }

        /// <summary>
        /// The translation
        /// </summary>
        public Translation2D Translation { get; set; }

        /// <summary>
        /// The residuals, read only
        /// </summary>
        public double[] residual { get; protected set; }

        public PointFloat2D[] Points1;
        public PointFloat2D[] Points2;

        public int RansacDataSetSize { get { return Points1.Length; } }

        public int RansacSampleSize { get => 1; }

        public bool UseMultipleSolutions { get => false; }

        /// <summary>
        /// Constructir of the class. The RANSAC algorithm must be provided
        /// </summary>
        /// <param name="Points1"></param>
        /// <param name="Points2"></param>
        /// <param name="ransac"></param>
        public Translation2DEstimation(PointFloat2D[] Points1, PointFloat2D[] Points2, Ransac ransac)
        {
            this.Points1 = Points1;
            this.Points2 = Points2;
            Ransac = ransac;

            Ransac.Start(this);
            Ransac.GetInlierAndOutlierIndex(out int[] indIn, out int[] indOutI, out int inliers, out int outliers);

            double sumX = 0;
            double sumY = 0;

            for (int i = 0; i < inliers; i++)
            {
                var pt = this.Points1[indIn[i]] - this.Points2[indIn[i]];
                sumX += pt.X;
                sumY += pt.Y;
            }

            Translation = new Translation2D(sumX / inliers, sumY / inliers);
        }

        /// <summary>
        /// Return a minimal solution (estimation) of the transformation parameters given a subset of indices
        /// </summary>
        /// <param name="ind"></param>
        /// <param name="Param"></param>
        public void RansacMinParam(int[] ind, ref double[] Param)
        {
            var diff = this.Points1[ind[0]] - this.Points2[ind[0]];
            Param = diff.Position;
        }

        /// <summary>
        /// Multisolution RANSAC, not supported: transformation estimation must be linear
        /// </summary>
        /// <param name="Indices"></param>
        /// <param name="Param"></param>
        public void RansacMinParamMultiSolutions(int[] Indices, out double[][] Param)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Given the transformation parameters return the VECTOR OF RESIDUALS
        /// </summary>
        /// <param name="Param"></param>
        /// <param name="Residuals"></param>
        public void RansacResiduals(double[] Param, ref double[] Residuals)
        {
            this.Translation = new Translation2D(Param);
            CompileResiduals(Points1, Points2);

            Residuals = this.residual;
        }

        //Evaluate residuals
        private void CompileResiduals(PointFloat2D[] points1, PointFloat2D[] points2)
        {
            int n = Points1.Length;

            residual = new double[n];

            var pointsP = Translation.Apply(Points2);
            for (int i = 0; i < n; i++)
                residual[i] = Math.Sqrt(Math.Pow(pointsP[i].X - Points1[i].X, 2) +
                    Math.Pow(pointsP[i].Y - Points1[i].Y, 2));
        }
    }
}
