/*
 * An open chain of 2D points with a cached edge list: each edge joins consecutive points, so n
 * points give n-1 edges whose IDs equal their index, and the list is rebuilt whenever the points
 * are replaced or reversed.
 */
using System.Collections.Generic;
using System.Linq;

namespace Geometry
{
    public class Polyline2D
    {
        protected PointD2D[] pts;
        protected int nPts;
        protected Edge2D[] edges;

        public PointD2D[] Points
        {
            get { return pts; }
            // Assigning a new array rebuilds the edges; changing entries of the current array in
            // place does not, because the edges hold copies of the coordinates.
            set
            {
                pts = value;
                nPts = pts.Length;
                UpdateEdges();
            }
        }
        public int NumberPoints { get { return nPts; } }
        public int NumberEdges { get { return edges.Length; } }
        public Edge2D[] Edges { get { return edges; } }

        public Polyline2D(PointD2D[] points)
        {
            // The caller's array is kept by reference, not copied.
            pts = points;
            nPts = pts.Length;
            UpdateEdges();
        }
        public Polyline2D(PointFloat2D[] points)
        {
            nPts = points.Length;
            pts = new PointD2D[nPts];
            for (int i = 0; i < nPts; i++)
                pts[i] = new PointD2D(points[i].X,points[i].Y);
            UpdateEdges();
        }

        protected virtual void UpdateEdges()
        {
            edges = new Edge2D[nPts-1];
            for (int i = 0; i < nPts - 1; i++)
            {
                // Fresh point objects, so edges share no instances with pts or with edges from an
                // earlier rebuild.
                edges[i] = new Edge2D(new  PointD2D(pts[i].X, pts[i].Y),
                                       new PointD2D(pts[i + 1].X, pts[i + 1].Y));
                edges[i].ID = i;
            }
        }
        
        protected virtual void flipPoints()
        {
            // Create points for this new pline to pass through
            PointD2D[] pPoints = new PointD2D[nPts];

            // Example: A, B, C becomes C, B, A, and edge 0 is then C-B.
            for (int i = 0; i < nPts; i++)
                pPoints[nPts - i - 1] = pts[i];

            pts = pPoints;
            UpdateEdges();
        }

         /// <summary>
        /// This method receives a line and returns the intersection points of this polyline with it
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        public PointFloat2D[] Intersect(Line2D line)
        {
            // Edges whose intersection is null are skipped, and results follow edge order; this
            // local list hides the pts field.
            List<PointFloat2D> pts = new List<PointFloat2D>();

            foreach (Edge2D segment in edges)
            {
                PointFloat2D pt = segment.Intersect(line);

                if (pt != null)
                    pts.Add(pt);
            }
            return pts.ToArray();
        }
    }
}
