/*
 * Estimates the rotation R that takes Points2 onto Points1, with per-point residual |R·Points2[i]
 * − Points1[i]|. The constructor runs the flagged methods in the order RANSAC, SVD,
 * Levenberg–Marquardt, Gauss–Newton. RANSAC keeps only inlier pairs and sets Rotation, so any
 * later method works on the reduced sets. The IRansac and INonLinearLS members expose the data,
 * current solution and residuals to those solvers.
 */
using System;
using System.Linq;
using Solver;

namespace Geometry
{
    public partial class Rotation3DEstimation : IRansac, INonLinearLS
    {
        public PointFloat3D[] Points1;
        public PointFloat3D[] Points2;
        /// <summary>
        /// Cached kernel, normal matrix and normalised residual; the getters rebuild them only
        /// while updateSolution is set.
        /// </summary>
        private Algebra.Matrix J, N, JF;
        private double[] obsVector;

        public Rotation3D Rotation {
            get;protected set;
        }   
        public Ransac Ransac {
            get;
            set;
        }
        public double[] residual
        {
            get;protected set;
        }
        public bool PointsAsDirections
        {
            get;set;
        }
        /// <summary>
        /// Set by InvalidateSolution and InvalidateResiduals; the getters read these flags to
        /// decide whether to recompute.
        /// </summary>
        private bool updateSolution { get;set; }
        private bool updateResidual { get; set; }
        public Rotation3DEstimation(PointFloat3D[] Points1, PointFloat3D[] Points2, Solver.Method method = Solver.Method.GaussNewton, Ransac ransac = null)
        {
            this.Ransac = ransac;
            this.Points1 = Points1;
            this.Points2 = Points2;
            // The Ransac flag needs a non-null ransac argument, because RansacEstimation calls it
            // directly.
            if (method.HasFlag(Method.Ransac))
                RansacEstimation();
            if (method.HasFlag(Method.SVD))
                SVDEstimation();
            if (method.HasFlag(Method.LevenbergMarquadt))
                LevenbergMarquadtEstimation();
            if (method.HasFlag(Method.GaussNewton))
                GaussNewtonEstimation();
        }

        /// <summary>
        /// M sums Points1[i]·Points2[i]ᵀ. With M = U S Vᵀ, U Vᵀ maximises Σ
        /// Points1[i]·(R·Points2[i]). The last diagonal entry, det(U Vᵀ), flips one axis when that
        /// product would be a reflection, so the result has determinant +1.
        /// </summary>
        private void SVDEstimation()
        {
            int N = this.Points1.Length;
            MathNet.Numerics.LinearAlgebra.Double.DenseMatrix M = new MathNet.Numerics.LinearAlgebra.Double.DenseMatrix(3, 3);

            for (int i = 0; i < N; i++)
            {
                PointFloat3D pi = Points1[i], pf = Points2[i];
                M += MathNet.Numerics.LinearAlgebra.Double.DenseMatrix.OfArray(
                    new double[,] { { pi.X * pf.X, pi.X * pf.Y, pi.X * pf.Z }, { pi.Y * pf.X, pi.Y * pf.Y, pi.Y * pf.Z }, { pi.Z * pf.X, pi.Z * pf.Y, pi.Z * pf.Z } });

            }
            var svd = M.Svd(true);
            var D = new MathNet.Numerics.LinearAlgebra.Double.DiagonalMatrix(3, 3, new double[] { 1, 1, (svd.U * svd.VT).Determinant() });

            var RM = (svd.U * D * svd.VT);

            this.Rotation = new Rotation3D(new Algebra.Matrix(RM.ToArray()));
            this.ComputeResiduals();

        }	

        private void RansacEstimation()
        {
            this.Ransac.Start(this);
            int[] inlierIndices, outlierIndices;
            int inliers, outliers;
            this.Ransac.GetInlierAndOutlierIndex(out inlierIndices, out outlierIndices, out inliers, out outliers);
            // Copies the inlier pairs so that later estimation steps and residuals use them only.
            PointFloat3D[] _inlier1 = new PointFloat3D[inliers], _inlier2 = new PointFloat3D[inliers];
            for (int k = 0; k < inliers; k++)
            {
                _inlier1[k] = this.Points1[inlierIndices[k]];
                _inlier2[k] = this.Points2[inlierIndices[k]];
            }
            this.Points1 = _inlier1;
            this.Points2 = _inlier2;
            // Set after Start returns, because RansacResiduals overwrites Rotation while the
            // search runs.
            this.Rotation = Rotation3D.FromArray(this.Ransac.BestParameters);
        }

