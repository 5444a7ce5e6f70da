/*
 * Copies, fills and flattens fixed-size arrays of value types, and resizes a 2-D float grid with
 * bicubic resampling. The copy and fill helpers visit every index in order. Flatten yields cells
 * lazily in row-major or column-major order. BicubicInterpolation splits the output rows into
 * chunks that run in parallel. For each output cell it calls Interpolate along four source rows,
 * then once more across those four results.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Common
{
    public static class ArrayExtensions
    {
        /// <summary>
        /// Copies element by element into a new array of the same length; because T is a struct,
        /// replacing an element in one array leaves the other unchanged.
        /// </summary>
        public static T[] Clone<T>(this T[] source) where T : struct
        {
            T[] ret = new T[source.Length];

            for (int i = 0; i < source.Length; i++)
            {
                ret[i] = source[i];
            }

            return ret;
        }

        /// <summary>
        /// Same copy for a 2-D grid; the result keeps the source's row count (dimension 0) and
        /// column count (dimension 1).
        /// </summary>
        public static T[,] Clone<T>(this T[,] source) where T : struct
        {
            int n = source.GetLength(0);
            int m = source.GetLength(1);

            T[,] ret = new T[n, m];

            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < m; j++)
                {
                    ret[i, j] = source[i, j];
                }
            }

            return ret;
        }

        /// <summary>
        /// Overwrites every element in place and allocates nothing; an empty array is left as it
        /// is.
        /// </summary>
        public static void SetAllValues<T>(this T[] source, T val) where T : struct
        {
            for (int n = source.Length, i = 0; i < n; i++)
            {
                source[i] = val;
            }
        }

        public static void SetAllValues<T>(this T[,] source, T val) where T : struct
        {
            for (int n = source.GetLength(0), m = source.GetLength(1), i = 0; i < n; i++)
            {
                for (int j = 0; j < m; j++)
                    source[i, j] = val;
            }
        }

        /// <summary>
        /// Same in-place fill across all three dimensions.
        /// </summary>
        public static void SetAllValues<T>(this T[,,] source, T val) where T : struct
        {
            for (int n = source.GetLength(0), m = source.GetLength(1), p = source.GetLength(2), i = 0; i < n; i++)
            {
                for (int j = 0; j < m; j++)
                {
                    for (int k = 0; k < p; k++)
                        source[i, j, k] = val;
                }
            }
        }

        /// <summary>
        /// Cells are yielded lazily, so the grid is read only while the result is enumerated and
        /// later changes to it show up. For a 2x3 grid, row-major gives
        /// [0,0],[0,1],[0,2],[1,0],[1,1],[1,2]; column-major gives
        /// [0,0],[1,0],[0,1],[1,1],[0,2],[1,2].
        /// </summary>
        public static IEnumerable<T> Flatten<T>(this T[,] map, bool rowMajorOrder = true)
        {
            if (rowMajorOrder)
            {
                for (int row = 0; row < map.GetLength(0); row++)
                {
                    for (int col = 0; col < map.GetLength(1); col++)
                    {
                        yield return map[row, col];
                    }
                }
            }
            else
            {
                // Column-major order
                for (int col = 0; col < map.GetLength(1); col++)
                {
                    for (int row = 0; row < map.GetLength(0); row++)
                    {
                        yield return map[row, col];
                    }
                }
            }
        }

        /// <summary>
        /// Rows are dimension 0 and columns dimension 1 in both the input and the result; outHeight
        /// and outWidth set the size of the result.
        /// </summary>
        public static float[,] BicubicInterpolation(this float[,] data, int outWidth, int outHeight)
        {
            if (outWidth < 1 || outHeight < 1)
            {
                throw new ArgumentException($"{nameof(BicubicInterpolation)}: Expected output size to be " +
                    $"[1, 1] or greater, got [{outHeight}, {outWidth}].");
            }

            // Each chunk covers this many output rows: outWidth 250 gives 24, and an output wider
            // than 6000 gives 0, which is raised to 1 below.
            var rowsPerChunk = 6000 / outWidth;   // About 0.6 MP per chunk

            if (rowsPerChunk == 0)
            {
                rowsPerChunk = 1;
            }

            // Ceiling division so that a last, partial chunk is counted: outHeight 100 with 24
            // rows per chunk gives 4 full chunks plus 1, so 5.
            var numberOfChunks =
                (outHeight / rowsPerChunk) +
                (outHeight % rowsPerChunk == 0 ? 0 : 1);

            var width = data.GetLength(1);
            var height = data.GetLength(0);
            var ret = new float[outHeight, outWidth];

            // Each chunk writes only its own rows of ret, so the parallel bodies never write the
            // same cell.
            Parallel.For(0, numberOfChunks, chunkNumber =>
            {
                int startRow = chunkNumber * rowsPerChunk;
                int endRow = startRow + rowsPerChunk;
                // The last chunk may reach past the output; with the numbers above it covers only
                // rows 96 to 99.
                if (endRow > outHeight)
                {
                    endRow = outHeight;
                }

                for (int outRow = startRow; outRow < endRow; outRow++)
                {
                    // Maps the output row back to a fractional source row: with height 4 and
                    // outHeight 8, outRow 3 gives 1.5, so m is 1 and fraction0 is 0.5. Because
                    // outRow stays below outHeight, projectRow stays below height.
                    var row = (float)outRow / outHeight;
                    var projectRow = height * row;
                    var m = (int)projectRow;   // m = floor(projectRow)
                    // The four sample rows are m-1 to m+2, with repeated indices standing in for
                    // rows outside the grid: m 0 gives rows 0,0,1,2, and m at the last row gives
                    // m-1 followed by the last row three times.
                    var fraction0 = projectRow - m;

                    // Clamp to the image boundary
                    int m0 = m > 0 ? m - 1 : m,
                        m1 = m,
                        m2 = m < height - 1 ? m + 1 : m,
                        m3 = m2 < height - 1 ? m2 + 1 : m2;

                    for (int outCol = 0; outCol < outWidth; outCol++)
                    {
                        var col = (float)outCol / outWidth;
                        var projectCol = width * col;
                        // Columns are mapped and clamped the same way, using width and outWidth.
                        var n = (int)projectCol;   // n = floor(projectCol)
                        var fraction1 = projectCol - n;

                        // Clamp to image boundary
                        int n0 = n > 0 ? n - 1 : n,
                            n1 = n,
                            n2 = n < width - 1 ? n + 1 : n,
                            n3 = n2 < width - 1 ? n2 + 1 : n2;

                        // Interpolates along each of the four sample rows at the column fraction,
                        // then across those four results at the row fraction.
                        var x0 = Interpolate(data[m0, n0], data[m0, n1], data[m0, n2], data[m0, n3], fraction1);
                        var x1 = Interpolate(data[m1, n0], data[m1, n1], data[m1, n2], data[m1, n3], fraction1);
                        var x2 = Interpolate(data[m2, n0], data[m2, n1], data[m2, n2], data[m2, n3], fraction1);
                        var x3 = Interpolate(data[m3, n0], data[m3, n1], data[m3, n2], data[m3, n3], fraction1);

                        ret[outRow, outCol] = Interpolate(x0, x1, x2, x3, fraction0);
                    }
                }
            });

            return ret;
        }

        /// <summary>
        /// A cubic in fraction that returns v1 at 0 and v2 at 1, since A+B+C+v1 reduces to v2; v0
        /// and v3 shape the curve between them. Four equal inputs make A, B and C zero, so that
        /// value comes back for any fraction.
        /// </summary>
        internal static float Interpolate(float v0, float v1, float v2, float v3, float fraction)
        {
            var A = (v3 - v2) - (v0 - v1);
            var B = (v0 - v1) - A;
            var C = v2 - v0;
            return (fraction * (fraction * (fraction * A + B) + C) + v1);
        }
    }
}
