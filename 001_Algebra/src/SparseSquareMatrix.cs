using System.Collections.Generic;

namespace Algebra
{
	public class SparseSquareMatrix : ILinearSolver
	{
		double[] _val;
		int[] _colInd;

		public int N {get; private set;}

		public Matrix Solve(double[] b)
		{
			throw new System.NotImplementedException();
		}

		public bool isNull
		{
			get
			{
				throw new System.NotImplementedException();
			}
		}

		public double ProjectedResidual(Matrix solution)
		{
			throw new System.NotImplementedException();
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
				if(i+2>colInd.Count)
					colInd.Add(nex+1);
				else
					colInd[i+1]=nex+1;
			}
			_val=val.ToArray();
			_colInd=colInd.ToArray();
		}

		public SparseSquareMatrix(Dictionary<IntPair, double>values)
		{
			throw new System.Exception();
		}

		public static double[] operator *(SparseSquareMatrix S, double[] v)
		{
			var n = S.N;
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
			throw new System.NotImplementedException();
		}
	}
}
