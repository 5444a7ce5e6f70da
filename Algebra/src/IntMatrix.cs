using System;

namespace Algebra
{
    /// <summary>
    /// Class handles with matrices. We suppose to work with greyscale(!) not multichannel images. Every resize is supposed to  be symmetric.
    /// </summary>
    public class IntMatrix
    {
        /// <summary>
        /// Matrix content as 2D byte array.
        /// </summary>
        public byte[,] matrix;
        /// <summary>
        /// Matrix name (for optimization and display purpose).
        /// </summary>
        private string  name;
        #region PROPERTIES
        /// <summary>
        /// Check if matrix is null.
        /// </summary>
        public bool isNull
        {
            get
            {
                if (matrix == null) 
                    return true;
                else
                    return false;
            }
        }
        /// <summary>
        /// Check if matrix is a vector (rows or cols == 1).
        /// </summary>
        public bool isVector
        {
            get
            {
                if (M == 1 | N == 1)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Check if matrix is a scalar (rows and cols == 1).
        /// </summary>
        public bool isScalar
        {
            get
            {
                if (M == 1 & N == 1)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Check if matrix is a matrix but not a vector: (!rows == 1) & (!cols == 1).
        /// </summary>
        public bool isMatrix
        {
            get
            {
                if (M != 1 & N != 1)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Get/Set element in row i and column j.
        /// </summary>
        /// <param name="i">Index row.</param>
        /// <param name="j">Index col.</param>
        /// <returns></returns>
        public byte this[int i, int j]
        {
            get { return matrix[i, j]; }
            set { matrix[i, j] = value; }
        }
        /// <summary>
        /// Get/Set element at position i. If Matrix is M row x 1 col then index is Row else if Matrix is 1 row x N col then index is Col.
        /// </summary>
        /// <param name="i">Index row or col.</param>
        /// <returns></returns>
        public byte this[int i]
        {
            get
            {
                if (this.isMatrix) throw new System.InvalidOperationException("Matrix is not equal to n x 1 matrices");
                if (this.M != 1)
                    return matrix[i, 0];
                else
                    return matrix[0, i];

            }
            set
            {
                if (this.isMatrix) throw new System.InvalidOperationException("Matrix is not equal to n x 1 (or 1 x n) matrix");
                if (this.M != 1)
                    matrix[ i,0] = value;
                else
                    matrix[ 0,i] = value;

            }
        }
        /// <summary>
        /// Get number of rows.
        /// </summary>
        public int M
        {
            get
            {
                if (matrix == null) return 0;
                else return matrix.GetLength(0);
            }
        }
        /// <summary>
        /// Get number of columns.
        /// </summary>
        public int N
        {
            get
            {
                if (matrix == null) return 0;
                else return matrix.GetLength(1);
            }
        }
        /// <summary>
        /// Get maximum between rows or cols of a vector.
        /// </summary>
        public int MaxLength
        {
            get { return Math.Max(M, N); }
        }
        /// <summary>
        /// Get minimum between rows or cols of a vector.
        /// </summary>
        public int MinLength
        {
            get { return Math.Min(M, N); }
        }
        /// <summary>
        /// Get number of rows.
        /// </summary>
        public int Height
        {
            get { return M; }
        }
        /// <summary>
        /// Get number of columns.
        /// </summary>
        public int Width
        {
            get { return N; }
        }
        /// <summary>
        /// Get/Set matrix name.
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        /// <summary>
        /// Get number of elements (rows x cols).
        /// </summary>
        public int Length
        {
            get { return M * N; }
        }
    #endregion
        
        #region CONSTRUCTORS
        /// <summary>
        /// Default constructor.
        /// </summary>
        public IntMatrix()
        { }
        
        /// <summary>
        /// Constructs an Square Matrix without initialize it. It can be done with SetValues method.
        /// </summary>
        /// <param name="size">Number of row and columns</param>
        public IntMatrix(int size)
        {
            if (size < 1)   throw new System.ArgumentOutOfRangeException("Matrix size less than 1");

            this.matrix = new byte[size, size];
        }
        
        /// <summary>
        /// Constructs an Square Matrix without initialize it. It can be done with SetValues method.
        /// </summary>
        /// <param name="size">Number of row and columns</param>
        /// /// <param name="nome">Name of Matrix</param>
        public IntMatrix(int size, string nome)
        {
            if (size < 1)   throw new System.ArgumentOutOfRangeException("Matrix size less than 1");
            this.name   = nome;
            this.matrix = new byte[size, size];
        }
        
        /// <summary>
        /// Constructs an Array or an Matrix without initialize it  It can be done with SetValues method.
        /// </summary>
        /// <param name="m_row">Number of row</param>
        /// <param name="n_col">Number of columns</param>
        public IntMatrix(int m_row, int n_col)
        {
            if (m_row < 1 | n_col < 1) throw new System.ArgumentOutOfRangeException("Vector size less than 1");
           
            this.matrix = new byte[m_row, n_col];
        }
        
        /// <summary>
        /// Constructs an Array or an Matrix without initialize it  It can be done with SetValues method.
        /// </summary>
        /// <param name="m_row">Number of row</param>
        /// <param name="n_col">Number of columns</param>
        public IntMatrix(int m_row, int n_col, string nome)
        {
            if (m_row < 1 | n_col < 1) throw new System.ArgumentOutOfRangeException("Vector size less than 1");
            this.name = nome;
            this.matrix = new byte[m_row, n_col];
        }
        
        /// <summary>
        /// Constructs and Matrix from array.
        /// </summary>
        /// <param name="mat">2-dimensional array</param>
        public IntMatrix(byte[,] mat)
        {
            this.matrix = mat;
        }
        
        /// <summary>
        /// Constructs and Matrix from an array. Matrix will by a m_row x 1 column matrix.
        /// </summary>
        /// <param name="vector">1-dimensional array</param>
        public IntMatrix(byte[] vector)
        {
            int N = vector.Length;
            this.matrix = new byte[N,1];
            for (int i = 0; i != N; ++i)
            {
                this.matrix[i, 0] = vector[i];
            }
        }
        /// <summary>
        /// Constructs Matrix and fills with value.
        /// </summary>
        /// <param name="m_row">Number of rows.</param>
        /// <param name="n_col">Number of columns.</param>
        /// <param name="type">Matrix type: 
        /// Zeros, Fills with 0.
        /// Ones, Fills with 1.
        /// Eye, fills main diagonal with 1 other with 0.
        /// </param>
        public IntMatrix(int m_row, int n_col, MatrixType type)
        {
            if (m_row < 1 | n_col < 1) throw new System.ArgumentOutOfRangeException("Matrix size less than 1");
            this.matrix = new byte[m_row, n_col];

            switch (type)
            {
                case MatrixType.Zeros:
                    {
                        for (int i = 0; i != M; ++i)
                        {
                            for (int j = 0; j != N; ++j)
                            {
                                matrix[i, j] = 0;
                            }
                        }

                        break;
                    }
                case MatrixType.Ones:
                    {
                        for (int i = 0; i != M; ++i)
                        {
                            for (int j = 0; j != N; ++j)
                            {
                                matrix[i, j] = 1;
                            }
                        }
                        break;
                    }
                case MatrixType.Eye:
                    {
                        for (int i = 0; i != M; ++i)
                        {
                            for (int j = 0; j != N; ++j)
                            {
                                if (i == j)
                                {
                                    matrix[i, j] = 1;
                                }
                                else
                                {
                                    matrix[i, j] = 0;
                                }
                            }
                        }
                        break;
                    }

            }
        }

        /// <summary>
        /// Constructs Matrix and fills with value
        /// </summary>
        /// <param name="m_row">Number of rows</param>
        /// <param name="n_col">Number of columns</param>
        /// /// <param name="nome">Matrix name</param>
        /// <param name="type">Matrix type: 
        /// Zeros, Fills with 0.
        /// Ones, Fills with 1.
        /// Eye, principland diagonal is 1 all other are 0.
        public IntMatrix(int m_row, int n_col, string nome, MatrixType type)
        {
            if (m_row < 1 | n_col < 1) throw new System.ArgumentOutOfRangeException("Vector size less than 1");
            this.matrix = new byte[m_row, n_col];
            this.name = nome;
            switch (type)
            {
                case MatrixType.Zeros:
                    {
                        for (int i = 0; i != M; ++i)
                        {
                            for (int j = 0; j != N; ++j)
                            {
                                matrix[i, j] = 0;
                            }
                        }
                        break;
                    }
                case MatrixType.Ones:
                    {
                        for (int i = 0; i != M; ++i)
                        {
                            for (int j = 0; j != N; ++j)
                            {
                                matrix[i, j] = 1;
                            }
                        }
                        break;
                    }
                case MatrixType.Eye:
                    {
                        for (int i = 0; i != M; ++i)
                        {
                            for (int j = 0; j != N; ++j)
                            {
                                if (i == j)
                                {
                                    matrix[i, j] = 1;
                                }
                                else
                                {
                                    matrix[i, j] = 0;
                                }
                            }
                        }
                        break;
                    }
            }
        }
        #endregion

        /// <summary>
        /// Overriding addition operator.
        /// </summary>
        /// <param name="lhs">First matrix</param>
        /// <param name="rhs">Second matrix</param>
        /// <returns></returns>
        public static IntMatrix operator +(IntMatrix lhs, IntMatrix rhs)
        {
            if (lhs.N != rhs.N | lhs.M != rhs.M)
            {
                throw new System.ArgumentOutOfRangeException("Matrix Sum: Matrix dimensions don't agree");
            }

            IntMatrix Out = new IntMatrix(lhs.M, lhs.N);

            for (int i = 0; i != lhs.M; ++i)
            {
                for (int j = 0; j != lhs.N; ++j)
                {
                    Out.matrix[i, j] =(byte) (lhs.matrix[i, j] + rhs.matrix[i, j]);
                }
            }

            return Out;

        }
        
        /// <summary>
        /// Overriding addition operator.
        /// </summary>
        /// <param name="lhs">First matrix</param>
        /// <param name="rhs">Second matrix</param>
        /// <returns></returns>
        public static IntMatrix operator +(IntMatrix lhs, byte rhs)
        {
            IntMatrix Out = new IntMatrix(lhs.M, lhs.N, MatrixType.Zeros);
            for (int i = 0; i != lhs.M; ++i)
            {
                for (int j = 0; j != lhs.N; ++j)
                {
                    Out.matrix[i, j] = (byte)(lhs.matrix[i, j] + rhs);
                }
            }

            return Out;
        }

        /// <summary>
        /// Overriding subtraction operator.
        /// </summary>
        /// <param name="lhs">First matrix</param>
        /// <param name="rhs">Second matrix</param>
        /// <returns></returns>
        public static IntMatrix operator -(IntMatrix lhs, IntMatrix rhs)
        {
            if (lhs.N != rhs.N | lhs.M != rhs.M)
            {
                throw new System.ArgumentOutOfRangeException("Matrix Sum: Matrix dimensions don't agree");
            }

            IntMatrix Out = new IntMatrix(lhs.M, lhs.N, MatrixType.Zeros);

            for (int i = 0; i != lhs.M; ++i)
            {
                for (int j = 0; j != lhs.N; ++j)
                {
                    Out.matrix[i, j] = (byte)(lhs.matrix[i, j] - rhs.matrix[i, j]);
                }
            }

            return Out;

        }
        
        /// <summary>
        /// Overriding subtraction operator.
        /// </summary>
        /// <param name="lhs">First matrix</param>
        /// <param name="rhs">Second matrix</param>
        /// <returns></returns>
        public static IntMatrix operator -(IntMatrix lhs, double rhs)
        {
            IntMatrix Out = new IntMatrix(lhs.M, lhs.N, MatrixType.Zeros);

            for (int i = 0; i != lhs.M; ++i)
            {
                for (int j = 0; j != lhs.N; ++j)
                {
                    Out.matrix[i, j] = (byte)(lhs.matrix[i, j] - rhs);
                }
            }

            return Out;

        }
        
        /// <summary>
        /// Overriding product operator.
        /// </summary>
        /// <param name="lhs">First matrix</param>
        /// <param name="rhs">Second matrix</param>
        /// <returns></returns>
        public static IntMatrix operator *(IntMatrix lhs, IntMatrix rhs)
        {
            if (lhs.N != rhs.M)
            {
                throw new System.ArgumentOutOfRangeException("Matrix Product: Inner matrix dimensions don't agree");
            }

            IntMatrix Out = new IntMatrix(lhs.M, rhs.N, MatrixType.Zeros);

            for (int i = 0; i != lhs.M; ++i)
            {
                for (int j = 0; j != rhs.N; ++j)
                {
                    for (int k = 0; k != lhs.N; ++k)
                    {
                        Out.matrix[i, j] += (byte)(lhs.matrix[i, k] * rhs.matrix[k, j]);
                    }
                }
            }

            return Out;
        }
        
        /// <summary>
        /// Overriding product operator.
        /// </summary>
        /// <param name="lhs">First matrix</param>
        /// <param name="rhs">Second matrix</param>
        /// <returns></returns>
        public static IntMatrix operator *(double lhs, IntMatrix rhs)
        {
            IntMatrix Out = new IntMatrix(rhs.M, rhs.N, MatrixType.Zeros);

            for (int i = 0; i != rhs.M; ++i)
            {
                for (int j = 0; j != rhs.N; ++j)
                {
                    Out.matrix[i, j] += (byte)(lhs * rhs.matrix[i, j]);
                }
            }

            return Out;
        }
        
        /// <summary>
        /// Overriding product operator.
        /// </summary>
        /// <param name="lhs">First matrix</param>
        /// <param name="rhs">Second matrix</param>
        /// <returns></returns>
        public static IntMatrix operator *(IntMatrix lhs, double rhs)
        {
            IntMatrix Out = new IntMatrix(lhs.M, lhs.N, MatrixType.Zeros);

            for (int i = 0; i != lhs.M; ++i)
            {
                for (int j = 0; j != lhs.N; ++j)
                {
                    Out.matrix[i, j] += (byte)(rhs * lhs.matrix[i, j]);
                }
            }

            return Out;
        }

        /// <summary>
        /// Overriding division operator.
        /// </summary>
        /// <param name="lhs">First matrix</param>
        /// <param name="rhs">Second matrix</param>
        /// <returns></returns>
        public static IntMatrix operator /(IntMatrix lhs, double rhs)
        {
            IntMatrix Out = new IntMatrix(lhs.M, lhs.N, MatrixType.Zeros);

            for (int i = 0; i != lhs.M; ++i)
            {
                for (int j = 0; j != lhs.N; ++j)
                {
                    Out.matrix[i, j] += (byte)(lhs.matrix[i, j] / rhs);
                }
            }

            return Out;
        }

        /// <summary>
        /// Overriding '==' operator.
        /// </summary>
        /// <param name="lhs">First matrix</param>
        /// <param name="rhs">Second matrix</param>
        /// <returns></returns>
        public static bool[,] operator ==(IntMatrix lhs, IntMatrix rhs)
        {
            if (lhs.M != rhs.M | lhs.N != rhs.N)
            {
                throw new System.ArgumentOutOfRangeException("Matrix Compare: Can't compare an matrix with different dimension");
            }

            bool[,] B = new bool[lhs.M, lhs.N];

            for (int i = 0; i != lhs.M; ++i)
            {
                for (int j = 0; j != lhs.N; ++j)
                {
                    if (lhs.matrix[i, j] ==  rhs.matrix[i, j])
                    {
                        B[i, j] = true;
                    }
                }
            }
            return B;
        }

        /// <summary>
        /// Overriding '!=' operator.
        /// </summary>
        /// <param name="lhs">First matrix</param>
        /// <param name="rhs">Second matrix</param>
        /// <returns></returns>
        public static bool[,] operator !=(IntMatrix lhs, IntMatrix rhs)
        {
            if (lhs.M != rhs.M | lhs.N != rhs.N)
            {
                throw new System.ArgumentOutOfRangeException("Matrix Compare: Can't compare an matrix with different dimension");
            }

            bool[,] B = new bool[lhs.M, lhs.N];

            for (int i = 0; i != lhs.M; ++i)
            {
                for (int j = 0; j != lhs.N; ++j)
                {
                    if (lhs.matrix[i, j] != rhs.matrix[i, j])
                    {
                        B[i, j] = true;
                    }
                }
            }
            return B;
        }

        /// <summary>
        /// Overriding Equals object operator.
        /// </summary>
        /// <param name="V">Second object</param>
        /// <returns>False if V isn't Matrix</returns>
        public override bool Equals(object V)
        {
            if (V == null)
            {
                return false;
            }
                           
            // If parameter cannot be cast to IntMatrix of the same size return false.
            IntMatrix other = V as IntMatrix;
            if ((System.Object)other == null || other.M != this.M || other.N != this.N)
                return false;

            bool res = true;

            for (int i = 0; i != this.M; ++i)
            {
                for (int j = 0; j != this.N; ++j)
                {
                    if (this.matrix[i,j] != other.matrix[i,j])
                    {
                        res = false;
                        break;
                    }
                }
                if (!res)
                {
                    break;
                }
            }
            return res;

        }

        /// <summary>
        /// Overriding GetHashCode object operator.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            return this.matrix.GetHashCode();
        }

        /// <summary>
        /// Casting to byte vector operator (works only if one index is 1: N x 1 or 1 x N).
        /// </summary>
        /// <param name="Mat">Matrix to be casted</param>
        /// <returns></returns>
        public static implicit operator byte[](IntMatrix Mat)
        {
            if (!Mat.isVector)
            {
                throw new System.ArgumentOutOfRangeException("Vector-Matrix Cast: Number of rows or columns must be 1!");
            }

            else
            {
                byte[] result = new byte[Mat.MaxLength];

                if (Mat.M == 1)
                {
                    for (int j = 0; j != Mat.N; ++j)
                        result[j] = Mat.matrix[0,j];
                }
                else
                {

                    for (int i = 0; i != Mat.M; ++i)
                    {
                        result[i] = Mat.matrix[i,0];
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Casting to byte matrix operator.
        /// </summary>
        /// <param name="Mat">Matrix to be casted</param>
        /// <returns></returns>
        public static implicit operator byte[,](IntMatrix Mat)
        {
                byte[,] result = new byte[Mat.M, Mat.N];

                
                for (int i = 0; i != Mat.M; ++i)
                {
                    for (int j = 0; j != Mat.N; ++j)
                    {
                        result[i, j] = Mat.matrix[i,j];
                    }
                }

                return result;
        }

        /// <summary>
        /// Casting to scalar operator (works only if rows == 1 & cols == 1).
        /// </summary>
        /// <param name="Mat">Matrix to be casted</param>
        /// <returns></returns>
        public static implicit operator byte(IntMatrix Mat)
        {
            if ((Mat.M != 1) | (Mat.N != 1))
            {
                throw new System.ArgumentOutOfRangeException("Matrix-double Cast: Number of rows and columns must be 1!");
            }
            return Mat.matrix[0,0];
        }

        /// <summary>
        /// Casting IntMatrix to Matrix operator.
        /// </summary>
        /// <param name="Mat">Matrix to be casted</param>
        /// <returns></returns>
        public static implicit operator Matrix(IntMatrix Mat)
        {
            Matrix New = new Matrix(Mat.M, Mat.N);
            for (int i = 0; i != Mat.M; i++)
            {
                for (int j = 0; j != Mat.N; j++)
                {
                    New[i, j] = Mat.matrix[i, j];
                }
            }

            return New;
        }

        #region METHODS


        #region INDEXED_METHODS
        /// <summary>
        /// Copies 'Values' matrix into 'this.matrix[from (i,j), to (k,l)]'.
        /// </summary>
        /// <param name="fromRow">Copy from row index (including).</param>
        /// <param name="toRow">Copy up to (including) row index.</param>
        /// <param name="fromColumn">Copy from column index (including).</param>
        /// <param name="toColumn">Copy up to (including) column index.</param>
        /// <param name="Values">Matrix holding the data to copy.</param>
        public void SetSubMatrix(int fromRow, int toRow, int fromColumn, int toColumn, IntMatrix Values)
        {
            if ((toRow < fromRow) | (toColumn < fromColumn))
            {
                throw new System.Exception("Wrong index in expression");
            }
            else if ((fromRow < 1) | (fromColumn < 1))
            {
                throw new System.Exception("Index into expression must be positive");
            }
            else if ((toRow > M) | (toColumn > N))
            {
                throw new System.Exception("Index out of matrix bound");
            }
            else if ((Values.M != (1 + toRow - fromRow)) | (Values.N != (1 + toColumn - fromColumn)))
            {
                throw new System.Exception("Input matrix dimension don't agree");
            }

            for (int i = 0; i != Values.M; ++i)
            {
                for (int j = 0; j != Values.N; ++j)
                {
                    this.matrix[fromRow - 1 + i, fromColumn - 1 + j] = Values.matrix[i, j];
                }
            }
        }
        /// <summary>
        /// Copies 'Values' matrix into 'this.matrix[from (i,j), to (k,l)]'.
        /// </summary>
        /// <param name="fromRow">Copy from row index (including).</param>
        /// <param name="toRow">Copy up to (including) row index.</param>
        /// <param name="fromColumn">Copy from column index (including).</param>
        /// <param name="toColumn">Copy up to (including) column index.</param>
        /// <param name="Values">Matrix holding the data to copy.</param>
        public void SetSubMatrix(int fromRow, int toRow, int fromColumn, int toColumn, byte[,] Values)
        {
            if ((toRow < fromRow) | (toColumn < fromColumn))
            {
                throw new System.Exception("Wrong index in expression");
            }
            else if ((fromRow < 1) | (fromColumn < 1))
            {
                throw new System.Exception("Index into expression must be positive");
            }
            else if ((toRow > M) | (toColumn > N))
            {
                throw new System.Exception("Index out of matrix bound");
            }
            else if ((Values.GetLength(0) != (1 + toRow - fromRow)) | (Values.GetLength(1) != (1 + toColumn - fromColumn)))
            {
                throw new System.Exception("Input matrix dimension don't agree");
            }

            for (int i = 0; i != Values.GetLength(0); ++i)
            {
                for (int j = 0; j != Values.GetLength(1); ++j)
                {
                    this.matrix[fromRow - 1 + i, fromColumn - 1 + j] = Values[i, j];
                }
            }
        }
        /// <summary>
        /// Copies content of a submatrix from 'this.matrix[from (i,j), to (k,l)]' to function result.
        /// </summary>
        /// <param name="fromRow">Copy from row index (including).</param>
        /// <param name="toRow">Copy up to (including) row index.</param>
        /// <param name="fromColumn">Copy from column index (including).</param>
        /// <param name="toColumn">Copy up to (including) column index.</param>
        /// <returns></returns>
        public Matrix GetSubMatrix(int fromRow, int toRow, int fromColumn, int toColumn)
        {
            if ((toRow < fromRow) | (toColumn < fromColumn))
            {
                throw new System.Exception("Wrong index in expression");
            }
            else if ((fromRow < 0) | (fromColumn < 0))
            {
                throw new System.Exception("Index into expression must be positive");
            }
            else if ((toRow > M - 1) | (toColumn > N - 1))
            {
                throw new System.Exception("Index out of matrix bound");
            }

            Matrix Out = new Matrix(toRow - fromRow + 1, toColumn - fromColumn + 1);

            for (int i = 0; i != Out.M; ++i)
            {
                for (int j = 0; j != Out.N; ++j)
                {
                    Out[i, j] = this.matrix[fromRow + i, fromColumn + j];
                }
            }

            return Out;
        }
        #endregion
        /// <summary>
        /// Get column Column of an matrix.
        /// </summary>
        /// <param name="Column">Column index.</param>
        /// <returns></returns>
        public Matrix GetColumn(int Column)
        {
            if (Column < 1 | Column > N)
            {
                throw new System.ArgumentException("Column number is out of bound");
            }
            Matrix New = new Matrix(M, 1);
            for (int i = 0; i != M; ++i)
            {
                New[i] = this[i, Column - 1];
            }
            return New;
            
        }
        /// <summary>
        /// Compute 2-norm of this.matrix.
        /// </summary>
        /// <returns>This.matrix 2 norm.</returns>
        public double Norm()
        {
            double res = 0;

            for (int i = 0; i != this.M; ++i)
            {
                for (int j = 0; j != this.N; ++j)
                {
                    res += Math.Pow(this.matrix[i, j], 2);
                }
            }
            return Math.Sqrt(res);
        }        

        #region ROWandCOLUMN_METHODS
        /// <summary>
        /// Computes norm of every row. Could be a SumOfElement, an AbsoluteSumOfElements or a FrobeniusNorm.
        /// </summary>
        /// <param name="type">NormType enum: Sum, Abs, Frob </param>
        /// <returns>Return Matrix whit rows norm result.</returns>
        public Matrix RowNorm(NormType type)
        {
            if (this.matrix == null)
            {
                throw new System.ArgumentOutOfRangeException("Can't compute norm of an unitialized matrix");
            }
            double norm = 0;
            double[] vv = new double[M];
            switch (type)
            {
                case NormType.Sum:
                    {
                        for (int i = 0; i != this.M; ++i)
                        {
                            norm = 0;
                            for (int j = 0; j != this.N; ++j)
                            {
                                norm += this.matrix[i, j];
                            }
                            vv[i] = norm;
                        }
                        return new Matrix(vv);
                    }
                case NormType.Abs:
                    {
                        for (int i = 0; i != M; ++i)
                        {
                            norm = 0;
                            for (int j = 0; j != N; ++j)
                            {
                                norm += System.Math.Abs(this.matrix[i,j]);
                            }
                            vv[i] = norm;
                        }
                        return new Matrix(vv);
                    }
                case NormType.Frob:
                    {
                        for (int i = 0; i != M; ++i)
                        {
                            norm = 0;
                            for (int j = 0; j != N; ++j)
                            {
                                norm += Math.Pow(this.matrix[i, j],2);
                            }
                            vv[i] = Math.Sqrt(norm);
                        }
                        return new Matrix(vv);
                    }
                default:
                    throw new System.ArgumentException("Method not yet implemented");
            }
        }       
        /// <summary>
        /// Computes norm of every column. Could be a SumOfElement, an AbsoluteSumOfElements or a FrobeniusNorm.
        /// </summary>
        /// <param name="type">NormType enum: Sum, Abs, Frob </param>
        /// <returns>Return Matrix whit columns norm result.</returns>
        public Matrix ColumnNorm(NormType type)
        {
            if (this.matrix == null)
            {
                throw new System.ArgumentOutOfRangeException("Can't compute norm of an unitialized matrix");
            }

            double norm = 0;
            double[] vv = new double[N];
            switch (type)
            {
                case NormType.Sum:
                    {
                        for (int i = 0; i != N; ++i)
                        {
                            norm = 0;
                            for (int j = 0; j != M; ++j)
                            {
                                norm += this.matrix[j, i];
                            }
                            vv[i] = norm;
                        }
                        return new Matrix(vv);
                    }
                case NormType.Abs:
                    {
                        for (int i = 0; i != N; ++i)
                        {
                            norm = 0;
                            for (int j = 0; j != M; ++j)
                            {
                                norm += Math.Abs(this.matrix[j, i]);
                            }
                            vv[i] = norm;
                        }
                        return new Matrix(vv);
                    }                    
                case NormType.Frob:
                    {
                        for (int i = 0; i != N; ++i)
                        {
                            norm = 0;
                            for (int j = 0; j != M; ++j)
                            {
                                norm += Math.Pow(this.matrix[j, i],2);
                            }
                            vv[i] = Math.Sqrt(norm);
                        }
                        return new Matrix(vv);
                    }
                default:
                    throw new System.ArgumentException("Method not yet implemented");
            }
        }
        /// <summary>
        /// Swap lines r1 and r2.
        /// </summary>
        /// <param name="r1">First line index.</param>
        /// <param name="r2">Second line index.</param>
        public void SwapRow(int r1, int r2)
        {
            if (r1 == r2)   return;

            for (int i = 0; i < this.N; i++)
            {
                byte tmp = this.matrix[r1, i];
                this.matrix[r1, i] = this.matrix[r2, i];
                this.matrix[r2, i] = tmp;
            }
        }
        /// <summary>
        /// Swap columns c1 and c2.
        /// </summary>
        /// <param name="c1">First columns index.</param>
        /// <param name="c2">Second columns index.</param>
        public void SwapColumn(int c1, int c2)
        {
            if (c1 == c2) return;

            for (int i = 0; i < this.M; i++)
            {
                byte tmp = this.matrix[i, c1];
                this.matrix[i, c1] = this.matrix[i, c2];
                this.matrix[i, c2] = tmp;
            }
        }
        #endregion
                  
        /// <summary>
        /// Make a pseudo inverse. Works only if rows >= cols.
        /// </summary>
        /// <returns>Pseudo inverted matrix.</returns>
        public Matrix PseudoInv()
        {
            return ((Matrix)this).PseudoInv();
        }
        /// <summary>
        /// Shrink matrix.
        /// </summary>
        /// <returns>Shrinked matrix output.</returns>
        public IntMatrix HalfDimension()
        {
            IntMatrix Out = new IntMatrix(M / 2, N / 2);
            for (int i = 0; i != Out.M; ++i)
            {
                for (int j = 0; j != Out.N; ++j)
                {
                    Out.matrix[i, j] = this.matrix[2 * i, 2 * j];
                }
            }
            return Out;
        }
        /// <summary>
        /// Expand matrix.
        /// </summary>
        /// <returns>Expanded matrix output.</returns>
        public IntMatrix DoubleDimension()
        {
            IntMatrix Out = new IntMatrix(M * 2, N * 2);
            double iout;
            double  jout;
            int i1;
            int j1;
            double  i0;
            double  j0;
            int       i01;
            int       j01;

            for (int i = 0; i != Out.M; ++i)
            {
                for (int j = 0; j != Out.N; ++j)
                {
                    iout =  i / 2.0;
                    jout =  j / 2.0;
                    
                    i1   = (int)iout;
                    j1   = (int)jout;

                    i0   =  iout - i1;
                    j0   =  jout - j1;

                    if (i1 >= M - 1)
                    {
                        i01 = i1;
                    }
                    else
                    {
                        i01 = i1 + 1;
                    }

                    if (j1 >= N - 1)
                    {
                        j01 = j1;
                    }
                    else
                    {
                        j01 = j1 + 1;
                    }
                   
                    Out.matrix[i, j] =(byte)((1 - i0) * (1 - j0) * matrix[i1, j1] + i0 * (1 - j0) * matrix[i01, j1] + (1 - i0) * j0 * matrix[i1, j01] + i0 * j0 * matrix[i01, j01]);
                   
                }
            }
            
            return Out;
        }
        /// <summary>
        /// Get  transpose of matrix
        /// </summary>
        /// <returns>Transposed matrix</returns>
        public IntMatrix Trans()
        {
            IntMatrix Out = new IntMatrix(this.N, this.M);
            for (int i = 0; i < this.M; i++)
            {
                for (int j = 0; j < this.N; j++)
                {
                    Out.matrix[j, i] = this.matrix[i, j];
                }
            }
            return Out;
        }

        /// <summary>
        /// Get product of matrix and its transposed. (cols are observations)
        /// </summary>
        /// <returns>Product of its time transposed form</returns>
        public Matrix ProdTrans()
        {
            Matrix Out = new Matrix(this.N);
            for (int i = 0; i < this.N; ++i)
            {
                for (int j = i; j < this.N; ++j)
                {
                    for (int k = 0; k < this.M; ++k)
                    {
                        Out[i, j] += this.matrix[k, i] * this.matrix[k, j];
                    }
                    Out[j, i] = Out[i, j];
                }
            }
            return Out;
        }                

        /// <summary>
        /// Get product of matrix and its transposed applying a weight vector. (cols are observations and weight has same size of rows)
        /// </summary>
        /// <returns>Product of its time transposed form</returns>
        public Matrix ProdTrans(Matrix Weight)
        {
            if (Weight.M != this.M | Weight.N != 1)
            {
                throw new System.ArgumentOutOfRangeException("Matrix Product: Weight matrix has wrong dimension");
            }
            
            Matrix Out = new Matrix(this.N);
            for (int i = 0; i < this.N; ++i)
            {
                for (int j = i; j < this.N; ++j)
                {
                    for (int k = 0; k < this.M; ++k)
                    {
                        Out[i, j] += this.matrix[k, i] * this.matrix[k, j]*Weight[k, 0];
                    }
                    Out[j, i] = Out[i, j];
                }
            }
            return Out;
        }

        /// <summary>
        /// Get inverse of matrix.  Works only with square matrices.
        /// </summary>
        /// <returns>Inverse matrix</returns>
        public Matrix Inv()
        {
            return ((Matrix)this).Inv();
        }
        /// <summary>
        /// Get Root Mean Square value of matrix.
        /// </summary>
        /// <returns>Root Mean Square of matrix</returns>
        public double RMS()
        {
            int M = this.M;
            int N = this.N;
            double sum = 0;
            for (int i = 0; i != M; ++i)
            {
                for (int j = 0; j != N; ++j)
                {
                    sum += this.matrix[i,j] * this.matrix[i,j];
                }
            }
            return Math.Sqrt(sum / (M * N));
        }
        /// <summary>
        /// Get Root Mean Square value of matrix row or columns.
        /// </summary>
        /// <param name="rowRMS">True to compute from the row rms values otherwise get the whole matrix rms value.</param>
        /// <returns>Root Mean Square of matrix</returns>
        public double RMS(bool rowRMS)
        {
            int M = this.M;
            int N = this.N;

            if (rowRMS)
            {
                double sum = 0;
                Matrix Out = new Matrix(M, 1);
                for (int i = 0; i != M; ++i)
                {
                    sum = 0;
                    for (int j = 0; j != N; ++j)
                    {
                        sum += this.matrix[i, j] * this.matrix[i, j];
                    }
                    Out[i, 0] = Math.Sqrt(sum / N);
                }

                return Out.RMS();
            }
            else
            {
                return RMS();
            }
      }
        /// <summary>
        /// Get Mean value of matrix.
        /// </summary>
        /// <returns>Mean of matrix</returns>
        public double Mean()
        {
            int M = this.M;
            int N = this.N;
            double sum = 0;
            for (int i = 0; i != M; ++i)
            {
                for (int j = 0; j != N; ++j)
                {
                    sum += this.matrix[i,j];
                }
            }
            return sum / (M * N);
        }
        /// <summary>
        /// Get Mean value of matrix by row averaging.
        /// </summary>
        /// <returns>Mean of matrix</returns>
        public double RowMean()
        {
            double sum;
            Matrix Out = new Matrix(this.M, 1);
            for (int i = 0; i != this.M; ++i)
            {
                sum = 0;
                for (int j = 0; j != this.N; ++j)
                {
                    sum += this.matrix[i, j];
                }
                Out[i, 0] =sum / this.N;
            }
           return Out.Mean();
        }
        /// <summary>
        /// Get Mean value of matrix by column averaging.
        /// </summary>
        /// <returns>Mean of matrix</returns>
        public double ColumnMean()
        {
            double sum;
            Matrix Out = new Matrix(1, this.N);
            for (int i = 0; i != this.N; ++i)
            {
                sum = 0;
                for (int j = 0; j != this.M; ++j)
                {
                    sum += this.matrix[j, i];
                }
                Out[0, i] = sum / this.M;
            }
            return Out.Mean();
        }
        /// <summary>
        /// Get Standard Deviation value of matrix.
        /// </summary>
        /// <returns>Standard Deviation value</returns>
        public double Std()
        {
            double MeanValue = this.Mean();
            return ((Matrix)this - MeanValue).RMS();
        }
        /// <summary>
        /// Solve a linear system Ax = b.
        /// </summary>
        /// <param name="vec">The solution.</param>
        public void SolveLinear(Matrix vec)
        {
            ((Matrix)this).SolveLinear(vec);
        }


        #region STATIC_METHODS
        /// <summary>
        /// Dot product between vectors.
        /// </summary>
        /// <param name="lhs">First vector.</param>
        /// <param name="rhs">Second vector.</param>
        /// <returns></returns>
        public static double Dot(Matrix lhs, Matrix rhs)
        {
            if (!lhs.isVector | !rhs.isVector)
            {
                throw new System.InvalidOperationException("Dotproduct only possible for two equal n x 1 matrices");
            }
            else if (lhs.Length != rhs.Length)
            {
                throw new System.ArgumentOutOfRangeException("Can't use vector with different element number");
            }
            double Out = 0;
            for (int i = 0; i != lhs.Length; ++i)
            {
                Out += rhs[i] * lhs[i];
            }

            return Out;
        }

        /// <summary>
        /// Get Cross matrix from array. Array length must be 3.
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public static Matrix CrossMatrix(double[] v)
        {
            if (v.Length != 3) throw new System.Exception("Length must be 3");
            return new Matrix(3, 3) {
                [0, 1] = -v[2], [0, 2] = v[1],
                [1, 0] = v[2], [1, 2] = -v[0],
                [2, 0] = -v[1], [2, 1] = v[0]
            };
        }

        /// <summary>
        /// Cross product between vectors.
        /// </summary>
        /// <param name="lhs">First vector.</param>
        /// <param name="rhs">Second vector.</param>
        /// <returns></returns>
        public static Matrix Cross(Matrix lhs, Matrix rhs)
        {
            if (!lhs.isVector | !rhs.isVector)
            {
                throw new System.InvalidOperationException("Crossproduct only possible for two equal n x 1 matrices");
            }
            else if (lhs.Length != rhs.Length)
            {
                throw new System.ArgumentOutOfRangeException("Can't use vector with different element number");
            }
            if (lhs.Length > 3 | lhs.Length < 2)
            {
                throw new System.ArgumentOutOfRangeException("Can't use vector with size grater than 3 or less than 2");
            }
            double[] Out = new double[3];

            if (lhs.Length == 2)
            {
                Out[0] = 0;
                Out[1] = 0;
            }
            else
            {
                Out[0] = lhs[1] * rhs[2] - lhs[2] * rhs[1];
                Out[1] = -(lhs[0] * rhs[2] - lhs[2] * rhs[0]);
            }
            Out[2] = lhs[0] * rhs[1] - lhs[1] * rhs[0];


            return new Matrix(Out);
        }
        #endregion
        
        #region OPTIMIZATION_METHOD

        #region GET_PATCH

        /// <summary>
        /// Create a squared patch of image starting from initial position. (f(x0))
        /// </summary>
        /// <param name="Param">Starting point (X,Y)</param>
        /// <param name="HPatchSize">Half path size</param>
        /// <returns>Patch matrix</returns>
        public Matrix GetPatch(Matrix Param, int HPatchSize)
        {
            double X, Y, deltaX, deltaY;
            double x0 = Param.matrix[0, 0];
            double Hxx = Param.matrix[1, 0];
            double Hxy = Param.matrix[2, 0];
            double y0 = Param.matrix[3, 0];
            double Hyx = Param.matrix[4, 0];
            double Hyy = Param.matrix[5, 0];
            double d = Param.matrix[6, 0];
            double beta = 1 + Param.matrix[7, 0];
            int i, j, ii, jj;

            int WidthLimit = Width - 2;
            int HeightLimit = Height - 2;

            Matrix Out = new Matrix((2 * HPatchSize + 1), (2 * HPatchSize + 1));

            for (int x = -HPatchSize; x <= HPatchSize; x++)
            {
                i = x + HPatchSize;
                for (int y = -HPatchSize; y <= HPatchSize; y++)
                {
                    j = y + HPatchSize;
                    X = x0 + (Hxx * x + Hxy * y);
                    Y = y0 + (Hyx * x + Hyy * y);

                    ii = (int)X;
                    jj = (int)Y;
                    deltaX = X - ii;
                    deltaY = Y - jj;

                    if (ii >= 0 && jj >= 0 && ii <= WidthLimit && jj <= HeightLimit)
                    {
                        Out.matrix[j, i] = beta * ((1 - deltaX) * (1 - deltaY) * matrix[jj, ii] + deltaX * (1 - deltaY) * matrix[jj, ii + 1] + (1 - deltaX) * deltaY * matrix[jj + 1, ii] + deltaX * deltaY * matrix[jj + 1, ii + 1]) + d;
                    }
                }
            }
            return Out;
        }

        /// <summary>
        /// Create a squared patch of image starting from initial position.  (f(x0))
        /// </summary>
        /// <param name="Param">Starting point (X,Y)</param>
        /// <param name="HPatchSize">Half path size</param>
        /// <param name="putBorder">Set false not to increase patch size of 1 pixel (to take derivative in consequent patch) , true to expand.</param>
        /// <returns>Patch matrix</returns>
        public Matrix GetPatch(Matrix Param, int HPatchSize, bool putBorder)
        {
            if (putBorder) HPatchSize=HPatchSize+1;


            double X, Y, deltaX, deltaY;
            double x0 = Param.matrix[0, 0];
            double Hxx = Param.matrix[1, 0];
            double Hxy = Param.matrix[2, 0];
            double y0 = Param.matrix[3, 0];
            double Hyx = Param.matrix[4, 0];
            double Hyy = Param.matrix[5, 0];
            double d = Param.matrix[6, 0];
            double beta = 1 + Param.matrix[7, 0];
            int i, j, ii, jj;

            int WidthLimit = Width - 2;
            int HeightLimit = Height - 2;

            Matrix Out = new Matrix((2 * HPatchSize + 1), (2 * HPatchSize + 1));

            for (int x = -HPatchSize; x <= HPatchSize; x++)
            {
                i = x + HPatchSize;
                for (int y = -HPatchSize; y <= HPatchSize; y++)
                {
                    j = y + HPatchSize;
                    X = x0 + (Hxx * x + Hxy * y);
                    Y = y0 + (Hyx * x + Hyy * y);

                    ii = (int)X;
                    jj = (int)Y;
                    deltaX = X - ii;
                    deltaY = Y - jj;

                    if (ii >= 0 & jj >= 0 & ii <= WidthLimit & jj <= HeightLimit)
                    {
                        Out[j, i] = beta * ((1 - deltaX) * (1 - deltaY) * matrix[jj, ii] + deltaX * (1 - deltaY) * matrix[jj,ii + 1] + (1 - deltaX) * deltaY * matrix[jj + 1, ii] + deltaX * deltaY * matrix[jj + 1,ii + 1]) + d;
                    }
                }
            }
            return Out;
        }

        /// <summary>
        /// Create a squared patch of image starting from initial position and its coordinate derivatives. (f(x0))
        /// </summary>
        /// <param name="Param">Starting point (X,Y)</param>
        /// <param name="HPatchSize">Half path size</param>
        /// <param name="putBorder">Boolean to force N+1 by N+1 patch dimension (used for optimization</param>
        /// <returns>Patch matrix and derivative respect to x and derivative respect to y</returns>
        public Matrix[] GetPatchDer(Matrix Param, int HPatchSize, bool putBorder)
        {
            Matrix[] Out = new Matrix[3];

            if (putBorder) HPatchSize = HPatchSize + 1;

            double X, Y, deltaX, deltaY;
            double x0 = Param.matrix[0, 0];
            double Hxx = Param.matrix[1, 0];
            double Hxy = Param.matrix[2, 0];
            double y0 = Param.matrix[3, 0];
            double Hyx = Param.matrix[4, 0];
            double Hyy = Param.matrix[5, 0];
            double d = Param.matrix[6, 0];
            double beta = 1 + Param.matrix[7, 0];
            int i, j, ii, jj;
            int WidthLimit = Width - 2;
            int HeightLimit = Height - 2;
            Matrix Kx = new Matrix(2 * HPatchSize + 1, 2 * HPatchSize + 1);
            Matrix Dx = new Matrix(2 * HPatchSize + 1, 2 * HPatchSize + 1);
            Matrix Dy = new Matrix(2 * HPatchSize + 1, 2 * HPatchSize + 1);
            for (int x = -HPatchSize; x <= HPatchSize; x++)
            {
                i = x + HPatchSize;
                for (int y = -HPatchSize; y <= HPatchSize; y++)
                {
                    j = y + HPatchSize;
                    X = x0 + (Hxx * x + Hxy * y);
                    Y = y0 + (Hyx * x + Hyy * y);

                    ii = (int)X;
                    jj = (int)Y;
                    deltaX = X - ii;
                    deltaY = Y - jj;

                    if (ii >= 0 && jj >= 0 && ii <= WidthLimit && jj <= HeightLimit)
                    {
                        Kx[j, i] = beta * ((1 - deltaX) * (1 - deltaY) * matrix[jj, ii] + deltaX * (1 - deltaY) * matrix[jj, ii + 1] + (1 - deltaX) * deltaY * matrix[jj + 1, ii] + deltaX * deltaY * matrix[jj + 1, ii + 1]) + d;
                        Dx[j, i] = ((1 - deltaY) * (matrix[jj, ii + 1] - matrix[jj, ii]) + deltaY * (matrix[jj + 1, ii + 1] - matrix[jj + 1, ii]));
                        Dy[j, i] = ((1 - deltaX) * (matrix[jj + 1, ii] - matrix[jj, ii]) + deltaX * (matrix[jj + 1, ii + 1] - matrix[jj, ii + 1]));

                    }
                }
            }
            Out[0] = Kx;
            Out[1] = Dx;
            Out[2] = Dy;

            return Out;
        }
        #endregion
        #endregion        

        #region CONVERSION_METHODS
        /// <summary>
        /// Write content of matrix into a file with a specific BinaryWriter.
        /// </summary>
        /// <param name="bw">BinaryWriter instance</param>
        public void AppendBinary(System.IO.BinaryWriter bw)
        {
            Int32 m = this.Height;
            Int32 n = this.Width;

            bw.Write(n);
            bw.Write(m);

            for (int i = 0; i < m; ++i)
            {
                for (int j = 0; j < n; ++j)
                {
                    bw.Write(this.matrix[i,j]);
                }
            }
        }
        /// <summary>
        /// Read binary file with a specific BinaryReader and generate an IntMatrix.
        /// </summary>
        /// <param name="br">Binary reader</param>
        /// <returns>IntMatrix</returns>
        public static IntMatrix ReadBinary(System.IO.BinaryReader br)
        {
            Int32 n = br.ReadInt32();
            Int32 m = br.ReadInt32();

            if (n < 0 || m < 0)
            {
                throw new System.IO.InvalidDataException("Matrix dimensions in stream are negative");
            }

            System.IO.Stream stream = br.BaseStream;
            if (stream != null && stream.CanSeek && (long)m * n > stream.Length - stream.Position)
            {
                throw new System.IO.EndOfStreamException("Matrix dimensions in stream exceed the available data");
            }

            byte[,] mat = new byte[m, n];

            for (int i = 0; i < m; ++i)
            {
                for (int j = 0; j < n; ++j)
                {
                    mat[i,j] = br.ReadByte();
                }
            }
            return new IntMatrix(mat);
        }
        #endregion
    #endregion
    }

}
