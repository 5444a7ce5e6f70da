/*
 * A node of a point quadtree: it stores items in an array until it holds maxSize of them at more
 * than one location, then splits into four quadrants of half its width and height around (xm, ym)
 * and hands every item down. Queries route a point by comparing it with the centre, so smaller y
 * goes to the N children and smaller x to the W ones. Polygon queries classify each node as
 * outside, partly covered or fully covered, and test items one by one only where needed. QuadTree
 * builds, trims and queries the root.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Geometry
{
    public class QuadTreeLeaf
    {
        /// <summary>
        /// Deepest level created so far, shared by every leaf of every tree; only the constructor
        /// taking a level raises it.
        /// </summary>
        public static int maxLevel = 0;

        /// <summary>
        /// Items of an unsplit node, in maxSize slots; it grows past maxSize only when all its
        /// items share one point, and it is null once the node has split.
        /// </summary>
        private IQuadTreeAble[] elements;

        private QuadTreeLeaf NW;
        private QuadTreeLeaf SW;
        private QuadTreeLeaf NE;
        private QuadTreeLeaf SE;

        /// <summary>
        /// Counts every item added at or below this node, so it keeps growing after a split.
        /// </summary>
        private int count;
        public int Count { get { return count; } }

        private bool full;
        public bool IsFull { get { return full; } }

        public bool HasLeaves { get { return NW != null; } }
        
        private int maxSize;
        private int level;

        private double xm, ym;
        private double width, height;

        public RectangleD Area { get { return new RectangleD(xm-width/2,ym-height/2,width,height); } }

        public QuadTreeLeaf(double xm, double ym, double width, double height, int maxSize)
        {
            this.xm = xm;
            this.ym = ym;
            this.width = width;
            this.height = height;
            this.maxSize = maxSize;
            elements = new IQuadTreeAble[maxSize];
            count = 0;
            level = 0;
            full = false;
        }
        public QuadTreeLeaf(double xm, double ym, double width, double height, int maxSize, int level)
        {
            this.xm = xm;
            this.ym = ym;
            this.width = width;
            this.height = height;
            this.maxSize = maxSize;
            elements = new IQuadTreeAble[maxSize];
            count = 0;
            this.level = level;
            if (this.level > maxLevel)
                maxLevel = this.level;
            full = false;
        }

        public void AddElement(IQuadTreeAble element)
        {
            if (!full)
            {
                // A full array here means the earlier items all shared one point, or Trim shrank
                // it, so it grows by one slot.
                if (count == elements.Length) Array.Resize(ref elements, count + 1);
                elements[count] = element;
                count++;

                // Elements that all share one point stay together: no split could part them
                if (count >= maxSize && Array.Exists(elements, e => e != null && (e.XQuadTree != element.XQuadTree || e.YQuadTree != element.YQuadTree)))
                {
                    // Example with maxSize 2: two items at (1,1) stay put; a third at (3,1)
                    // differs, so the node splits and all three move down, and a child that again
                    // gets maxSize items at more than one point splits in turn.
                    full = true;

                    double dx = width / 4;
                    double dy = height / 4;
                    double w2 = width / 2;
                    double h2 = height / 2;

                    NW = new QuadTreeLeaf(xm - dx, ym - dy, w2, h2, maxSize, level + 1);
                    NE = new QuadTreeLeaf(xm + dx, ym - dy, w2, h2, maxSize, level + 1);
                    SW = new QuadTreeLeaf(xm - dx, ym + dy, w2, h2, maxSize, level + 1);
                    SE = new QuadTreeLeaf(xm + dx, ym + dy, w2, h2, maxSize, level + 1);

                    for (int i = 0; i != count; i++)
                        AddElementSub(elements[i]);

                    elements = null;
                }
            }
            else
            { AddElementSub(element); count++; }
        }

        private void AddElementSub(IQuadTreeAble element)
        {
            // Ties go east and south: a point exactly at (xm, ym) lands in SE.
            if (element.XQuadTree < xm)
            {
                if (element.YQuadTree < ym)
                    NW.AddElement(element);
                else
                    SW.AddElement(element);
            }
            else
            {
                if (element.YQuadTree < ym)
                    NE.AddElement(element);
                else
                    SE.AddElement(element);
            }
        }

        public void Trim()
        {
            if (!full)
            {
                // Cuts unsplit arrays to count, so GetElements returns no empty trailing slots.
                IQuadTreeAble[] newElements = new IQuadTreeAble[count];
                for (int i = 0; i!=count; i++)
                    newElements[i] = elements[i];

                elements = newElements;
            }
            else
            {
                NW.Trim();
                NE.Trim();
                SW.Trim();
                SE.Trim();
            }
        }

        public void GetAllElements(ref List<IQuadTreeAble> elements)
        {
            // The parameter hides the field, hence this.elements; children are visited NW, NE, SE,
            // SW.
            if (!HasLeaves)
                for (int i = 0; i != count; i++)
                    elements.Add(this.elements[i]);
            else
            {
                NW.GetAllElements(ref elements);
                NE.GetAllElements(ref elements);
                SE.GetAllElements(ref elements);
                SW.GetAllElements(ref elements);
            }
        }
        public IQuadTreeAble[] GetElements(double x, double y)
        {
            if (!full)
            {
                // Returns the node's own array, not a copy, after trimming any spare slots.
                if (count != elements.Length) Trim();
                return elements;
            }
            else
            {
                IQuadTreeAble[] ret;
                if (x < xm)
                {
                    if (y < ym)
                        ret = NW.GetElements(x, y);
                    else
                        ret = SW.GetElements(x, y);
                }
                else
                {
                    if (y < ym)
                        ret = NE.GetElements(x, y);
                    else
                        ret = SE.GetElements(x, y);
                }

                // An empty child quadrant yields every item under this node instead, so a point
                // query falls back to the nearest non-empty ancestor.
                if (ret == null || ret.Length == 0 || ret[0] == null)
                {
                    List<IQuadTreeAble> elements = new List<IQuadTreeAble>(4 * maxSize);
                    this.GetAllElements(ref elements);
                    ret = elements.ToArray();
                }
                return ret;
            }
        }
 
        public void GetElementsInsidePoly(PointFloat2D[] poly, ref List<IQuadTreeAble> Out)
        {
            //Do not add direclty to out, inclusion in the leaf would not
            //necessarily mean inclusion in the polygon

            switch (GetInclusion(poly))
            {
                case IntersectionType.Outside:
                      break;
                case IntersectionType.Overlap:
                case IntersectionType.PolyInside:
                    // A null array means the node has split, so the test continues in the
                    // children.
                    if (elements != null)
                    {
                        foreach (IQuadTreeAble item in elements)
                            if (item != null && PolyContainsPoint(poly, item.XQuadTree, item.YQuadTree))
                                Out.Add(item);
                    }
                    else
                    {
                        NW.GetElementsInsidePoly(poly, ref Out);
                        NE.GetElementsInsidePoly(poly, ref Out);
                        SE.GetElementsInsidePoly(poly, ref Out);
                        SW.GetElementsInsidePoly(poly, ref Out);
                    }
                    break;
                // Only here are items taken without a point test, since the whole leaf lies inside
                // the polygon.
                case IntersectionType.LeafInside:
                    GetAllElements(ref Out);
                    break;
                default:
                    throw new Exception();
            }
        }
        enum IntersectionType
        {
            Outside, Overlap, PolyInside, LeafInside
        }
        private IntersectionType GetInclusion(PointFloat2D[] poly)
        {
            bool anyInside = false;
            bool allInside = true;
            double x1, y1, x2, y2;
            x1 = xm - width / 2;
            y1 = ym - height / 2;
            x2 = xm + width / 2;
            y2 = ym + height / 2;

            foreach (PointFloat2D pt in poly)
            {
                // Bounds are inclusive, so a vertex on the leaf's border counts as inside.
                if (pt.X >= x1 && pt.Y >= y1 && pt.X <= x2 && pt.Y <= y2)
                    anyInside = true;
                else
                    allInside = false;
            }

            // Example: a polygon with one vertex in the leaf and the others outside gives Overlap;
            // one with all its vertices inside gives PolyInside, though items may still fall
            // outside it.
            if (allInside)
                return IntersectionType.PolyInside;
            else if (anyInside)
                return IntersectionType.Overlap;
            else
            {
                bool p1, p2, p3, p4;
                p1 = PolyContainsPoint(poly, x1, y1);
                p2 = PolyContainsPoint(poly, x1, y2);
                p3 = PolyContainsPoint(poly, x2, y1);
                p4 = PolyContainsPoint(poly, x2, y2);

                // An edge crossing the leaf splits it even when no vertex lies in it
                bool crossed = Enumerable.Range(0, poly.Length).Any(i => EdgeCrossesLeaf(poly[i], poly[(i + 1) % poly.Length], x1, y1, x2, y2));
                // All four corners inside and no edge touching means the polygon covers the whole
                // leaf.
                if (p1 & p2 & p3 & p4 && !crossed)
                    return IntersectionType.LeafInside;
                else if (p1 | p2 | p3 | p4 || crossed)
                    return IntersectionType.Overlap;
                else
                    return IntersectionType.Outside;
            }
        }
        /// <summary>
        /// True if the segment a-b touches the rectangle (x1, y1)-(x2, y2): their extents overlap and the corners are not all on one side of the segment's line
        /// </summary>
        private static bool EdgeCrossesLeaf(PointFloat2D a, PointFloat2D b, double x1, double y1, double x2, double y2)
        {
            // Segments whose extent misses the rectangle are rejected at once.
            if (Math.Max(a.X, b.X) < x1 || Math.Min(a.X, b.X) > x2 || Math.Max(a.Y, b.Y) < y1 || Math.Min(a.Y, b.Y) > y2)
                return false;
            Func<double, double, int> side = (x, y) => Math.Sign((b.X - a.X) * (y - a.Y) - (b.Y - a.Y) * (x - a.X));
            // Each corner's side of the line is summed, and a magnitude of 4 means all four lie
            // strictly on one side. Example: a-b from (0,0) to (10,0) with x 2..3, y -1..1 gives
            // -1, +1, -1, +1, sum 0, so it crosses; a corner on the line adds 0 and counts as
            // touching.
            return Math.Abs(side(x1, y1) + side(x1, y2) + side(x2, y1) + side(x2, y2)) != 4;
        }
        private bool PolyContainsPoint(PointFloat2D[] poly, double x, double y)
        {
            bool contains = false;

            int n = poly.Length;

            // Even-odd ray cast toward +x: each edge that straddles y under the half-open test and
            // is crossed right of x toggles the result, and that test excludes horizontal edges,
            // so the divisor is never zero. Example: square 0..2 and point (1,1) cross only the
            // edge x=2, so it is inside.
            for (int i = 0, j = n - 1; i != n; j = i++)
                if (((poly[i].Y <= y && y < poly[j].Y) || (poly[j].Y <= y && y < poly[i].Y)) &&
                    x < (poly[j].X - poly[i].X) * (y - poly[i].Y) / (poly[j].Y - poly[i].Y) + poly[i].X)
                    contains = !contains;

            return contains;
        }

        internal void AddAllLeaves(List<QuadTreeLeaf> list)
        {
            // Collects unsplit leaves in NE, NW, SE, SW order.
            if (HasLeaves)
            {
                NE.AddAllLeaves(list);
                NW.AddAllLeaves(list);
                SE.AddAllLeaves(list);
                SW.AddAllLeaves(list);
            }
            else
                list.Add(this);
        }
    }
}
