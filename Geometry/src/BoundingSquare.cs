using System;
using System.Linq;
using System.Drawing;

namespace Geometry
{
    /// <summary>
    /// Represents an orthogonal 2D Bounding Box aligned to the X and Y axis.
    /// This is a 2D version of a BoundingBox
    /// </summary>
    public struct BoundingSquare
    {
        #region Declarations
        private PointD2D location;
        private double sizeX;
        private double sizeY;
        private PointD2D vertexG;
        private PointD2D bboxG;
        private Color color;
        private int numberPoints;
        #endregion

        #region Properties

        public PointD2D Location
        {
            get { return location; }
        }
        /// <summary>
        /// Gets X size of the bounding box
        /// </summary>
        public double SizeX
        {
            get { return sizeX; }
        }
        /// <summary>
        /// Gets Y size of the bounding box
        /// </summary>
        public double SizeY
        {
            get { return sizeY; }
        }
        /// <summary>
        /// Gets the center of mass of the points included within the bounding box
        /// </summary>
        public PointD2D CenterOfMass { get { return vertexG; }}
        /// <summary>
        /// Gets the center of the bounding box based on the bottom left corner (</see> Location</see>)
        /// and <see> XY Size</see>
        /// </summary>
        public PointD2D Center { get { return bboxG; } }

        public Color Color { get { return color; } set { color = value; } }
        public int NumberPoints { get { return numberPoints; } }

        /// <summary>
        /// Area of a bounding box.
        /// </summary>
        public double Area
        {
            get { return sizeX * sizeY; }
        }

        /// <summary>
        /// Mean size of a bounding box
        /// </summary>
        public double MeanSize
        {
            get { return Math.Pow(Area / Math.PI, 0.5); }
        }

        /// <summary>
        /// Gets the 4 vertices of the bounding box, starting from the location corner.
        /// </summary>
        public PointD2D[] Vertices
        {
            get
            {
                PointD2D[] v = new PointD2D[4];
                int k = 0;
                double x = location.X;
                double y = location.Y;
                for (int i = 0; i != 2; i++)
                    for (int j = 0; j != 2; j++)
                    {
                        v[k] = new PointD2D(x + j * sizeX, y + i * sizeY);
                        k++;
                    }
                return v;
            }
        }
        public double Left { get { return location.X; } }
        public double Right { get { return location.X + sizeX; } }
        public double Top { get { return location.Y; } }
        public double Bottom { get { return location.Y + sizeY; } }

        public bool isNull 
        {
            get { return numberPoints == 0; }
        }

