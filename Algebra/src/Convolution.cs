/*
 * Applies a separable one-dimensional mask to a 2D double grid, first along each row and then
 * along each column of that intermediate result, with optional edge trimming and subsampling. The
 * Matrix-wrapper overloads fill in defaults (stride 1, Same shape) and swap the wrapped array for
 * the new one. The array overload dispatches on the mask rank: rank-1 masks run as the two
 * separable passes, rank-2 masks as one direct pass, and rank-3 masks are refused. The passes run
 * in parallel, each iteration writing disjoint rows or columns, and the second pass starts only
 * after the first has fully completed.
 */
using System;
using System.Threading.Tasks;

namespace Algebra
{
    public class Convolution
    {
        /// <summary>
        /// Flags choose which borders are trimmed: a set flag drops halfSize rows or columns on
        /// that side instead of producing edge-renormalized values there, and Same trims none.
        /// </summary>
        [Flags]
        public enum ConvolutionShape
        {
            Same = 0,
            ValidLeft = 1,
            ValidRight = 2,
            ValidTop = 4,
            ValidBottom = 8,
            Valid = (ValidLeft | ValidTop | ValidRight | ValidBottom),
            ValidX = (ValidLeft | ValidRight),
            ValidY = (ValidTop | ValidBottom)
        }

        #region Valid Matrix
        public static void Convolve(ref Matrix matrix, ConvolutionMask
            mask)
        {
            Convolve(ref matrix, mask, 1, 1, ConvolutionShape.Same);
        }

        public static void Convolve(ref Matrix matrix, ConvolutionMask
            mask, int skipRow, int skipColumn)
        {
            Convolve(ref matrix, mask, skipRow, skipColumn,
                ConvolutionShape.Same);
        }
        public static void Convolve(ref Matrix matrix, ConvolutionMask
            mask, ConvolutionShape shape)
        {
            Convolve(ref matrix, mask, 1, 1, shape);
        }
        public static void Convolve(ref Matrix matrix, ConvolutionMask
            mask, int skipRow, int skipColumn, ConvolutionShape shape)
        {
            // The result is a new array of possibly different size, so the wrapper's field is
            // reassigned rather than filled in place.
            matrix.matrix = Convolve(matrix.matrix, mask, skipRow,
                skipColumn, shape);
        }
        #endregion

