namespace Geometry
{
    /// <summary>
    /// 2D triangle whose vertices carry attributes (e.g. heights), interpolated linearly inside it
    /// </summary>
    public class TriangleD : PolygonD2D
    {
        private readonly Point2DAttribute v1, v2, v3;

        public TriangleD(Point2DAttribute v1, Point2DAttribute v2, Point2DAttribute v3)
            : base(new PointD2D[] { v1, v2, v3 })
        {
            this.v1 = v1;
            this.v2 = v2;
            this.v3 = v3;
        }

        /// <summary>
        /// True if p lies inside the triangle (on an edge too, unless strict); then sets p.Attributes to the
        /// barycentric interpolation of the vertices' attributes
        /// </summary>
        public bool IsInside(Point2DAttribute p, bool strict)
        {
            double det = (v2.X - v1.X) * (v3.Y - v1.Y) - (v3.X - v1.X) * (v2.Y - v1.Y);
            double l2 = ((p.X - v1.X) * (v3.Y - v1.Y) - (v3.X - v1.X) * (p.Y - v1.Y)) / det;
            double l3 = ((v2.X - v1.X) * (p.Y - v1.Y) - (p.X - v1.X) * (v2.Y - v1.Y)) / det;
            double l1 = 1 - l2 - l3;

            bool inside = strict ? l1 > 0 && l2 > 0 && l3 > 0 : l1 >= 0 && l2 >= 0 && l3 >= 0;
            if (inside && v1.Attributes != null)
            {
                double[] a = new double[v1.Attributes.Length];
                for (int i = 0; i < a.Length; i++)
                    a[i] = l1 * v1.Attributes[i] + l2 * v2.Attributes[i] + l3 * v3.Attributes[i];
                p.Attributes = a;
            }
            return inside;
        }
    }
}
