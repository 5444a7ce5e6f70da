using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using Math = System.Math;
using BSP = Geometry.BinarySpacePartition2D;

using Common;

namespace Geometry
{
    /// <summary>
    /// Represents a 2D Polygon as an array of ordered vertex.
    /// It's not necessary to have the first point repeated at the end.
    /// </summary>
    public class PolygonD2D : Polyline2D, IShape2D, IDrawable
    {
        protected Convexity convexity;
        protected BSP bsp;
        protected BoundingSquare boundSquare;

        /// <summary>
        /// Returns the convexity of the Polygon
        /// </summary>
        public Convexity Convexity { get { return convexity; } }

        /// <summary>
        /// Returns the BSP.
        /// If it still not exist, It will create a new one.
        /// </summary>
        public BSP BSP
        {
            get
            {
                if (bsp == null)
                    CreateBSP();

                return bsp;
            }
        }

        /// <summary>
        /// Create a new PolygonD2D from an Array of 2D Points.
        /// </summary>
        /// <param name="points">An array of Points.</param>
        public PolygonD2D(PointD2D[] points)
            : base(points)
        {
            CheckPolygon();
        }

        /// <summary>
        /// Create a new PolygonD2D from an Array of 2D PointsF.
        /// </summary>
        /// <param name="points">An array of PointsF.</param>
        public PolygonD2D(PointFloat2D[] points)
            : base(points)
        {
            CheckPolygon();
        }

        protected override void UpdateEdges()
        {
            if (pts[0].Equals(pts[nPts - 1]))
                Array.Resize(ref pts, --nPts);
            edges = new Edge2D[nPts];

            for (int i = 0; i < nPts - 1; i++)
            {
                edges[i] = new Edge2D(new PointD2D(pts[i].X, pts[i].Y), new PointD2D(pts[i + 1].X, pts[i + 1].Y));
                edges[i].ID = i;
            }

            edges[nPts - 1] = new Edge2D(new PointD2D(pts[nPts - 1].X, pts[nPts - 1].Y), new PointD2D(pts[0].X, pts[0].Y));
            edges[nPts - 1].ID = nPts - 1;
        }
        private void CheckPolygon()
        {
            convexity = Convexity.Convex;
            int nextIndex;
            double prevDist = 0;
            double actualDist;
            double angle = 0;
            for (int i = 0; i < nPts; ++i)
            {
                nextIndex = i + 1;
                if (nextIndex >= nPts)
                    nextIndex -= nPts;

                //Check for convexity
                actualDist = edges[i].Line.SignedDistanceFromPoint(edges[nextIndex].X2);
                if (prevDist * actualDist < 0)
                    convexity = Convexity.Concave;

                if (actualDist > 0)
                    angle += Math.Acos(Algebra.Matrix.Dot((double[])edges[nextIndex].Versor, (double[])edges[i].Versor));
                else
                    angle -= Math.Acos(Algebra.Matrix.Dot((double[])edges[nextIndex].Versor, (double[])edges[i].Versor));
                prevDist = actualDist;

            }
            if (angle < 0)
                flipPoints();
        }

        /// <summary>
        /// Flip the direction of the polygon calculating points in clockwise order.
        /// If the polygon points are already calculted in clockwise, this method will change them in counter-clockwise.
        /// </summary>
        protected override void flipPoints()
        {
            PointD2D[] newPoints = new PointD2D[nPts];
            for (int i = 0; i < nPts; ++i)
            {
                newPoints[nPts - i - 1] = pts[i];
            }
            pts = newPoints;
            UpdateEdges();
        }

        private void CreateBSP()
        {
            if (convexity == Convexity.Convex)
                bsp = new BSP(edges, true);
            else
                bsp = new BSP(edges, false);
        }

        /// <summary>
        /// Returns True if the Point2D is inside the polygon.
        /// </summary>
        /// <param name="point">The 2D parameter of the point to be tested.</param>
        /// <returns>Returns if is inside the polygon.</returns>
        public bool Contains(PointD2D point)
        {
            bool C = false;
            double pointX = point.X;
            double pointY = point.Y;
            for (int i = 0, j = nPts - 1; i < nPts; j = i++)
            {
                // A point lying on an edge is considered inside.
                if ((pointX - pts[i].X) * (pts[j].Y - pts[i].Y) == (pts[j].X - pts[i].X) * (pointY - pts[i].Y)
                    && pointX >= Math.Min(pts[i].X, pts[j].X) && pointX <= Math.Max(pts[i].X, pts[j].X)
                    && pointY >= Math.Min(pts[i].Y, pts[j].Y) && pointY <= Math.Max(pts[i].Y, pts[j].Y))
                    return true;
                if ((((pts[i].Y <= pointY) && (pointY < pts[j].Y)) ||
                    ((pts[j].Y <= pointY) && (pointY < pts[i].Y))))
                {
                    if (pointX < ((pts[j].X - pts[i].X) * (pointY - pts[i].Y) / (pts[j].Y - pts[i].Y) + pts[i].X)) C = !C;
                }
            }
            return C;
        }