        #region Non Linear Least Squares
        public double[] CurrentSolution
        {
            get
            {
                return this.Rotation.ToArray();
            }
            set
            {
                this.Rotation = Rotation3D.FromArray(value);
            }
        }
        public LSEquationType EquationType
        {
            get
            {
                return LSEquationType.GaussHelmert;
            }
        }
        public Algebra.Matrix? GetConditionKernelMatrix()
        {
            return null;
        }
        public Algebra.Matrix GetKernelMatrix()
        {
            if (updateSolution)
                CompileKernelMatrices();
            return J;
        }
        /// <summary>
        /// Each point's three Gauss–Helmert conditions equal zero, so the known vector is 3N zeros.
        /// </summary>
        public double[] GetKnownVector()
        {
            int N = this.Points1.Length;
            double[] f = new double[3 * N];
            int k = 0;
            for (int i = 0; i < N; i++)
            {
                f[k++] = 0;
                f[k++] = 0;
                f[k++] = 0;
            }
            return f;
        }
        public Algebra.ILinearSolver GetNormalMatrix()
        {
            if (updateSolution)
                CompileKernelMatrices();
            return N;
        }
        public double[] GetNormalizedResidual()
        {
            if (updateSolution)
                CompileKernelMatrices();
            return (double[])JF;
        }
        public double[] GetObservationVector()
        {
            // Built once, on first request, from Points1 as x, y, z per point; it is not rebuilt
            // if Points1 changes later.
            if (this.obsVector == null)
                CompileObservationVector();
            return obsVector;
        }
        public double[] GetResidual()
        {
            if (updateResidual)
                ComputeResiduals();
            return residual;
        }
        private void CompileObservationVector()
        {
            int N = this.Points1.Length;
            this.obsVector = new double[3 * N];
            int k = 0;
            for (int i = 0; i < N; i++)
            {
                this.obsVector[k++] = this.Points1[i].X;
                this.obsVector[k++] = this.Points1[i].Y;
                this.obsVector[k++] = this.Points1[i].Z;
            }
        }
        private void ComputeResiduals()
        {
            this.residual = Rotation3DEstimation.ComputeResiduals(this.Points1, this.Points2, this.Rotation);
        }
        /// <summary>
        /// Returns the sum of squared per-point distances, not its square root.
        /// </summary>
        public double GetResidualNorm()
        {
            GetResidual();
            int _n = this.residual.Length;
            double add = 0;
            for (int i = 0; i < _n; i++) add += this.residual[i] * this.residual[i];
            return add;
        }
        /// <summary>
        /// No weighting: both overloads give null and return false.
        /// </summary>
        public bool GetWeightMatrix(out Algebra.Matrix? W)
        {
            W = null;
            return false;
        }
        public bool GetWeightMatrix(out double[] W)
        {
            W = null;
            return false;
        }
        public void InvalidateResiduals()
        {
            this.updateResidual = true;
        }
        public void InvalidateSolution()
        {
            this.updateSolution = true;
        }
        #endregion

        #region Ransac

        public double[] LastSolution
        {
            get;set;
        }

        public double[] StartingSolution
        {
            get;protected set;
        }
        public int RansacDataSetSize
        {
            get { return this.Points1.Length; }
        }
        /// <summary>
        /// The three correspondences of one sample (RansacSampleSize) fix a candidate rotation.
        /// </summary>
        public void RansacMinParam(int[] Indices, ref double[] Param)
        {
            PointFloat3D[] _Source = new PointFloat3D[] { this.Points1[Indices[0]], this.Points1[Indices[1]], this.Points1[Indices[2]] };
            PointFloat3D[] _Target = new PointFloat3D[] { this.Points2[Indices[0]], this.Points2[Indices[1]], this.Points2[Indices[2]] };
            Rotation3D r = Rotation3D.Estimate(_Source, _Target);
            Param = r.ToArray();
        }
        public void RansacResiduals(double[] Param, ref double[] Residuals)
        {
            // Replaces this.Rotation as a side effect.
            this.Rotation = Rotation3D.FromArray(Param);
            this.ComputeResiduals();
            Residuals = this.residual;
        }
        public int RansacSampleSize
        {
            get { return 3; }
        }

        public bool UseMultipleSolutions
        {
            get { return false; }
        }
        #endregion

        /// <summary>
        /// Requires pt2 to be at least as long as pt1; each residual is a Euclidean distance, so it
        /// is never negative.
        /// </summary>
        public static double[] ComputeResiduals(PointFloat3D[] pt1, PointFloat3D[] pt2, Rotation3D R)
        {
            int Np = pt1.Length;
            double[] _residual = new double[Np];
            for (int i = 0; i < Np; i++)
            {
                PointFloat3D pt12 = R.Apply(pt2[i]);
                _residual[i] = Math.Sqrt(Math.Pow(pt12.X - pt1[i].X, 2) + Math.Pow(pt12.Y - pt1[i].Y, 2) + Math.Pow(pt12.Z - pt1[i].Z, 2));
            }
            return _residual;
        }
    }
}
