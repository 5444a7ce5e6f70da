/*
 * Removes outliers by alternating estimation and residual thresholding through an IGuidedMatch
 * object. Residuals for the current parameters split the dataset into points strictly below
 * Threshold and the rest; the object then re-estimates from the inlier indices, and the split is
 * recomputed. GuidedMatch keeps the parameters that gave the largest inlier count and stops when
 * the count stops changing, when the iteration cap is hit, or when estimation fails repeatedly.
 * IterativeSVD runs the same loop for a generic estimator, passing data items instead of indices
 * and keeping the last result whose inlier set did not shrink.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Solver
{
	/// <summary>
	/// To apply guided matching to parameter estimation of a particular problem,
	/// an object has to be prepared which implments the IGuidedMatch Interface.
	/// </summary>
	public interface IGuidedMatch
	{
		/// <summary>
		/// Size of the dataset.
		/// </summary>
		int GuidedMatchDataSetSize { get; }
		/// <summary>
		/// Minimum number of points needed to estimate the parameters.
		/// </summary>
		int RansacSampleSize { get; }
		/// <summary>
		/// Calculates residual array from the dataset in terms of the problem,
		/// from given parameter. Also returns the sigma0 of the residual.
		/// </summary>
		/// <param name="param">Given parameter.</param>
		/// <param name="residual">Calculated residual. Points to be used on
		/// the next step will have smaller value than the points to be excluded.</param>
		/// <returns>The value of sigma0 of the residual.</returns>
		double GuidedMatchResiduals(double[] param, ref double[] residual);
		/// <summary>
		/// Calculate a new parameter, using part of the dataset indicated by the index.
		/// Points not included in the dataset has to be considered as outlier.
		/// </summary>
		/// <param name="inlierIndex">Index of the allowed points of use for the calculation.</param>
		/// <param name="param">New parameter, calculated from the points indicated by the inlierIndex.</param>
		void GuidedMatchEstimateParam(int[] inlierIndex, ref double[] param);
		/// <summary>
		/// Set the index of the points actually used for the estimation.
		/// </summary>
		/// <param name="inlierIndex">Index of the points.</param>
		void SetInlier(int[] inlierIndex);

	}
	/// <summary>
	/// Result for the Guided Match program execution.
	/// </summary>
	public enum GuidedMatchResults
	{
		/// <summary>
		/// The program executed normally. The limitation is decided
		/// by the IGuidedMatch objects.
		/// </summary>
		OK
		,
		/// <summary>
		/// Al of the input values are allready in use for the estimation.
		/// </summary>
		AllSamplesInUse
		,
		/// <summary>
		/// The algorithm garantee the convergence if the program continue,
		/// but it passed the maximum allowed iterations.
		/// </summary>
		MaximumIterationReached
	}
	/// <summary>
	/// Enables outlier supression for random variables, which is heavily affected by
	/// mismatches or oucliers in the dataset. The algorithm will eventually remove
	/// the outliers by evaluating the estimated residuals for the given parameter.
	/// </summary>
	public class GuidedMatch
	{
		/// <summary>
		/// result changes only when the iteration cap is reached; otherwise it keeps its default
		/// value, OK.
		/// </summary>
		GuidedMatchResults result;
		double thresh;
		int inlier;
		int prevInlier;
		int maxIter;
		int dataSetSize;
		int iter;
		double[] startParam;
		double[] currParam;
		/// <summary>
		/// bestParam starts as the same array as startParam and is replaced by a clone whenever an
		/// iteration raises the inlier count.
		/// </summary>
		double[] bestParam;
		double[] residuals;

		IGuidedMatch Object;

		/// <summary>
		/// RMS of the data used.
		/// </summary>
		public double Sigma0 { get; protected set; }
		/// <summary>
		/// The end result of the GuidedMatch program.
		/// </summary>
		public GuidedMatchResults Result { get { return result; } }
		/// <summary>
		/// Threshold value (in terms of sigma0) to reject outliers.
		/// The unit of the threshold is dependent on the residual
		/// calculated in the IGuidedMatch.GuidedMatchResiduals function.
		/// The value should be positive.
		/// </summary>
		public double Threshold { get { return thresh; } set { if (value <= 0) throw new ArgumentException("Threshold must be positive!"); thresh = value; } }
		/// <summary>
		/// Iteration number of the algorithm execution.
		/// </summary>
		public int Iteration { get { return iter; } }
		/// <summary>
		/// Number of allowed points which falls below the tolerance set by Threshold parameter.
		/// If this value does not change at the beginning of an iteration, the program ends.
		/// </summary>
		public int InlierNumber { get { return inlier; } }
		/// <summary>
		/// Maximum Allowed iteration for the algorithm program.
		/// </summary>
		public int MaxIteration { get { return maxIter; } set { if (value <= 1) throw new ArgumentException("Iterations must be more than 1!"); maxIter = value; } }
		/// <summary>
		/// The Initial (starting) parameter
		/// </summary>
		public double[] StartingParameters { get { return startParam; } set { startParam = value; } }

		/// <summary>
		/// The Best parameters evaluated by the algorithm.
		/// </summary>
		public double[] BestParameters { get { return bestParam; } }

		/// <summary>
		/// Maximum allowed iteration. Must not be used for setting the MaxIteration property.
		/// </summary>
		static int MaxIterationAllowed = 20;

		/// <summary>
		/// Create a Guided Match instance.
		/// </summary>
		/// <param name="threshold">Threshold value. The unit is in terms of the IGuidedMatch.GuidedMatchResiduals function.</param>
		/// <param name="startingParameters">The starting parameters of the estimation, which will be updated in every iteration.</param>
		public GuidedMatch(double threshold, double[] startingParameters)
		{
			// MaxIterationAllowed is 20, so a new instance allows 20 iterations until MaxIteration
			// is set.
			maxIter = Math.Max(MaxIterationAllowed, 1);
			thresh = threshold;
			startParam = startingParameters;
		}

		/// <summary>
		/// Start the estimation, given the allowable inliers.
		/// </summary>
		/// <param name="Object">Object which implements IGuidedMatch interface</param>
		public virtual GuidedMatchResults Start(IGuidedMatch Object)
		{
			iter = 0;
			result = GuidedMatchResults.OK;

			this.Object = Object;
			dataSetSize = this.Object.GuidedMatchDataSetSize;
			residuals = new double[dataSetSize];
			currParam = startParam;
			bestParam = startParam;

			// The first residuals and sigma0 come from the starting parameters and give the
			// baseline inlier count that later iterations must beat.
			Sigma0 = Object.GuidedMatchResiduals(currParam, ref residuals);

			int[] inlierIndex, outlierIndex;
			int ninl;
			int nout;

			GetInlierAndOutlierIndex(out inlierIndex, out outlierIndex, out ninl, out nout);
			prevInlier = ninl;
			inlier = ninl;

			bool brk = false;
			// ninl_prev starts at -1, so the first completed iteration can never match it and end
			// the loop early.
			int ninl_prev = -1;
			int repeatMatrix = 0;
			while (iter < maxIter && !brk)
			{
				Object.GuidedMatchEstimateParam(inlierIndex, ref currParam);
				// A null estimate, or a best inlier count below the minimum sample size, does not
				// advance iter. repeatMatrix counts these attempts, and the loop is left on the
				// sixth one.
				if (currParam == null || InlierNumber < Object.RansacSampleSize)
				{
					if (++repeatMatrix > 5) // Repeated 5 times?
					{
						brk = true;
						continue; // leave !!
					}
					else
					{
						continue; // try again 
					}
				}
				else // Singlarity does not exists in the normal matrix
				{
					// Recomputes residuals at the new parameters and rebuilds the index split that
					// the next estimate will use.
					GetInlierAndOutlierIndex(out inlierIndex, out outlierIndex, out ninl, out nout);
					Object.SetInlier(inlierIndex);
					double S0 = Object.GuidedMatchResiduals(currParam, ref residuals);
					// Two consecutive iterations with the same inlier count mean the set has
					// settled, so the loop ends after this pass.
					if (ninl == ninl_prev)
						brk = true;

					// A pass must beat the starting count and lose nothing on the best so far; on
					// a tie the later refit, made from the larger inlier set, is kept.
					if (ninl > prevInlier && ninl >= inlier)
					{
						Sigma0 = S0;
						// The clone keeps the best parameters from changing when the next estimate
						// writes into currParam.
						bestParam = (double[])currParam.Clone();
						inlier = ninl;
					}

					ninl_prev = ninl;

					iter++;
				}
			}
			// Last iteration
			UpdateResults();
			if (iter >= maxIter)
				result = GuidedMatchResults.MaximumIterationReached;

			return result;
		}
		/// <summary>
		/// Returns index for the points which will be final outcome of the guided match
		/// process. Only meaningful if the iteration is already finished. Usually not so useful in practis.
		/// </summary>
		/// <returns>Index of the points which is considered inliers.</returns>
		public void GetInlierAndOutlierIndex(out int[] inlierIndex, out int[] outlierIndex, out int nInlier, out int nOutlier)
		{
			// Residuals are first re-evaluated at currParam, so the split always reflects the
			// current parameters. The test is strict: with threshold 0.3 and residuals {0.1, 0.3,
			// 0.2}, the inliers are {0, 2} and the outliers are {1}, and both arrays keep dataset
			// order.
			Object.GuidedMatchResiduals(currParam, ref residuals);
			nInlier = CalculateInlier();
			int length = residuals.Length;
			nOutlier = length - nInlier;
			inlierIndex = new int[nInlier];
			outlierIndex = new int[nOutlier];
			int kin = 0;
			int kout = 0;
			for (int i = 0; i < length; i++)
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

		void UpdateResults()
		{
			currParam = bestParam;
			Object.GuidedMatchResiduals(bestParam, ref residuals);
		}

		/// <summary>
		/// Uses the same strict test as the index split, so its count sizes inlierIndex exactly.
		/// </summary>
		int CalculateInlier()
		{
			int length = residuals.Length;
			int ninl = 0;
			for (int i = 0; i < length; i++)
				if (residuals[i] < thresh)
					ninl++;
			return ninl;
		}
	}
	/// <summary>
	/// Supports outlier removal and error analysis of the result of an estimation.
	/// </summary>
	/// <typeparam name="T">SVD result returning type, must be class type.</typeparam>
	/// <typeparam name="R">Each value within the dataset, typically a double value on 1D case.</typeparam>
	public class IterativeSVD<T, R> where T : class
	{
		ISVDEstimation<T, R> Object;
		/// <summary>
		/// Dataset used to be fitted.
		/// </summary>
		public R[] DataSet { get; set; }
		/// <summary>
		/// Useful only in the local computation of the actual object,
		/// because the R type parameter might not have enough information
		/// within itself to decide whether it is an inlier or an outlier.
		/// Single value datasets does not have this problem, so this code
		/// could be used only for implicit dataset which it is not a single
		/// value.
		/// </summary>
		public R[] Inlier { get; set; }
		/// <summary>
		/// Final result of the outlier removal and estimation process.
		/// </summary>
		public T Result { get; protected set; }
		/// <summary>
		/// Maximum allowed iteration for the estimation.
		/// </summary>
		public int MaxIter { get; set; } = 10;
		/// <summary>
		/// Number of iteration to finish the outlier removal and estimation.
		/// </summary>
		public int Iterations { get; protected set; }

		/// <summary>
		/// The constructor runs the whole estimation, so Result and Iterations are ready once it
		/// returns. A null inliers argument makes the first pass use the full dataset.
		/// </summary>
		public IterativeSVD(ISVDEstimation<T, R> obj, IEnumerable<R> dataset, IEnumerable<R> inliers = null, double threshold = 0.1)
		{
			Object = obj;
			DataSet = dataset.ToArray();
			Inlier = inliers?.ToArray();
			Threshold = threshold;

			Start();
		}
		/// <summary>
		/// A threshold value for residuals to be considered an outlier (if it is larger than a threshold).
		/// </summary>
		public double Threshold { get; set; }

		void Start()
		{
			int minInlier = 0;
			double meanOfResiduals = double.MaxValue;
			if (Inlier == null)
				Inlier = DataSet;
			// Each pass fits to Inlier but gets one residual per DataSet item, then keeps the
			// items below Threshold. A pass whose inlier set is smaller than the previous one, or
			// whose inliers' mean residual is larger, ends the loop before its result is stored, so
			// Result comes from the last pass that passed both tests.
			for (int i = 0; i < MaxIter; i++)
			{
				var residual = new double[DataSet.Length];
				var newSol = Object.EstimateSVD(Inlier, DataSet, out residual);
				var inlier = CalculateInlier(residual);
				var meanOfInlierResiduals = residual.Where(r => r < Threshold).DefaultIfEmpty().Average();
				if (inlier.Length < minInlier || meanOfInlierResiduals > meanOfResiduals)
					break;

				Result = newSol;
				meanOfResiduals = meanOfInlierResiduals;
				// On the final allowed pass Inlier is left unchanged, so it stays the set that
				// produced Result.
				Inlier = i == MaxIter - 1 ? Inlier : inlier;
				minInlier = inlier.Length;
				Iterations = i + 1;
			}
		}
		/// <summary>
		/// Residuals are matched to DataSet by position, so the array needs at least DataSet.Length
		/// entries. Dataset order is kept and the test is strict.
		/// </summary>
		R[] CalculateInlier(double[] residuals)
		{
			int length = DataSet.Length;
			var list = new List<R>(length);
			for (int i = 0; i < length; i++)
			{
				if (residuals[i] < Threshold)
					list.Add(DataSet[i]);
			}
			return list.ToArray();
		}
	}
}
