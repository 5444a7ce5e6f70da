/*
 * Models a 2D segment from X1 to X2 and keeps a Line2D through it for distance and intersection
 * queries. Setting an endpoint through its property rebuilds that line, while Extend writes the
 * endpoint fields directly. Intesection and Difference work on the X and Y extents of the edges
 * through IntersectIntervals and read the overlap's corners as points on the first edge. The array
 * form of Difference applies the two-edge form repeatedly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solver;

namespace Geometry
{
    public class Edge2D : ICloneable 
    {
        private PointD2D x1;
        private PointD2D x2;
        private Line2D line;
        string name;
        int id;

        public PointD2D X1 { get { return x1; } set { x1 = value; UpdateLine(); } }
        public PointD2D X2 { get { return x2; } set { x2 = value; UpdateLine(); } }
        public Line2D Line { get { return line; } }
        
        public string Name { get { return name; } set { name = value; } }
        public int ID { get { return id; } set { id = value; } }

        public double Length { get { return PointD2D.Distance(x1, x2); } }

        public Versor2D Versor
        {
            get { return new Versor2D(x2.X - x1.X, x2.Y - x1.Y); }
        }
        public Edge2D()
        {
            x1 = new PointD2D();
            x2 = new PointD2D();
            id = -1;
        }
        public Edge2D(PointD2D Start, PointD2D End)
        {
            this.x1 = Start;
            this.x2 = End;
            UpdateLine();
            id = -1;
        }
        public Edge2D(PointD2D Start, Versor2D Direction, double EdgeLength)
        {
            this.x1 = Start;
            x2 = new PointD2D(x1.X + Direction[0] * EdgeLength,
                x1.Y + Direction[1] * EdgeLength);
            UpdateLine();
            id = -1;
        }

        /// <summary>
        /// This is skipped when the endpoints coincide, since they give no direction; line then
        /// keeps its earlier value, or its default for a new edge.
        /// </summary>
        void UpdateLine() { if (x1 != x2) line = new Line2D(Versor, x1); }

        public  bool Contains(PointD2D pt)
        {
            double d1 = PointD2D.Distance(pt, x1);
            double d2 = PointD2D.Distance(pt, x2);

            // The strict comparisons leave out both endpoints. For (0,0)-(2,0), the point (1,0)
            // gives d1 = d2 = 1 < 2 and is contained, but (0,0) gives d2 = 2 and is not. A
            // zero-length edge contains nothing, and line is then never read.
            if ((d1 < Length) & (d2 < Length) && line.DistanceFromPoint(pt) <= 0.0001)
                return true;
            else 
                return false;
        }

        public void Extend(double Extension)
        {
            Extend(Extension, EdgeVertex.Both);
        }

        public void Extend(double Extension, EdgeVertex Side)
        {
            switch (Side)
            {
                case EdgeVertex.First:
                    x1 = new PointD2D(x1.X - Versor[0] * Extension, x1.Y - Versor[1] * Extension);
                    break;
                case EdgeVertex.Last:
                    x2 = new PointD2D(x2.X + Versor[0] * Extension, x2.Y + Versor[1] * Extension);
                    break;
                case EdgeVertex.Both:
                    // Versor is recomputed from the current endpoints on every read, so the X2
                    // step uses the X1 that was already moved.
                    x1 = new PointD2D(x1.X - Versor[0] * Extension, x1.Y - Versor[1] * Extension);
                    x2 = new PointD2D(x2.X + (float)(Versor[0] * Extension), x2.Y + Versor[1] * Extension);
                    break;
            }
        }

        public override bool Equals(object obj)
        {
            // Edges are equal when their endpoints match exactly in either order, so (0,0)-(1,1)
            // equals (1,1)-(0,0).
            if (obj == null || this.GetType() != obj.GetType()) return false;
            Edge2D e2 = (Edge2D)obj;

            // A = A
            if ((x1.X == e2.x1.X) && (x1.Y == e2.x1.Y) && (x2.X == e2.x2.X) && (x2.Y == e2.x2.Y))
                return true;

            // A =-B
            if ((x1.X == e2.x2.X) && (x1.Y == e2.x2.Y) && (x2.X == e2.x1.X) && (x2.Y == e2.x1.Y))
                return true;

            return false;
        }
        public override int GetHashCode()
        {
            // Each endpoint is hashed on its own, because * binds before ^, and the two hashes are
            // added. Reversing an edge therefore keeps its hash, as Equals needs.
            return (x1.X.GetHashCode() ^ 31 * x1.Y.GetHashCode()) + (x2.X.GetHashCode() ^ 31 * x2.Y.GetHashCode());
        }
        public PointFloat2D Intersect(Line2D line)
        {
            // The infinite lines are intersected first. The point is kept only if its X lies
            // within the edge's X range, endpoints included, or its Y within the Y range when the
            // edge is vertical.
            PointFloat2D pt = this.line.Intersect(line);
            if (pt == null) return null;
            if (x2.X == x1.X)
                if (x2.Y > x1.Y)
                {
                    if ((pt.Y >= x1.Y) && (pt.Y <= x2.Y)) return pt; else return null;
                }
                else if ((pt.Y >= x2.Y) && (pt.Y <= x1.Y)) return pt; else return null;
            else if (x2.X > x1.X)
            {
                if ((pt.X >= x1.X) && (pt.X <= x2.X)) return pt; else return null;
            }
            else if ((pt.X >= x2.X) && (pt.X <= x1.X)) return pt; else return null;
        }

        /// <summary>
        /// Intersects 2 edge and returns the intersection edge, running as the first one.
        /// </summary>
        public static Edge2D Intesection(Edge2D Edge1, Edge2D Edge2)
        {
            double[] ixx = IntersectIntervals(Edge1.x1.X, Edge1.x2.X, Edge2.x1.X, Edge2.x2.X);
            double[] iyy = IntersectIntervals(Edge1.x1.Y, Edge1.x2.Y, Edge2.x1.Y, Edge2.x2.Y);
            if ((ixx == null) || (iyy == null)) return null;
            // The overlap rectangle's diagonal is taken rising when Edge1's direction components
            // share a sign and falling otherwise. For example, (0,0)-(4,4) with (2,2)-(6,6) gives
            // ixx = iyy = [2,4] and the edge (2,2)-(4,4), which is reversed if it does not run
            // like Edge1.
            Edge2D I = Edge1.Versor[0] * Edge1.Versor[1] > 0 ? new Edge2D(new PointD2D(ixx[0], iyy[0]), new PointD2D(ixx[1], iyy[1]))
                : new Edge2D(new PointD2D(ixx[0], iyy[1]), new PointD2D(ixx[1], iyy[0]));
            return I.Versor.hasSameVersus(Edge1.Versor) ? I : new Edge2D(I.X2, I.X1);
        }

        /// <summary>
        /// Intersects 2 intervals and returns the intersection interval.
        /// </summary>
        private static double[] IntersectIntervals(double x0, double x1, double y0, double y1)
        {
            double[] ret;
            // Each interval is sorted first. Intervals that only touch give a zero-length result,
            // so [0,2] and [2,5] give [2,2], while [0,4] and [2,6] give [2,4].
            if (x0 > x1) { double tmp = x0; x0 = x1; x1 = tmp;}
            if (y0 > y1) { double tmp = y0; y0 = y1; y1 = tmp;}
            if ((x1 < y0) || (x0 > y1)) return null;
            ret = new double[2];
            if (x0 < y0) ret[0] = y0; else ret[0] = x0;
            if (x1 > y1) ret[1] = y1; else ret[1] = x1;
            return ret;
        }

        /// <summary>
        /// Computes the set of edges that describes the difference of the input edge and a set of 
        /// edges.
        /// </summary>
        public static Edge2D[] Difference(Edge2D Edge, Edge2D[] edges)
        {
            Edge2D[] list = { Edge };
            // Each subtracting edge is applied to every piece left so far, and zero-length pieces
            // are dropped. With an empty edges array, the input Edge itself is returned, not a
            // copy.
            foreach (Edge2D e in edges)
                list = list.SelectMany(piece => Difference(piece, e)).Where(piece => piece.Length > 0).ToArray();
            // When nothing remains the result is null, not an empty array.
            if (list.Length == 0) return null;
            return list;
        }

        /// <summary>
        /// Computes the set of edges that describes the difference of the two edges
        /// </summary>
        public static Edge2D[] Difference(Edge2D Edge1, Edge2D Edge2)
        {
            double[] ixx = IntersectIntervals(Edge1.x1.X, Edge1.x2.X, Edge2.x1.X, Edge2.x2.X);
            double[] iyy = IntersectIntervals(Edge1.x1.Y, Edge1.x2.Y, Edge2.x1.Y, Edge2.x2.Y);
            // On a falling edge the Y overlap is swapped so that each pair (ixx[k], iyy[k]) is a
            // point on Edge1's line.
            if ((iyy != null) && (Edge1.Versor[0] * Edge1.Versor[1] < 0)) { double tmp = iyy[1]; iyy[1] = iyy[0]; iyy[0] = tmp; }
            if ((ixx == null) || (iyy == null)) return new Edge2D[] { Edge1.Clone() as Edge2D };
            // Branches on Edge1's X direction. An overlap that touches the start or the end leaves
            // one piece; otherwise two remain, so (0,0)-(6,0) minus (2,0)-(4,0) gives (0,0)-(2,0)
            // and (4,0)-(6,0). Pieces may have zero length, and the array form discards them.
            if (Edge1.x1.X > Edge1.x2.X)
            {
                if (Edge1.x2.X == ixx[0]) return new Edge2D[] { new Edge2D(new PointD2D(ixx[1], iyy[1]), new PointD2D(Edge1.x1.X, Edge1.x1.Y)) };
                else if (Edge1.x1.X == ixx[1]) return new Edge2D[] { new Edge2D(new PointD2D(Edge1.x2.X, Edge1.x2.Y), new PointD2D(ixx[0], iyy[0])) };
                return new Edge2D[] { new Edge2D(new PointD2D(Edge1.x2.X, Edge1.x2.Y), new PointD2D(ixx[0], iyy[0])),
                    new Edge2D(new PointD2D(ixx[1], iyy[1]),new PointD2D(Edge1.x1.X,Edge1.x1.Y))};
            }
            else
            {
                if (Edge1.x1.X == ixx[0]) return new Edge2D[] { new Edge2D(new PointD2D(ixx[1], iyy[1]), new PointD2D(Edge1.x2.X, Edge1.x2.Y)) };
                else if (Edge1.x2.X == ixx[1]) return new Edge2D[] { new Edge2D(new PointD2D(Edge1.x1.X, Edge1.x1.Y), new PointD2D(ixx[0], iyy[0])) };
                return new Edge2D[] { new Edge2D(new PointD2D(Edge1.x1.X, Edge1.x1.Y), new PointD2D(ixx[0], iyy[0])),
                    new Edge2D(new PointD2D(ixx[1], iyy[1]),new PointD2D(Edge1.x2.X,Edge1.x2.Y))};
            }
        }
        #region IClonable Members

        public object Clone()
        {
            // The copy gets new points and the constructor's id of -1; Name and ID are not carried
            // over.
            return new Edge2D(new PointD2D(x1.X, x1.Y), new PointD2D(x2.X, x2.Y));
        }

        #endregion
    }
}
