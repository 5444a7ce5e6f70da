/*
 * Enumerations and delegates shared by the solvers: the estimation methods (flags, so that a
 * caller may combine e.g. Ransac with a refinement method), the outcome of a RANSAC run, and the
 * callbacks through which GaussMarkov and Ransac reach the problem-specific code.
 */
using System;
using Algebra;

namespace Solver
{
    /// <summary>
    /// Estimation methods. GaussMarkov is the default (0); every other name has its own bit, so
    /// methods can be combined and tested with &amp; or HasFlag.
    /// </summary>
    [Flags]
    public enum Method
    {
        GaussMarkov = 0,
        LevenbergMarquadt = 0x1,
        GaussNewton = 0x2,
        SVD = 0x4,
        LeastSquares = 0x8,
        LS = 0x10,
        TLS = 0x20,
        IterativeSVD = 0x40,
        Ransac = 0x80,
        DLT = 0x100,
        Normalized = 0x200,
        IRLS = 0x400,
        /// <summary>
        /// Closed-form estimate with no starting value; it carries the SVD bit, so an estimator
        /// runs its SVD solution for it.
        /// </summary>
        AIU = 0x800 | SVD,
    }

    /// <summary>
    /// Outcome of <see cref="Ransac.Start(IRansac)"/>.
    /// </summary>
    public enum RansacResults
    {
        OK,
        MaximumIterationReached,
    }

    /// <summary>Objective (sum of squared residuals) at the given parameters.</summary>
    public delegate double GetSigma0(Matrix par);
    /// <summary>Normal matrix at the given parameters.</summary>
    public delegate Matrix NormMatrix(Matrix par);
    /// <summary>Right-hand side of the normal system at the parameters of the last NormMatrix call.</summary>
    public delegate Matrix NormCoef();
    /// <summary>Projected gradient norm for the given step.</summary>
    public delegate double ObjFunction(Matrix sol);
    /// <summary>Directional derivative of the objective along the given step.</summary>
    public delegate double EvalPtGrad(Matrix sol);
    /// <summary>Indices of the observations to sample in one RANSAC iteration.</summary>
    public delegate int[] GetRandObsIndex();
}
