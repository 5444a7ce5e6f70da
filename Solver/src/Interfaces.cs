/*
 * Interfaces that a problem class implements to be driven by the solvers: IRansac for Ransac,
 * ISVDEstimation for IterativeSVD, and INonLinearLS for NonLinearLSSolverBase.
 */
using System.Collections.Generic;
using Algebra;

namespace Solver
{
    /// <summary>
    /// A model that Ransac can fit from minimal samples and score on the whole dataset.
    /// </summary>
    public interface IRansac
    {
        /// <summary>Number of observations in a minimal sample.</summary>
        int RansacSampleSize { get; }
        /// <summary>Number of observations in the dataset.</summary>
        int RansacDataSetSize { get; }
        /// <summary>True when a minimal sample gives several solutions (RansacMinParamMultiSolutions).</summary>
        bool UseMultipleSolutions { get; }
        /// <summary>Fits the model to the indexed sample; sets param to null when it fails.</summary>
        void RansacMinParam(int[] indices, ref double[] param);
        /// <summary>Fits all the models of the indexed sample; sets param to null when it fails.</summary>
        void RansacMinParamMultiSolutions(int[] indices, out double[][] param);
        /// <summary>Fills one residual per dataset observation for the given model.</summary>
        void RansacResiduals(double[] param, ref double[] residuals);
    }

    /// <summary>
    /// An estimator that fits T to the inlier items and returns one residual per dataset item.
    /// </summary>
    public interface ISVDEstimation<T, R>
    {
        T EstimateSVD(IEnumerable<R> inlier, IEnumerable<R> dataset, out double[] residuals);
    }

    /// <summary>
    /// A non-linear least-squares problem driven by NonLinearLSSolverBase. Methods that return a
    /// negative value or null let the solver compute the value itself from the kernel matrices
    /// and the observation and known vectors.
    /// </summary>
    public interface INonLinearLS
    {
        LSEquationType EquationType { get; }
        /// <summary>Trial solution; the known vector and kernels are evaluated at it.</summary>
        double[] CurrentSolution { get; set; }
        /// <summary>Accepted solution.</summary>
        double[] LastSolution { get; set; }
        /// <summary>Sum of squared residuals at CurrentSolution; negative when not provided.</summary>
        double GetResidualNorm();
        void InvalidateSolution();
        void InvalidateResiduals();
        /// <summary>Normal matrix; null or isNull when not provided.</summary>
        ILinearSolver GetNormalMatrix();
        /// <summary>Right-hand side of the normal system; null when not provided.</summary>
        double[] GetNormalizedResidual();
        /// <summary>Observed values of the equations.</summary>
        double[] GetObservationVector();
        /// <summary>Values of the equations at CurrentSolution.</summary>
        double[] GetKnownVector();
        /// <summary>Derivatives of the equations by the parameters (one row per equation).</summary>
        Matrix GetKernelMatrix();
        /// <summary>Derivatives of the condition equations: by the observations for mixed
        /// equations (null means the identity), by the parameters for condition equations.</summary>
        Matrix? GetConditionKernelMatrix();
        /// <summary>Diagonal weights of the equations; false when unweighted.</summary>
        bool GetWeightMatrix(out double[] W);
    }
}