        /// <summary>
        /// Returns True if the Point2DF is inside the polygon.
        /// </summary>
        /// <param name="point">The 2DF parameter of the point to be tested.</param>
        /// <returns>Returns true if is inside the polygon.</returns>
        public bool Contains(PointFloat2D point)
        {
            return (Contains(new PointD2D(point.X, point.Y)));
        }

        /// <summary>
        /// Returns a PolygonD2D object as Intersection of others PolygonD2D objects
        /// </summary>
        /// <param name="Poly1">The first polygon.</param>
        /// <param name="Poly2">The Second polygon.</param>
        /// <returns></returns>
        public static PolygonD2D[] Intersect(PolygonD2D Poly1, PolygonD2D Poly2)
        {
            PolygonIntersection PI = new PolygonIntersection(Poly1, Poly2);
            return PI.Intersections;
        }

        /// <summary>
        /// Returns a PolygonD2D object as the opposite of an existing PolygonD2D
        /// </summary>
        /// <param name="Poly"></param>
        /// <returns></returns>
        public static PolygonD2D Negate(PolygonD2D Poly)
        {
            PolygonD2D Result = new PolygonD2D(Poly.pts.Clone() as PointD2D[]);
            Result.flipPoints();
            return Result;
        }

        /// <summary>
        /// Opposites the PolygonD2D in a PolygonD2D array
        /// </summary>
        /// <param name="Polys"></param>
        /// <returns></returns>
        public static PolygonD2D[] Negate(PolygonD2D[] Polys)
        {
            int N = Polys.Length;
            PolygonD2D[] Output = new PolygonD2D[N];

            for (int i = 0; i < N; ++i)
                Output[i] = Negate(Polys[i]);

            return Output;
        }

        public static PolygonD2D[] Union(PolygonD2D Poly1, PolygonD2D Poly2)
        {
            return Intersect(Negate(Poly1), Negate(Poly2));
        }

        /// <summary>
        /// Returns the Difference between Poly1 and Poly2
        /// </summary>
        /// <param name="Poly1"></param>
        /// <param name="Poly2"></param>
        /// <returns></returns>
        public static PolygonD2D[] Difference(PolygonD2D Poly1, PolygonD2D Poly2)
        {
            return Intersect(Poly1, Negate(Poly2));
        }

        /// <summary>
        /// Returns only the Exclusive Parts of the PolygonD2D
        /// </summary>
        /// <param name="Poly1"></param>
        /// <param name="Poly2"></param>
        /// <returns></returns>
        public static PolygonD2D[] ExclusiveOr(PolygonD2D Poly1, PolygonD2D Poly2)
        {
            PolygonD2D[] Part1 = Difference(Poly1, Poly2);
            PolygonD2D[] Part2 = Difference(Poly2, Poly1);

            int N1 = Part1.Length;
            int N2 = Part2.Length;
            int N = N1 + N2;
            PolygonD2D[] Output = new PolygonD2D[N];

            for (int i = 0; i < N; ++i)
            {
                if (i < N1)
                    Output[i] = Part1[i];
                else
                    Output[i] = Part2[i - N1];
            }
            return Output;
        }

        #region IShape2D Implementation

        public BoundingSquare BoundingSquare
        {
            get
            {
                if (boundSquare.isNull)
                    boundSquare = new BoundingSquare(this.Points);

                return boundSquare;
            }
        }

        public void Draw(Graphics g, bool setGraphicClip)
        {

            if (setGraphicClip)
            {
                float scale = (float)Math.Min(g.VisibleClipBounds.Width / this.BoundingSquare.SizeX, g.VisibleClipBounds.Height / this.BoundingSquare.SizeY);
                Matrix matrix = new Matrix();
                matrix.Translate(-(float)this.BoundingSquare.Left, -(float)this.BoundingSquare.Top);
                matrix.Scale(scale, scale, MatrixOrder.Append);
                g.Transform = matrix;
            }

            int n = pts.Length;
            PointF[] graPoints = new PointF[n];

            for (int i = 0; i < n; i++)
                graPoints[i] = new PointF((float)pts[i].X, (float)pts[i].Y);

            g.DrawPolygon(new Pen(Color.Blue, 0.2f), graPoints);
        }

        #endregion
    }
}
