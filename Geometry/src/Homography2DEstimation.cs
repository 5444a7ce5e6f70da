/*
 * Estimates the 2D homography that maps Points2 onto Points1, with the steps chosen by bit flags
 * in the method argument. When the Ransac flag is set, the Ransac object drives this class through
 * the IRansac members below. It samples 4 pairs, fits a candidate with RansacMinParam and scores
 * it with RansacResiduals, and the constructor then keeps only the inliers. With the Normalized
 * flag the homography is re-fitted on the kept pairs and, when RANSAC ran, inliers are re-counted
 * against the full original sets until their number stops growing. Homography, residual and the
 * two point arrays are shared state that the RANSAC callbacks overwrite.
 */
using System;
using System.Collections.Generic;

using Algebra;
using Solver;


namespace Geometry
{
    /// <summary>
    /// Class used to estimate a 2D homography using initial guess and RANSAC
    /// </summary>
    public class Homography2DEstimation : IRansac
    {
        /// <summary>
        /// Maps a Points2 point onto its partner in Points1; also replaced by every RansacResiduals
        /// call while RANSAC runs.
        /// </summary>
        public Homography2D Homography { get; protected set; }
        public Ransac Ransac { get; set; }

        /// <summary>
        /// Distance between each Points1 point and its mapped Points2 partner; after construction
        /// it covers only the final kept pairs.
        /// </summary>
        public double[] residual { get; protected set; }


        /// <summary>
        /// Hold the full input while RANSAC samples it, since the callbacks read these fields; the
        /// constructor later replaces both with the inlier subsets.
        /// </summary>
        public PointFloat2D[] Points1;
        public PointFloat2D[] Points2;
        
        /// <summary>
        /// Builds a Ransac with the given threshold, which GetInlier also reuses as its distance
        /// limit during refinement.
        /// </summary>
        public Homography2DEstimation(PointFloat2D[] Points1, PointFloat2D[] Points2, Solver.Method method = Method.Normalized ,double RansacThresh = 1.0) : this(Points1, Points2, new Ransac(RansacThresh, false), method) { }
        
        public Homography2DEstimation(PointFloat2D[] Points1, PointFloat2D[] Points2, Ransac ransac, Solver.Method method = Method.Normalized)
        {
            Ransac = ransac;
            this.Points1 = Points1;
            this.Points2 = Points2;

            // The full sets are kept because the refinement loop re-tests every original pair, not
            // just the current inliers.
            PointFloat2D[] origPt1 = Points1;
            PointFloat2D[] origPt2 = Points2;
            int inliers = 0;

            if ((method & Method.Ransac) != 0)
            {
                Ransac.Start(this);

                Ransac.GetInlierAndOutlierIndex(out int[] inlIndices, out int[] outIndices, out int Inliers, out int Outliers);
                inliers = Inliers;

                PointFloat2D[] pt1 = new PointFloat2D[Inliers];
                PointFloat2D[] pt2 = new PointFloat2D[Inliers];

                // Index i of pt1 and pt2 comes from the same input pair, so the correspondences
                // stay aligned.
                for (int i = 0; i < Inliers; i++)
                {
                    pt1[i] = Points1[inlIndices[i]];
                    pt2[i] = Points2[inlIndices[i]];
                }

                this.Points1 = pt1;
                this.Points2 = pt2;

                // This stays the result unless the Normalized step below re-estimates it.
                Homography = Homography2D.FromArray(Ransac.BestParameters);
            }

            if ((method & Method.IRLS) != 0)
            {
                // Requesting IRLS or Levenberg-Marquardt throws here, after any RANSAC step has
                // already run.
                throw new Exception("Method not yet implemented");
            }

            if ((method & Method.LevenbergMarquadt) != 0)
            {
                throw new Exception("Method not yet implemented");
            }

            if ((method & Method.Normalized) != 0)
            {
                // The loop stops once a pass does not raise the inlier count or badIt exceeds 10
                // at the test, so at most 12 estimates are made.
                var badIt = 0;
                var error = false;

                do
                {

                    // Without the Ransac flag the loop condition is false, so this single estimate
                    // on all given points is the result.
                    Homography = Homography2D.Estimate(this.Points1, this.Points2, true);

                    if ((method & Method.Ransac) != 0)
                    {
                        PointFloat2D[] prunedRef;
                        PointFloat2D[] pruned2nd;
                        var inlier = GetInlier(origPt1, origPt2, Ransac.Threshold, out prunedRef, out pruned2nd);

                        // Example: RANSAC found 40 inliers and the refit yields 45, so those 45
                        // become the next point set; a later pass giving 45 or fewer stops the
                        // loop, keeping the previous point set while Homography holds the latest
                        // fit.
                        error = inlier <= inliers || badIt > 10;
                        inliers = inlier;

                        if (!error)
                        {
                            this.Points1 = prunedRef;
                            this.Points2 = pruned2nd;
                        }
                    }

                    badIt++;
                    
                } while ((method & Method.Ransac) != 0 && !error);
            }

            CompileResiduals(this.Points1, this.Points2);
        }

