using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Solver
{
    /// <summary>
    /// Random sample consensus (RANSAC) model parameter estimation and inlier detection.
    /// </summary>
    public class Ransac
    {
        /// <summary>
        /// Ransac solving result
        /// </summary>
        private RansacResults result;
        /// <summary>
        /// Ransac threshold value. This value must be defined in the calling function. See <see cref="Threshold"/>
        /// </summary>
        /// <remarks>For data having gaussian distribution, RANSAC threshold should be in the range that encloses 95-99% of the points. Usually it varies from 1 to 2 times the sigma, if the number of outlier is low (1-10%), to 4-5 times the sigma if outlier percentage is higher</remarks>
        private double thresh;
        /// <summary>
        /// Detected best number of inlier
        /// </summary>
        private int inlier;
        /// <summary>
        /// Size of the sample
        /// </summary>
        private int sampleSize;
        /// <summary>
        /// Maximum RANSAC iteration
        /// </summary>
        private int maxIter;
        /// <summary>
        /// Maximum RANSAC iteration set by the user or by default, from which each run starts before the adaptive rule lowers it
        /// </summary>
        private int startMaxIter;
        /// <summary>
        /// Size of the sample(s) to test
        /// </summary>
        private int dataSetSize;
        /// <summary>
        /// Current iteration
        /// </summary>
        private int iter;
        /// <summary>
        /// Array containing the observation points sampled during each iteration
        /// </summary>
        private int[] Obs2Use;
        /// <summary>
        /// Probability of success that at least one sample of "sampleSize" points is free from outliers, expressed in log
        /// </summary>
        private double logNegProb;
        /// <summary>
        /// Parameters fitted at the current iteration
        /// </summary>
        private double[] currParam;
        /// <summary>
        /// Best parameters set found from RANSAC given minimal set sampled elements
        /// </summary>
        private double[] bestParam;
        /// <summary>
        /// Residuals of the generic sample point to the model
        /// </summary>
        private double[] residuals;
        /// <summary>
        /// Forwarding reference to the object implementing the interface <see cref="IRansac"/>
        /// </summary>
        private IRansac Object;
        /// <summary>
        /// Random generator of the standard samples, shared by the iterations so that consecutive samples differ
        /// </summary>
        private readonly Random rnd = new Random();
        /// <summary>
        /// Percentage of identified outliers. This is used to set the max iteration during the RANSAC procedure.
        /// </summary>
        private double outlierPerc;
        /// <summary>
        /// Maximum RANSAC iteration allowed
        /// </summary>
        private static int MaxIterationAllowed = 50000;
        /// <summary>
        /// Maximum number of failed iteration allowed
        /// </summary>
        private static int MaxErrorAllowed = 10000;
        /// <summary>
        /// Set to true to use multiple threads in the Ransac Start method (default false)
        /// </summary>
        public bool MultiProcessor { get; set; }
        /// <summary>
        /// Return the computed results during a Ransac method
        /// </summary>
        /// <seealso cref="Start(IRansac)"/>
        public RansacResults Result { get { return result; } }
        /// <summary>
        /// Ransac threshold value to separate inlier from outlier
        /// </summary>
        public double Threshold {
            get { return thresh; }
            set
            {
                if (value <= 0) throw new ArgumentException("Threshold must be positive!");
                thresh = value;
            }
        }
        /// <summary>
        /// Procedure success probability
        /// </summary>
        public double Probability { get { return 1 - Math.Exp(logNegProb); } set { logNegProb = Math.Log(1 - value); } }
        /// <summary>
        /// RANSAC is assumed to be initiated from a minimum set. Points are thus assumed to be inlier.
        /// </summary>
        public bool AssumeSampleInlier { get; set; }
        public double OutlierPercentage { get { if (AdaptiveIterationNumber && AssumeSampleInlier) return 1 - (double)Math.Max(inlier, sampleSize) / (double)dataSetSize; else if (AdaptiveIterationNumber) return 1 - (double)Math.Max(inlier, 0) / (double)dataSetSize; else return outlierPerc; } }
        /// <summary>
        /// Returns the current iteration number
        /// </summary>
        public int Iteration { get { return iter; } }
        /// <summary>
        /// Returns the current maximum number of inliers
        /// </summary>
        public int InlierNumber { get { return inlier; } }
        /// <summary>
        /// Is iteration number updated accounting the current outlier percentage?
        /// </summary>
        public bool AdaptiveIterationNumber { get; set; }
        /// <summary>
        /// Maximum number of iteration to be performed in the RANSAC procedure
        /// </summary>
        public int MaxIteration {
            get { return maxIter; }
            set
            {
                if (value <= 1) throw new ArgumentException("Iterations must be more than 1!");
                maxIter = startMaxIter = value;
            }
        }
        /// <summary>
        /// Return the best fitting parameters according to current dataset and the threshold on outliers
        /// </summary>
        public double[] BestParameters { get { if (result == RansacResults.OK) return bestParam; else return null; } }
        /// <summary>
        /// Delegate implementing a new method to select indices of observation to be sampled during each iteration of RANSAC
        /// </summary>
        public event GetRandObsIndex GetRandomIndex;

        /// <summary>
        /// Ransac constructor
        /// </summary>
        /// <param name="Thresh">RANSAC threshold value to switch from inlier to outlier</param>
        /// <param name="MultiProcessor">Set this value to true to exploit multi processors, if available</param>
        public Ransac(double Thresh = 1, bool MultiProcessor = false)
        {
            this.MultiProcessor = MultiProcessor;
            this.Threshold = Thresh;
            Initialize();
        }
        /// <summary>
        /// Initialize RANSAC variables to their default values
        /// </summary>
        private void Initialize()
        {
            this.maxIter = this.startMaxIter = Math.Max(Ransac.MaxIterationAllowed, 1);
            this.AdaptiveIterationNumber = true;
            this.AssumeSampleInlier = true;
            this.Probability = .99;
        }
        /// <summary>
        /// Update the required iteration number
        /// </summary>
        private void UpdateIteration() { UpdateIteration(OutlierPercentage); }
        /// <summary>
        /// Update the required iteration number
        /// </summary>
        private void UpdateIteration(double outlierPerc)
        {
            int min = (int)Math.Ceiling(logNegProb / Math.Log(1 - Math.Pow(1 - outlierPerc, sampleSize)));
            if (min < 0) maxIter = Ransac.MaxIterationAllowed;
            else maxIter = Math.Min(min, Ransac.MaxIterationAllowed);
        }
        /// <summary>
        /// Perform a Ransac procedure. Parameter estimation can fail because of potential singularity (linearly dependent points) or because there are not enough sampled points to produce a minimal solution.
        /// The maximum number of iteration can also be reached without finding a set of parameters that produces enough inliers
        /// </summary>
        /// <param name="Object">Object containing the parameter solvers. See <see cref="IRansac"/>.</param>
        /// <returns>Returns the outcome of the procedure; the best parameter set is available through <see cref="BestParameters"/></returns>
        public virtual RansacResults Start(IRansac Object)
        {
            this.iter = 0;
            this.maxIter = startMaxIter;
            this.Object = Object;
            sampleSize = Object.RansacSampleSize;
            dataSetSize = Object.RansacDataSetSize;

            if (dataSetSize < sampleSize) throw new Exception("Dataset size is less than the sample size required");
            this.inlier = 0;
            this.bestParam = null;
            this.result = RansacResults.OK;
            this.residuals = new double[dataSetSize];

            if (MultiProcessor) return Start2();
            #region Sequential RANSAC

            Obs2Use = new int[sampleSize];

            double[][] solution = { };
            int currInlier;
            int countError = 0;

            while (iter < maxIter & countError < Ransac.MaxErrorAllowed)
            {
                bool error = false;

                if (GetRandomIndex != null) Obs2Use = GetRandomIndex();
                else Obs2Use = StdRandomIndex();

                if (Object.UseMultipleSolutions)
                {
                    Object.RansacMinParamMultiSolutions(Obs2Use, out solution);
                    if (solution == null) { error = true; }
                    else
                        for (int i = 0, j = solution.Length; i < j; i++)
                        {
                            Object.RansacResiduals(solution[i], ref residuals);
                            currInlier = CalculateInlier();
                            if (currInlier > inlier)
                            {
                                inlier = currInlier;
                                this.bestParam = (double[])solution[i].Clone();
                                if (AdaptiveIterationNumber) UpdateIteration();
                            }
                        }
                }
                else
                {
                    Object.RansacMinParam(Obs2Use, ref currParam);
                    if (currParam == null) { error = true; }
                    else
                    {
                        Object.RansacResiduals(currParam, ref residuals);
                        currInlier = CalculateInlier();
                        if (currInlier > inlier)
                        {
                            inlier = currInlier;
                            this.bestParam = (double[])currParam.Clone();
                            if ((double)inlier / (double)dataSetSize > 1 - OutlierPercentage)
                            {
                                outlierPerc = 1 - (double)inlier / (double)dataSetSize;
                                UpdateIteration();
                            }
                            if (AdaptiveIterationNumber) UpdateIteration();
                        }
                    }
                }
                if (!error) iter++;
                else countError++;
            }

            if (bestParam == null) return result = RansacResults.MaximumIterationReached;
            UpdateResults();
            if (iter >= MaxIterationAllowed) result = RansacResults.MaximumIterationReached;
            return result;
            #endregion
        }
        private RansacResults Start2()
        {
            int countError = 0;
            int iteration = 0;

            Parallel.For(0, maxIter, it =>
            {
                if (countError < Ransac.MaxErrorAllowed & iteration <= maxIter)
                {
                    int currInlier;
                    int[] Obs2Use = new int[sampleSize];
                    double[] currParam = null;
                    double[][] solution;
                    double[] residuals = new double[dataSetSize];
                    Interlocked.Increment(ref iteration);

                    bool error = false;

                    if (GetRandomIndex != null) Obs2Use = GetRandomIndex();
                    else Obs2Use = StdRandomIndex();

                    if (Object.UseMultipleSolutions)
                    {
                        Object.RansacMinParamMultiSolutions(Obs2Use, out solution);
                        if (solution == null) { error = true; }
                        else
                            for (int j = 0, k = solution.Length; j < k; j++)
                            {
                                Object.RansacResiduals(solution[j], ref residuals);
                                currInlier = CalculateInlier(residuals);
                                lock (this)
                                    if (currInlier > inlier)
                                    {
                                        inlier = currInlier;
                                        bestParam = (double[])solution[j].Clone();
                                        if (AdaptiveIterationNumber) UpdateIteration();
                                    }
                            }
                    }
                    else
                    {
                        Object.RansacMinParam(Obs2Use, ref currParam);
                        if (currParam == null) { error = true; }
                        else
                        {
                            Object.RansacResiduals(currParam, ref residuals);
                            currInlier = CalculateInlier(residuals);
                            lock (this)
                                if (currInlier > inlier)
                                {
                                    inlier = currInlier;
                                    bestParam = (double[])currParam.Clone();
                                    if ((double)inlier / (double)dataSetSize > 1 - OutlierPercentage)
                                    {
                                        outlierPerc = 1 - (double)inlier / (double)dataSetSize;
                                        UpdateIteration();
                                    }
                                    if (AdaptiveIterationNumber) UpdateIteration();
                                }
                        }
                    }
                    if (error) { Interlocked.Decrement(ref iteration); Interlocked.Increment(ref countError); }
                }
            });

            iter = iteration;
            if (bestParam == null) return result = RansacResults.MaximumIterationReached;
            UpdateResults();
            if (iter >= MaxIterationAllowed) result = RansacResults.MaximumIterationReached;
            return result;
        }
        /// <summary>
        /// Set the maximum iteration number according to the specified percentage of outliers
        /// </summary>
        /// <param name="outlierPercentage">Percentage of outliers [0 - 1[ </param>
        public void SetMaxIterationByOutlierPercentage(double outlierPercentage)
        {
            if (outlierPercentage >= 1) throw new Exception("Outlier Percentage cannot be equal (or higher) than 100%");
            outlierPerc = outlierPercentage;
            UpdateIteration(outlierPercentage);
            startMaxIter = maxIter;
        }
        /// <summary>
        /// Generate the random index of observation to sample, if no external method has been specified
        /// </summary>
        /// <returns>Returns the random index</returns>
        private int[] StdRandomIndex()
        {
            int j = 0;
            int[] Obs2Use = new int[sampleSize];
            while (j < sampleSize)
            {
                int random;
                lock (rnd) random = rnd.Next(dataSetSize);
                bool isEqual = false;
                //check if the random number has been selected previously, if so, random number is not used: instead a new random number is set
                for (int i = 0; i != j; i++)
                {
                    if (random == Obs2Use[i]) { isEqual = true; break; }
                }
                if (!isEqual)
                {
                    Obs2Use[j] = random;
                    j++;
                }
            }
            return Obs2Use;
        }
        /// <summary>
        /// Calculate the number of inlier
        /// </summary>
        /// <param name="resid">Residual vector (or array) from the model</param>
        /// <returns>Returns number of inlier having the specified threshold</returns>
        private int CalculateInlier(double[] resid)
        {
            int p = resid.Length;
            int n = 0;
            for (int i = 0; i != p; i++) if (resid[i] < thresh) n++;
            return n;
        }
        /// <summary>
        /// Calculate the number of inlier
        /// </summary>
        /// <returns>Returns number of inlier having the specified threshold</returns>
        private int CalculateInlier()
        {
            return CalculateInlier(this.residuals);
        }
        /// <summary>
        /// Get the indices of identified inlier and outlier
        /// </summary>
        /// <param name="inlierIndex">Indices of inlier</param>
        /// <param name="outlierIndex">Indices of outlier</param>
        /// <param name="nInlier">Number of inlier</param>
        /// <param name="nOutlier">Number of outlier</param>
        public void GetInlierAndOutlierIndex(out int[] inlierIndex, out int[] outlierIndex, out int nInlier, out int nOutlier)
        {
            UpdateResults();
            nInlier = CalculateInlier();
            int k = residuals.Length; nOutlier = k - nInlier;
            inlierIndex = new int[nInlier];
            outlierIndex = new int[nOutlier];

            int kin = 0;
            int kout = 0;
            for (int i = 0; i < k; i++)
            {
                if (residuals[i] < thresh)
                {
                    inlierIndex[kin] = i;
                    kin++;
                }
                else
                {
                    outlierIndex[kout] = i;
                    kout++;
                }
            }
        }
        /// <summary>
        /// Update the results using the current results
        /// </summary>
        private void UpdateResults() { Object.RansacResiduals(bestParam, ref residuals); }
    }
}
