/*
 * A mutable rectangle in doubles, stored as the corner (X, Y) plus a size. Edges and area are
 * derived on each read, with Top equal to Y and Bottom equal to Y + Height; no field is checked
 * for sign.
 */
namespace Geometry
{
    public struct RectangleD
    {        
        private double x;
        private double y;
        private double w;
        private double h;

        public double X { get { return x; } set { x = value; } }
        public double Y { get { return y; } set { y = value; } }
        public double Width { get { return w; } set { w = value; } }
        public double Height { get { return h; } set { h = value; } }

        public double Top { get { return y; } }
        public double Bottom { get { return y + h; } }
        public double Left { get { return x; } }
        public double Right { get { return x + w; } }

        public double Area { get { return this.Width * this.Height; } }

        /// <summary>
        /// True only when all four fields are zero, so a zero-size rectangle away from the origin
        /// is not empty.
        /// </summary>
        public bool IsEmpty { get { return x == 0 && y == 0 && w == 0 && h == 0; } }

        public RectangleD(double x, double y, double width, double height)
        {
            this.x = x;
            this.y = y;

            this.w = width;
            this.h = height;
        }
    }
}
