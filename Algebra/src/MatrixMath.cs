/*
 * Element-wise maths on Matrix values, plus a few grid helpers. Each element-wise method reads M,
 * N and the backing matrix array of its input and writes into a new Matrix of the same size,
 * leaving the input unchanged. The methods that take two matrices first require equal dimensions.
 * LocalSums turns a grid into sums over every m×n window using running sums. FindMax and FindMin
 * locate an extreme cell and can refine it to a fractional position through GetStationary, which
 * fits a quadratic surface to the 3×3 neighbourhood using the constant StationaryMatrix.
 */
namespace Algebra
{
	public class MatrixMath
	{
		public static Matrix Abs(Matrix Mat)
		{
			var rows = Mat.M;
			var columns = Mat.N;
			var result = new Matrix(rows, columns);

			for (var i = 0; i != rows; i++)
			{
				for (var j = 0; j != columns; j++)
				{
					result.matrix[i, j] = System.Math.Abs(Mat.matrix[i, j]);
				}
			}

			return result;
		}

		/// <summary>
		/// System.Math.Acos returns NaN for elements outside [-1, 1], so out-of-range entries
		/// become NaN instead of raising an exception; Asin below behaves the same.
		/// </summary>
		public static Matrix Acos(Matrix Mat)
		{
			var rows = Mat.M;
			var columns = Mat.N;
			var result = new Matrix(rows,columns);

			for(var i=0;i!=rows;i++)
			{
				for(var j=0;j!=columns;j++)
				{
					result.matrix[i,j]=System.Math.Acos(Mat.matrix[i,j]);
				}
			}

			return result;
		}

		public static Matrix Asin(Matrix Mat)
		{
			var rows = Mat.M;
			var columns = Mat.N;
			var result = new Matrix(rows,columns);

			for(var i=0;i!=rows;i++)
			{
				for(var j=0;j!=columns;j++)
				{
					result.matrix[i,j]=System.Math.Asin(Mat.matrix[i,j]);
				}
			}

			return result;
		}

		public static Matrix Atan(Matrix Mat)
		{
			var rows = Mat.M;
			var columns = Mat.N;
			var result = new Matrix(rows,columns);

			for(var i=0;i!=rows;i++)
			{
				for(var j=0;j!=columns;j++)
				{
					result.matrix[i,j]=System.Math.Atan(Mat.matrix[i,j]);
				}
			}

			return result;
		}

		/// <summary>
		/// Y feeds the first argument of Math.Atan2 and X the second, so result[i,j] is the angle
		/// of the point (X[i,j], Y[i,j]) in radians, within [-π, π].
		/// </summary>
		public static Matrix Atan2(Matrix Y, Matrix X)
		{
			var rows = Y.M;
			var columns = Y.N;

			if(X.M!=rows || X.N!=columns)
			{
				throw new System.ArgumentException("The two matrix must be the same size");
			}

			var result = new Matrix(rows,columns);

			for(var i=0;i!=rows;i++)
			{
				for(var j=0;j!=columns;j++)
				{
					result.matrix[i,j]=System.Math.Atan2(Y.matrix[i,j],X.matrix[i,j]);
				}
			}

			return result;
		}

		public static Matrix Ceiling(Matrix Mat)
		{
			var rows = Mat.M;
			var columns = Mat.N;
			var result = new Matrix(rows,columns);

			for(var i=0;i!=rows;i++)
			{
				for(var j=0;j!=columns;j++)
				{
					result.matrix[i,j]=System.Math.Ceiling(Mat.matrix[i,j]);
				}
			}

			return result;
		}

		public static Matrix Cos(Matrix Mat)
		{
			var rows = Mat.M;
			var columns = Mat.N;
			var result = new Matrix(rows,columns);

			for(var i=0;i!=rows;i++)
			{
				for(var j=0;j!=columns;j++)
				{
					result.matrix[i,j]=System.Math.Cos(Mat.matrix[i,j]);
				}
			}

			return result;
		}