        #region Valid Array
        /// <summary>
        /// Implementazione naive di Convolve, sia 1D que 2D
        /// </summary>
        /// <param name="mat">La matrice su cui effettuare la convoluzione</param>
        /// <param name="mask">La maschera di convoluzione</param>
        /// <returns>Il risultato della convoluzione</returns>
        public static double[,] Convolve(double[,] mat, ConvolutionMask
            mask, int skipRow, int skipColumn, ConvolutionShape shape)
        {
            switch (mask.MaskRank)
            {
                case ConvolutionMaskRank.Mask1D:
                    return Convolve1D(mat, mask.Mask1D, skipRow, skipColumn, shape);
                case ConvolutionMaskRank.Mask2D:
                    return Convolve2D(ref mat, mask.Mask2D, skipRow, skipColumn, shape);
                case ConvolutionMaskRank.Mask3D:
                    throw new Exception("You cannot convolve a matrix with a 3D convolution mask");
                default:
                    throw new Exception("Unsupported Mask Rank");
            }
        }
        private static double[,] Convolve1D(double[,] mat, double[] mask, int skipRow, int skipColumn, ConvolutionShape shape)
        {
            int StartW, EndW;
            int StartH, EndH;
            int w = mat.GetLength(1), h = mat.GetLength(0), maskSize = mask.Length;
            int halfSize = (maskSize - 1) / 2;
            int offsetX = -halfSize;
            int offsetY = -halfSize;

            // Start and End bounds are half-open: for w=10, a mask of length 5 and ValidX, columns
            // 2 through 7 are produced.
            if ((shape & ConvolutionShape.ValidLeft) > 0) StartW = halfSize;
            else StartW = 0;

            if ((shape & ConvolutionShape.ValidRight) > 0) EndW = w - halfSize;
            else EndW = w;

            if ((shape & ConvolutionShape.ValidTop) > 0) StartH = halfSize;
            else StartH = 0;

            if ((shape & ConvolutionShape.ValidBottom) > 0)
                EndH = h - halfSize;
            else EndH = h;

            int heightOfSection = EndH - StartH;
            int widthOfSection = EndW - StartW;
            // With skipRow 1 this is simply the section height; a section of 10 with skipRow 3
            // gives (10+2)/3 = 4 rows, matching the loop's 0, 3, 6, 9.
            int outH = (heightOfSection + skipRow - 1) / skipRow;
            int outW = (widthOfSection + skipColumn - 1) / skipColumn;
            double[,] Out = new double[outH, outW];
            // Holds the horizontal pass for every input row but only the kept columns, because the
            // vertical pass needs full-height neighbours.
            double[,] interMat = new double[h, outW];
            double sumMask = 0;
            for (int i = 0; i < maskSize; i++)
            {
                sumMask += mask[i];
            }
            // Each iteration owns one row of interMat, so the parallel writes do not overlap.
            Parallel.For(0, h, (i) =>
            {
                int countR = 0;
                for (int j = StartW; j < EndW; j += skipColumn)
                {
                    double tempSum = 0, delta = 0;
                    for (int k = 0; k < maskSize; k++)
                    {
                        double t = j + offsetX + k;
                        // Taps falling off the grid are skipped and their weight is collected in
                        // delta. The divisor below then renormalizes over the in-range taps only:
                        // mask [1,2,1] at column 0 gives (2·m0 + 1·m1)/3.
                        if (t < 0 | t > w - 1)
                        {
                            delta += mask[k];
                            continue;
                        }
                        tempSum += mat[i, (int)t] * mask[k];
                    }
                    interMat[i, countR++] = tempSum / (sumMask -
                        delta);
                }
            });
            // Runs only after the previous Parallel.For returns, so it reads finished interMat
            // columns; each iteration owns one output column.
            Parallel.For(0, outW, (j) =>
            {
                int countR = 0;
                for (int i = StartH; i < EndH; i += skipRow)
                {
                    double tempSum = 0, delta = 0;
                    for (int k = 0; k < maskSize; k++)
                    {
                        double t = i + offsetY + k;
                        if (t < 0 | t > h - 1)
                        {
                            delta += mask[k];
                            continue;
                        }
                        tempSum += interMat[(int)t, j] * mask[k];
                    }
                    Out[countR++, j] = tempSum / (sumMask - delta);
                }
            });
            interMat = null;
            mask = null;
            return Out;
        }

        private static void Convolve2D(ref double[,] mat, double[] mask)
        {
            throw new Exception("The method or operation is not implemented.");
        }
        /// <summary>
        /// Applies a 2D mask directly, with the same bounds, subsampling and edge renormalization
        /// as the separable path: taps off the grid are dropped and the rest reweighted.
        /// </summary>
        private static double[,] Convolve2D(ref double[,] mat, double[,] mask,
            int skipRow, int skipColumn, ConvolutionShape shape)
        {
            int w = mat.GetLength(1), h = mat.GetLength(0);
            int maskH = mask.GetLength(0), maskW = mask.GetLength(1);
            int halfH = (maskH - 1) / 2, halfW = (maskW - 1) / 2;
            int StartW = (shape & ConvolutionShape.ValidLeft) > 0 ? halfW : 0;
            int EndW = (shape & ConvolutionShape.ValidRight) > 0 ? w - halfW : w;
            int StartH = (shape & ConvolutionShape.ValidTop) > 0 ? halfH : 0;
            int EndH = (shape & ConvolutionShape.ValidBottom) > 0 ? h - halfH : h;
            double[,] Out = new double[(EndH - StartH + skipRow - 1) / skipRow,
                (EndW - StartW + skipColumn - 1) / skipColumn];
            double sumMask = 0;
            foreach (double v in mask) sumMask += v;
            double[,] src = mat;
            Parallel.For(0, Out.GetLength(0), (r) =>
            {
                int i = StartH + r * skipRow;
                for (int c = 0, j = StartW; j < EndW; j += skipColumn, c++)
                {
                    double tempSum = 0, delta = 0;
                    for (int ki = 0; ki < maskH; ki++)
                        for (int kj = 0; kj < maskW; kj++)
                        {
                            int ti = i - halfH + ki, tj = j - halfW + kj;
                            if (ti < 0 | ti > h - 1 | tj < 0 | tj > w - 1)
                                delta += mask[ki, kj];
                            else
                                tempSum += src[ti, tj] * mask[ki, kj];
                        }
                    Out[r, c] = tempSum / (sumMask - delta);
                }
            });
            return Out;
        }
        #endregion
    }
}
