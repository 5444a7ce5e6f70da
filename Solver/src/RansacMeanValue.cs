using System;

namespace Solver
{
    /// <summary>
    /// Compute RANSAC for the mean value of a dataset
    /// </summary>
    public class RansacMeanValue:IRansac
    {
        /// <summary>
        /// Ransac object
        /// </summary>
        protected Ransac R { get; set; }
        /// <summary>
        /// Set of datasample
        /// </summary>
        public double[] Values {get; protected set;}
        /// <summary>
        /// Set of inlier samples
        /// </summary>
        public double[] Inlier { get; protected set; }
        /// <summary>
        /// Set of indices identifying inlier samples
        /// </summary>
        public int[] InlierIndices { get; protected set; }
        public int[] OutlierIndices { get; protected set; }
        public double Mean { get; protected set; }
        public double Sigma { get; protected set; }
        public RansacMeanValue(double[] values, double thresh, bool computeSigma = false) 
        { 
            R = new Ransac(thresh); 
            this.Values = values; 
            R.Start(this); 

            int n, nOutlier; int[] inlierIndices, outlierIndices;
            R.GetInlierAndOutlierIndex(out inlierIndices, out outlierIndices, out n, out nOutlier);
            this.InlierIndices = inlierIndices;this.OutlierIndices = outlierIndices;

            this.Inlier = new double[n];
            Mean = 0;
            double sumOfSquares = 0;

            for (int i = 0; i < n; i++)
            {
                Inlier[i] = values[InlierIndices[i]];
                Mean += Inlier[i];
                if (computeSigma)
                {
                    sumOfSquares += Inlier[i] * Inlier[i];
                }
            }

            Mean /= (double)n;
            if (computeSigma) Sigma = Math.Sqrt(sumOfSquares / n - Mean * Mean);
            else Sigma = -1;
        }
        public void RansacResiduals(double[] Param, ref double[] Residuals)
        {
            for (int i = 0, j = Residuals.Length; i < j; i++) Residuals[i] = Math.Abs(Param[0] - Values[i]);
        }
        public void RansacMinParam(int[] Indices, ref double[] Param)
        {
            if (Param == null) Param = new double[1];
            Param[0] = Values[Indices[0]];
        }
        public void RansacMinParamMultiSolutions(int[] Indices, out double[][] Param)
        {
            throw new NotSupportedException("Multiple solutions are not available for the mean value");
        }

        public int RansacDataSetSize { get { return Values.Length; } }
        /// <summary>
        /// Required number of initial points
        /// </summary>
        public int RansacSampleSize { get { return 1; } }
        /// <summary>
        /// Return TRUE if class is able to return multiple solutions
        /// </summary>
        public bool UseMultipleSolutions { get { return false; } }
    }
}