		public static Matrix Cosh(Matrix Mat)
		{
			var rows = Mat.M;
			var columns = Mat.N;
			var result = new Matrix(rows,columns);

			for(var i=0;i!=rows;i++)
			{
				for(var j=0;j!=columns;j++)
				{
					result.matrix[i,j]=System.Math.Cosh(Mat.matrix[i,j]);
				}
			}

			return result;
		}

		public static Matrix Exp(Matrix Mat)
		{
			var rows = Mat.M;
			var columns = Mat.N;
			var result = new Matrix(rows,columns);

			for(var i=0;i!=rows;i++)
			{
				for(var j=0;j!=columns;j++)
				{
					result.matrix[i,j]=System.Math.Exp(Mat.matrix[i,j]);
				}
			}

			return result;
		}

		public static Matrix Floor(Matrix Mat)
		{
			var rows = Mat.M;
			var columns = Mat.N;
			var result = new Matrix(rows,columns);

			for(var i=0;i!=rows;i++)
			{
				for(var j=0;j!=columns;j++)
				{
					result.matrix[i,j]=System.Math.Floor(Mat.matrix[i,j]);
				}
			}

			return result;
		}

		public static Matrix Log(Matrix Mat)
		{
			var rows = Mat.M;
			var columns = Mat.N;
			var result = new Matrix(rows,columns);

			for(var i=0;i!=rows;i++)
			{
				for(var j=0;j!=columns;j++)
				{
					result.matrix[i,j]=System.Math.Log(Mat.matrix[i,j]);
				}
			}

			return result;
		}

		public static Matrix Log10(Matrix Mat)
		{
			var rows = Mat.M;
			var columns = Mat.N;
			var result = new Matrix(rows,columns);

			for(var i=0;i!=rows;i++)
			{
				for(var j=0;j!=columns;j++)
				{
					result.matrix[i,j]=System.Math.Log10(Mat.matrix[i,j]);
				}
			}

			return result;
		}

		public static Matrix Pow(Matrix Mat, double y)
		{
			var rows = Mat.M;
			var columns = Mat.N;
			var result = new Matrix(rows,columns);

			for(var i=0;i!=rows;i++)
			{
				for(var j=0;j!=columns;j++)
				{
					result.matrix[i,j]=System.Math.Pow(Mat.matrix[i,j],y);
				}
			}

			return result;
		}

		/// <summary>
		/// Math.Round without a mode rounds halves to the nearest even number, so 2.5 becomes 2 and
		/// 3.5 becomes 4.
		/// </summary>
		public static Matrix Round(Matrix Mat)
		{
			var rows = Mat.M;
			var columns = Mat.N;
			var result = new Matrix(rows,columns);

			for(var i=0;i!=rows;i++)
			{
				for(var j=0;j!=columns;j++)
				{
					result.matrix[i,j]=System.Math.Round(Mat.matrix[i,j]);
				}
			}

			return result;
		}

		public static Matrix Sin(Matrix Mat)
		{
			var rows = Mat.M;
			var columns = Mat.N;
			var result = new Matrix(rows,columns);

			for(var i=0;i!=rows;i++)
			{
				for(var j=0;j!=columns;j++)
				{
					result.matrix[i,j]=System.Math.Sin(Mat.matrix[i,j]);
				}
			}

			return result;
		}

		public static Matrix Sinh(Matrix Mat)
		{
			var rows = Mat.M;
			var columns = Mat.N;
			var result = new Matrix(rows,columns);

			for(var i=0;i!=rows;i++)
			{
				for(var j=0;j!=columns;j++)
				{
					result.matrix[i,j]=System.Math.Sinh(Mat.matrix[i,j]);
				}
			}

			return result;
		}

		public static Matrix Sqrt(Matrix Mat)
		{
			var rows = Mat.M;
			var columns = Mat.N;
			var result = new Matrix(rows,columns);

			for(var i=0;i!=rows;i++)
			{
				for(var j=0;j!=columns;j++)
				{
					result.matrix[i,j]=System.Math.Sqrt(Mat.matrix[i,j]);
				}
			}

			return result;
		}

		public static Matrix Square(Matrix Mat)
		{
			var rows = Mat.M;
			var columns = Mat.N;
			var result = new Matrix(rows,columns);

			for(var i=0;i!=rows;i++)
			{
				for(var j=0;j!=columns;j++)
				{
					result.matrix[i,j]=Mat.matrix[i,j]*Mat.matrix[i,j];
				}
			}

			return result;
		}

