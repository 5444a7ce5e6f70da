/*
 * Implements a dense matrix of doubles as a struct around a public two-dimensional array, with
 * arithmetic operators, slicing, transforms, statistics, bitmap export, text and binary output,
 * and linear solvers. The struct holds only the array reference, so copies share storage.
 * SetSubMatrix, SwapRow, ResetToZeros and SolveLinear change that shared array, while the
 * operators and most utilities return matrices over new arrays. Inversion runs through Inv, which
 * copies into 1-based arrays for ludcmp to factor and for lubksb to solve against each unit
 * column; PseudoInv and the LU path of Solve are built on it. Bitmap export writes one grey byte
 * per element, optionally after stretching the value range onto 0..255.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using MathNet.Numerics.LinearAlgebra;
using System.Runtime.CompilerServices;

using System.Diagnostics;

namespace Algebra
{
    /// <summary>
    /// Struct definition for Matrix type
    /// </summary>
    public struct Matrix : ICloneable, ILinearSolver
    {
        /// <summary>
        /// Built with size 0, so its array stays null: isNull is true, and M and N report 0.
        /// </summary>
        public static Matrix Null = new Matrix(0);
    #region DATA

        /// <summary>
        /// Backing storage, indexed [row, column]. Copying a Matrix copies only this reference, so
        /// a change made in place through one copy shows up in the other.
        /// </summary>
        public double[,] matrix;
        public bool isNull { get { return matrix == null; } }
        /// <summary>
        /// A 1×1 matrix also counts as a vector; a null matrix (0×0) counts as neither a vector nor
        /// a scalar.
        /// </summary>
        public bool isVector { get { if (M == 1 | N == 1) { return true; } return false; } }
        public bool isScalar { get { if (M == 1 & N == 1) { return true; } return false; } }
        /// <summary>
        /// With M and N both 0 for a null matrix this reports true, so the single-index accessors
        /// reject a null matrix with InvalidOperationException rather than an array error.
        /// </summary>
        public bool isMatrix { get { if (M != 1 & N != 1) { return true; } return false; } }
    #endregion
    #region INDEXING
        /// <summary>
        /// Matlab stye Slice two matrices are: a[1...5] and a[1...2,3...4]
        /// </summary>
        /// <param name="slice"></param>
        /// <returns></returns>
        public Matrix this[Slice slice]
        {
            // For a column vector (M other than 1) the slice picks rows From..To, both inclusive,
            // of column 0. Otherwise it is a row vector (including 1×1) and the slice picks
            // columns of row 0. GetSubMatrix checks the bounds.
            get
            {
                if (isMatrix) throw new InvalidOperationException("Matrix is not equal to n x 1 matrices");
                if (M != 1) return GetSubMatrix(slice.From, slice.To, 0, 0);
                else return GetSubMatrix(0, 0, slice.From, slice.To);
            }

            // Same dispatch as the getter; value must already have the sliced shape, because
            // SetSubMatrix rejects mismatched sizes.
            set
            {
                if (isMatrix) throw new InvalidOperationException("Matrix is not equal to n x 1 (or 1 x n) matrix");
                if (M != 1) SetSubMatrix(slice.From, slice.To, 0, 0, value);
                else SetSubMatrix(0, 0, slice.From, slice.To, value);
            }
        }
        /// <summary>
        /// Both slices are inclusive ranges passed straight on. Rows 1..2 and columns 0..1 of a 4×4
        /// give a 2×2 copy. The getter returns a new array, so writes to that result do not reach
        /// this matrix; use the setter instead.
        /// </summary>
        public Matrix this[Slice rows, Slice columns]
        {
            get { return GetSubMatrix(rows.From, rows.To, columns.From, columns.To); }
            set { SetSubMatrix(rows.From, rows.To, columns.From, columns.To, value); }
        }
        /// <summary>
        /// Returns one row as a 1×k matrix, k being the number of columns in the slice.
        /// </summary>
        public Matrix this[int row, Slice columns]
        {
            get { return GetSubMatrix(row, row, columns.From, columns.To); }
            set { SetSubMatrix(row, row, columns.From, columns.To, value); }
        }

        /// <summary>
        /// Returns one column as a k×1 matrix, k being the number of rows in the slice.
        /// </summary>
        public Matrix this[Slice rows, int column]
        {
            get { return GetSubMatrix(rows.From, rows.To, column, column); }
            set { SetSubMatrix(rows.From, rows.To, column, column, value); }
        }
        /// <summary>
        /// Raw element access with no checks beyond the array's own bounds.
        /// </summary>
        public double this[int i, int j]
        {
            get { return matrix[i, j]; }
            set { matrix[i, j] = value; }
        }
        /// <summary>
        /// Linear index for vectors: i is the row in a column vector and the column in a row
        /// vector, so one loop serves both orientations; Dot and GetColumn rely on this.
        /// </summary>
        public double this[int i]
        {
            get
            {   //for vectors return value at element i
                if (isMatrix) throw new InvalidOperationException("Matrix is not equal to n x 1 matrices");
                if (M != 1) return matrix[i, 0];
                else return matrix[0, i];
            }
            set
            {
                if (isMatrix) throw new InvalidOperationException("Matrix is not equal to n x 1 (or 1 x n) matrix");
                if (M != 1) matrix[i, 0] = value;
                else matrix[0, i] = value;
            }
        }
    #endregion
    #region PROPERTIES
        /// <summary>
        /// Row count, or 0 when the storage is null, so size checks and loops need no separate null
        /// test.
        /// </summary>
        public int M
        {
            get
            {
                if (matrix == null)
                {
                    return 0;
                }
                return matrix.GetLength(0);
            }
        }
        /// <summary>
        /// Column count, likewise 0 when the storage is null.
        /// </summary>
        public int N
        {
            get
            {
                if (matrix == null)
                {
                    return 0;
                }
                return matrix.GetLength(1);
            }
        }
        public int MaxLength { get { return Math.Max(M, N); } }
        public int MinLength { get { return Math.Min(M, N); } }
        public int Height { get { return this.M; } }
        public int Width { get { return this.N; } }
        /// <summary>
        /// Total element count (3×4 gives 12); Dot and Cross compare vectors of either orientation
        /// by this value.
        /// </summary>
        public int Length { get { return M * N; } }
    #endregion
    #region CONSTRUCTOR
        /// <summary>
        /// Unlike the two-argument constructor, a size below 1 does not throw; it leaves the
        /// storage null, which is how Null is built.
        /// </summary>
        public Matrix(int size)//construct square matrix of dimension size x size
        {
            if (size < 1)
            {
                matrix = null;
            }
            else
                matrix = new double[size, size];
        }
        /// <summary>
        /// Both dimensions must be at least 1. New arrays start at zero, which the += accumulation
        /// in the products and in ProdTrans depends on.
        /// </summary>
        public Matrix(int m_row, int n_col)
        {
            if (m_row < 1 | n_col < 1) throw (new ArgumentOutOfRangeException("Vector size less than 1"));
            matrix = new double[m_row, n_col];
        }
        public Matrix(int m_row, int n_col, double[] values)
            : this(m_row, n_col)
        {
            // values is read in row-major order: for 2×3 and {1,2,3,4,5,6}, row 0 gets 1,2,3 and
            // row 1 gets 4,5,6.
            if (values.Length != m_row * n_col) throw (new ArgumentOutOfRangeException("Vector size do not fit the matrix"));
            int k = 0;
            for (int i = 0; i < m_row; i++)
                for (int j = 0; j < n_col; j++)
                {
                    matrix[i, j] = values[k];
                    ++k;
                }
        }
        /// <summary>
        /// Wraps the given array without copying, so later changes to mat show up in this matrix
        /// and the other way round.
        /// </summary>
        public Matrix(double[,] mat)
        {
            this.matrix = mat;
        }
        /// <summary>
        /// Builds an N×1 column vector, copying the entries out of the array.
        /// </summary>
        public Matrix(double[] vector)
        {
            int N = vector.Length;
            this.matrix = new double[N, 1];
            for (int i = 0; i != N; i++)  this.matrix[i, 0] = vector[i];
        }
        /// <summary>
        /// Zeros only restates the default zero fill. Eye puts 1 where row index equals column
        /// index, so a non-square size gives a rectangular identity. Any other type leaves the
        /// zeroed array.
        /// </summary>
        public Matrix(int m_row, int n_col, MatrixType type)
        {
            if (m_row < 1 | n_col < 1) throw (new ArgumentOutOfRangeException("Matrix size less than 1"));
            matrix = new double[m_row, n_col];
            switch (type)
            {
                default: break;
                case MatrixType.Zeros:
                    for (int i = 0; i != M; i++) for (int j = 0; j != N; j++) this.matrix[i, j] = 0.0;
                    break;
                case MatrixType.Ones:
                    for (int i = 0; i != M; i++) for (int j = 0; j != N; j++) this.matrix[i, j] = 1.0;
                    break;
                case MatrixType.Eye:
                    for (int i = 0; i != M; i++) for (int j = 0; j != N; j++) { if (i == j) this.matrix[i, j] = 1.0; else this.matrix[i, j] = 0.0; }
                    break;
                case MatrixType.Rand:
                    // A new Random is created on each call, with the default seed.
                    Random generator = new Random();
                    for (int i = 0; i != M; i++)
                        for (int j = 0; j != N; j++)
                            this[i, j] = generator.NextDouble();
                    break;
            }
        }
    #endregion
    #region OPERATOR OVERLOADING
        /// <summary>
        /// Element-wise sum; the shapes must match exactly, with no broadcasting.
        /// </summary>
        public static Matrix operator +(Matrix lhs, Matrix rhs)
        {
            if (lhs.N != rhs.N | lhs.M != rhs.M) throw (new ArgumentOutOfRangeException("Matrix Sum: Matrix dimensions don't agree"));
            int N = lhs.N;
            int M = lhs.M;
            Matrix Result = new Matrix(lhs.M, lhs.N);
            for (int i = 0; i != M; i++)
                for (int j = 0; j != N; j++)
                    Result.matrix[i, j] = lhs.matrix[i, j] + rhs.matrix[i, j];
            return Result;
        }
        /// <summary>
        /// Adds the scalar to every element; the result keeps the shape of lhs.
        /// </summary>
        public static Matrix operator +(Matrix lhs, double rhs)
        {
            Matrix Result = new Matrix(lhs.M, lhs.N, MatrixType.Zeros);
            for (int i = 0; i != lhs.M; i++)
                for (int j = 0; j != lhs.N; j++)
                    Result.matrix[i, j] = lhs.matrix[i, j] + rhs;
            return Result;
        }
        public static Matrix operator -(Matrix lhs, Matrix rhs)
        {
            if (lhs.N != rhs.N | lhs.M != rhs.M) throw (new ArgumentOutOfRangeException("Matrix Sum: Matrix dimensions don't agree"));
            Matrix Result = new Matrix(lhs.M, lhs.N, MatrixType.Zeros);
            for (int i = 0; i != lhs.M; i++)
                for (int j = 0; j != lhs.N; j++)
                    Result.matrix[i, j] = lhs.matrix[i, j] - rhs.matrix[i, j];
            return Result;
        }
        public static Matrix operator -(Matrix lhs, double rhs)
        {
            Matrix Result = new Matrix(lhs.M, lhs.N, MatrixType.Zeros);
            for (int i = 0; i != lhs.M; i++)
                for (int j = 0; j != lhs.N; j++)
                    Result.matrix[i, j] = lhs.matrix[i, j] - rhs;
            return Result;
        }
        /// <summary>
        /// Negation builds a fresh matrix and leaves lhs untouched.
        /// </summary>
        public static Matrix operator -(Matrix lhs)
        {
            Matrix Result = new Matrix(lhs.M, lhs.N);
            for (int i = 0; i != lhs.M; i++)
                for (int j = 0; j != lhs.N; j++)
                    Result.matrix[i, j] = -lhs.matrix[i, j];
            return Result;
        }
        /// <summary>
        /// Element (i,j) accumulates row i of lhs against column j of rhs over k, starting from the
        /// zero fill; a 2×3 times a 3×4 gives a 2×4.
        /// </summary>
        public static Matrix operator *(Matrix lhs, Matrix rhs)
        {
            if (lhs.N != rhs.M) throw (new ArgumentOutOfRangeException("Matrix Product: Inner matrix dimensions don't agree"));
            Matrix Result = new Matrix(lhs.M, rhs.N, MatrixType.Zeros);
            for (int i = 0; i != lhs.M; i++)
                for (int j = 0; j != rhs.N; j++)
                    for (int k = 0; k != lhs.N; k++)
                        Result.matrix[i, j] += lhs.matrix[i, k] * rhs.matrix[k, j];
            return Result;
        }
        /// <summary>
        /// Same product with a raw array on the right; the array's row count must equal lhs.N.
        /// </summary>
        public static Matrix operator *(Matrix lhs, double[,] rhs)
        {
            int n_row = rhs.GetLength(0);
            int n_col = rhs.GetLength(1);
            if (lhs.N != n_row) throw (new ArgumentOutOfRangeException("Matrix Product: Inner matrix dimensions don't agree"));
            Matrix Result = new Matrix(lhs.M, n_col, MatrixType.Zeros);
            for (int i = 0; i != lhs.M; i++)
                for (int j = 0; j != n_col; j++)
                    for (int k = 0; k != lhs.N; k++)
                        Result.matrix[i, j] += lhs.matrix[i, k] * rhs[k, j];
            return Result;
        }
        /// <summary>
        /// Mirror case with the raw array on the left; its column count must equal rhs.M.
        /// </summary>
        public static Matrix operator *(double[,] lhs, Matrix rhs)
        {
            int n_row = lhs.GetLength(0);
            int n_col = lhs.GetLength(1);
            if (n_col != rhs.M) throw (new ArgumentOutOfRangeException("Matrix Product: Inner matrix dimensions don't agree"));
            Matrix Result = new Matrix(n_row, rhs.N, MatrixType.Zeros);
            for (int i = 0; i != n_row; i++)
                for (int j = 0; j != rhs.N; j++)
                    for (int k = 0; k != n_col; k++)
                        Result.matrix[i, j] += lhs[i, k] * rhs.matrix[k, j];
            return Result;
        }
        /// <summary>
        /// The array is read in one of two ways. If lhs has one column, the array acts as a row and
        /// the result is the outer product: 3×1 times a length-4 array gives 3×4. Otherwise the
        /// array acts as a column and the result is lhs.M×1: 3×4 times a length-4 array gives 3×1.
        /// The guard only rejects cases where lhs.N is neither the array length nor 1.
        /// </summary>
        public static Matrix operator *(Matrix lhs, double[] rhs)
        {
            int n_row = 1;
            int n_col = rhs.Length;
            if (lhs.N != n_col & lhs.N != n_row) throw (new ArgumentOutOfRangeException("Matrix Product: Inner matrix dimensions don't agree"));
            if (lhs.N == 1)
            {
                Matrix Result = new Matrix(lhs.M, n_col, MatrixType.Zeros);
                for (int i = 0; i != lhs.M; i++)
                    for (int j = 0; j != n_col; j++)
                            Result.matrix[i, j] += lhs.matrix[i, 0] * rhs[j];
                return Result;
            }
            else
            {
                Matrix Result = new Matrix(lhs.M, n_row, MatrixType.Zeros);
                for (int i = 0; i != lhs.M; i++)
                    for (int j = 0; j != lhs.N; j++)
                        Result.matrix[i, 0] += lhs.matrix[i, j] * rhs[j];
                return Result;
            }
        }
        /// <summary>
        /// If rhs has one row, the array acts as a column and the result is the outer product:
        /// length 3 times 1×4 gives 3×4. Otherwise the array acts as a row vector and the result is
        /// 1×rhs.N, summing lhs[j] times row j of rhs.
        /// </summary>
        public static Matrix operator *(double[] lhs, Matrix rhs)
        {
            int n_row = 1;
            int n_col = lhs.Length;
            if (rhs.M != n_col & rhs.M != n_row) throw (new ArgumentOutOfRangeException("Matrix Product: Inner matrix dimensions don't agree"));
            if (rhs.M == 1)
            {
                Matrix Result = new Matrix(n_col, rhs.N, MatrixType.Zeros);
                for (int i = 0; i != n_col; i++)
                    for (int j = 0; j != rhs.N; j++)
                            Result.matrix[i, j] += lhs[i] * rhs[0, j];
                return Result;
            }
            else
            {
                Matrix Result = new Matrix(n_row, rhs.N, MatrixType.Zeros);
                for (int i = 0; i != rhs.N; i++)
                    for (int j = 0; j != n_col; j++)
                        Result.matrix[0, i] += lhs[j] * rhs.matrix[j, i];
                return Result;
            }
        }
        /// <summary>
        /// Scales every element into a fresh matrix; rhs is left unchanged.
        /// </summary>
        public static Matrix operator *(double lhs, Matrix rhs)//scalar product
        {
            Matrix Result = new Matrix(rhs.M, rhs.N, MatrixType.Zeros);
            for (int i = 0; i != rhs.M; i++)
                for (int j = 0; j != rhs.N; j++)
                        Result.matrix[i, j] += lhs * rhs.matrix[i, j];
            return Result;
        }
        public static Matrix operator *(Matrix lhs, double rhs)//scalar product
        {
            Matrix Result = new Matrix(lhs.M, lhs.N, MatrixType.Zeros);
            for (int i = 0; i != lhs.M; i++)
                for (int j = 0; j != lhs.N; j++)
                    Result.matrix[i, j] += rhs * lhs.matrix[i, j];
            return Result;
        }
        /// <summary>
        /// Divides each element; a zero divisor gives infinities or NaN under IEEE double rules,
        /// not an exception.
        /// </summary>
        public static Matrix operator /(Matrix lhs, double rhs)//scalar division
        {
            Matrix Result = new Matrix(lhs.M, lhs.N, MatrixType.Zeros);
            for (int i = 0; i != lhs.M; i++)
                for (int j = 0; j != lhs.N; j++)
                    Result.matrix[i, j] += lhs.matrix[i, j] / rhs;
            return Result;
        }
        #endregion

        #region COMPARATORS
        /// <summary>
        /// Two matrices are equal when they have the same shape and every element is exactly equal
        /// under double ==. Any NaN element makes them unequal. Two null matrices compare equal,
        /// since both are 0×0 and there is nothing to compare.
        /// </summary>
        public override bool Equals(object V)
        {
            if (V == null) return false;
            if (V is Matrix)
            {
                if (((Matrix)V).M != M | ((Matrix)V).N != N) return false;
                bool Comp = true;
                for (int i = 0; i != M; i++)
                {
                    for (int j = 0; j != N; j++)
                        if (matrix[i, j] != ((Matrix)V).matrix[i, j])
                        {
                            Comp = false;
                            break;
                        }
                    // The break above leaves only the column loop; this test stops the row loop as
                    // well.
                    if (!Comp) break;
                }
                if (!Comp) return false;
                else return true;
            }
            else return false;
        }
        public override int GetHashCode()
        {
            return matrix.GetHashCode();
        }
        #endregion
        #region CASTING

        //ToString
        public override string ToString()
        {
            // Each row becomes the elements' default text joined by spaces, with a trailing space
            // before AppendLine's line break: [[1,2],[3,4]] gives "1 2 " and "3 4 " on two lines.
            // A null matrix gives an empty string.
            StringBuilder SB = new StringBuilder();
            for (int i = 0; i != M; i++)
            {
                StringBuilder SBLine = new StringBuilder();
                for (int j = 0; j != N; j++)
                {
                    SBLine.Append(matrix[i, j].ToString() + " ");

                }
                SB.AppendLine(SBLine.ToString());
            }
            return SB.ToString();
        }
        /// <summary>
        /// Same layout as ToString(), with culture-specific number formatting taken from provider,
        /// such as a comma as decimal separator.
        /// </summary>
        public string ToString(IFormatProvider provider)
        {
            StringBuilder SB = new StringBuilder();
            for (int i = 0; i != M; i++)
            {
                StringBuilder SBLine = new StringBuilder();
                for (int j = 0; j != N; j++)
                {
                    SBLine.Append(matrix[i, j].ToString(provider) + " ");

                }
                SB.AppendLine(SBLine.ToString());
            }
            return SB.ToString();
        }
        /// <summary>
        /// The separator follows every element, including the last one in each row, so a comma
        /// separator gives lines such as "1,2,".
        /// </summary>
        public string ToString(IFormatProvider provider, String separator)
        {
            StringBuilder SB = new StringBuilder();
            for (int i = 0; i != M; i++)
            {
                StringBuilder SBLine = new StringBuilder();
                for (int j = 0; j != N; j++)
                {
                    SBLine.Append(matrix[i, j].ToString(provider) + separator);

                }
                SB.AppendLine(SBLine.ToString());
            }
            return SB.ToString();
        }
        /// <summary>
        /// format is a numeric format string such as "F3", applied to each element, and separator
        /// follows every element.
        /// </summary>
        public string ToString(String format, String separator)
        {
            StringBuilder SB = new StringBuilder();
            for (int i = 0; i != M; i++)
            {
                StringBuilder SBLine = new StringBuilder();
                for (int j = 0; j != N; j++)
                {
                    SBLine.Append(matrix[i, j].ToString(format) + separator);

                }
                SB.AppendLine(SBLine.ToString());
            }
            return SB.ToString();
        }
        /// <summary>
        /// Same layout as ToString(), with each element formatted by format.
        /// </summary>
        public string ToString(String format)
        {
            StringBuilder SB = new StringBuilder();
            for (int i = 0; i != M; i++)
            {
                StringBuilder SBLine = new StringBuilder();
                for (int j = 0; j != N; j++)
                {
                    SBLine.Append(matrix[i, j].ToString(format) + " ");
                }
                SB.AppendLine(SBLine.ToString());
            }
            return SB.ToString();
        }
        public string ToString(String format, IFormatProvider provider)
        {
            StringBuilder SB = new StringBuilder();
            for (int i = 0; i != M; i++)
            {
                StringBuilder SBLine = new StringBuilder();
                for (int j = 0; j != N; j++)
                {
                    SBLine.Append(matrix[i, j].ToString(format, provider) + " ");
                }
                SB.AppendLine(SBLine.ToString());
            }
            return SB.ToString();
        }
        public string ToString(String format, IFormatProvider provider, String separator)
        {
            StringBuilder SB = new StringBuilder();
            for (int i = 0; i != M; i++)
            {
                StringBuilder SBLine = new StringBuilder();
                for (int j = 0; j != N; j++)
                {
                    SBLine.Append(matrix[i, j].ToString(format, provider) + separator);
                }
                SB.AppendLine(SBLine.ToString());
            }
            return SB.ToString();
        }
        /// <summary>
        /// Overwrites any existing file with the space-separated text from ToString().
        /// </summary>
        public void ToTextFile(String fileName)
        {
            StreamWriter SW = new StreamWriter(fileName);
            SW.Write(this.ToString());
            SW.Close();
        }
        /// <summary>
        /// Same, with each element formatted by format.
        /// </summary>
        public void ToTextFile(String fileName, String format)
        {
            StreamWriter SW = new StreamWriter(fileName);
            SW.Write(this.ToString(format));
            SW.Close();
        }
        /// <summary>
        /// Binary layout: row count and column count as 32-bit ints, then every element as an
        /// 8-byte double in row-major order. Here the header puts rows first; AppendBinary and
        /// ReadBinary put columns first.
        /// </summary>
        public void ToBinFile(String fileName)
        {
            int M = this.M;
            int N = this.N;
            // FileMode.Create replaces an existing file of the same name.
            BinaryWriter BW = new BinaryWriter(File.Open(fileName, FileMode.Create));
            BW.Write(M);
            BW.Write(N);
            for (int i = 0; i != M; i++)
                for (int j = 0; j != N; j++)
                    BW.Write(matrix[i, j]);
            BW.Close();
        }
        //Define the Implicit cast
        public static implicit operator double[,](Matrix Mat)
        {
            // Returns a copy, so the caller can change the array without touching this matrix; the
            // double[,] constructor, by contrast, shares the array.
            double[,] Result = new double[Mat.M, Mat.N];
            for (int i = 0; i != Mat.M; i++)
                for (int j = 0; j != Mat.N; j++)
                    Result[i, j] = Mat.matrix[i, j];
            return Result;
        }
        /// <summary>
        /// Flattens a row or column vector into a new array of length MaxLength. A null matrix
        /// becomes null, and a shape with more than one row and more than one column throws.
        /// </summary>
        public static implicit operator double[](Matrix Mat)
        {
            if (Mat.isNull) return null;
            if (!Mat.isVector) throw (new ArgumentOutOfRangeException("Vector-Matrix Cast: Number of rows or columns must be 1!"));
            double[] Result = new double[Mat.MaxLength];
            if (Mat.M == 1)
                for (int i = 0; i != Mat.N; i++)
                    Result[i] = Mat.matrix[0, i];
            else
                for (int i = 0; i != Mat.M; i++)
                    Result[i] = Mat.matrix[i, 0];
            return Result;
        }
        /// <summary>
        /// Only a 1×1 matrix converts. Because the cast is implicit, double d = a * b compiles for
        /// any shapes and fails at run time only when the product is not 1×1.
        /// </summary>
        public static implicit operator double(Matrix Mat)
        {
            if (Mat.M != 1 | Mat.N != 1) throw (new ArgumentOutOfRangeException("Matrix-double Cast: Number of rows and columns must be 1!"));
            return Mat.matrix[0, 0];
        }
        /// <summary>
        /// Narrowing copy: each element is cast to float, keeping about seven significant digits.
        /// </summary>
        public static implicit operator float[,](Matrix Mat)
        {
            float[,] Result = new float[Mat.M, Mat.N];
            for (int i = 0; i != Mat.M; i++)
                for (int j = 0; j != Mat.N; j++)
                    Result[i, j] = (float)Mat.matrix[i, j];
            return Result;
        }
        /// <summary>
        /// Same flattening as the double[] cast, with each element narrowed to float.
        /// </summary>
        public static implicit operator float[](Matrix Mat)
        {
            if (!Mat.isVector) throw (new ArgumentOutOfRangeException("Vector-Matrix Cast: Number of rows or columns must be 1!"));
            float[] Result = new float[Mat.MaxLength];
            if (Mat.M == 1)
                for (int i = 0; i != Mat.N; i++)
                    Result[i] = (float)Mat.matrix[0, i];
            else
                for (int i = 0; i != Mat.M; i++)
                    Result[i] = (float)Mat.matrix[i, 0];
            return Result;
        }
        /// <summary>
        /// Only a 1×1 matrix converts; the single element is narrowed to float.
        /// </summary>
        public static implicit operator float(Matrix Mat)
        {
            if (Mat.M != 1 | Mat.N != 1) throw (new ArgumentOutOfRangeException("Matrix-double Cast: Number of rows and columns must be 1!"));
            return (float)Mat.matrix[0, 0];
        }
        #endregion

        #region MATRIX UTILITIES
        #region GENERIC MATRIX UTILITIES
        /// <summary>
        /// Both bounds are inclusive, and Values must be exactly
        /// (toRow-fromRow+1)×(toColumn-fromColumn+1): rows 1..2 and columns 0..2 need a 2×3. The
        /// writes go straight into this matrix's array, so every Matrix sharing that array sees
        /// them.
        /// </summary>
        public void SetSubMatrix(int fromRow, int toRow, int fromColumn, int toColumn, Matrix Values)
        {
            if (toRow < fromRow | toColumn < fromColumn) throw (new Exception("Wrong index in expression"));
            if (fromRow < 0 | fromColumn < 0) throw (new Exception("Index into expression must be positive"));
            if (toRow > M - 1 | toColumn > N - 1) throw (new Exception("Index out of matrix bound"));
            if (Values.M != (1 + toRow - fromRow) | Values.N != (1 + toColumn - fromColumn)) throw (new Exception("Input matrix dimension don't agree"));
            for (int i = 0; i != Values.M; i++)
                for (int j = 0; j != Values.N; j++)
                    matrix[fromRow + i, fromColumn + j] = Values.matrix[i, j];
        }
        /// <summary>
        /// Same rules as the Matrix overload, for a raw array.
        /// </summary>
        public void SetSubMatrix(int fromRow, int toRow, int fromColumn, int toColumn, double[,] Values)
        {
            int iRow = Values.GetLength(0);
            int iCol = Values.GetLength(1);
            if (toRow < fromRow || toColumn < fromColumn) throw (new Exception("Wrong index in expression"));
            if (fromRow < 0 || fromColumn < 0) throw (new Exception("Index into expression must be positive"));
            if (toRow > M - 1 || toColumn > N - 1) throw (new Exception("Index out of matrix bound"));
            if (iRow != (1 + toRow - fromRow) || iCol != (1 + toColumn - fromColumn)) throw (new Exception("Input matrix dimension don't agree"));
            for (int i = 0; i < iRow; i++)
                for (int j = 0; j < iCol; j++)
                    matrix[fromRow + i, fromColumn + j] = Values[i, j];
        }
        /// <summary>
        /// Copies the inclusive block into a new matrix. Rows 1..2 of column 0 in a 4×4 give a 2×1
        /// copy.
        /// </summary>
        public Matrix GetSubMatrix(int fromRow, int toRow, int fromColumn, int toColumn)
        {
            if (toRow < fromRow | toColumn < fromColumn) throw (new Exception("Wrong index in expression"));
            if (fromRow < 0 | fromColumn < 0) throw (new Exception("Index into expression must be positive"));
            if (toRow > M - 1 | toColumn > N - 1) throw (new Exception("Index out of matrix bound"));
            Matrix Result = new Matrix(toRow - fromRow + 1, toColumn - fromColumn + 1);
            for (int i = 0; i < Result.M; i++)
                for (int j = 0; j < Result.N; j++)
                    Result.matrix[i, j] = matrix[fromRow + i, fromColumn + j];
            return Result;
        }
        /// <summary>
        /// Builds an M×1 column. Result[i] goes through the vector indexer, which writes row i
        /// because Result has one column.
        /// </summary>
        public Matrix GetColumn(int Column)
        {
            if (Column < 0 | Column > N - 1) throw (new ArgumentException("Column number is out of bound"));
            Matrix Result = new Matrix(M, 1);
            for (int i = 0; i < M; i++)
                    Result[i] = matrix[i, Column];
            return Result;
        }
        /// <summary>
        /// Frobenius norm, the square root of the sum of squares of all elements; [[3,4]] gives 5.
        /// </summary>
        public double Norm()
        {
            double Result = 0.0;
            int Nc = N;
            int Nr = M;
            for (int i = 0; i != Nr; i++)
                for (int j = 0; j != Nc; j++)
                    Result += Math.Pow(matrix[i, j], 2.0);
            return Math.Sqrt(Result);
        }
        public double Sum()
        {
            double Result = 0.0;
            int Nc = N;
            int Nr = M;
            for (int i = 0; i != Nr; i++)
                for (int j = 0; j != Nc; j++)
                    Result += matrix[i, j];
            return Result;
        }
        /// <summary>
        /// Starts from double.MaxValue, so an empty matrix returns MaxValue; a NaN element never
        /// wins the comparison.
        /// </summary>
        private double Min()
        {
            int Nc = N;
            int Nr = M;
            double Result = double.MaxValue;
            for (int i = 0; i != Nr; i++)
                for (int j = 0; j != Nc; j++)
                    if (matrix[i, j] < Result) Result = matrix[i, j];
            return Result;
        }
        /// <summary>
        /// Mirror of Min, starting from double.MinValue, the most negative finite double.
        /// </summary>
        private double Max()
        {
            int Nc = N;
            int Nr = M;
            double Result = double.MinValue;
            for (int i = 0; i != Nr; i++)
                for (int j = 0; j != Nc; j++)
                    if (matrix[i, j] > Result)
                        Result = matrix[i, j];
            return Result;
        }
        /// <summary>
        /// Returns an M×1 column with one value per row. Sum adds the entries, Abs adds their
        /// absolute values, and Frob takes the row's Euclidean length. For row [3,-4]: Sum -1, Abs
        /// 7, Frob 5.
        /// </summary>
        public Matrix RowNorm(NormType type)
        {
            if (this.matrix == null) throw new ArgumentOutOfRangeException("Can't compute norm of an unitialized matrix");
            double I = 0.0;
            double[] Result = new double[this.M];
            switch (type)
            {
                case NormType.Sum:
                    for (int i = 0; i != M; i++)
                    {
                        I = 0.0;
                        for (int j = 0; j != N; j++)
                            I += matrix[i, j];
                        Result[i] = I;
                    }
                    return new Matrix(Result);
                case NormType.Abs:
                    for (int i = 0; i != M; i++)
                    {
                        I = 0.0;
                        for (int j = 0; j != N; j++)
                            I += Math.Abs(matrix[i, j]);
                        Result[i] = I;
                    }
                    return new Matrix(Result);
                case NormType.Frob:
                    for (int i = 0; i != M; i++)
                    {
                        I = 0.0;
                        for (int j = 0; j != N; j++)
                            I += Math.Pow(matrix[i, j], 2.0);
                        Result[i] = Math.Sqrt(I);
                    }
                    return new Matrix(Result);
                default:
                    throw new ArgumentException("Method not yet implemented");
            }
        }
        /// <summary>
        /// Per-column counterpart, returned as an N×1 column vector rather than a row, because it
        /// is built through the double[] constructor.
        /// </summary>
        public Matrix ColumnNorm(NormType type)
        {
            if (this.matrix == null) throw new ArgumentOutOfRangeException("Can't compute norm of an unitialized matrix");
            double I = 0.0;
            double[] Result = new double[this.N];
            switch (type)
            {
                case NormType.Sum:
                    for (int j = 0; j != N; j++)
                    {
                        I = 0.0;
                        for (int i = 0; i != M; i++)
                            I += matrix[i, j];
                        Result[j] = I;
                    }
                    return new Matrix(Result);
                case NormType.Abs:
                    for (int j = 0; j != N; j++)
                    {
                        I = 0.0;
                        for (int i = 0; i != M; i++)
                            I += Math.Abs(matrix[i, j]);
                        Result[j] = I;
                    }
                    return new Matrix(Result);
                case NormType.Frob:
                    for (int j = 0; j != N; j++)
                    {
                        I = 0.0;
                        for (int i = 0; i != M; i++)
                            I += Math.Pow(matrix[i, j], 2.0);
                        Result[j] = Math.Sqrt(I);
                    }
                    return new Matrix(Result);
                default:
                    throw new ArgumentException("Method not yet implemented");
            }
        }
        /// <summary>
        /// Uses the left inverse (AᵀA)⁻¹Aᵀ when there are more rows than columns, and the right
        /// inverse Aᵀ(AAᵀ)⁻¹ otherwise, including the square case. Either way the Gram matrix is
        /// passed to Inv, which throws if it has an all-zero row.
        /// </summary>
        public Matrix PseudoInv()
        {
            if (M > N)
                return (Trans() * this).Inv() * Trans();
            return Trans() * ((this * Trans()).Inv());
        }
        /// <summary>
        /// Keeps every second row and column starting at 0, so an odd size drops the last line: 5×5
        /// becomes 2×2 from rows and columns 0 and 2. A dimension of 1 halves to 0, which the
        /// constructor rejects with ArgumentOutOfRangeException.
        /// </summary>
        public Matrix HalfDimension()//for pyramidal image analysis
        {
            Matrix Result = new Matrix(M / 2, N / 2); ;
            for (int k = 0; k != Result.M; k++)
                for (int j = 0; j != Result.N; j++)
                    Result.matrix[k, j] = matrix[2 * k, 2 * j];
            return Result;
        }
        /// <summary>
        /// Bilinear interpolation onto a grid twice as large, where output index k maps to source
        /// position k/2. For k=3, xd is 1.5, so source rows 1 and 2 each weigh 0.5. An even k lands
        /// exactly on a source row, whose neighbour gets weight 0.
        /// </summary>
        public Matrix DoubleDimension()//for pyramidal image analysis
        {
            Matrix Result = new Matrix(M * 2, N * 2);
            for (int k = 0; k != Result.M; k++)
            {
                for (int j = 0; j != Result.N; j++)
                {
                    double xd = k / 2.0;
                    double yd = j / 2.0;
                    int xi = (int)xd;
                    int yi = (int)yd;
                    double P_Xplus = xd - xi;
                    double P_Yplus = yd - yi;
                    int Xi_plus;
                    int Yi_plus;
                    // At the last source row or column the neighbour is clamped to itself, so the
                    // final output lines copy the edge instead of reading past it.
                    if (xi >= M - 1)
                        Xi_plus = xi;
                    else
                        Xi_plus = xi + 1;
                    if (yi >= N - 1)
                        Yi_plus = yi;
                    else
                        Yi_plus = yi + 1;
                    Result.matrix[k, j] = (1.0 - P_Xplus) * (1.0 - P_Yplus) * matrix[xi, yi]
                                          + P_Xplus * (1.0 - P_Yplus) * matrix[Xi_plus, yi]
                                          + (1.0 - P_Xplus) * P_Yplus * matrix[xi, Yi_plus]
                                          + P_Xplus * P_Yplus * matrix[Xi_plus, Yi_plus];
                }
            }
            return Result;
        }
        /// <summary>
        /// Fresh N×M copy with rows and columns exchanged.
        /// </summary>
        public Matrix Trans()
        {
            Matrix Result = new Matrix(N, M);
            for (int i = 0; i != M; i++)
                for (int j = 0; j != N; j++)
                    Result.matrix[j, i] = matrix[i, j];
            return Result;
        }
        /// <summary>
        /// Computes AᵀA (N×N) without forming the transpose: entry (i,j) is the dot product of
        /// columns i and j. The result is symmetric, so only the upper triangle j≥i is summed and
        /// then mirrored. The += relies on new Matrix(N) starting at zero.
        /// </summary>
        public Matrix ProdTrans()
        {
            Matrix Result = new Matrix(N);
            for (int i = 0; i != N; i++)
                for (int j = i; j != N; j++)
                {
                    for (int k = 0; k != M; k++)
                        Result.matrix[i, j] += matrix[k, i] * matrix[k, j];
                    Result.matrix[j, i] = Result.matrix[i, j];
                }
            return Result;
        }
        /// <summary>
        /// Anticlockwise quarter turn: row j of the result is source column N-1-j.
        /// [[1,2,3],[4,5,6]] becomes the 3×2 [[3,6],[2,5],[1,4]].
        /// </summary>
        public Matrix Rotate90CCW()
        {
            int Nrow = M;
            int Ncol = N;
            Matrix Result = new Matrix(Ncol, Nrow);
            for (int j = 0; j != Ncol; j++)
            {
                int F = Ncol - j - 1;
                for (int i = 0; i != Nrow; i++)
                    Result[j, i] = matrix[i, F];
            }
            return Result;
        }
        /// <summary>
        /// Half turn: element (i,j) comes from (M-1-i, N-1-j), and the shape stays M×N.
        /// </summary>
        public Matrix Rotate180CCW()
        {
            int Nrow = M;
            int Ncol = N;
            Matrix Result = new Matrix(Nrow, Ncol);
            for (int i = 0; i != Nrow; i++)
            {
                int F = Nrow - i - 1;
                for (int j = 0; j != Ncol; j++)
                    Result[i, j] = matrix[F, Ncol - j - 1];
            }
            return Result;
        }
        /// <summary>
        /// Three anticlockwise quarter turns, the same as one clockwise turn: row j of the result
        /// is source column j read bottom to top. [[1,2,3],[4,5,6]] becomes [[4,1],[5,2],[6,3]].
        /// </summary>
        public Matrix Rotate270CCW()
        {
            int Nrow = M;
            int Ncol = N;
            Matrix Result = new Matrix(Ncol, Nrow);
            for (int i = 0; i != Nrow; i++)
            {
                int F = Nrow - i - 1;
                for (int j = 0; j != Ncol; j++)
                    Result[j, i] = matrix[F, j];
            }
            return Result;
        }
        /// <summary>
        /// A clockwise turn equals the complementary anticlockwise one: 90° clockwise is 270°
        /// anticlockwise.
        /// </summary>
        public Matrix Rotate90CW()
        {
            return this.Rotate270CCW();
        }
        public Matrix Rotate180CW()
        {
            return this.Rotate180CCW();
        }
        public Matrix Rotate270CW()
        {
            return this.Rotate90CCW();
        }
        /// <summary>
        /// Mirrors the columns, so row [1,2,3] becomes [3,2,1].
        /// </summary>
        public Matrix FlipLeftRight()
        {
            int Nrow = M;
            int Ncol = N;
            Matrix Result = new Matrix(Nrow, Ncol);
            for (int j = 0; j != Ncol; j++)
            {
                int F = Ncol - j - 1;
                for (int i = 0; i != Nrow; i++)
                    Result[i, j] = matrix[i, F];
            }
            return Result;
        }
        /// <summary>
        /// Mirrors the rows, so the first and last rows trade places.
        /// </summary>
        public Matrix FlipUpDown()
        {
            int Nrow = M;
            int Ncol = N;
            Matrix Result = new Matrix(Nrow, Ncol);
            for (int i = 0; i != Nrow; i++)
            {
                int F = Nrow - i - 1;
                for (int j = 0; j != Ncol; j++)
                    Result[i, j] = matrix[F, j];
            }
            return Result;
        }
        /// <summary>
        /// Weighted AᵀA, with entry (i,j) = Σ_k w_k·a_ki·a_kj. Weight must be an M×1 column whose
        /// entry k scales row k's contribution. The result is symmetric, so only the upper triangle
        /// is summed and mirrored.
        /// </summary>
        public Matrix ProdTrans(Matrix Weight)
        {
            if (Weight.M != M | Weight.N != 1) throw (new ArgumentOutOfRangeException("Matrix Product: Weight matrix has wrong dimension"));
            Matrix Result = new Matrix(N);
            for (int i = 0; i != N; i++)
                for (int j = i; j != N; j++)
                {
                    for (int k = 0; k != M; k++)
                        Result.matrix[i, j] += matrix[k, i] * matrix[k, j] * Weight.matrix[k, 0];
                    Result.matrix[j, i] = Result.matrix[i, j];
                }
            return Result;
        }
        /// <summary>
        /// Gets inverse using LU decomposition
        /// </summary>
        /// <returns></returns>
        public Matrix Inv()
        {
            // Copies into (Dim+1)×(Dim+1) arrays because ludcmp and lubksb index from 1; row and
            // column 0 go unused.
            if (M != N) throw (new ArgumentOutOfRangeException("Matrix Inverse: Can't invert non square matrix"));
            int Dim = M;
            double[,] NRmatrix = new double[Dim + 1, Dim + 1];
            for (int p = 0; p < Dim; p++)
                for (int k = 0; k < Dim; k++)
                    NRmatrix[(p + 1), (k + 1)] = matrix[p, k];
            double[,] Inverse = new double[Dim + 1, Dim + 1];
            double Dum = 0.0;
            double[] Column = new double[Dim + 1];
            int i, j;
            int[] index = new int[Dim + 1];
            // ludcmp factors NRmatrix in place into L and U and records its row swaps in index; a
            // matrix with an all-zero row throws from inside it.
            if (!ludcmp(ref NRmatrix, Dim, ref index, ref Dum)) throw (new ArgumentOutOfRangeException("Matrix Inverse: Unhandled problems in LUDCMP"));//Error in LUDCMP
            // Column j of the inverse solves A·x = e_j, so each unit vector is solved against the
            // same factorisation and stored as column j.
            for (j = 1; j <= Dim; j++)
            {
                for (i = 1; i <= Dim; i++) Column[i] = 0.0;
                Column[j] = 1.0;
                lubksb(ref NRmatrix, Dim, ref index, Column);
                for (i = 1; i <= Dim; i++) Inverse[i, j] = Column[i];
            }
            // Shifts the result back from 1-based to 0-based storage.
            Matrix Result = new Matrix(Dim);
            for (int p = 0; p < Dim; p++)
                for (int k = 0; k < Dim; k++)
                    Result.matrix[p, k] = Inverse[p + 1, k + 1];
            return Result;
        }
        /// <summary>
        /// Derivate by central scheme
        /// </summary>
        /// <param name="direction"></param>
        /// <returns></returns>
        public Matrix Derivate(MatrixDirection direction)
        {
            // Row takes differences along each row, across its columns; Column takes differences
            // down each column.
            switch (direction)
            {
                case MatrixDirection.Row:
                    return this.DerivateRow();
                case MatrixDirection.Column:
                    return this.DerivateColumn();
                default: throw new Exception("Wrong Direction");
            }
        }
        /// <summary>
        /// Derivate by central scheme
        /// </summary>
        /// <param name="direction"></param>
        /// <returns></returns>
        public Matrix Derivate(MatrixDirection direction, double step)
        {
            // A step of 1 skips the division, which would change nothing; any other step scales
            // the unit-spacing differences by 1/step.
            if (step == 1)
                return Derivate(direction);
            switch (direction)
            {
                case MatrixDirection.Row:
                    return this.DerivateRow() / step;
                case MatrixDirection.Column:
                    return this.DerivateColumn() / step;
                default: throw new Exception("Wrong Direction");
            }
        }
        /// <summary>
        /// Derivate by central scheme
        /// </summary>
        /// <returns></returns>
        private Matrix DerivateRow()
        {
            // Central differences along each row, one-sided at both ends; at least two columns are
            // needed. Row [1,4,9,16] gives [3,4,6,7]: 4-1, (9-1)/2, (16-4)/2 and 16-9.
            int Nr = this.M;
            int Nc = this.N;
            Matrix Result = new Matrix(Nr, Nc);
            int Ivec;
            int Ivec2;
            int endC = Nc - 1;
            int endCM = endC - 1;
            for (int i = 0; i != Nr; i++)
            {
                Result.matrix[i, 0] = matrix[i, 1] - matrix[i, 0];
                Result.matrix[i, endC] = matrix[i, endC] - matrix[i, endCM];
            }
            // The interior loop covers columns 1 to N-2; with exactly two columns it does nothing,
            // and both columns keep their one-sided value.
            for (int j = 1; j != endC; j++)
            {
                Ivec = j - 1;
                Ivec2 = j + 1;
                for (int i = 0; i != Nr; i++)
                    Result.matrix[i, j] = (matrix[i, Ivec2] - matrix[i, Ivec]) / 2;
            }
            return Result;
        }
        /// <summary>
        /// Derivate by central scheme
        /// </summary>
        /// <returns></returns>
        private Matrix DerivateColumn()
        {
            // Same scheme down each column, needing at least two rows; in the interior loop below,
            // j walks rows and i walks columns.
            int Nr = this.M;
            int Nc = this.N;
            Matrix Result = new Matrix(Nr, Nc);
            int Ivec;
            int Ivec2;
            int endR = Nr - 1;
            int endRM = endR - 1;
            for (int i = 0; i != Nc; i++)
            {
                Result.matrix[0, i] = matrix[1, i] - matrix[0, i];
                Result.matrix[endR, i] = matrix[endR, i] - matrix[endRM, i];
            }
            for (int j = 1; j != endR; j++)
            {
                Ivec = j - 1;
                Ivec2 = j + 1;
                for (int i = 0; i != Nc; i++)
                    Result.matrix[j, i] = (matrix[Ivec2, i] - matrix[Ivec, i]) / 2;
            }
            return Result;
        }
        #endregion
        #region COVERSION
        //ConvertToBitmap
        public unsafe Bitmap ConvertToBitmap()
        {
            // The row count becomes the bitmap height and the column count its width, so element
            // (i,j) becomes the pixel at x=j, y=i.
            int iRow = M;
            int iCol = N;
            Bitmap bmp = new Bitmap(iCol, iRow, PixelFormat.Format8bppIndexed);
            SetGreyPalette(bmp);
            Rectangle r = new Rectangle(0, 0, iCol, iRow);
            BitmapData rgb = bmp.LockBits(r, ImageLockMode.WriteOnly, bmp.PixelFormat);
            int Stride = rgb.Stride;
            // Writes one byte per pixel through a raw pointer into the locked pixel buffer;
            // building this requires unsafe code to be enabled.
            byte* p = (byte*)rgb.Scan0.ToPointer();
            // Each scan line is Stride bytes long, which GDI+ pads to a multiple of four. After
            // writing Width bytes the pointer skips the padding: width 5 with stride 8 skips 3.
            int nOffset = Stride - bmp.Width;
            int nWidth = bmp.Width;
            for (int i = 0; i < bmp.Height; ++i)
            {
                // Each double becomes a byte index with no rounding or clamping, so values are
                // meant to lie in 0..255; 127.9 is stored as 127.
                for (int j = 0; j < nWidth; ++j)
                {
                    *p = (byte)(matrix[i, j]);
                    ++p;
                }
                p += nOffset;
            }
            // UnlockBits commits the written pixels to the bitmap and must run before the bitmap
            // is used.
            bmp.UnlockBits(rgb);
            return bmp;
        }
        /// <summary>
        /// Maps each value v to (v + offset) * scale before the byte conversion; offset 0 with
        /// scale 1 is handed to the plain overload.
        /// </summary>
        private unsafe Bitmap ConvertToBitmap(double offset, double scale)
        {
            if (scale == 1.0 & offset == 0.0) return ConvertToBitmap();
            int iRow = M;
            int iCol = N;
            Bitmap bmp = new Bitmap(iCol, iRow, PixelFormat.Format8bppIndexed);
            SetGreyPalette(bmp);
            Rectangle r = new Rectangle(0, 0, iCol, iRow);
            BitmapData rgb = bmp.LockBits(r, ImageLockMode.WriteOnly, bmp.PixelFormat);
            int Stride = rgb.Stride;
            byte* p = (byte*)rgb.Scan0.ToPointer();
            int nOffset = Stride - bmp.Width;
            int nWidth = bmp.Width;
            for (int i = 0; i < bmp.Height; ++i)
            {
                for (int j = 0; j < nWidth; ++j)
                {
                    *p = (byte)((matrix[i, j] + offset) * scale);
                    ++p;
                }
                p += nOffset;
            }
            bmp.UnlockBits(rgb);
            return bmp;
        }
        /// <summary>
        /// Gives an 8-bit indexed bitmap a grey palette, so that index c shows as grey level c
        /// </summary>
        private static void SetGreyPalette(Bitmap bmp)
        {
            // Palette returns a copy, so it is edited and then assigned back; without that
            // assignment the bitmap would keep its old palette.
            ColorPalette palette = bmp.Palette;
            for (int c = 0; c != 256; c++) palette.Entries[c] = Color.FromArgb(c, c, c);
            bmp.Palette = palette;
        }
        /// <summary>
        /// With findLimits, the value range is stretched onto 0..255 using offset -min and scale
        /// 255/(max-min). For min 10 and max 60 the scale is 5.1, so 35 maps to (35-10)·5.1 = 127.5
        /// and is stored as 127.
        /// </summary>
        public Bitmap ConvertToBitmap(bool findLimits)
        {
            if (findLimits)
            {
                double maxVal = this.Max();
                double minVal = this.Min();
                double scale = 255.0 / (maxVal - minVal);
                // A constant matrix gives max-min = 0 and an infinite scale. Scale then falls back
                // to 1, and the values are only shifted so that the minimum sits at 0.
                if (scale == 0.0 || double.IsInfinity(scale)) scale = 1.0;
                return ConvertToBitmap(-minVal, scale);
            }
            else
                return ConvertToBitmap();
        }
        #endregion
        #region STATS
        #region MATRIX STATISTICS
        //RMS    
        public double RMS()
        {
            // Root mean square over all M·N elements: [[3,4]] gives sqrt(25/2) ≈ 3.54. A null
            // matrix gives 0/0, which is NaN.
            double Val = 0.0;
            for (int i = 0; i != M; i++)
                for (int j = 0; j != N; j++)
                    Val += matrix[i, j] * matrix[i, j];
            return Math.Sqrt(Val / (M * N));
        }
        /// <summary>
        /// With rowRMS, takes each row's RMS and then the RMS of those values; since every row has
        /// N elements, this matches the overall RMS up to rounding.
        /// </summary>
        public double RMS(bool rowRMS)
        {
            if (rowRMS)
            {
                double Val = 0.0;
                Matrix Result = new Matrix(M, 1);
                for (int i = 0; i != M; i++)
                {
                    Val = 0.0;
                    for (int j = 0; j != N; j++)
                        Val += matrix[i, j] * matrix[i, j];
                    Result.matrix[i, 0] = Math.Sqrt(Val / N);
                }
                return Result.RMS();
            }
            return this.RMS();
        }
        //Mean
        public double Mean()
        {
            // Arithmetic mean over all elements; NaN for a null matrix.
            double Result = 0.0;
            for (int i = 0; i != M; i++)
                for (int j = 0; j != N; j++)
                    Result += matrix[i, j];
            return Result / (M * N);
        }
        /// <summary>
        /// Averages the per-row means; with equal row lengths this matches Mean() up to rounding.
        /// </summary>
        public double RowMean()
        {
            double Row;
            Matrix Result = new Matrix(M, 1);
            for (int i = 0; i != M; i++)
            {
                Row = 0.0;
                for (int j = 0; j != N; j++)
                    Row += matrix[i, j];
                Result.matrix[i, 0] = Row / N;
            }
            return Result.Mean();
        }
        /// <summary>
        /// Same with columns, collected in a 1×N row of column means.
        /// </summary>
        public double ColumnMean()
        {
            double Col;
            Matrix Result = new Matrix(1, N);
            for (int i = 0; i != N; i++)
            {
                Col = 0.0;
                for (int j = 0; j != M; j++)
                    Col += matrix[j, i];
                Result.matrix[0, i] = Col / M;
            }
            return Result.Mean();
        }
        //Std
        public double Std()
        {
            // Population standard deviation, dividing by M·N rather than M·N-1: subtracts the mean
            // from every element and takes the RMS of the deviations. [[1,3]] has mean 2,
            // deviations ±1 and result 1.
            double Mean = this.Mean();
            return (this - Mean).RMS();
        }
        #endregion
        #region MATRIX STORAGE MANIPULATION
        /// <summary>
        /// Clears the array in place, which affects every Matrix sharing it.
        /// </summary>
        public void ResetToZeros()
        {
            int Nc = N;
            int Nr = M;
            for (int i = 0; i < Nr; i++)
                for (int j = 0; j < Nc; j++)
                    matrix[i, j] = 0.0;
        }
        /// <summary>
        /// Solves A·x = b by Gaussian elimination with partial pivoting, in place. This matrix is
        /// reduced to upper-triangular form, and vec's storage ends up holding x. Both arrays are
        /// shared with the caller, so pass clones if the originals are still needed.
        /// </summary>
        public void SolveLinear(Matrix vec)
        {
            if (vec.N != 1) throw new InvalidOperationException("wrong vector dimension");
            if (this.M != this.N || this.M != vec.M) throw new InvalidOperationException("Matrix not quadratic or vector dimension mismatch");
            for (int j = 0; j < this.M - 1; j++)//make sure matrix is in upper triangular form using Guassian elimination with pivoting
            {
                // Picks the row at or below j with the largest absolute entry in column j, so the
                // divisor below is as large as possible.
                int pivot = j;
                double cache = Math.Abs(matrix[j, j]);
                 for (int i = j; i < this.M; i++)
                   if (Math.Abs(matrix[i, j]) > cache)
                  {
                      cache = Math.Abs(matrix[i, j]);
                      pivot = i;
                    }
                 SwapRow(j, pivot);//swap rows so matrix[j][j] has biggest absolute value below or in row j
                 vec.SwapRow(j, pivot);//swap entries in vector
                 for (int i = j + 1; i < this.M; i++)//do gaussian elimination
                   {
                     // factor is chosen so that row i's entry in column j becomes zero: rows [2,1]
                     // and [4,5] give factor 2 and the new row [0,3]. The same step is applied to
                     // vec so the system keeps its solution.
                     double factor = matrix[i, j] / matrix[j, j];
                     for (int k = 0; k < this.N; k++)
                         this.matrix[i, k] -= factor * matrix[j, k];
                     vec[i, 0] -= factor * vec[j, 0];
                   }
              }
             for (int i = this.M - 1; i >= 0; i--)//backward substitution
             {
                 // Works from the last row upward. Entries of vec below row i already hold solved
                 // unknowns and are subtracted before dividing by the diagonal. A zero diagonal
                 // gives infinity or NaN, not an exception.
                 double root = vec[i, 0];
                   for (int j = this.N - 1; j > i; j--)
                   {
                      root -= this.matrix[i, j] * vec[j, 0];
                  }
                   vec[i, 0] = root / this.matrix[i, i];
             }
         }
        /// <summary>
        /// Exchanges two rows in place; swapping a row with itself returns at once.
        /// </summary>
        public void SwapRow(int r1, int r2)
        {
            if (r1 == r2) return;
            for (int i = 0; i < this.N; i++)
            {
                double temp = matrix[r1, i];
                matrix[r1, i] = matrix[r2, i];
                matrix[r2, i] = temp;
            }
        }
        public void SwapColumn(int c1, int c2)
        {
            if (c1 == c2) return;
            for (int i = 0; i < this.M; i++)
            {
                double temp = matrix[i, c1];
                matrix[i,c1] = matrix[i,c2];
                matrix[i,c2] = temp;
            }
        }
        /// <summary>
        /// Gathers rows by index, so new row i is old row index[i]: index [2,0,1] on rows a,b,c
        /// gives c,a,b. A repeated index duplicates a row, and an index outside 0..M-1 throws
        /// IndexOutOfRangeException.
        /// </summary>
        public void SortRow(int[] index)
        {
            int Nc = N;
            int Nr = M;
            if (index.Length != Nr) throw (new ArgumentException("Indices length and Row size don't agree"));
            int Ind;
            Matrix Result = new Matrix(Nr, Nc);
            for (int i = 0; i != Nr; i++)
            {
                Ind = index[i];
                for (int j = 0; j != Nc; j++)
                Result[i, j] = matrix[Ind, j];
            }
            // Replaces the storage with a new array (the cast makes one more copy), so any other
            // Matrix that shared the old array keeps the old order.
            matrix = (double[,])Result;
        }
        /// <summary>
        /// Column counterpart of SortRow: new column i is old column index[i].
        /// </summary>
        public void SortColumn(int[] index)
        {
            int Nc = N;
            int Nr = M;
            if (index.Length != Nc) throw (new ArgumentException("Indices length and Column size don't agree"));
            int Ind;
            Matrix Result = new Matrix(Nr, Nc);
            for (int i = 0; i != Nc; i++)
            {
                Ind = index[i];
                for (int j = 0; j != Nr; j++)
                    Result[j, i] = matrix[j, Ind];
            }
            matrix = (double[,])Result;
        }
        /// <summary>
        /// Keeps every element but changes the shape. Row order reads and writes row by row: the
        /// 2×3 [[1,2,3],[4,5,6]] becomes the 3×2 [[1,2],[3,4],[5,6]]. Column order reads and writes
        /// column by column, so the same input becomes [[1,5],[4,3],[2,6]].
        /// </summary>
        public void Reshape(int Rows, int Columns, MatrixDirection Direction)
        {
            int M = this.M;
            int N = this.N;
            if (M * N != Rows * Columns) throw new ArgumentException("The two matrices have different number of elements");
            Matrix tmp = new Matrix(Rows, Columns);
            int kd = 0;
            int qd = 0;
            // A Direction other than Row or Column matches no case and leaves tmp all zeros.
            switch (Direction)
            {
                case MatrixDirection.Row:
                    for (int i = 0; i != M; i++)
                        for (int j = 0; j != N; j++)
                        {
                            tmp[kd, qd] = matrix[i, j];
                            ++qd;
                            if (qd == Columns)
                            {
                                qd = 0;
                                ++kd;
                            }
                        }
                    break;
                case MatrixDirection.Column:
                    for (int j = 0; j != N; j++)
                        for (int i = 0; i != M; i++)
                        {
                            tmp[kd, qd] = matrix[i, j];
                            ++kd;
                            if (kd == Rows)
                            {
                                kd = 0;
                                ++qd;
                            }
                        }
                    break;
            }
            // As in the sort methods, a fresh array is assigned, so copies that shared the old
            // array are unaffected.
            matrix = (double[,])tmp;
        }
        /// <summary>
        /// Accepts any mix of row and column vectors of equal length, because the single-index
        /// indexer hides the orientation.
        /// </summary>
        public static double Dot(Matrix lhs, Matrix rhs)
        {
            if (!lhs.isVector | !rhs.isVector) throw (new InvalidOperationException("Dotproduct only possible for two equal n x 1 matrices"));
            if (lhs.Length != rhs.Length) throw (new ArgumentOutOfRangeException("Can't use vector with different element number"));
            double Result = 0.0;
            for (int i = 0; i != lhs.Length; i++)
                Result += rhs[i] * lhs[i];
            return Result;
        }
        public static double Dot(double[] lhs, double[] rhs)
        {
            if (lhs.Length != rhs.Length) throw (new ArgumentOutOfRangeException("Can't use vector with different element number"));
            double Result = 0.0;
            for (int i = 0; i != lhs.Length; i++)
                Result += rhs[i] * lhs[i];
            return Result;
        }
        public static double Norm(Matrix mat)
        {
            return mat.Norm();
        }
        /// <summary>
        /// Euclidean length, the square root of the sum of squares.
        /// </summary>
        public static double Norm(double[] vect)
        {
            double Result = 0.0;
            int N = vect.Length;
            for (int i = 0; i < N; i++)
                Result += vect[i] * vect[i];
            return Math.Sqrt(Result);
        }
        /// <summary>
        /// Frobenius norm of a raw array, computed the same way as the instance Norm().
        /// </summary>
        public static double Norm(double[,] mat)
        {
            double Result = 0.0;
            int N = mat.GetLength(0);
            int M = mat.GetLength(1);
            for (int i = 0; i < N; i++)
                for (int j = 0; j < M; j++)
                    Result += mat[i, j] * mat[i, j];
            return Math.Sqrt(Result);
        }
        #endregion
         #region MATRIX MATH UTILITIES
        /// <summary>
        /// Skew-symmetric matrix [v]×, such that CrossMatrix(a) * b equals a × b; its row 0 gives
        /// a1·b2 - a2·b1.
        /// </summary>
        public static Matrix CrossMatrix(double[] v)
        {
            if (v.Length != 3) throw new Exception("Length must be 3");
            Matrix Result = new Matrix(3, 3);
            Result.matrix[0, 1] = -v[2];
            Result.matrix[0, 2] = +v[1];
            Result.matrix[1, 0] = +v[2];
            Result.matrix[1, 2] = -v[0];
            Result.matrix[2, 0] = -v[1];
            Result.matrix[2, 1] = +v[0];
            return Result;
        }
        /// <summary>
        /// Two-element vectors are taken to lie in the plane with a zero third component, so only
        /// the z entry can be non-zero: (1,0) × (0,1) gives (0,0,1). The result is a 3×1 column.
        /// </summary>
        public static Matrix Cross(Matrix lhs, Matrix rhs)
        {
            if (!lhs.isVector | !rhs.isVector) throw (new InvalidOperationException("Crossproduct only possible for two equal n x 1 matrices"));
            if (lhs.Length != rhs.Length) throw (new ArgumentOutOfRangeException("Can't use vector with different element number"));
            if (lhs.Length > 3 | lhs.Length < 2) throw (new ArgumentOutOfRangeException("Can't use vector with size grater than 3 or less than 2"));
            double[] result = new double[3];
            if (lhs.Length == 2)
            {
                result[0] = 0.0;
                result[1] = 0.0;
            }
            else
            {
                result[0] = lhs[1] * rhs[2] - lhs[2] * rhs[1];
                result[1] = -(lhs[0] * rhs[2] - lhs[2] * rhs[0]);
            }
            result[2] = lhs[0] * rhs[1] - lhs[1] * rhs[0];
            return new Matrix(result);
        }
        /// <summary>
        /// Array version with the same rules, returning a length-3 array.
        /// </summary>
        public static double[] Cross(double[] lhs, double[] rhs)
        {
            if (lhs.Length != rhs.Length) throw (new ArgumentOutOfRangeException("Can't use vector with different element number"));
            if (lhs.Length > 3 | lhs.Length < 2) throw (new ArgumentOutOfRangeException("Can't use vector with size grater than 3 or less than 2"));
            double[] result = new double[3];
            if (lhs.Length == 2)
            {
                result[0] = 0.0;
                result[1] = 0.0;
            }
            else
            {
                result[0] = lhs[1] * rhs[2] - lhs[2] * rhs[1];
                result[1] = -(lhs[0] * rhs[2] - lhs[2] * rhs[0]);
            }
            result[2] = lhs[0] * rhs[1] - lhs[1] * rhs[0];
            return result;
        }
        /// <summary>
        /// Square matrix with diagVal on the diagonal and zeros elsewhere.
        /// </summary>
        public static Matrix Diag(double[] diagVal)
        {
            int Nel = diagVal.Length;
            Matrix Result = new Matrix(Nel, Nel);
            for (int i = 0; i != Nel; i++)
                Result.matrix[i, i] = diagVal[i];
            return Result;
        }
        #region Space Utils
        /// <summary>
        /// LU factorisation in place by Crout's method with scaled partial pivoting, on 1-based
        /// arrays of size n+1. On return, a holds L below the diagonal (its unit diagonal is
        /// implied) and U on and above it. indx[j] records the row swapped into position j, and d
        /// is +1 or -1 for an even or odd number of swaps.
        /// </summary>
        private static bool ludcmp(ref double[,] a, int n, ref int[] indx, ref double d)
        {
            // A pivot that comes out exactly zero is replaced by this smallest positive double
            // instead.
            const double TINY = double.Epsilon;
            int i, imax = 0, j, k;
            double big, dum, sum, temp;
            double[] vv = new double[n + 1];
            d = 1.0;
            // vv stores the reciprocal of each row's largest absolute entry, so pivots are judged
            // by size relative to their own row; a row of all zeros throws here as singular.
            for (i = 1; i <= n; i++)
            {
                big = 0.0;
                for (j = 1; j <= n; j++)
                    if ((temp = Math.Abs(a[i, j])) > big) big = temp;
                if (big == 0.0)
                {
                    throw new ArgumentOutOfRangeException("Matrix Inverse: Matrix is singular");
                }
                vv[i] = 1.0 / big;
            }
            for (j = 1; j <= n; j++)
            {
                // Computes the U entries above the diagonal in column j.
                for (i = 1; i < j; i++)
                {
                    sum = a[i, j];
                    for (k = 1; k < i; k++) sum -= a[i, k] * a[k, j];
                    a[i, j] = sum;
                }
                big = 0.0;
                // Then computes the diagonal and the entries below it; each candidate is weighted
                // by vv, and >= lets the later row win a tie.
                for (i = j; i <= n; i++)
                {
                    sum = a[i, j];
                    for (k = 1; k < j; k++) sum -= a[i, k] * a[k, j];
                    a[i, j] = sum;
                    if ((dum = vv[i] * Math.Abs(sum)) >= big)
                    {
                        big = dum;
                        imax = i;
                    }
                }
                // Swaps whole rows, flips the parity in d and moves the row's scale factor along
                // with the row.
                if (j != imax)
                {
                    for (k = 1; k <= n; k++)
                    {
                        dum = a[imax, k];
                        a[imax, k] = a[j, k];
                        a[j, k] = dum;
                    }
                    d = -(d);
                    vv[imax] = vv[j];
                }
                indx[j] = imax;
                if (a[j, j] == 0.0) a[j, j] = TINY;
                // Divides the entries below the pivot by it to form column j of L; the last column
                // has nothing below.
                if (j != n)
                {
                    dum = 1.0 / (a[j, j]);
                    for (i = j + 1; i <= n; i++) a[i, j] *= dum;
                }
            }
            return true;
        }
        /// <summary>
        /// Solves A·x = b with the factors from ludcmp, overwriting b with x. The forward pass
        /// applies the recorded row swaps while solving L·y = b, and ii marks the first non-zero
        /// entry so the leading zeros of a unit vector cost nothing. The backward pass solves U·x =
        /// y.
        /// </summary>
        private static void lubksb(ref double[,] a, int n, ref int[] indx, double[] b)
        {
            int i, ii = 0, ip, j;
            double sum;
            for (i = 1; i <= n; i++)
            {
                ip = indx[i];
                sum = b[ip];
                b[ip] = b[i];
                if (ii != 0)
                    for (j = ii; j <= i - 1; j++) sum -= a[i, j] * b[j];
                else if (sum != 0.0)
                    ii = i;
                b[i] = sum;
            }
            for (i = n; i >= 1; i--)
            {
                sum = b[i];
                for (j = i + 1; j <= n; j++) sum -= a[i, j] * b[j];
                b[i] = sum / a[i, i];
            }
        }
        /// <summary>
        /// Fills an n×n matrix with 1..n², choosing one of three constructions by n; n must be at
        /// least 1, since size 0 throws in the constructor.
        /// </summary>
        public static Matrix Magic(int n)
        {
            Matrix M = new Matrix(n, n);
            if (n % 2 == 1)//odd case
            {
                // Odd n uses a closed formula. For n=3, j is 2 and k is 4, so (0,0) gets
                // 3·((0+0+2) mod 3) + ((0+0+4) mod 3) + 1 = 8, and row 0 reads 8, 1, 6.
                int j = ((n + 1) / 2);
                int k = n + 1;
                for (int row = 0; row < n; row++)
                {
                    for (int col = 0; col < n; col++)
                    {
                        M[row, col] = n * ((row + col + j) % n) + ((row + 2 * col + k) % n) + 1;
                    }
                }
            }
            else if (n % 4 == 0)//doubly even n = 4k
            {
                // For n divisible by 4, j is the row here. Cells where ((index+1)/2) mod 2 agrees
                // for row and column take the reversed count n²-n·j-i; the others take the natural
                // order n·j+i+1. For n=4, (0,0) gets 16 and (0,1) gets 2.
                for (int i = 0; i < n; i++)
                    for (int j = 0; j < n; j++)
                        if (((j + 1) / 2) % 2 == ((i + 1) / 2) % 2)                // same value
                            M[j, i] = n * n - n * j - i;
                        else
                            M[j, i] = n * j + i + 1;
            }
            else
            {
                // Otherwise n = 4m+2. The square of order k = n/2 is built and placed four times,
                // offset by 0 top-left, 2k² top-right, 3k² bottom-left and k² bottom-right, so the
                // values cover 1..n². Selected cells are then exchanged between the top and bottom
                // halves. For n=6, k is 3 and m is 1.
                int k = n / 2;
                int m = (n - 2) / 4;

                Matrix magic = Magic(k);

                for (int col = 0; col < k; col++)
                    for (int row = 0; row < k; row++)
                    {
                        double magic_element = magic[row, col];
                        M[row, col] = magic_element;
                        M[row, col + k] = magic_element + 2 * k * k;
                        M[row + k, col] = magic_element + 3 * k * k;
                        M[row + k, col + k] = magic_element + k * k;
                    }

                // For each top-half row r, swaps the first m columns, and the columns from n-m+1
                // to the end, with row r+k. The first index of M is the row here, despite the loop
                // names.
                for (int col = 0; col < k; col++)
                {
                    for (int row = 0; row < m; row++)
                    {
                        double temp = M[col, row];
                        M[col, row] = M[col + k, row];
                        M[col + k, row] = temp;
                    }
                    for (int row = n - m + 1; row < n; row++)
                    {
                        double temp = M[col, row];
                        M[col, row] = M[col + k, row];
                        M[col + k, row] = temp;
                    }
                }

                // Finally swaps the cells at columns 0 and m of row m with the ones below them in
                // row m+k.
                double temp1 = M[m, 0];
                M[m, 0] = M[m + k, 0];
                M[m + k, 0] = temp1;
                temp1 = M[m, m];
                M[m, m] = M[m + k, m];
                M[m + k, m] = temp1;
            }
            return M;
        }

        /// <summary>
        /// Delegates to an LUDecomposition built from this matrix.
        /// </summary>
        public double Determinant()
        {

            return new LUDecomposition(this).Determinant();
        }
        public int Rank()
        {
            return new SVD(this).Rank();
        }
        public double Condition()
        {
            return new SVD(this).Condition();
        }
        /// <summary>
        /// Sums the main diagonal up to the shorter dimension, so a non-square matrix is accepted:
        /// a 2×3 sums (0,0) and (1,1).
        /// </summary>
        public double Trace()
        {
            double Result = 0.0;
            int K = Math.Min(M, N);
            for (int i = 0; i < K; i++)
                Result += matrix[i, i];
            return Result;
        }
        #endregion
        #endregion
        #endregion
        #endregion
        #region MISCELLANEOUS
        /// <summary>
        /// Deep copy into a new array, boxed as object, so callers cast back with (Matrix). A null
        /// matrix throws here, because the two-argument constructor rejects size 0.
        /// </summary>
        public object Clone()
        {
            int M = this.M;
            int N = this.N;
            Matrix Result = new Matrix(M, N);
            for (int i = 0; i != M; i++)
                for (int j = 0; j != N; j++)
                    Result.matrix[i, j] = matrix[i, j];
            return Result;
        }
        #endregion
        #region BINARY SERIALIZATION
        /// <summary>
        /// Writes the column count, then the row count, as 32-bit ints, followed by the elements
        /// row by row as doubles. ReadBinary reads exactly this layout, so several matrices can be
        /// appended to one stream and read back in order.
        /// </summary>
        public void AppendBinary(BinaryWriter bw)
        {
            int nRows = this.Height;
            int nCols = this.Width;
            bw.Write(nCols);
            bw.Write(nRows);
            for (int i = 0; i < nRows; i++)
                for (int j = 0; j < nCols; j++)
                    bw.Write(matrix[i, j]);
        }
        /// <summary>
        /// Reads the header and then rows × columns doubles; a stream that ends early throws
        /// EndOfStreamException. The filled array is wrapped without further copying.
        /// </summary>
        public static Matrix ReadBinary(BinaryReader br)
        {
            int nCols = br.ReadInt32();
            int nRows = br.ReadInt32();
            double[,] Lay = new double[nRows, nCols];
            for (int i = 0; i < nRows; i++)
                for (int j = 0; j < nCols; j++)
                    Lay[i, j] = br.ReadDouble();
            return new Matrix(Lay);
        }
        #endregion
        #region LINEAR SOLVER INTERFACE
     
        /// <summary>
        /// Uses the LU path by default.
        /// </summary>
        public Matrix Solve(double[] b)
        {
            return this.Solve(b, InverseMethod.LUDecomposition);
        }
        /// <summary>
        /// The LU path forms the full inverse and multiplies it by b as a column vector. The
        /// Cholesky path needs a symmetric positive-definite matrix. Both return an N×1 column, and
        /// any other method throws a bare Exception.
        /// </summary>
        public Matrix Solve(double[] b, InverseMethod method)
        {
            switch (method)
            {
                case InverseMethod.LUDecomposition:
                    return this.Inv() * new Matrix(b);
                case InverseMethod.CholeskyDecomposition:
                    return this.CholeskySolve(b);
                default: throw new Exception();
            }
        }

        /// <summary>
        /// Given A = L·Lᵀ, first solves L·y = b from the top down, then Lᵀ·x = y from the bottom
        /// up, reusing x for both passes. Lᵀ is read as L[j,i] rather than built.
        /// </summary>
        private Matrix CholeskySolve(double[] b)
        {
            double[,] L = this.CholeskyDecomposition();
            int m = this.N;
            double sum;
            double[] x = new double[m];
            for (int i = 0; i < m; i++)
            {
                sum = b[i];
                for (int j = i - 1; j >= 0; j--)
                    sum -= L[i, j] * x[j];
                x[i] = sum / L[i, i];
            }
            for (int i = m - 1; i >= 0; i--)
            {
                sum = x[i];
                for (int j = i + 1; j < m; j++)
                    sum -= L[j, i] * x[j];
                x[i] = sum / L[i, i];
            }
            return new Matrix(x);
        }
        /// <summary>
        /// Cholesky Decomposition
        /// </summary>
        /// <returns></returns>
        public double[,] CholeskyDecomposition()
        {
            // Builds the lower-triangular L with A = L·Lᵀ, reading only the diagonal and upper
            // triangle of this matrix. For [[4,2],[2,3]], L is [[2,0],[1,√2]]: L00 = √4, L10 = 2/2
            // and L11 = √(3-1²).
            double sum;
            int m = this.N;
            double[,] L = new double[m, m];
            for (int i = 0; i < m; i++)
            {
                for (int j = i; j < m; j++)//loop from i to Dim - 1
                {
                    sum = matrix[i, j];
                    for (int k = i - 1; k >= 0; k--)
                    {
                        if (k < j)
                            sum -= L[i, k] * L[j, k];
                        else
                            sum -= L[i, k] * matrix[j, k];
                    }
                    if (i == j)
                    {
                        // A value at or below zero under the square root means the matrix is not
                        // positive definite, so the decomposition stops with an exception.
                        if (sum <= 0) throw new Exception("Cholesky Decomposition Failed");
                        L[i, i] = Math.Sqrt(sum);
                    }
                    else
                    {
                        L[j, i] = sum / L[i, i];
                    }
                }
            }
            return L;
        }
        #endregion
        #region Residual
        /// <summary>
        /// Returns sqrt(xᵀ·A·x) for the given solution vector x. Both solution and A·solution must
        /// be vectors for Dot, and the result is NaN when the quadratic form is negative.
        /// </summary>
        public double ProjectedResidual(Matrix solution)
        {
            return Math.Sqrt(Dot(solution, this * solution));
        }
        #endregion
    }
}
