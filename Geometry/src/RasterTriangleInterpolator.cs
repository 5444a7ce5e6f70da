/*
 * Fills a raster with Z values interpolated from a grid of 3D samples. Each grid cell is cut into
 * up to two triangles, and every raster node inside a triangle gets the value of the plane through
 * its three vertices. All state is static, so call order matters: InterpolateRaster sets the
 * origin, step and size and resets output to NaN before any TriangleInterpolate call.
 * TriangleInterpolate maps the vertices into pt1..pt3, walks the nodes via PointsInTriangle and
 * evaluates each one with InterpolateZ.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Geometry
{
    public class RasterTriangleInterpolator
    {
        /// <summary>
        /// World X of column 0, world Y of row mD - 1, and world units per cell; GetNormalizedPoint
        /// uses all three.
        /// </summary>
        static float minX, minY, step;

        /// <summary>
        /// Indexed [row, column]; nodes that no triangle covers stay NaN.
        /// </summary>
        static float[,] output;
        /// <summary>
        /// xlim bounds columns and ylim bounds rows when TriangleInterpolate writes.
        /// </summary>
        static int xlim, ylim;

        public static float[,] InterpolatedRaster
        {
            get { return output; }
        }
        /// <summary>
        /// Z change from pt1 to pt3 and from pt1 to pt2; InterpolateZ weights them by u and v.
        /// </summary>
        static float diffU, diffV;
        static PointFloat3D pt1, pt2, pt3;
        static int mD, nD;


        /// <summary>
        /// Null startGrid entries mark missing samples. Returns a new mD × nD array, which
        /// InterpolatedRaster also exposes until the next call.
        /// </summary>
        public static float[,] InterpolateRaster(float minx, float miny, float step, int mD, int nD, PointFloat3D[,] startGrid)
        {
            int l0 = startGrid.GetLength(0), l1 = startGrid.GetLength(1);

            minX = minx;
            minY = miny;
            RasterTriangleInterpolator.step = step;
            RasterTriangleInterpolator.mD = mD;
            RasterTriangleInterpolator.nD = nD;
            xlim = nD; ylim = mD;

            output = new float[mD, nD];

            for (int i = 0; i < mD; i++)
                for (int j = 0; j < nD; j++)
                    output[i, j] = float.NaN;

            for (int i = 0; i < l0-1; i++)
                for (int j = 0; j < l1 - 1; j++)
                {
                    // If a corner on the (i+1, j)-(i, j+1) diagonal is null, the cell is split
                    // along the other diagonal, which needs both (i, j) and (i+1, j+1). A cell
                    // with three samples therefore still yields one triangle.
                    if (startGrid[i + 1, j] == null || startGrid[i, j + 1] == null)
                    {
                        if (startGrid[i, j] == null) continue;
                        if (startGrid[i + 1, j + 1] == null) continue;
                        if (startGrid[i + 1, j] != null)
                            TriangleInterpolate(startGrid[i, j], startGrid[i + 1, j + 1], startGrid[i + 1, j]);
                        if (startGrid[i, j + 1] != null)
                            TriangleInterpolate(startGrid[i, j], startGrid[i, j + 1], startGrid[i + 1, j + 1]);
                        continue;
                    }
                    // Otherwise the split runs along the (i+1, j)-(i, j+1) diagonal, and each
                    // triangle is drawn only when its remaining corner exists.
                    if (startGrid[i, j] != null)
                        TriangleInterpolate(startGrid[i, j], startGrid[i, j + 1], startGrid[i + 1, j]);
                    if (startGrid[i + 1, j + 1] != null)
                        TriangleInterpolate(startGrid[i, j + 1], startGrid[i + 1, j + 1], startGrid[i + 1, j]);
                }
            return output;
        }

        public static void TriangleInterpolate(PointFloat3D v1, PointFloat3D v2, PointFloat3D v3)
        {
            pt1 = GetNormalizedPoint(v1);
            pt2 = GetNormalizedPoint(v2);
            pt3 = GetNormalizedPoint(v3);
            // ToList runs the iterator to the end first. PointsInTriangle reorders pt1..pt3 by X
            // as it runs, and diffU, diffV and InterpolateZ must all see that final order.
            List<Point> points = PointsInTriangle().ToList();
            diffU = pt3.Z - pt1.Z;
            diffV = pt2.Z - pt1.Z;
            foreach (Point p in points)
            {
                // Nodes off the raster are skipped. Where triangles share an edge, the later
                // triangle overwrites the shared nodes.
                if (p.X <= -1 || p.X >= xlim) continue;
                if (p.Y <= -1 || p.Y >= ylim) continue;
                output[p.Y, p.X] = InterpolateZ(p);
            }
        }

        /// <summary>
        /// Writes pt - pt1 as u·(pt3 - pt1) + v·(pt2 - pt1) by solving the 2×2 normal equations
        /// built from dot products. Example: pt1 (0,0) with Z 1, pt3 (2,0) with Z 3, pt2 (0,2) with
        /// Z 5 and pt (1,1) give u = v = 0.5, so Z = 1 + 1 + 2 = 4.
        /// </summary>
        private static float InterpolateZ(Point pt)
        {
            double dX0 = pt3.X - pt1.X;
            double dY0 = pt3.Y - pt1.Y;
            double dX1 = pt2.X - pt1.X;
            double dY1 = pt2.Y - pt1.Y;
            double dX2 = pt.X - pt1.X;
            double dY2 = pt.Y - pt1.Y;

            double denom = dX0 * dX0 + dY0 * dY0;
            double num1 = dX0 * dX1 + dY0 * dY1;
            double num2 = dX0 * dX2 + dY0 * dY2;
            double denom1 = dX1 * dX1 + dY1 * dY1;
            double num3 = dX1 * dX2 + dY1 * dY2;
            // Collinear vertices make this determinant zero, so inDen is infinite and Z comes out
            // infinite or NaN.
            double inDen = 1.0 / (denom * denom1 - num1 * num1);
            float u = (float)((denom1 * num2 - num1 * num3) * inDen);
            float v = (float)((denom * num3 - num1 * num2) * inDen);
            return pt1.Z + u * diffU + v * diffV;
        }

        /// <summary>
        /// Turns world X into a column and world Y into a row counted upward from the last row. For
        /// example, minY 0, step 1, mD 10 and Y 2 give row 7.
        /// </summary>
        private static PointFloat3D GetNormalizedPoint(PointFloat3D v)
        {
            return new PointFloat3D((v.X - minX) / step, mD - 1 - (v.Y - minY) / step, v.Z);
        }

        /// <summary>
        /// Sorts the vertices so that pt1.X ≤ pt2.X ≤ pt3.X, then sweeps integer columns. Left of
        /// pt2, the rows lie between edge pt1-pt2 and the long edge pt1-pt3; from pt2 on, they lie
        /// between edge pt2-pt3 and the long edge.
        /// </summary>
        private static IEnumerable<Point> PointsInTriangle()
        {
            if (pt2.X < pt1.X) { PointFloat3D tmp = pt1; pt1 = pt2; pt2 = tmp; }

            if (pt3.X < pt2.X)
            {
                PointFloat3D tmp = pt2; pt2 = pt3; pt3 = tmp;
                if (pt2.X < pt1.X) { tmp = pt1; pt1 = pt2; pt2 = tmp; }
            }

            var baseFunc = CreateFunc(pt1, pt3);
            // A vertical pt1-pt2 edge gets a constant instead of a slope with zero run.
            var line1Func = (pt1.X != pt2.X) ? CreateFunc(pt1, pt2) : x => pt2.Y;
            // The < here and the <= in the second loop mean a column exactly at pt2.X is visited
            // once, by the second loop.
            for (int x = (int)Math.Ceiling(pt1.X); x < pt2.X; x++)
            {
                int maxY;
                int minY = GetRange(line1Func(x), baseFunc(x), out maxY);
                for (int y = minY; y <= maxY; y++)
                    yield return new Point(x, y);
            }

            var line2Func = (pt2.X != pt3.X) ? CreateFunc(pt2, pt3) : x => pt2.Y;
            for (int x = (int)Math.Ceiling(pt2.X); x <= pt3.X; x++)
            {
                int maxY;
                int minY = GetRange(line2Func(x), baseFunc(x), out maxY);
                for (int y = minY; y <= maxY; y++)
                    yield return new Point(x, y);
            }
        }

        /// <summary>
        /// Returns the ceiling of the lower bound and sets maxY to the floor of the upper bound, so
        /// only integer rows inside the span are taken. For example, 2.3 and 4.9 give rows 3..4,
        /// while 2.3 and 2.8 give 3..2, which is an empty loop.
        /// </summary>
        private static int GetRange(double y1, double y2, out int maxY)
        {
            if (y1 < y2)
            {
                maxY = (int)Math.Floor(y2);
                return (int)Math.Ceiling(y1);
            }
            maxY = (int)Math.Floor(y1);
            return (int)Math.Ceiling(y2);
        }

        /// <summary>
        /// Gives y along the line through the two points; a horizontal line returns its Y without
        /// computing a slope.
        /// </summary>
        private static Func<int, double> CreateFunc(PointFloat3D pt1, PointFloat3D pt2)
        {
            var y0 = pt1.Y;
            if (y0 == pt2.Y)
                return x => y0;
            var m = (double)(pt2.Y - y0) / (pt2.X - pt1.X);
            return x => m * (x - pt1.X) + y0;
        }
    }
}