        /// <summary>
        /// Counts original pairs whose mapped Points2 point lies strictly within threshold of its
        /// Points1 partner, comparing squared distances; with threshold 1.0 an offset of (0.6,
        /// 0.7), squared 0.85, passes and (0.8, 0.7), squared 1.13, fails.
        /// </summary>
        private int GetInlier(PointFloat2D[] origPt1, PointFloat2D[] origPt2, double threshold, out PointFloat2D[] points1, out PointFloat2D[] points2)
        {
            var l = origPt1.Length;
            var inlierSource = new System.Collections.Generic.List<PointFloat2D>();
            var inlierTarget = new System.Collections.Generic.List<PointFloat2D>();

            int Inliers = 0;
            double thr2 = threshold * threshold;
            

            for(int i = 0; i < l; i++)
            {
                var hp = this.Homography.Apply(origPt2[i]);

                var diff1 = hp.X - origPt1[i].X;
                var diff2 = hp.Y - origPt1[i].Y;

                if (diff1 * diff1 + diff2 * diff2 < thr2)
                {
                    Inliers++;
                    inlierSource.Add(origPt1[i]);
                    inlierTarget.Add(origPt2[i]);
                }
            }

            points1 = inlierSource.ToArray();
            points2 = inlierTarget.ToArray();

            return Inliers;
        }

        private void CompileResiduals(PointFloat2D[] Points1, PointFloat2D[] Points2)
        {
            int n = Points1.Length;

            residual = new double[n];

            // Points1 and Points2 must be index-aligned pairs of the same length.
            var PointsP = Homography.Apply(Points2);
            for (int i = 0; i < n; i++)
                residual[i] = Math.Sqrt(Math.Pow(PointsP[i].X - Points1[i].X, 2) +
                    Math.Pow(PointsP[i].Y - Points1[i].Y, 2));
        }
        #region RANSAC



        public int RansacDataSetSize { get { return Points1.Length;  } }

        /// <summary>
        /// Four pairs are the minimum for a homography, which has 8 degrees of freedom and gets two
        /// equations per pair.
        /// </summary>
        public void RansacMinParam(int[] Indices, ref double[] Param)
        {
            var pt1 = new PointFloat2D[] { Points1[Indices[0]], Points1[Indices[1]], Points1[Indices[2]], Points1[Indices[3]] };
            var pt2 = new PointFloat2D[] { Points2[Indices[0]], Points2[Indices[1]], Points2[Indices[2]], Points2[Indices[3]] };

            var H2d = Homography2D.Estimate(pt1, pt2, true);

            Param = Homography2D.ToArray(H2d);
        }

        /// <summary>
        /// Only one solution per sample is produced, matching UseMultipleSolutions returning false.
        /// </summary>
        public void RansacMinParamMultiSolutions(int[] Indices, out double[][] Param)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Replaces Homography and residual as a side effect, and Residuals ends up referring to
        /// the residual array itself.
        /// </summary>
        public void RansacResiduals(double[] Param, ref double[] Residuals)
        {
            this.Homography = Homography2D.FromArray(Param);
            CompileResiduals(Points1, Points2);

            Residuals = this.residual;
        }

        public int RansacSampleSize { get { return 4; } }

        public bool UseMultipleSolutions { get { return false; } }

        #endregion
    }
}