		public static Matrix Tan(Matrix Mat)
		{
			var rows=Mat.M;
			var columns = Mat.N;
			var result=new Matrix(rows,columns);

			for(var i=0;i!=rows;i++)
			{
				for(var j=0;j!=columns;j++)
				{
					result.matrix[i,j]=System.Math.Tan(Mat.matrix[i,j]);
				}
			}

			return result;
		}

		public static Matrix Tanh(Matrix Mat)
		{
			var rows = Mat.M;
			var columns = Mat.N;
			var result = new Matrix(rows,columns);

			for(var i=0;i!=rows;i++)
			{
				for(var j=0;j!=columns;j++)
				{
					result.matrix[i,j]=System.Math.Tanh(Mat.matrix[i,j]);
				}
			}

			return result;
		}

		/// <summary>
		/// Truncation drops the fraction toward zero, so -1.5 gives -1, where Floor gives -2.
		/// </summary>
		public static Matrix Truncate(Matrix Mat)
		{
			var rows = Mat.M;
			var columns = Mat.N;
			var result = new Matrix(rows, columns);

			for (var i = 0; i != rows; i++)
			{
				for (var j = 0; j != columns; j++)
				{
					result.matrix[i, j] = System.Math.Truncate(Mat.matrix[i, j]);
				}
			}

			return result;
		}

		/// <summary>
		/// Unlike Atan2, a size mismatch throws a plain System.Exception; a zero divisor does not
		/// throw but yields infinity, or NaN for 0/0, as double division does.
		/// </summary>
		public static Matrix DivideElByEl(Matrix lhs, Matrix rhs)
		{
			var rows = lhs.M;
			var columns = lhs.N;

			if (rows != rhs.M || columns != rhs.N)
			{
				throw new System.Exception("Matrix must have same dimension");
			}

			var result = new Matrix(rows,columns);

			for (var i = 0; i != rows; i++)
			{
				for (var j = 0; j != columns; j++)
				{
					result.matrix[i, j] = lhs.matrix[i, j] / rhs.matrix[i, j];
				}
			}

			return result;
		}

		public static Matrix MultiplyElByEl(Matrix lhs, Matrix rhs)
		{
			var rows = lhs.M;
			var columns = lhs.N;

			if (rows != rhs.M || columns != rhs.N)
			{
				throw new System.Exception("Matrix must have same dimension");
			}

			var result = new Matrix(rows, columns);

			for (var i = 0; i != rows; i++)
			{
				for (var j = 0; j != columns; j++)
				{
					result.matrix[i, j] = lhs.matrix[i, j] * rhs.matrix[i, j];
				}
			}

			return result;
		}
		