        public RectangleF RectangleF
        {
            get { return new RectangleF(new PointF((float)location.X, (float)location.Y), new SizeF((float)sizeX, (float)sizeY)); }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor: Bounding Box from a T.Point 
        /// </summary>
        public BoundingSquare(PointD2D Location)
        {
            location = Location;
            sizeX = 0;
            sizeY = 0;
            numberPoints = 1;
            vertexG = Location;
            bboxG = Location;
            color = new Color();
        }
        /// <summary>
        /// Constructor: Bounding Box with minimum and maximum coordinates
        /// </summary>
        public BoundingSquare(PointD2D[] X)
        {
            color = Color.White;
            int k = X.Length;
            if (k == 0)
            {
                location = new PointD2D();
                sizeX = 0;
                sizeY = 0;
                numberPoints = 0;
                vertexG = new PointD2D();
                bboxG = new PointD2D();
                color = new Color();
            }
            else
            {
                double minx = double.MaxValue;
                double miny = double.MaxValue;
                double maxx = double.MinValue;
                double maxy = double.MinValue;
                double cg_x = 0;
                double cg_y = 0;
                double xx, yy;
                for (int i = 0; i != k; i++)
                {
                    xx = X[i].X;
                    yy = X[i].Y;
                    if (xx < minx) minx = xx;
                    if (xx > maxx) maxx = xx;
                    cg_x += xx;

                    if (yy < miny) miny = yy;
                    if (yy > maxy) maxy = yy;
                    cg_y += yy;
                }
                location = new PointD2D(minx, miny);
                sizeX = maxx - minx;
                sizeY = maxy - miny;
                vertexG = new PointD2D(cg_x / k, cg_y / k);
                bboxG = new PointD2D(minx + sizeX / 2.0, miny + sizeY / 2.0);
                numberPoints = k;
            }
        }
        /// <summary>
        /// Constructor: Bounding Box containing two input bounding boxes
        /// </summary>
        public BoundingSquare(BoundingSquare bb1, BoundingSquare bb2)
        {
            double minx = Math.Min(bb1.location.X, bb2.location.X);
            double miny = Math.Min(bb1.location.Y, bb2.location.Y);
            double maxx = Math.Max(bb1.location.X + bb1.sizeX, bb2.location.X + bb2.sizeX);
            double maxy = Math.Max(bb1.location.Y + bb1.sizeY, bb2.location.Y + bb2.sizeY);

            location = new PointD2D(minx, miny);
            sizeX = maxx - minx;
            sizeY = maxy - miny;

            numberPoints = bb1.NumberPoints + bb2.NumberPoints;
            vertexG = new PointD2D(
                (bb1.NumberPoints * bb1.CenterOfMass.X + bb2.NumberPoints * bb2.CenterOfMass.X) / numberPoints,
                (bb1.NumberPoints * bb1.CenterOfMass.Y + bb2.NumberPoints * bb2.CenterOfMass.Y) / numberPoints);
            bboxG = new PointD2D(minx + sizeX / 2.0, miny + sizeY / 2.0);
            color = new Color();
        }

        /// <summary>
        /// Constructor: Bounding Box with Position and Dimension
        /// </summary>
        public BoundingSquare(PointD2D Position, double XSize, double YSize)
        {
            color = Color.White;
            numberPoints = 1;
            location = Position;
            sizeX = XSize;
            sizeY = YSize;
            vertexG = Position.GetTranslated(XSize / 2.0, YSize / 2.0);
            bboxG = vertexG;
        }
        #endregion Constructors

        #region Methods

        #region Boolean Land (not exhaustive)
        /// <summary>
        /// Splits the bounding box in 4 sub-boxes
        /// </summary>
        public BoundingSquare[] SplitBox()
        {
            BoundingSquare[] subboxes = new BoundingSquare[4];
            double x = location.X;
            double y = location.Y;
            double deltaX = sizeX / 2;
            double deltaY = sizeY / 2;
            int k = 0;
            for (int i = 0; i != 2; i++)
                for (int j = 0; j != 2; j++)
                {
                    subboxes[k] = new BoundingSquare(location.GetTranslated(j * deltaX, i * deltaY), deltaX, deltaY);
                    k++;
                }
            return subboxes;
        }
        /// <summary>
        /// Checks if the point is on one of the bounding box sides.
        /// </summary>
        public bool isOnBorder(PointD2D Point)
        {
            return (isInside(Point) & !isInternal(Point));
        }
        /// <summary>
        /// Checks if a 2D T.Point is outside of this bounding box
        /// </summary>
        public bool isOutside(PointD2D Point)
        {
            if (Point.X < Left) return true;
            else if (Point.Y < Top) return true;
            else if (Point.X > Right) return true;
            else if (Point.Y > Bottom) return true;
            else return false;
        }
        /// <summary>
        /// Checks if a 2D T.Point is inside (or on the border of) this bounding box
        /// </summary>
        public bool isInside(PointD2D Point)
        {
            return !isOutside(Point);
        }
        /// <summary>
        /// Checks if a 2D T.Point is internal (not on the border) to this bounding box
        /// </summary>
        public bool isInternal(PointD2D Point)
        {
            if (Point.X > Left & Point.X < Right)
                if (Point.Y > Top & Point.Y < Bottom)
                    return true;
                else return false; else return false;
        }

        #endregion

        #endregion Methods
    }
}
