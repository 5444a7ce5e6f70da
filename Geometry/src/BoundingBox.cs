using System;
using System.Drawing;

namespace Geometry
{
    /// <summary>
    /// Represents an orthogonal 3D Bounding Box aligned to the X, Y, and Z axis.
    /// </summary>
    public struct BoundingBox
    {
        public event EventHandler BoundingBoxChanged;

        #region Declarations

        #region Vertices

        private GroundPoint location;

        private double sizeX;
        private double sizeY;
        private double sizeZ;

        #endregion

        #region Properties
        private GroundPoint vertexG; 
        private GroundPoint bboxG;
        private Color color;
        private int numberPoints;
        #endregion

        #region Vertices
        /// <summary>
        /// Location of the lowest point of the BoundingBox
        /// </summary>
        public GroundPoint Location
        {
            get { return location; }
        }

        #endregion

        #region BB size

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
        /// Gets Z size of the bounding box
        /// </summary>
        public double SizeZ
        {
            get { return sizeZ; }
        }

        #endregion

        /// <summary>
        /// Gets the center of mass of the points included within the bounding box
        /// </summary>
        public GroundPoint CenterOfMass
        {
            get { return vertexG; }
        }

        /// <summary>
        /// Gets the center of the bounding box based on the bottom left 
        /// corner (</see> Location</see>) and <see> XYZ Size</see>
        /// </summary>
        public GroundPoint Center
        {
            get { return bboxG; }
        }

        public Color Color
        {
            get { return color; }
            set { color = value; }
        }

        public int NumberPoints
        {
            get { return numberPoints; }
        }

        /// <summary>
        /// Volume of a bounding box.
        /// </summary>
        public double Volume
        {
            get { return sizeX * sizeY * sizeZ; }
        }

        /// <summary>
        /// Mean size of a bounding box
        /// </summary>
        public double MeanSize
        {
            get { return Math.Pow((3 * Volume / (4.0 * Math.PI)), 0.3333); }
        }

        /// <summary>
        /// Gets the 8 vertices of the bounding box, starting from the lowest corner, bottom plane first.
        /// </summary>
        public GroundPoint[] Vertices
        {
            get
            {
                GroundPoint[] v = new GroundPoint[8];
                int k = 0;
                double x = location.X;
                double y = location.Y;
                double z = location.Z;
                for (int i = 0; i != 2; i++)
                    for (int j = 0; j != 2; j++)
                        for (int p = 0; p != 2; p++)
                        {
                            v[k] = new GroundPoint(x + (p * sizeX), y + (j * sizeY), z + (i * sizeZ));
                            k++;
                        }
                return v;
            }
        }

        public double Left { get { return location.X; } }
        public double Right { get { return location.X + sizeX; } }
        public double Front { get { return location.Y; } }
        public double Back { get { return location.Y + sizeY; } }
        public double Top { get { return location.Z + sizeZ; } }
        public double Bottom { get { return location.Z; } }

        public bool isNull
        {
            get { return numberPoints == 0; }
        }

        #endregion

        #region Constructors 

        /// <summary>
        /// Constructor: Bounding Box from a GroundPoint 
        /// </summary>
        public BoundingBox(GroundPoint X)
        {
            location = X;
            sizeX = 0;
            sizeY = 0;
            sizeZ = 0;
            numberPoints = 1;
            vertexG = X;
            bboxG = X;
            color = new Color();
            BoundingBoxChanged = null;
        }