		/// <summary>
		/// Returns the sum over every m×n window of A, sized (A.M − m + 1) × (A.N − n + 1), where
		/// [i,j] sums rows i..i+m−1 and columns j..j+n−1. Rows are collapsed first into temp, then
		/// temp's columns, each pass with running sums, so m and n must not exceed A's row and
		/// column counts.
		/// </summary>
		public static Matrix LocalSums(Matrix A, int m, int n)
		{
			var rows=A.M;
			var columns=A.N;

			// After this loop temp[i,j] holds minus the sum of A rows 0..i−1 in column j; for a
			// column 1, 2, 3 with m = 2, temp is 0, −1.
			var temp = new Matrix(rows - m + 1, columns);
			for (var i = 1; i < temp.M; ++i)
			{
				var imt = i - 1;
				for (var j = 0; j != temp.N; ++j)
				{
					temp.matrix[i, j] = -A.matrix[imt, j] + temp.matrix[imt, j];
				}
			}

			// pad starts as the positive total of A rows 0..temp.M−2 and grows by one A row per
			// window in the loop below.
			var pad = -temp.GetSubMatrix(temp.M - 1, temp.M - 1, 0, temp.N - 1);

			// With fewer window positions than m, pad is topped up with rows temp.M−1..m−2, so
			// that adding A[i+m−1] later makes it the sum of rows 0..i+m−1.
			if (temp.M < m)
			{
				for (var i = 0; i < m - temp.M; ++i)
				{
					var idx = temp.M + i - 1;
					for (var j = 0; j < temp.N; ++j)
					{
						pad.matrix[0, j] += A.matrix[idx, j];
					}
				}
			}

			// While row i+m is inside temp, it is still an untouched prefix because i only
			// increases, so subtracting it leaves rows i..i+m−1. Past the end, pad grows to the
			// full prefix and is added instead. Tracing 1, 2, 3 with m = 2: pad goes 1→3→6, and
			// temp becomes 3 and 5.
			for (var i = 0; i < temp.M; ++i)
			{
				var ipm = i + m;
				if (ipm < temp.M)
				{
					for (var j = 0; j < temp.N; ++j)
					{
						temp.matrix[i, j] -= temp.matrix[ipm, j];
					}
				}
				else
				{
					for (var j = 0; j < temp.N; ++j)
					{
						pad.matrix[0, j] += A.matrix[ipm - 1, j];
						temp.matrix[i, j] += pad.matrix[0, j];
					}
				}
			}

			// The column pass repeats the same scheme on temp, with n and columns in place of m
			// and rows, and pad as one column.
			var sums = new Matrix(temp.M, temp.N - n + 1);
			for (var j = 1; j != sums.N; ++j)
			{
				var jmt = j - 1;
				for (var i = 0; i != temp.M; ++i)
				{
					sums.matrix[i, j] = -temp.matrix[i, jmt] + sums.matrix[i, jmt];
				}
			}

			pad = -sums.GetSubMatrix(0, temp.M - 1, sums.N - 1, sums.N - 1);

			if (sums.N < n)
			{
				var ncol = n - sums.N;
				for (var j = 0; j != ncol; ++j)
				{
					var idx = sums.N + j - 1;
					for (var i = 0; i != temp.M; ++i)
					{
						pad.matrix[i, 0] += temp.matrix[i, idx];
					}
				}
			}

			for (var j = 0; j != sums.N; ++j)
			{
				var jpn = j + n;
				if (jpn < sums.N)
				{
					for (var i = 0; i != temp.M; ++i)
					{
						sums.matrix[i, j] -= sums.matrix[i, jpn];
					}
				}
				else
				{
					for (var i = 0; i != temp.M; ++i)
					{
						pad.matrix[i, 0] += temp.matrix[i, jpn - 1];
						sums.matrix[i, j] += pad.matrix[i, 0];
					}
				}
			}

			return sums;
		}
		
		/// <summary>
		/// Scans row by row and keeps the first cell of largest value, since only a strictly
		/// greater value replaces it; xi and xj stay −1 when no element exceeds double.MinValue, as
		/// on an empty matrix.
		/// </summary>
		public static double FindMax(Matrix A, out double xi, out double xj, bool subCellEstimation)
		{
			var M = A.M;
			var N = A.N;
			xi=-1.0;
			xj=-1.0;
			var max = double.MinValue;
			for(var i=0;i!=M;i++)
			{
				for(var j=0;j!=N;j++)
				{
					if(A.matrix[i,j]>max)
					{
						xi=i;
						xj=j;
						max=A.matrix[i,j];
					}
				}
			}
			// Refinement needs a full 3×3 neighbourhood, so it only runs for cells off the border;
			// the fitted value is used only when it is higher, and its offsets are added to the
			// row and column.
			if(subCellEstimation && xi!=0.0 && xi!=M-1 && xj!=0.0 && xj!=N-1)
			{
				double ii, jj;
				var mm = GetStationary(A.GetSubMatrix((int)xi-1, (int)xi+1, (int)xj-1, (int)xj+1), out ii, out jj);
				if(mm > max)
				{
					max=mm;
					xi+=ii;
					xj+=jj;
				}
			}
			return max;
		}

