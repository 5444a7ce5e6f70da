/*
 * Blurs a byte or float grid with a symmetric integer kernel whose weights grow quadratically
 * toward the centre, as two separable passes: horizontal into a temporary grid, then vertical into
 * the result. The kernel, and a per-tap multiplication table for byte values, are built once in
 * the constructor and reused by every call, so one instance can serve many grids of any size. Each
 * pass runs in parallel over rows or columns. Each output is normalized by the kernel weights that
 * actually fall inside the grid.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Algebra
{
    public class FastGaussianByteConvolution
    {
        #region precalc
        public int Radius { get; protected set; }

        int[] kernel;
        int kernelSum = 0;
        int[,] multable;

        public FastGaussianByteConvolution(int radius)
        {
            Radius = radius;
            PreCalculateKernels();
        }

        /// <summary>
        /// Radius is ceil(3·sigma); the default 1.41 gives ceil(4.23) = 5, an 11-tap kernel.
        /// </summary>
        public FastGaussianByteConvolution(double sigma = 1.41) :
            this((int)Math.Ceiling(3 * sigma))
        { }

        /// <summary>
        /// Weights are (position from the nearer end + 1)², mirrored about the centre; for Radius 2
        /// the kernel is [1,4,9,4,1] with kernelSum 19.
        /// </summary>
        private void PreCalculateKernels()
        {
            int cols = Radius*2 + 1;
            kernel = new int[cols];

            // multable[k, v] holds kernel[k]·v for every byte value, turning the inner-loop
            // multiply into a table lookup.
            multable = new int[cols, 256];

            for (int i = 1; i <= Radius; i++)
            {
                int index1 = Radius - i;
                int index2 = Radius + i;

                kernel[index1] = (index1 + 1) * (index1 + 1);
                kernel[index2] = kernel[index1];
                kernelSum += kernel[index2] + kernel[index1];

                for (int j = 0; j < 256; j++)
                    multable[index1, j] = multable[index2, j] =
                        kernel[index2] * j;
            }

            kernel[Radius] = (Radius + 1) * (Radius + 1);
            kernelSum += kernel[Radius];

            for (int j = 0; j < 256; j++)
                multable[Radius, j] = kernel[Radius] * j;
        }
        #endregion

        public byte[,] Convolve(byte[,] matrix, int skip = 1)
        {
            int w = matrix.GetLength(1), h = matrix.GetLength(0);

            int[,] temp = new int[h, (w + skip - 1) / skip];
            byte[,] Out = new byte[(h + skip - 1) / skip, (w + skip - 1) / skip];

            Parallel.For(0, h, (i) =>
            {
                int count = 0;
                for (int j = 0; j < w; j += skip)
                {
                    // from and to clip the kernel window to the row. k starts at the tap that
                    // lines up with column from, so near the edge the leading taps are skipped.
                    int from = j > Radius ? j - Radius : 0;
                    int to = j < w - Radius ? j + Radius + 1 : w;
                    int sum = 0;

                    for (int jj = from, k = from - j + Radius; jj < to;
                        jj++)
                    {
                        temp[i, count] += multable[k,
                            matrix[i, jj]];
                        sum += kernel[k++];
                    }

                    // Dividing by the sum of the taps used renormalizes at the edges. Rounding
                    // keeps the value within 0..255, so it can index multable in the next pass.
                    temp[i, count] = (int)Math.Round(temp[i, count] /
                        (double)sum);

                    count++;
                }
            });

            // Starts after the horizontal pass has finished and reads the column-reduced temp
            // grid.
            Parallel.For(0, temp.GetLength(1), (j) =>
            {
                int count = 0;
                for (int i = 0; i < h; i += skip)
                {
                    int from = i > Radius ? i - Radius : 0;
                    int to = i < h - Radius ? i + Radius + 1 : h;
                    int sum = 0, tmp = 0;

                    for (int ii = from, k = from - i + Radius; ii < to;
                        ii++)
                    {
                        tmp += multable[k, temp[ii, j]];
                        sum += kernel[k++];
                    }
                    // Integer division here truncates toward zero, unlike the rounding in the
                    // first pass.
                    Out[count++, j] = (byte)(tmp / sum);
                }
            });
            return Out;
        }

        public float[,] Convolve(float[,] matrix, int skip = 1)
        {
            int w = matrix.GetLength(1), h = matrix.GetLength(0);

            float[,] temp = new float[h, (w + skip - 1) / skip];
            float[,] result = new float[(h + skip - 1) / skip, (w + skip - 1) / skip];

            Parallel.For(0, h, (i) =>
            {
                int count = 0;
                for (int j = 0; j < w; j += skip)
                {
                    int from = j > Radius ? j - Radius : 0;
                    int to = j < w - Radius ? j + Radius + 1 : w;
                    float sum = 0;

                    for (int jj = from, k = from - j + Radius; jj < to;
                        jj++)
                    {
                        // The float version multiplies directly, since multable only covers byte
                        // values.
                        temp[i, count] += kernel[k] * matrix[i, jj];
                        sum += kernel[k++];
                    }

                    temp[i, count] /= sum;

                    count++;
                }
            });

            Parallel.For(0, temp.GetLength(1), (j) =>
            {
                int count = 0;
                for (int i = 0; i < h; i += skip)
                {
                    int from = i > Radius ? i - Radius : 0;
                    int to = i < h - Radius ? i + Radius + 1 : h;
                    float sum = 0, tmp = 0;

                    for (int ii = from, k = from - i + Radius; ii < to;
                        ii++)
                    {
                        tmp += kernel[k] * temp[ii, j];
                        sum += kernel[k++];
                    }
                    result[count++, j] = tmp / sum;
                }
            });
            return result;
        }
    }
}
