/*
 * A linear system that can be solved for a right-hand side: implemented by the dense Matrix and by
 * SparseSquareMatrix, and used by the non-linear least-squares solvers for the normal equations.
 */
namespace Algebra
{
    public interface ILinearSolver
    {
        bool isNull { get; }
        int N { get; }
        Matrix Solve(double[] b);
        Matrix Solve(double[] b, InverseMethod method);
        double ProjectedResidual(Matrix solution);
    }

    /// <summary>Marker for the parameter sets of an estimation problem.</summary>
    public interface IParams
    {
    }
}