        /// <summary>
        /// Constructor: Bounding Box with minimum and maximum coordinates
        /// </summary>
        public BoundingBox(GroundPoint[] X)
        {
            color = Color.White;
            int k = X.Length;
            if (k == 0)
            {
                location = new GroundPoint();
                sizeX = 0;
                sizeY = 0;
                sizeZ = 0;
                numberPoints = 0;
                vertexG = new GroundPoint();
                bboxG = new GroundPoint();
                color = new Color();
                BoundingBoxChanged = null;
                return;
            }

            double minx = double.MaxValue;
            double miny = double.MaxValue;
            double minz = double.MaxValue;
            double maxx = double.MinValue;
            double maxy = double.MinValue;
            double maxz = double.MinValue;
            double cg_x = 0;
            double cg_y = 0;
            double cg_z = 0;
            double xx, yy, zz;
            for (int i = 0; i != k; i++)
            {
                xx = X[i].X;
                yy = X[i].Y;
                zz = X[i].Z;
                if (xx < minx) minx = xx; if (xx > maxx) maxx = xx;
                cg_x += xx;

                if (yy < miny) miny = yy; if (yy > maxy) maxy = yy;
                cg_y += yy;

                if (zz < minz) minz = zz; if (zz > maxz) maxz = zz;
                cg_z += zz;
            }
            location = new GroundPoint(minx, miny, minz);
            sizeX = maxx - minx;
            sizeY = maxy - miny;
            sizeZ = maxz - minz;
            vertexG = new GroundPoint(cg_x / k, cg_y / k, cg_z / k);
            bboxG = new GroundPoint(minx + sizeX / 2.0, miny + sizeY / 2.0, minz + sizeZ / 2.0);            
            numberPoints = k;
            BoundingBoxChanged = null;
        }

        /// <summary>
        /// Constructor: Bounding Box containing two input bounding boxes
        /// </summary>
        public BoundingBox(BoundingBox bb1, BoundingBox bb2)
        {
            if (bb1.isNull | bb2.isNull)
            {
                this = bb1.isNull ? bb2 : bb1;
                BoundingBoxChanged = null;
                return;
            }
            double minx = Math.Min(bb1.location.X, bb2.location.X);
            double miny = Math.Min(bb1.location.Y, bb2.location.Y);
            double minz = Math.Min(bb1.location.Z, bb2.location.Z);
            double maxx = Math.Max(bb1.location.X + bb1.sizeX, bb2.location.X + bb2.sizeX);
            double maxy = Math.Max(bb1.location.Y + bb1.sizeY, bb2.location.Y + bb2.sizeY);
            double maxz = Math.Max(bb1.location.Z + bb1.sizeZ, bb2.location.Z + bb2.sizeZ);

            location = new GroundPoint(minx, miny, minz);
            sizeX = maxx - minx;
            sizeY = maxy - miny;
            sizeZ = maxz - minz;

            numberPoints = bb1.NumberPoints + bb2.NumberPoints;
            vertexG = new GroundPoint(
                (bb1.NumberPoints * bb1.CenterOfMass.X + bb2.NumberPoints * bb2.CenterOfMass.X) / numberPoints,
                (bb1.NumberPoints * bb1.CenterOfMass.Y + bb2.NumberPoints * bb2.CenterOfMass.Y) / numberPoints,
                (bb1.NumberPoints * bb1.CenterOfMass.Z + bb2.NumberPoints * bb2.CenterOfMass.Z) / numberPoints);
            bboxG = new GroundPoint(minx + sizeX / 2.0, miny + sizeY / 2.0, minz + sizeZ / 2.0);
            color = new Color();
            BoundingBoxChanged = null;
        }

        /// <summary>
        /// Constructor: Bounding Box with Position and Dimension
        /// </summary>
        public BoundingBox(GroundPoint Position, double XSize, double YSize, double ZSize)
        {
            if ((XSize < 0) || (YSize < 0) || (ZSize < 0)) throw new Exception();
            color = Color.White;
            numberPoints = 1;
            location = Position;
            sizeX = XSize;
            sizeY = YSize;
            sizeZ = ZSize;
            vertexG = Position.GetTranslated(XSize / 2.0, YSize / 2.0, ZSize / 2.0);
            bboxG = vertexG;
            BoundingBoxChanged = null;
        }

        #endregion Constructors

        #region Methods

        #region Boolean Land (not exhaustive)

