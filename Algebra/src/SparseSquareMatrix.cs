/*
 * A square sparse matrix in row-indexed storage: the diagonal first, then the off-diagonal values
 * row by row, with _colInd holding each row's start and each value's column. It multiplies a
 * vector and, as an ILinearSolver, solves its system through Math.NET's factorisations.
 */
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics.LinearAlgebra;

namespace Algebra
{
	public class SparseSquareMatrix : ILinearSolver
	{
		double[] _val;
		int[] _colInd;

		public int N {get; private set;}

		public Matrix Solve(double[] b)
		{
			return Solve(b, InverseMethod.LUDecomposition);
		}

		public bool isNull
		{
			get
			{
				return _val == null;
			}
		}

		public double ProjectedResidual(Matrix solution)
		{
			// Returns the square root of solution·(S·solution), which is NaN when that product is
			// negative.
			return System.Math.Sqrt(Matrix.Dot(solution, this * (double[])solution));
		}

		public SparseSquareMatrix(double[,] matrix)
		{
			N=matrix.GetLength (0);
			if(matrix.GetLength(1)!=N)
				throw new System.Exception();
			var colInd = new List<int>(N/2);
			var val = new List<double> (N/2);
			for(var i=0;i!=N;i++)
			{
				val.Add(matrix[i,i]);
				colInd.Add(0);
			}
			// Slot N of _val is a placeholder that the multiply and Solve loops never read;
			// _colInd[0] = N + 1 makes row 0's off-diagonal entries start right after it.
			val.Add(-99);
			colInd.Add(0);
			colInd[0]=N+1;
			int nex = N;
			for(var i=0;i!=N;i++)
			{
				for(var j=0;j!=N;j++)
				{
					if (i!=j && matrix [i, j] != 0)
					{
						++nex;
						val.Add(matrix[i,j]);
						colInd.Add(j);
					}
				}
				// _colInd[i + 1] marks one past row i's last entry. Example: [[4, 1], [0, 3]]
				// gives _val {4, 3, −99, 1} and _colInd {3, 4, 4, 1}, so row 0 covers slot 3
				// (value 1, column 1) and row 1 is empty.
				if(i+2>colInd.Count)
					colInd.Add(nex+1);
				else
					colInd[i+1]=nex+1;
			}
			_val=val.ToArray();
			_colInd=colInd.ToArray();
		}

		/// <summary>
		/// Builds the matrix from (row, column) entries; its size is the largest index plus one.
		/// </summary>
		public SparseSquareMatrix(Dictionary<IntPair, double>values)
		{
			// An empty dictionary makes Max throw; zero values are dropped below, and a missing
			// diagonal entry stays 0.
			N = values.Keys.Max(p => System.Math.Max(p.I, p.J)) + 1;
			var val = new List<double>(new double[N + 1]);
			var colInd = new List<int>(new int[N + 1]);
			colInd[0] = N + 1;
			// Ordering by column before grouping keeps each row's off-diagonal entries in column
			// order.
			var rows = values.Where(e => e.Value != 0).OrderBy(e => e.Key.J).ToLookup(e => e.Key.I);
			for (var i = 0; i != N; i++)
			{
				foreach (var e in rows[i])
				{
					if (e.Key.J == i)
						val[i] = e.Value;
					else
					{
						val.Add(e.Value);
						colInd.Add(e.Key.J);
					}
				}
				// val.Count is one past the last entry added for row i, matching the dense
				// constructor's layout.
				colInd[i + 1] = val.Count;
			}
			_val = val.ToArray();
			_colInd = colInd.ToArray();
		}

		public static double[] operator *(SparseSquareMatrix S, double[] v)
		{
			var n = S.N;
			// A vector of the wrong length throws; each result element is the diagonal term plus
			// that row's off-diagonal terms.
			if(n != v.Length)
				throw new System.Exception();
			var result = new double[n];
			for(var i=0;i!=n;i++)
			{
				result[i]=S._val[i]*v[i];
				for(var j=S._colInd[i];j<S._colInd[i+1];j++)
				{
					result[i]+=S._val[j]*v[S._colInd[j]];
				}
			}
			return result;
		}
	
		public Matrix Solve(double[] b, InverseMethod method)
		{
			var entries = new List<System.Tuple<int, int, double>>();
			for (var i = 0; i != N; i++)
			{
				entries.Add(System.Tuple.Create(i, i, _val[i]));
				for (var j = _colInd[i]; j < _colInd[i + 1]; j++)
					entries.Add(System.Tuple.Create(i, _colInd[j], _val[j]));
			}
			var A = Matrix<double>.Build.SparseOfIndexed(N, N, entries);
			var rhs = Vector<double>.Build.DenseOfArray(b);
			// Cholesky needs a symmetric positive-definite matrix; any other method value uses LU,
			// which is also what Solve(b) picks.
			var x = method == InverseMethod.CholeskyDecomposition ? A.Cholesky().Solve(rhs) : A.LU().Solve(rhs);
			return new Matrix(x.ToArray());
		}
	}
}
