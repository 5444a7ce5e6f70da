/*
 * Matrix decompositions used by Matrix, Polynomial and the estimators: thin wrappers over the
 * factorisations of Math.NET Numerics.
 */
using System.Linq;
using MathNet.Numerics.LinearAlgebra;

namespace Algebra
{
    public class LUDecomposition
    {
        readonly MathNet.Numerics.LinearAlgebra.Factorization.LU<double> lu;
        public LUDecomposition(Matrix A)
        {
            lu = Matrix<double>.Build.DenseOfArray(A.matrix).LU();
        }
        public double Determinant()
        {
            return lu.Determinant;
        }
    }

    public class SVD
    {
        readonly MathNet.Numerics.LinearAlgebra.Factorization.Svd<double> svd;
        public SVD(Matrix A)
        {
            svd = Matrix<double>.Build.DenseOfArray(A.matrix).Svd(true);
        }
        public int Rank()
        {
            return svd.Rank;
        }
        public double Condition()
        {
            return svd.ConditionNumber;
        }
        /// <summary>
        /// Right singular vector of the k-th smallest singular value (k = 1: the null-space
        /// solution), as an n×1 column. Rows of V beyond the rank have zero singular value.
        /// </summary>
        public Matrix VSolution(int k)
        {
            var vt = svd.VT;
            return new Matrix(vt.Row(vt.RowCount - k).ToArray());
        }
    }

    public class EigenvalueDecomposition
    {
        public double[] RealEigenvalues { get; private set; }
        public double[] ImagEigenvalues { get; private set; }
        public EigenvalueDecomposition(Matrix A)
        {
            var ev = Matrix<double>.Build.DenseOfArray(A.matrix).Evd().EigenValues;
            RealEigenvalues = ev.Select(c => c.Real).ToArray();
            ImagEigenvalues = ev.Select(c => c.Imaginary).ToArray();
        }
    }
}