		/// <summary>
		/// Mirror of FindMax, keeping the first smallest cell; here GetStationary's value and
		/// offsets are taken without comparing them with the cell.
		/// </summary>
		public static double FindMin(Matrix A, out double xi, out double xj, bool subCellEstimation)
		{
			var M = A.M;
			var N = A.N;
			xi=-1.0;
			xj=-1.0;
			var min = double.MaxValue;
			for(var i=0;i!=M;i++)
			{
				for(var j=0;j!=N;j++)
				{
					if(A.matrix[i,j]<min)
					{
						xi=i;
						xj=j;
						min=A.matrix[i,j];
					}
				}
			}
			if(subCellEstimation && xi!=0.0 && xi!=M-1 && xj!=0.0 && xj!=N-1)
			{
				double ii, jj;
				min = GetStationary(A.GetSubMatrix((int)xi-1, (int)xi+1, (int)xj-1, (int)xj+1), out ii, out jj);
				xi+=ii;
				xj+=jj;
			}
			return min;
		}

		/// <summary>
		/// Fits z = a·j² + b·i·j + c·i² + d·j + e·i + f to the samples, with i and j the row and
		/// column offsets −1, 0, 1, and returns the value at the stationary point plus its offsets;
		/// offsets outside [−1, 1] are reset to 0, which returns the centre sample.
		/// </summary>
		static double GetStationary(Matrix matrix, out double offsetI, out double offsetJ)
		{
			// Samples are flattened row by row, so checkVect[3·i + j] holds matrix[i, j].
			var checkVect=new Matrix(9,1);
			var k=0;
			for(var i=0;i!=3;i++)
			{
				for(var j=0;j!=3;j++)
				{
					checkVect[k++]=matrix.matrix[i,j];
				}
			}

			var res = StationaryMatrix * checkVect;
			// Zero partial derivatives give 2a·j + b·i + d = 0 and b·j + 2c·i + e = 0; denom is
			// their determinant 4ac − b², solved on the next two lines. Example: samples of −j² +
			// j − i² give a = c = −1, d = 1, b = e = f = 0, denom 4, offsetJ 0.5, offsetI 0.
			var denom = -res.matrix[1,0] * res.matrix[1,0] + 4 * res.matrix[2,0] * res.matrix[0,0];
			offsetJ=(res.matrix[1,0] * res.matrix[4,0] -2.0 * res.matrix[2,0] * res.matrix[3,0]) / denom;
			offsetI=(res.matrix[1,0] * res.matrix[3,0] -2.0 * res.matrix[0,0] * res.matrix[4,0]) / denom;
			if(offsetI<-1 || offsetI>1 || offsetJ<-1 || offsetJ>1)
			{
				offsetI=0;
				offsetJ=0;
			}
			// The final term shifts the surface so its value at offset (0, 0) equals the real
			// centre sample; in the example above the result is −0.25 + 0.5 = 0.25.
			return res.matrix[0,0] * offsetJ * offsetJ + res.matrix[1,0] * offsetI * offsetJ + res.matrix[2,0] * 
				offsetI * offsetI + res.matrix[3,0] * offsetJ + res.matrix[4,0] * offsetI + res.matrix[5,0] + 
				(matrix.matrix[1,1] - res.matrix[5,0]);
		}

		/// <summary>
		/// Maps the nine flattened samples to a..f, one row per coefficient; every row's weights
		/// sum to zero except the last, which sums to one, so a constant grid gives only f.
		/// </summary>
		static readonly Matrix StationaryMatrix=new Matrix(new double [6,9]{ { 1.0/6,-1.0/3,1.0/6,1.0/6,-1.0/3,1.0/6,1.0/6,-1.0/3,1.0/6 }, 
			{ 1.0/4,0,-1.0/4,0,0,0,-1.0/4,0,1.0/4 }, { 1.0/6,1.0/6,1.0/6,-1.0/3,-1.0/3,-1.0/3,1.0/6,1.0/6,1.0/6 }, 
			{ -1.0/6,0,1.0/6,-1.0/6,0,1.0/6,-1.0/6,0,1.0/6 }, { -1.0/6,-1.0/6,-1.0/6,0,0,0,1.0/6,1.0/6,1.0/6 }, 
			{ -1.0/9,2.0/9,-1.0/9,2.0/9,5.0/9,2.0/9,-1.0/9,2.0/9,-1.0/9} });
	}
}
