using System;
using System.Collections.Generic;
using System.Linq;

namespace Geometry
{
    /// <summary>
    /// This class represents a QuadTree structure. It's used to speed up search over
    /// a great number of items on a plane
    /// Ps: Can search only for points, see AreaQuadTree class for polygons
    /// </summary>
    public class QuadTree
    {
        protected double width { get { return xf - xs; } }
        protected double height { get { return yf - ys; } }

        protected double xs, xf;
        protected double ys, yf;

        protected QuadTreeLeaf leaves;
        protected int maxSize;
        protected int maxLevel;

        /// <summary>
        /// Set or get the maximum number of stored elements per leaf (a.k.a. Level)
        /// </summary>
        public int LeafCapacity { get { return maxSize; } set { maxSize = value; } }

        public QuadTree()
        {
            maxSize = 1000;
        }
        /// <summary>
        /// Constructor that defines only the leaf capability and the initialization area
        /// Use the generate method with this object to do the rest
        /// </summary>
        /// <param name="LeafMaxCapacity"></param>
        /// <param name="area"></param>
        public QuadTree(int LeafMaxCapacity, RectangleD area)
        {
            this.maxSize = LeafMaxCapacity;
            this.xs = area.X;
            this.ys = area.Y;
            this.xf = area.Right;
            this.yf = area.Bottom;

            leaves = new QuadTreeLeaf(xs + width / 2, ys + height / 2, width, height, maxSize);
        }
        /// <summary>
        /// Constructor with all the necessary information to the generation of the tree
        /// 
        /// </summary>
        /// <param name="LeafMaxCapacity"></param>
        /// <param name="array"></param>
        public QuadTree(int LeafMaxCapacity, IQuadTreeAble[] array)
        {
            maxSize = LeafMaxCapacity;
            Generate(array);
        }

        /// <summary>
        /// Generate QuadTree to array from the array of objects that implement IQuadTreeAble.
        /// QuadTree makes possible finding closest point or inclusion in area over thousands of items
        /// faster, to see the speed up use QuadTreeLeaf.maxLevel static member as reference to tree complexity.
        /// Maximizing LeafCapacity will make the tree less deep and faster to search.
        /// If, however, there are problems with memory you might want to decrease LeafCapacity
        /// </summary>
        /// <param name="array"></param>
        public virtual void Generate(IQuadTreeAble[] array)
        {
            int n = array.Length;

            FindMaxima(array);

            leaves = new QuadTreeLeaf(xs + width / 2, ys + height / 2, width, height, maxSize);

            for (int i = 0; i != n; i++)
            {
                leaves.AddElement(array[i]);
            }
            leaves.Trim();
            maxLevel = QuadTreeLeaf.maxLevel;
        }

        /// <summary>
        /// Returns the maximum and minimum XY values to the corresponding array
        /// </summary>
        /// <param name="array"></param>
        private void FindMaxima(IQuadTreeAble[] array)
        {
            int n = array.Length;
            xs = double.MaxValue;
            xf = double.MinValue;
            ys = double.MaxValue;
            yf = double.MinValue;
            for (int i = 0; i != n; i++)
            {
                if (array[i].XQuadTree < xs)
                    xs = array[i].XQuadTree;
                if (array[i].XQuadTree > xf)
                    xf = array[i].XQuadTree;
                if (array[i].YQuadTree < ys)
                    ys = array[i].YQuadTree;
                if (array[i].YQuadTree > yf)
                    yf = array[i].YQuadTree;
            }
        }

        /// <summary>
        /// Returns a IQuadTreeAble object array of maximum LeafMaxCapacity ordered first
        /// to last added to the specfied leaf location in the QuadTree structure
        /// By default it doesn't execute the search if the point is outside the tree's initial defined area
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        protected virtual IQuadTreeAble[] GetElements(double x, double y)
        {
            if (x < xs | x > xf | y < ys | y > yf)
                return null;

            return leaves.GetElements(x, y);
        }

        /// <summary>
        /// Returns a IQuadTreeAble greedy object with the specified x,y that lays the closest to the 
        /// given 2DQuadtreeAble object parameter.
        /// </summary>
        /// <param name="elementAble"></param>
        /// <returns></returns>
        public IQuadTreeAble PointQuery(double x, double y, QuadTreeSelectCriteria criteria)
        {
            return PointQuery(x, y, criteria, -1);
        }
        public IQuadTreeAble PointQuery(double x, double y, QuadTreeSelectCriteria criteria, double Threshold)
        {
            IQuadTreeAble[] ret = GetElements(x, y);

            if (ret == null || ret.Length == 0)
                return null;

            switch (criteria)
            {
                case QuadTreeSelectCriteria.SmallestDistance:
                    return SmallDist(ret, x, y, Threshold);
                case QuadTreeSelectCriteria.First:
                    return ret[0];
                case QuadTreeSelectCriteria.Last:
                    return ret[ret.Length - 1];
                default:
                    throw new ArgumentException("Selection Criteria not yet implemented");
            }
        }

        public List<IQuadTreeAble> AreaQuery(PolygonD2D poly)
        {
            return AreaQuery(Array.ConvertAll(poly.Points, p => new PointFloat2D((float)p.X, (float)p.Y)));
        }
        public List<IQuadTreeAble> AreaQuery(PointFloat2D[] poly)
        {
            List<IQuadTreeAble> ret = new List<IQuadTreeAble>();
            leaves.GetElementsInsidePoly(poly, ref ret);

            return ret;
        }

        public void Add(IQuadTreeAble element)
        {
            if (element.XQuadTree < xs | element.XQuadTree > xf |
                element.YQuadTree < ys | element.YQuadTree > yf)
                throw new Exception();

            leaves.AddElement(element);
            maxLevel = QuadTreeLeaf.maxLevel;
        }

        public List<QuadTreeLeaf> GetAllLeaves()
        {
            List<QuadTreeLeaf> list = new List<QuadTreeLeaf>((int)Math.Pow(4,QuadTreeLeaf.maxLevel));
            leaves.AddAllLeaves(list);
            return list;
        }

        /// <summary>
        /// Uses the threshold in order to give big traingles preference
        /// if two points are really close together the user might want to 
        /// stay with a bigger triangle than the biggest point
        /// But if the points are too far apart... it doesn't really help
        /// thresh is a real number if <=0 the threshold is infinity
        /// </summary>
        /// <param name="Array"></param>
        /// <param name="elementAble"></param>
        /// <param name="thresh"></param>
        /// <returns></returns>
        private IQuadTreeAble SmallDist(IQuadTreeAble[] Array, double x, double y, double thresh)
        {
            int n = Array.Length;
            double minSquaredDist;
            if (thresh < 0)
                minSquaredDist = double.MaxValue;
            else
                minSquaredDist = thresh * thresh;

            int i = -1;

            for (int j = 0; j < n; j++)
            {
                if (Array[j] == null)
                    continue;

                double d = Math.Pow(Array[j].XQuadTree - x, 2.0) + Math.Pow(Array[j].YQuadTree - y, 2.0);

                if (d < minSquaredDist)
                {
                    minSquaredDist = d;
                    i = j;
                }
            }

            if (i == -1)
                return null;

            return Array[i];
        }
    }
}
