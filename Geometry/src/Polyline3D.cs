/*
 * A 3D polyline that keeps, besides its n-1 edges, the running length from the first point to each
 * vertex, and uses it to turn the nearest point on any edge into a distance along the whole line.
 */
using System.Collections.Generic;
using System.Linq;

namespace Geometry
{
    public class Polyline3D
    {
        protected PointFloat3D[] pts;
        protected int nPts;
        protected Edge3D[] edges;
        /// <summary>
        /// Entry i is the length along the line up to point i, and entry 0 stays 0. Example: edge
        /// lengths 3 and 4 give 0, 3, 7.
        /// </summary>
        protected double[] progressiveLength;

        public PointFloat3D[] Points
        {
            get { return pts; }
            set { pts = value; nPts = pts.Length; UpdateEdges(); }
        }
        public int NumberPoints { get { return nPts; } }
        public int NumberEdges { get { return edges.Length; } }
        public Edge3D[] Edges { get { return edges; } }

        public Polyline3D(PointFloat3D[] points)
        {
            nPts = points.Length;
            // Each point is copied, so later changes to the caller's points don't reach this
            // polyline; the Points setter, by contrast, keeps the array it is given.
            pts = new PointFloat3D[nPts];
            for (int i = 0; i < nPts; i++)
                pts[i] = new PointFloat3D(points[i].X, points[i].Y,points[i].Z);
            UpdateEdges();
        }

        protected virtual void UpdateEdges()
        {
            edges = new Edge3D[nPts - 1];
            progressiveLength = new double[nPts];
            for (int i = 0; i < nPts - 1; i++)
            {
                edges[i] = new Edge3D(new PointFloat3D(pts[i].X, pts[i].Y, pts[i].Z),
                                      new PointFloat3D(pts[i + 1].X, pts[i + 1].Y, pts[i + 1].Z));
                edges[i].ID = i;
                progressiveLength[i + 1] = progressiveLength[i] + edges[i].Length;           
            }
        }
        
        protected virtual void flipPoints()
        {
            // Create points for this new pline to pass through
            PointFloat3D[] pPoints = new PointFloat3D[nPts];

            for (int i = 0; i < nPts; i++)
                pPoints[nPts - i - 1] = pts[i];

            pts = pPoints;
            UpdateEdges();
        }

        public double DistanceFrom(PointFloat3D pt, out double progress, out PointFloat3D projection, out Edge3D projEdge)
        {
            double minDist = double.MaxValue;
            progress = double.NaN;
            projection = null;
            projEdge = null;
            double dist, prog;
            PointFloat3D proj;

            for (int i = 0; i < Edges.Length; i++)
            {
                Edge3D edge = edges[i];

                dist = edge.DistanceFrom(pt, out proj, out prog, true);

                // A projection falling before X1 or past X2 is clamped to that endpoint, and the
                // distance is measured to it, so every candidate lies on the segment.
                if (prog < 0.0 || prog > edge.Length)
                {
                    proj = prog < 0.0 ? edge.X1 : edge.X2;
                    dist = PointFloat3D.Distance(proj, pt);
                    prog = prog < 0.0 ? 0.0 : edge.Length;
                }

                // Strict less-than keeps the earliest edge on ties.
                if (dist != double.NaN && dist < minDist)
                {
                    minDist = dist;
                    projection = proj;
                    // Example: with edge lengths 3 and 4, a nearest point 1 along the second edge
                    // gives progress 3 + 1 = 4.
                    progress = progressiveLength[i] + prog;
                    projEdge = edge;
                }
            }
            // With no edges, this is double.MaxValue, with progress NaN and a null projection and
            // edge.
            return minDist;
        }

        /// <summary>
        /// This method receives a line and returns the intersection points of this polyline with it
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        public PointFloat3D[] Intersect(Line3D line)
        {
            List<PointFloat3D> pts = new List<PointFloat3D>();

            foreach (Edge3D segment in edges)
            {
                PointFloat3D pt = segment.Intersect(line);

                if (pt != null)
                    pts.Add(pt);
            }
            return pts.ToArray();
        }
    }
}
