using System;
using System.Collections;
using System.Linq;

namespace Geometry
{
    /// <summary>
    /// This class represents a QuadTree structure. It's used to speed up area search over
    /// big dimension objects as medium resolution maps
    /// Ps: Can search only for areas, not points see QuadTree class for points search
    /// </summary>
    public class AreaQuadTree
    {
        #region Properties

        double xs, xf;
        double ys, yf;
        double cellWidth;
        double cellHeight;
        double minSize;
        private double Width { get { return xf - xs; } }
        private double Height { get { return yf - ys; } }

        PolygonD2D[] areas;

        int levels;
        int maxSize;

        ArrayList[,] cells;
        /// <summary>
        /// Set or get the maximum number of stored elements per leaf (a.k.a. Level); a leaf no larger than the smallest polygon may hold more
        /// </summary>
        public int LeafCapacity { get { return maxSize; } set { maxSize = value; } }
        /// <summary>
        /// Get or Set the initial number of levels so that the Area Tree 
        /// runs faster
        /// </summary>
        public int NumberLevels { get { return levels; } set { levels = value; } }
        #endregion

        #region Constructors
        public AreaQuadTree()
        {
            levels = 1;
        }
        public AreaQuadTree(int LeafMaxCapacity)
        {
            levels = 1;
            this.maxSize = LeafMaxCapacity;
        }
        public AreaQuadTree(int LeafMaxCapacity, IAreaQuadTreeAble source)
        {
            levels = 1;
            maxSize = LeafMaxCapacity;
            Generate( source);
        }
        #endregion

        public void Generate(IAreaQuadTreeAble source)
        {
            // Getting polygons
            areas = source.GetQuadTreeAreaElements();

            FindMaxima();

            GenerateCells();
        }

        private void GenerateCells()
        {
            InitializeCells();

            if (AddElements())
                FindEmptyCells();
            else
            {
                levels++;
                GenerateCells();
            }
        }

        private bool AddElements()
        {
            int nPoly = areas.Length;

            for (int i = 0; i != nPoly; i++)
            {
                BoundingSquare box = areas[i].BoundingSquare;

                // Add polygon's index to every cell it overlaps
                for (int b = (int)((box.Top - ys) / cellHeight); b <= (int)((box.Bottom - ys) / cellHeight); b++) // Y (North)
                    for (int a = (int)((box.Left - xs) / cellWidth); a <= (int)((box.Right - xs) / cellWidth); a++) // X (East)
                        if (Overlaps(areas[i], xs + a * cellWidth, ys + b * cellHeight) && !Add2Cell(b, a, i))
                            return false;
            }
            return true;
        }

        /// <summary>
        /// True if the polygon has a point in the cell with lower left corner (x0, y0): the cell's centre lies inside it, or one of its edges crosses the cell
        /// </summary>
        private bool Overlaps(PolygonD2D poly, double x0, double y0)
        {
            if (poly.Contains(new PointD2D(x0 + cellWidth / 2, y0 + cellHeight / 2)))
                return true;

            int n = poly.NumberPoints;
            for (int k = 0, m = n - 1; k != n; m = k++)
            {
                // Clip the edge p-q to the cell (Liang-Barsky): it crosses the cell if some part is left
                PointD2D p = poly.Points[m], q = poly.Points[k];
                double t0 = 0, t1 = 1;
                double[] dir = { p.X - q.X, q.X - p.X, p.Y - q.Y, q.Y - p.Y };
                double[] gap = { p.X - x0, x0 + cellWidth - p.X, p.Y - y0, y0 + cellHeight - p.Y };
                for (int s = 0; s != 4; s++)
                    if (dir[s] == 0) { if (gap[s] < 0) t1 = -1; }
                    else if (dir[s] < 0) t0 = Math.Max(t0, gap[s] / dir[s]);
                    else t1 = Math.Min(t1, gap[s] / dir[s]);
                if (t0 <= t1)
                    return true;
            }
            return false;
        }

        private void InitializeCells()
        {
            // Get number of celles with level
            int lin = (int)Math.Pow(2.0, levels);
            cellWidth = Width / lin;
            cellHeight = Height / lin;

            cells = new ArrayList[lin, lin];
            for (int i = 0; i != lin; i++)
            {
                for (int j = 0; j != lin; j++)
                    cells[i, j] = new ArrayList(maxSize);
            }
        }

        private void FindMaxima()
        {
            int nPolygons = areas.Length;

            xs = double.MaxValue;
            xf = double.MinValue;
            ys = double.MaxValue;
            yf = double.MinValue;
            minSize = double.MaxValue;
            // Read polygons and find extreme values
            for (int polyI = 0; polyI != nPolygons; polyI++)
            {
                minSize = Math.Min(minSize, Math.Max(areas[polyI].BoundingSquare.SizeX, areas[polyI].BoundingSquare.SizeY));
                int npolyI = areas[polyI].NumberPoints;

                for (int i = 0; i != npolyI; i++)
                {
                    if (areas[polyI].Points[i].X < xs)
                        xs = areas[polyI].Points[i].X;
                    if (areas[polyI].Points[i].X > xf)
                        xf = areas[polyI].Points[i].X;
                    if (areas[polyI].Points[i].Y < ys)
                        ys = areas[polyI].Points[i].Y;
                    if (areas[polyI].Points[i].Y > yf)
                        yf = areas[polyI].Points[i].Y;
                }
            }

            // Enclosing even further so that the cells are effiencent
            double w, h;
            w = Width;
            h = Height;
            xs -= 0.0001 * w;
            xf += 0.0001 * w;
            ys -= 0.0001 * h;
            yf += 0.0001 * h;
        }

        private int[] GetCell(int i, int j)
        {
            return cells[i, j].ToArray(typeof(int)) as int[];
        }

        private bool Add2Cell(int i, int j, int polyId)
        {
            // Cells no larger than the smallest polygon take every polygon they overlap: polygons sharing a vertex can't be parted by splitting
            if (cells[i, j].Count == maxSize && Math.Max(cellWidth, cellHeight) > minSize)
                return false;

            cells[i, j].Add(polyId);

            return true;
        }

        private void FindEmptyCells()
        {
            // Get number of celles with level
            int lin = (int)Math.Pow(2.0, levels);

            for (int i = 0; i < lin; i++)
                for (int j = 0; j < lin; j++)
                    if (cells[i, j].Count == 0)
                        cells[i, j].Add(cellInsidePoly(new PointD2D(xs + (j + 0.5) * cellWidth, ys + (i + 0.5) * cellHeight)));
        }

        private int cellInsidePoly(PointD2D cellCenter)
        {
            int polyIndex = -1;
            int nPolygons = areas.Length;

            // Loop condition only avoids unnecessary steps, it doesn't ensure 
            // 100% precision, and never will
            bool foundIt = false;

            // Tests if point is inside any of the polygons in the list
            // Couldn't find a better way
            // unfortunate data structure, AreaQuadTree is particluar, so it would
            // be weird to change a base class
            for (int i = 0; i < nPolygons && !foundIt; i++)
            {
                if (areas[i].Contains(cellCenter))
                {
                    polyIndex = i;
                    foundIt = true;
                }
            }

            return polyIndex;
        }

        public int[] GetAreaIndices(double x, double y)
        {
            if (cells == null)
                return null;

            int i = (int)((x - xs) / cellWidth);
            int j = (int)((y - ys) / cellHeight);

            return cells[j, i].ToArray(typeof(int)) as int[];
        }
    }
}