        /// <summary>
        /// Splits the bounding box in 8 sub-boxes
        /// </summary>
        public BoundingBox[] SplitBox()
        {
            BoundingBox[] subboxes = new BoundingBox[8];
            double x = location.X;
            double y = location.Y;
            double z = location.Z;
            double deltaX = sizeX / 2;
            double deltaY = sizeY / 2;
            double deltaZ = sizeZ / 2;
            int k=0;
            for (int i=0; i != 2; i++)
                for (int j=0; j != 2; j++)
                    for (int p=0; p != 2; p++)
                    {
                        subboxes[k] = new BoundingBox(location.GetTranslated(p * deltaX, j * deltaY, i * deltaZ), deltaX, deltaY, deltaZ);
                        k++;
                    }
            return subboxes;
        }

        /// <summary>
        /// Checks if the point is on one of the bounding box faces.
        /// </summary>
        public bool isOnBorder(GroundPoint groundPoint)
        {
            return (isInside(groundPoint) & !isInternal(groundPoint));
        }
        /// <summary>
        /// Checks if a 3D T.Point is outside of this bounding box
        /// </summary>
        public bool isOutside(GroundPoint groundPoint)
        {
            if (groundPoint.X < Left) return true;
            else if (groundPoint.Y < Front) return true;
            else if (groundPoint.Z < Bottom) return true;
            else if (groundPoint.X > Right) return true;
            else if (groundPoint.Y > Back) return true;
            else if (groundPoint.Z > Top) return true;
            else return false;
        }
        /// <summary>
        /// Checks if a 3D T.Point is inside (or on the border of) this bounding box
        /// </summary>
        public bool isInside(GroundPoint groundPoint)
        {
            return !isOutside(groundPoint);
        }
        /// <summary>
        /// Checks if a 3D T.Point is internal (not on the border) to this bounding box
        /// </summary>
        public bool isInternal(GroundPoint groundPoint)
        {
            if (groundPoint.X > Left & groundPoint.X < Right)
                if (groundPoint.Y > Front & groundPoint.Y < Back)
                    if (groundPoint.Z > Bottom & groundPoint.Z < Top) return true;
                    else return false; else return false; else return false;
        }
        #endregion

        /// <summary>
        /// Add boundingBox to this
        /// </summary>
        /// <param name="boundingBox"></param>
        public void AddBoundingBox(BoundingBox boundingBox)
        {
            if (isNull) { boundingBox.BoundingBoxChanged = this.BoundingBoxChanged; this = boundingBox; }
            else if (!boundingBox.isNull)
            {
                double minx, miny, minz, maxx, maxy, maxz;
                minx = ((boundingBox.Left < Left) ? boundingBox.Left : Left);
                miny = ((boundingBox.Front < Front) ? boundingBox.Front : Front);
                minz = ((boundingBox.Bottom < Bottom) ? boundingBox.Bottom : Bottom);
                maxx = ((boundingBox.Right > Right) ? boundingBox.Right : Right);
                maxy = ((boundingBox.Back > Back) ? boundingBox.Back : Back);
                maxz = ((boundingBox.Top > Top) ? boundingBox.Top : Top);

                location = new GroundPoint(minx, miny, minz);
                sizeX = maxx - minx;
                sizeY = maxy - miny;
                sizeZ = maxz - minz;
                int np = numberPoints + boundingBox.numberPoints;
                this.bboxG = new GroundPoint(minx + sizeX / 2.0, miny + sizeY / 2.0, minz + sizeZ / 2.0);
                this.vertexG = new GroundPoint(
                    (vertexG.X * numberPoints + boundingBox.vertexG.X * boundingBox.numberPoints) / np,
                    (vertexG.Y * numberPoints + boundingBox.vertexG.Y * boundingBox.numberPoints) / np,
                    (vertexG.Z * numberPoints + boundingBox.vertexG.Z * boundingBox.numberPoints) / np);
                numberPoints = np;
            }
            if (this.BoundingBoxChanged != null)
            this.BoundingBoxChanged(this, null);
        }
        #endregion Methods
    }
}
