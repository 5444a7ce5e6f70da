/*
 * Exercises the Algebra library (dense and integer matrices, decompositions, polynomial roots,
 * convolution, sparse solvers) on small inputs whose answers can be checked by hand. Each fact
 * builds its inputs afresh, except the shared system A3·x = B3, which several solvers must all
 * answer with x = (1, -1.25, 4.5). A3 is cloned wherever it is handed to a constructor, so the
 * static array stays the same for every test whatever the constructor does with it. Dense results
 * are compared by Near, which checks the shape first and then every entry to a number of decimal
 * places.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using Algebra;
using MathNet.Numerics.LinearAlgebra;
using Xunit;
using Matrix = Algebra.Matrix;

public class AlgebraTests
{
    /// <summary>
    /// Lets the tests build ConvolutionMask instances; each constructor passes a 1-, 2- or
    /// 3-dimensional array straight to the matching base constructor.
    /// </summary>
    class Mask : ConvolutionMask
    {
        public Mask(double[] m) : base(m) { }
        public Mask(double[,] m) : base(m) { }
        public Mask(double[,,] m) : base(m) { }
    }

    /// <summary>
    /// A3 is symmetric and positive definite (determinant 24), so the Cholesky solvers can use it;
    /// B3 = A3·(1, -1.25, 4.5).
    /// </summary>
    static readonly double[,] A3 = { { 4, -2, 1 }, { -2, 4, -2 }, { 1, -2, 3 } };
    static readonly double[] B3 = { 11, -16, 17 };

    /// <summary>
    /// Checks M and N before the loop, so a result of the wrong shape fails here instead of with an
    /// index error; digits rounds both values to that many decimal places before comparing.
    /// </summary>
    static void Near(double[,] expected, Matrix actual, int digits = 9)
    {
        Assert.Equal(expected.GetLength(0), actual.M);
        Assert.Equal(expected.GetLength(1), actual.N);
        for (int i = 0; i < actual.M; i++)
            for (int j = 0; j < actual.N; j++)
                Assert.Equal(expected[i, j], actual[i, j], digits);
    }

    /// <summary>
    /// Builds an n×1 column, the shape in which the solvers and norms below return vectors.
    /// </summary>
    static double[,] Col(params double[] v)
    {
        var r = new double[v.Length, 1];
        for (int i = 0; i < v.Length; i++) r[i, 0] = v[i];
        return r;
    }

    [Fact]
    public void DenseAlgebraSolvesByEverySolver()
    {
        var A = new Matrix((double[,])A3.Clone());
        var x = Col(1, -1.25, 4.5);
        Near(x, A.Solve(B3));
        Near(x, A.Solve(B3, InverseMethod.CholeskyDecomposition));
        Near(x, A.Inv() * B3);
        var v = new Matrix((double[])B3.Clone());
        ((Matrix)A.Clone()).SolveLinear(v);
        Near(x, v);
        Near(new double[,] { { 1, 0, 0 }, { 0, 1, 0 }, { 0, 0, 1 } }, A * A.Inv());
        // (A + I)·2 − A equals A + 2I, so only the diagonal changes: 4, 4, 3 become 6, 6, 5.
        Near(new double[,] { { 6, -2, 1 }, { -2, 6, -2 }, { 1, -2, 5 } }, (A + new Matrix(3, 3, MatrixType.Eye)) * 2 - A);
        // Cofactors along the first row: 4·(12 − 4) + 2·(−6 + 2) + 1·(4 − 4) = 32 − 8 = 24.
        Assert.Equal(24, A.Determinant(), 9);
        Assert.Equal(3, A.Rank());
        Assert.True(A.Condition() > 1);
        var wide = new Matrix(new double[,] { { 1, 2, 3 }, { 0, 1, 4 } });
        // wide has full row rank 2, so its pseudo-inverse is a right inverse and wide·pinv gives
        // the 2×2 identity.
        Near(new double[,] { { 1, 0 }, { 0, 1 } }, wide * wide.PseudoInv());
        // Norm with no argument is the Frobenius norm here: 1 + 4 + 9 + 0 + 1 + 16 = 31.
        Assert.Equal(Math.Sqrt(31), wide.Norm(), 9);
        // Row sums 1+2+3 = 6 and 0+1+4 = 5; the column norms are √1, √(4+1) and √(9+16) = 5.
        Near(Col(6, 5), wide.RowNorm(NormType.Sum));
        Near(Col(1, Math.Sqrt(5), 5), wide.ColumnNorm(NormType.Frob));
        Near(Col(0, 0, 1), Matrix.Cross(new Matrix(new double[] { 1, 0, 0 }), new Matrix(new double[] { 0, 1, 0 })));
        Assert.Equal(32, Matrix.Dot(new double[] { 1, 2, 3 }, new double[] { 4, 5, 6 }));
        // The null space of a wide system comes from the full V: wide·v = 0 with |v| = 1.
        var n = new SVD(wide).VSolution(1);
        Assert.Equal(3, n.M);
        Assert.Equal(0, (wide * n).Norm(), 9);
        Assert.Equal(1, n.Norm(), 9);
    }

    [Fact]
    public void IntMatrixSolveLinearSolvesInTheVectorAndKeepsTheMatrix()
    {
        // Check of the expected answer (6, 15, −23): 12 + 15 − 23 = 4, 6 + 45 − 46 = 5 and the
        // third row picks x0 = 6.
        var A = new IntMatrix(new byte[,] { { 2, 1, 1 }, { 1, 3, 2 }, { 1, 0, 0 } });
        var v = new Matrix(new double[] { 4, 5, 6 });
        A.SolveLinear(v);
        Near(Col(6, 15, -23), v);
        Assert.Equal(new IntMatrix(new byte[,] { { 2, 1, 1 }, { 1, 3, 2 }, { 1, 0, 0 } }), A);
        var wide = new IntMatrix(new byte[,] { { 1, 2, 3 }, { 4, 5, 6 } });
        // Both the integer matrix and its Matrix form must refuse a 2×3 system with the same
        // message.
        var message = Assert.Throws<InvalidOperationException>(() => ((Matrix)wide).SolveLinear(new Matrix(new double[] { 1, 2 }))).Message;
        Assert.Equal(message, Assert.Throws<InvalidOperationException>(() => wide.SolveLinear(new Matrix(new double[] { 1, 2 }))).Message);
    }

    [Fact]
    public void StatisticsReshapeAndWeightedProducts()
    {
        var m = new Matrix(new double[,] { { 1, 2, 3 }, { 4, 5, 6 } });
        Assert.Equal(3.5, m.Mean(), 9);
        Assert.Equal(3.5, m.RowMean(), 9);
        Assert.Equal(3.5, m.ColumnMean(), 9);
        Assert.Equal(m.RMS(), m.RMS(true), 9);
        // The population standard deviation: deviations from 3.5 square to 17.5 in all, and 17.5 /
        // 6 = 35/12.
        Assert.Equal(Math.Sqrt(35.0 / 12), m.Std(), 9);
        // Bounds are first row, last row, first column, last column, all inclusive: rows 0–1 and
        // columns 1–2.
        Near(new double[,] { { 2, 3 }, { 5, 6 } }, m.GetSubMatrix(0, 1, 1, 2));
        Near(new double[,] { { 2 }, { 5 } }, m[new Slice(0, 1), 1]);
        var r = (Matrix)m.Clone();
        // Row direction reads 1…6 across the rows and refills the 3×2 result row by row.
        r.Reshape(3, 2, MatrixDirection.Row);
        Near(new double[,] { { 1, 2 }, { 3, 4 }, { 5, 6 } }, r);
        r = (Matrix)m.Clone();
        // Column direction reads 1, 4, 2, 5, 3, 6 down the columns and refills column by column,
        // giving columns (1, 4, 2) and (5, 3, 6).
        r.Reshape(3, 2, MatrixDirection.Column);
        Near(new double[,] { { 1, 5 }, { 4, 3 }, { 2, 6 } }, r);
        Near(m.Trans() * m, m.ProdTrans());
        var w = new Matrix(new double[] { 2, 3 });
        // The weight vector has one entry per row of m, so ProdTrans(w) is mᵀ·diag(w)·m; the
        // integer matrix must give the same result.
        Near(m.Trans() * Matrix.Diag(w) * m, m.ProdTrans(w));
        var im = new IntMatrix(new byte[,] { { 1, 2, 3 }, { 4, 5, 6 } });
        Near(m.Trans() * Matrix.Diag(w) * m, im.ProdTrans(w));
        Assert.Equal(3.5, im.RowMean(), 9);
        Assert.Equal(3.5, im.ColumnMean(), 9);
        Assert.Equal(im.RMS(), im.RMS(true), 9);
        // Doubling puts the mean of neighbours between entries (1, 1.5, 2) and repeats the last
        // row and column, so a 2×2 becomes 4×4.
        Near(new double[,] { { 1, 1.5, 2, 2 }, { 2, 2.5, 3, 3 }, { 3, 3.5, 4, 4 }, { 3, 3.5, 4, 4 } },
            new Matrix(new double[,] { { 1, 2 }, { 3, 4 } }).DoubleDimension());
        Assert.Equal(4, new IntMatrix(new byte[,] { { 1, 2 }, { 3, 4 } }).DoubleDimension()[3, 3]);
    }

    [Fact]
    public void MatrixFilesRoundTrip()
    {
        // A fresh folder under the temp path, removed at the end of the test.
        var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(dir);
        var m = new Matrix(new double[,] { { 1.5, -2 }, { 3, 4.25 } });
        var text = Path.Combine(dir, "m.txt");
        m.ToTextFile(text, "0.00");
        // Each value is written with the given format and followed by a space, one line per row.
        Assert.Equal(new[] { "1.50 -2.00 ", "3.00 4.25 " }, File.ReadAllLines(text));
        var bin = Path.Combine(dir, "m.bin");
        m.ToBinFile(bin);
        // The binary file holds M and N as 32-bit integers, then the values row by row.
        using (var br = new BinaryReader(File.OpenRead(bin)))
            Assert.Equal(new double[] { 2, 2, 1.5, -2, 3, 4.25 },
                new double[] { br.ReadInt32(), br.ReadInt32(), br.ReadDouble(), br.ReadDouble(), br.ReadDouble(), br.ReadDouble() });
        var im = new IntMatrix(new byte[,] { { 1, 2, 3 }, { 250, 0, 7 } });
        var stream = new MemoryStream();
        var bw = new BinaryWriter(stream);
        m.AppendBinary(bw);
        im.AppendBinary(bw);
        stream.Position = 0;
        var reader = new BinaryReader(stream);
        // Both matrices share one stream, so they must be read back in the order they were
        // appended.
        Assert.Equal(m, Matrix.ReadBinary(reader));
        Assert.Equal(im, IntMatrix.ReadBinary(reader));
        Directory.Delete(dir, true);
    }

    [Fact]
    public void ConvertToBitmapScalesToByteRange()
    {
        var m = new Matrix(new double[,] { { 10, 12, 14 }, { 16, 18, 20 } });
        // With scaling the minimum 10 maps to 0 and the maximum 20 to 255: 12 gives (12 −
        // 10)/10·255 = 51.
        using (var bmp = m.ConvertToBitmap(true))
        {
            var data = bmp.LockBits(new Rectangle(0, 0, 3, 2), ImageLockMode.ReadOnly, PixelFormat.Format8bppIndexed);
            var row0 = new byte[3];
            var row1 = new byte[3];
            Marshal.Copy(data.Scan0, row0, 0, 3);
            // The second row starts Stride bytes after the first, which may exceed the 3-byte
            // width because rows are padded.
            Marshal.Copy(data.Scan0 + data.Stride, row1, 0, 3);
            bmp.UnlockBits(data);
            Assert.Equal(new byte[] { 0, 51, 102 }, row0);
            Assert.Equal(new byte[] { 153, 204, 255 }, row1);
            Assert.Equal(Color.FromArgb(51, 51, 51), bmp.Palette.Entries[51]);
        }
        // Without scaling the palette is still a grey ramp, entry 51 being (51, 51, 51).
        using (var plain = new Matrix(new double[,] { { 51 } }).ConvertToBitmap())
            Assert.Equal(Color.FromArgb(51, 51, 51), plain.Palette.Entries[51]);
    }

    [Fact]
    public void QRAndRQDecompositions()
    {
        // A 4×3 matrix of rank 3: Q has orthonormal columns (QᵀQ is the 3×3 identity) and R is
        // upper triangular.
        var A = new Matrix(new double[,] { { 2, -1, 0 }, { 1, 3, 1 }, { 0, 1, 4 }, { 1, 0, 1 } });
        var qr = new QRDecomposition(A);
        Assert.True(qr.FullRank);
        Near(A, qr.Q * qr.R);
        Near(new double[,] { { 1, 0, 0 }, { 0, 1, 0 }, { 0, 0, 1 } }, qr.Q.Trans() * qr.Q);
        Assert.Equal(0, qr.R[2, 1]);
        Assert.NotEqual(0, qr.H.Norm());
        var K = new Matrix(new double[,] { { 4, 1, 2 }, { 1, 5, 3 }, { 2, 0, 6 } });
        var rq = new RQDecomposition(K);
        // RQ splits K into an upper-triangular R times an orthogonal Q.
        Near(K, rq.R * rq.Q);
        Assert.Equal(0, rq.R[1, 0], 12);
        Near(new double[,] { { 1, 0, 0 }, { 0, 1, 0 }, { 0, 0, 1 } }, rq.Q * rq.Q.Trans());
    }

    [Fact]
    public void PolynomialRootsOfEveryDegree()
    {
        // Coefficients run from the highest power down; each root is an array, of one entry when
        // real and of real and imaginary part when complex.
        Assert.Equal(new[] { 2.5 }, Polynomial.GetRoots(new double[] { 2, -5 })[0]);
        var quad = Polynomial.GetRoots(new double[] { 1, -3, 2 });
        Assert.Equal(new[] { 2.0 }, quad[0]);
        Assert.Equal(new[] { 1.0 }, quad[1]);
        // x² + 2x + 5 has roots −1 ± 2i; the one with the positive imaginary part comes first.
        var complex = Polynomial.GetRoots(new double[] { 1, 2, 5 });
        Assert.Equal(new[] { -1.0, 2 }, complex[0]);
        Assert.Equal(new[] { -1.0, -2 }, complex[1]);
        var cubic = Polynomial.GetRoots(new double[] { 1, -6, 11, -6 });
        // The order of the three real roots is not asserted, so they are rounded and sorted first.
        var real = Array.ConvertAll(cubic, r => Math.Round(r[0], 9));
        Array.Sort(real);
        Assert.Equal(new[] { 1.0, 2, 3 }, real);
        // x³ − 1 has the real root 1 and the pair −0.5 ± √0.75·i.
        var unity = Polynomial.GetRoots(new double[] { 1, 0, 0, -1 });
        Assert.Single(unity, r => r.Length == 1 && Math.Abs(r[0] - 1) < 1e-9);
        Assert.Equal(2, Array.FindAll(unity, r => r.Length == 2 && Math.Abs(r[0] + 0.5) < 1e-9 && Math.Abs(Math.Abs(r[1]) - Math.Sqrt(0.75)) < 1e-9).Length);
    }

    [Fact]
    public void ConvolutionWithMasksAndFastGaussian()
    {
        var row = new Matrix(new double[,] { { 0, 3, 6, 9 } });
        // Each sum is divided by the taps that fall inside the row: column 1 gives (0 + 2·3 + 6)/4
        // = 3 and column 3 gives (6 + 2·9)/3 = 8.
        Convolution.Convolve(ref row, new Mask(new double[] { 1, 2, 1 }));
        // Column 0 uses taps 2 and 1 only: (2·0 + 3)/3.
        Near(new double[,] { { 1, 3, 6, 8 } }, row);
        var m = new Matrix(new double[7, 5]);
        for (int i = 0; i < 7; i++) for (int j = 0; j < 5; j++) m[i, j] = i + 10 * j;
        var valid = (Matrix)m.Clone();
        // A 1-D mask acts along both axes, and Valid keeps only the positions where it fits: 7×5
        // becomes 5×3, and [0, 0] is the mean of rows 0–2 and columns 0–2, 1 + 10 = 11.
        Convolution.Convolve(ref valid, new Mask(new double[] { 1, 1, 1 }), Convolution.ConvolutionShape.Valid);
        Near(new double[,] { { 11, 21, 31 }, { 12, 22, 32 }, { 13, 23, 33 }, { 14, 24, 34 }, { 15, 25, 35 } }, valid);
        var sub = (Matrix)m.Clone();
        // The identity mask with steps 3 (rows) and 2 (columns) samples m at rows 0, 3, 6 and
        // columns 0, 2, 4.
        Convolution.Convolve(ref sub, new Mask(new double[] { 0, 1, 0 }), 3, 2);
        Near(new double[,] { { 0, 20, 40 }, { 3, 23, 43 }, { 6, 26, 46 } }, sub);
        var two = (Matrix)m.Clone();
        // The mask averages the left and right neighbours, which on this linear m gives i + 10j;
        // ValidX keeps columns 1 and 3 only, while rows 0, 2, 4, 6 all stay.
        Convolution.Convolve(ref two, new Mask(new double[,] { { 0, 0, 0 }, { 1, 0, 1 }, { 0, 0, 0 } }), 2, 2, Convolution.ConvolutionShape.ValidX);
        Near(new double[,] { { 10, 30 }, { 12, 32 }, { 14, 34 }, { 16, 36 } }, two);

        var img = new byte[9, 7];
        img[4, 3] = 190;
        img[8, 6] = 190;
        var g = new FastGaussianByteConvolution(1).Convolve(img);
        // Kernel [1,4,1] over 6 in each direction: 190·4/6 rounds to 127, then 127·4/6 → 84.
        Assert.Equal(84, g[4, 3]);
        // Row 4 holds 190·1/6 → 32 beside the centre 127; the column pass gives 127/6 → 21 here
        // and 32/6 → 5 at [3, 2].
        Assert.Equal(21, g[3, 3]);
        Assert.Equal(5, g[3, 2]);
        // The corner keeps its own tap: 190·4/5 = 152 along the row, then 152·4/5 → 121.
        Assert.Equal(121, g[8, 6]);
        var flat = new byte[7, 10];
        for (int i = 0; i < 7; i++) for (int j = 0; j < 10; j++) flat[i, j] = 100;
        // With a step of 3 the 7×10 image shrinks to 3×4; a flat image stays 100 everywhere
        // because the weights are normalised, edges included.
        var half = new FastGaussianByteConvolution(2).Convolve(flat, 3);
        Assert.Equal(new[] { 3, 4 }, new[] { half.GetLength(0), half.GetLength(1) });
        foreach (var b in half) Assert.Equal(100, b);
    }

    [Fact]
    public void SubPixelExtremaAndLocalSums()
    {
        var peak = new Matrix(5, 5);
        // An exact quadratic peaked at (2.3, 1.6), so a sub-pixel fit recovers the peak 9 and its
        // position without error.
        for (int i = 0; i < 5; i++) for (int j = 0; j < 5; j++) peak[i, j] = 9 - (i - 2.3) * (i - 2.3) - 2 * (j - 1.6) * (j - 1.6);
        double xi, xj;
        Assert.Equal(9, MatrixMath.FindMax(peak, out xi, out xj, true), 9);
        Assert.Equal(2.3, xi, 9);
        Assert.Equal(1.6, xj, 9);
        // The minimum lies on the corner (0, 4), where no refinement happens and the position
        // stays whole: 9 − 2.3² − 2·2.4².
        Assert.Equal(9 - 2.3 * 2.3 - 2 * 2.4 * 2.4, MatrixMath.FindMin(peak, out xi, out xj, true), 9);
        Assert.Equal(new[] { 0.0, 4 }, new[] { xi, xj });
        Assert.Equal(-9, MatrixMath.FindMin(-peak, out xi, out xj, true), 9);
        Assert.Equal(2.3, xi, 9);
        var a = new Matrix(new double[,] { { 1, 2, 3 }, { 4, 5, 6 }, { 7, 8, 9 } });
        // Sums over every 2×2 window: 1+2+4+5 = 12, 2+3+5+6 = 16 and so on; the 3×3 window gives
        // the total 45.
        Near(new double[,] { { 12, 16 }, { 24, 28 } }, MatrixMath.LocalSums(a, 2, 2));
        Near(new double[,] { { 45 } }, MatrixMath.LocalSums(a, 3, 3));
    }

    [Fact]
    public void IntMatrixImagesAndPatches()
    {
        var a = new IntMatrix(new byte[,] { { 1, 2 }, { 3, 4 } });
        var b = new IntMatrix(2, 2, MatrixType.Ones);
        Assert.Equal(new IntMatrix(new byte[,] { { 2, 3 }, { 4, 5 } }), a + b);
        // The product is the matrix product, not element by element: 1·1 + 2·3 = 7.
        Assert.Equal(new IntMatrix(new byte[,] { { 7, 10 }, { 15, 22 } }), a * a);
        Assert.Equal(new IntMatrix(new byte[,] { { 1, 3 }, { 2, 4 } }), a.Trans());
        Assert.False(a.Equals(new IntMatrix(new byte[] { 1, 3 })));
        // Population deviation again: mean 1, deviations ±1.
        Assert.Equal(1, new IntMatrix(new byte[] { 0, 2 }).Std(), 9);
        var img = new IntMatrix(6, 6);
        for (int r = 0; r < 6; r++) for (int c = 0; c < 6; c++) img[r, c] = (byte)(10 * r + c);
        var p = new Matrix(new double[] { 2.5, 1, 0, 3, 0, 1, 0, 0 });
        // img is linear (10·row + column), so interpolation is exact: the centre 32.5 lies at row
        // 3, column 2.5, and the patch steps by 1 across and 10 down.
        Near(new double[,] { { 21.5, 22.5, 23.5 }, { 31.5, 32.5, 33.5 }, { 41.5, 42.5, 43.5 } }, img.GetPatch(p, 1));
        var der = img.GetPatchDer(p, 1, false);
        Near(img.GetPatch(p, 1), der[0]);
        // The derivative patches of that image are the constant slopes 1 across and 10 down.
        Assert.Equal(1, der[1][1, 1]);
        Assert.Equal(10, der[2][1, 1]);
        Assert.Equal(5, img.GetPatch(p, 1, true).M);
    }

    [Fact]
    public void SparseMatricesMultiplyAndSolve()
    {
        var s = new SparseMatrix(new double[,] { { 0, 2, 0 }, { 1, 0, 0 } });
        // SetRow replaces the whole row: the 1 at column 0 goes and only 5 at column 2 remains.
        s.SetRow(1, new double[] { 5 }, new[] { 2 });
        Near(new double[,] { { 0, 2, 0 }, { 0, 0, 5 } }, s.ToDenseMatrix());
        ILinearSolver sq = new SparseSquareMatrix((double[,])A3.Clone());
        Assert.Equal(new double[] { 11, -16, 17 }, (SparseSquareMatrix)sq * new[] { 1, -1.25, 4.5 });
        var x = Col(1, -1.25, 4.5);
        Near(x, sq.Solve(B3));
        Near(x, sq.Solve(B3, InverseMethod.CholeskyDecomposition));
        Assert.False(sq.isNull);
        Assert.Equal(3, sq.N);
        // The sparse and dense forms of A3 must give the same residual for the same x.
        Assert.Equal(new Matrix(A3).ProjectedResidual(new Matrix(x)), sq.ProjectedResidual(new Matrix(x)), 9);
        var entries = new Dictionary<IntPair, double>();
        for (int i = 0; i < 3; i++) for (int j = 0; j < 3; j++) entries[new IntPair(i, j)] = A3[i, j];
        Assert.Equal(new double[] { 11, -16, 17 }, new SparseSquareMatrix(entries) * new[] { 1, -1.25, 4.5 });
    }

    [Fact]
    public void VectorCrossProduct()
    {
        var z = VectorMath.CrossProduct(new MathNet.Numerics.LinearAlgebra.Double.DenseVector(new double[] { 1, 0, 0 }), new double[] { 0, 1, 0 });
        Assert.Equal(new double[] { 0, 0, 1 }, z.ToArray());
        // (2·6 − 3·5, 3·4 − 1·6, 1·5 − 2·4) = (−3, 6, −3).
        Assert.Equal(new double[] { -3, 6, -3 }, VectorMath.CrossProduct(new double[] { 1, 2, 3 }, new double[] { 4, 5, 6 }).ToArray());
    }

    [Fact]
    public void PseudoInverseOfTallMatrix()
    {
        var tall = new Matrix(new double[,] { { 1, 1 }, { 1, 2 }, { 1, 3 } });
        // (AᵀA)⁻¹Aᵀ with AᵀA = [[3, 6], [6, 14]] of determinant 6; the first row is (14 − 6, 14 −
        // 12, 14 − 18)/6.
        Near(new double[,] { { 4 / 3.0, 1 / 3.0, -2 / 3.0 }, { -0.5, 0, 0.5 } }, tall.PseudoInv());
    }

    [Fact]
    public void SingularAndMalformedInputsAreRefused()
    {
        var singular = new Matrix(new double[,] { { 1, 2 }, { 2, 4 } });
        Assert.Equal(1, singular.Rank());
        Assert.Equal(0, singular.Determinant(), 12);
        // The singular matrix is not positive definite, so Cholesky must fail; [[1, 2], [2, 1]]
        // below has eigenvalues 3 and −1.
        Assert.ThrowsAny<Exception>(() => singular.Solve(new double[] { 1, 2 }, InverseMethod.CholeskyDecomposition));
        Assert.ThrowsAny<Exception>(() => new Matrix(new double[,] { { 0, 0 }, { 1, 2 } }).Inv());
        Assert.ThrowsAny<Exception>(() => new SparseSquareMatrix(new double[,] { { 1, 2 }, { 2, 1 } }).Solve(new double[] { 1, 1 }, InverseMethod.CholeskyDecomposition));
        Assert.ThrowsAny<Exception>(() => new Matrix(2, 3).Inv());
        Assert.ThrowsAny<Exception>(() => new Matrix(2, 3) * new Matrix(2, 3));
        // The weights must number the rows of the matrix (2), not 3; the reshape asks for 8
        // entries from 6.
        Assert.ThrowsAny<Exception>(() => new Matrix(2, 3).ProdTrans(new Matrix(3, 1)));
        Assert.ThrowsAny<Exception>(() => new Matrix(2, 3).Reshape(4, 2, MatrixDirection.Row));
        Assert.ThrowsAny<Exception>(() => new Matrix(2, 3).GetSubMatrix(0, 2, 0, 0));
        Assert.ThrowsAny<Exception>(() => VectorMath.CrossProduct(new double[] { 1, 2 }, new double[] { 3, 4 }));
    }

    [Fact]
    public void MaskAndIndexRulesAreEnforced()
    {
        // Mask sides must be odd: length 2 and a 3×4 mask are refused, while 3×5 is kept and
        // reported as its size.
        Assert.ThrowsAny<Exception>(() => new Mask(new double[] { 1, 1 }));
        Assert.ThrowsAny<Exception>(() => new Mask(new double[3, 4]));
        Assert.Equal(new uint[] { 3, 5 }, new Mask(new double[3, 5]).Size);
        var m = new Matrix(3, 3);
        Assert.ThrowsAny<Exception>(() => Convolution.Convolve(ref m, new Mask(new double[1, 1, 1])));
        var s = new SparseMatrix(2, 3);
        // Row 2 and column 3 lie outside the 2×3 matrix, and the third call gives one value for
        // two indices.
        Assert.ThrowsAny<Exception>(() => s.SetRow(2, new double[] { 1 }, new[] { 0 }));
        Assert.ThrowsAny<Exception>(() => s.SetRow(0, new double[] { 1 }, new[] { 3 }));
        Assert.ThrowsAny<Exception>(() => s.SetRow(0, new double[] { 1 }, new[] { 0, 1 }));
        Assert.ThrowsAny<Exception>(() => new SparseSquareMatrix(new double[2, 3]));
    }
}
