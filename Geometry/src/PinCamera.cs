using System;
using System.Collections.Generic;
using System.Linq;
using Algebra;

namespace Geometry
{
    /// <summary>
    /// General pin-hole camera model
    /// </summary>
    public partial class PinCamera
    {
        private ImageSpace imSpace;
        private string name;
        private OeParam oe;
        private OiParam oi;
        private Matrix camMatrix;

        /// <summary>
        /// Camera name
        /// </summary>
        public string Name { get => name; set => name = value; }
        /// <summary>
        /// External Camera Parameters
        /// </summary>
        public OeParam OE
        {
            get { return oe; }
            set { oe = value; UpdateCam(); }
        }
        /// <summary>
        /// Internal Camera Parameters
        /// </summary>
        public OiParam OI
        {
            get { return oi; }
            set { oi = value; UpdateCam(); }
        }
        /// <summary>
        /// Reference Space
        /// </summary>
        public ImageSpace ReferenceSpace
        {
            get { return imSpace; }
            set { imSpace = value; UpdateCam(); }
        }
        /// <summary>
        /// 3x4 camera matrix
        /// </summary>
        public Matrix CamMatrix
        {
            get { return camMatrix; }
        }

        /// <summary>
        /// Optical versor (Z axis of the camera)
        /// </summary>
        public Matrix OpticalVersor
        {
            get
            {
                Matrix z = new Matrix(new double[] { 0,0,1 });
                z = oe.Rotation.InverseRotation * z;
                return z / z.Norm();
            }
        }

        /// <summary>
        /// Return the frame rectangle vertices corresponding to the Pixel Image Space
        /// </summary>
        public PointFloat2D[] FrameVertexPixel
        {
            get
            {
                return new PointFloat2D[] {
                    new PointFloat2D(0,0),
                    new PointFloat2D(oi.W,0),
                    new PointFloat2D(oi.W,oi.H),
                    new PointFloat2D(0,oi.H)
                    };
            }
        }

        /// <summary>
        /// Return the 3D coordinates of the frame vertices on a plane at distance Focal/1000 from the camera center
        /// </summary>
        public GroundPoint[] FrameVertexGround
        {
            get
            {
                CameraMatrix cm = new CameraMatrix(oi);
                PointFloat2D[] norm = cm.NormalizePoint(FrameVertexPixel);
                double f = oi.Focal / 1000;
                GroundPoint[] pts = new GroundPoint[4];
                for (int i = 0; i < 4; i++)
                {
                    pts[i] = oe.Rotation.InverseRotation.Apply(new GroundPoint(norm[i].X * f, norm[i].Y * f, f));
                    pts[i].Translate(oe.CameraCenter.X, oe.CameraCenter.Y, oe.CameraCenter.Z);
                }
                return pts;
            }
        }

        /// <summary>
        /// Constructor from OE and OI
        /// </summary>
        /// <param name="ExtOrientation">External Orientation Parameters</param>
        /// <param name="IntOrientation">Internal Orientation Parameters</param>
        public PinCamera(OeParam ExtOrientation, OiParam IntOrientation) : this(ExtOrientation, IntOrientation, ImageSpace.Pixel) { }


        /// <summary>
        /// Constructor from OE and OI
        /// </summary>
        /// <param name="ExtOrientation">External Orientation Parameters</param>
        /// <param name="IntOrientation">Internal Orientation Parameters</param>
        /// <param name="imSpace">Reference system for the internal orientation parameters</param>
        public PinCamera(OeParam ExtOrientation, OiParam IntOrientation, ImageSpace imSpace)
        {
            this.imSpace = imSpace;
            this.oe = ExtOrientation;
            this.oi = IntOrientation;
            UpdateCam();
        }

        /// <summary>
        /// Constructor from 3x4 camera matrix
        /// </summary>
        /// <param name="CameraMatrix">3x4 pin-hole camera matrix</param>
        /// <param name="oi">Optional Internal Orientation parameters</param>
        public PinCamera(Matrix CameraMatrix, OiParam oi)
        {

            this.imSpace = ImageSpace.Pixel;
            if (oi != null)
                GetParamFromMatrix(CameraMatrix, oi);
            else
                GetParamFromMatrix(CameraMatrix);
        }

        /// <summary>
        /// Update the camera matrix on the basis of the changes applied to the OE or OI
        /// </summary>
        private void UpdateCam()
        {
            oi.ReferenceSpace = imSpace;
            camMatrix = new Matrix(3, 4); // Camera Matrix 3x4
            Matrix K = Matrix.Null;

            switch (imSpace)
            {
                case ImageSpace.Pixel:
                case ImageSpace.FrameUnit_PixelOrientation:
                    K = oi.Kalib * Rotation3D.im2pix.RotationMatrix * oe.Rotation.RotationMatrix;
                    break;
                case ImageSpace.Frame:
                case ImageSpace.PixelUnit_FrameOrientation:
                    K = oi.Kalib * oe.Rotation.RotationMatrix;
                    break;
                default:
                    throw new ArgumentException("Reference Space unrecognized");

            }

            if (K.Determinant() < 0)
                K = -K;

            camMatrix.SetSubMatrix(0, 2, 0, 2, K);
            camMatrix.SetSubMatrix(0, 2, 3, 3, -K * (Matrix)oe.CameraCenter);
        }

        /// <summary>
        /// Apply the transformation defined by Rotation3D (rot) to the camera parameters
        /// </summary>
        public void Transform(Rotation3D rot)
        {
            this.oe.CameraCenter = new GroundPoint(rot.RotationMatrix * (Matrix)this.oe.CameraCenter);
            this.oe.Rotation = new Rotation3D(this.oe.Rotation.RotationMatrix * rot.InverseRotation.RotationMatrix);
            this.UpdateCam();
        }

        /// <summary>
        /// Project a 3D point into the camera frame
        /// </summary>
        /// <param name="X">3D point</param>
        /// <returns>image projected point - null if the point projects before the camera</returns>
        public ImPoint ProjectFWD(GroundPoint X)
        {
            Matrix Xmat = new Matrix(X.HPoint);
            double[] Xhs = (double[])(camMatrix * Xmat);
            if (Xhs[2] / Xmat.matrix[3, 0] < 0)
                return null;
            ImPoint xp = new ImPoint(Xhs);
            xp.Id = X.Id;
            xp.Name = X.Id.ToString();
            return xp;
        }
        /// <summary>
        /// Project a 3D point into the camera frame
        /// </summary>
        /// <param name="X">3D point</param>
        /// <param name="SkipOutOfFrame">if true, the function returns null if the point projects outside of the frame</param>
        /// <returns>image projected point - null either if the point projects before the camera (or zero distance from the projection center) or if it projects outside of the frame and SkipOutOfFrame is true</returns>
        public ImPoint ProjectFWD(GroundPoint X, bool SkipOutOfFrame)
        {
            ImPoint x = ProjectFWD(X);
            if (x == null)
                return null;
            else
                if (SkipOutOfFrame)
                    if (x.X > 0 && (x.X < (oi.W - 1)) && (x.Y > 0 && (x.Y < (oi.H - 1))))
                        return x;
                    else
                        return null;
                else
                    return x;
        }

        
        /// <summary>
        /// Project a 3D point into the camera frame
        /// </summary>
        /// <param name="X">3D point</param>
        /// <returns>image projected point - null if point projects before camera</returns>
        public PointFloat2D ProjectFWD(PointFloat3D X)
        {
            Matrix Xmat = new Matrix(new double[] { X.X,X.Y,X.Z,1 });
            double[] Xhs = (double[])(camMatrix * Xmat);
            if (Xhs[2]<0)
                return null;
            return new PointFloat2D((float)(Xhs[0] / Xhs[2]), (float)(Xhs[1] / Xhs[2]));
        }

        /// <summary>
        /// Project a set of 3D points into the camera frame
        /// </summary>
        /// <param name="Xlist">3D points</param>
        /// <param name="SkipOutOfFrame">Exclude output points outside the image frames]</param>
        /// <param name="SetId">If true the ID of the output point is set by the order of its appearance in the array of projections, which might differ from the ID of the input point</param>
        /// <returns>image projected points</returns>
        public ImPoint[] ProjectFWD(GroundPoint[] Xlist, bool SkipOutOfFrame, bool SetId)
        {
            int np = Xlist.Length;
            ImPoint[] ipt = new ImPoint[np];
            for (int i = 0; i != np; i++)
            {
                ipt[i] = ProjectFWD(Xlist[i]);
                if(SetId)
                    if (ipt[i]!=null)
                        ipt[i].Id = i;
            }
            if (SkipOutOfFrame)
            {
                int w = oi.W - 1;
                int h = oi.H - 1;
                System.Collections.ArrayList xy = new System.Collections.ArrayList(np);
                for (int i = 0; i < np; i++)
                {
                    if (ipt[i] == null)
                        continue;
                    else
                        if (ipt[i].X > 0 & ipt[i].X < w)
                            if (ipt[i].Y > 0 & ipt[i].Y < h)
                                xy.Add(ipt[i]);
                }
                ipt = xy.ToArray(typeof(ImPoint)) as ImPoint[];
            }

            return ipt;
        }

        /// <summary>
        /// Project a set of 3D points into the camera frame
        /// </summary>
        /// <param name="Xlist">3D points</param>
        /// <param name="SkipOutOfFrame">Exclude output points outside the image frames</param>
        /// <returns>image projected points</returns>
        public ImPoint[] ProjectFWD(GroundPoint[] Xlist, bool SkipOutOfFrame)
        {
            int np = Xlist.Length;
            ImPoint[] ipt = new ImPoint[np];
            for (int i = 0; i < np; i++)
                ipt[i] = ProjectFWD(Xlist[i]);
            // eliminate points out of the image
            
            if (SkipOutOfFrame && ipt != null)
            {
                int w = oi.W - 1;
                int h = oi.H - 1;
                System.Collections.ArrayList xy = new System.Collections.ArrayList(np);
                for (int i = 0; i < np; i++)
                    if (ipt[i] != null && ipt[i].X > 0 & ipt[i].X < w)
                        if (ipt[i].Y > 0 & ipt[i].Y < h)
                            xy.Add(ipt[i]);
                
                ipt = xy.ToArray(typeof(ImPoint)) as ImPoint[];
            }
            return ipt;
        }

        /// <summary>
        /// Project a set of 3D points into the camera frame
        /// </summary>
        /// <param name="Xlist">3D points</param>
        /// <returns>image projected points</returns>
        public ImPoint[] ProjectFWD(GroundPoint[] Xlist)
        {
            return ProjectFWD(Xlist, true, false);
        }


        /// <summary>
        /// Project a set of 3D points into the camera frame
        /// </summary>
        /// <param name="cloud">3D points</param>
        /// <param name="SkipOutOfFrame">Exclude output points outside the image frames</param>
        /// <param name="SetId">If true the ID of the output point is set by the order of its appearance in the list of projections, which might differ from the ID of the input points</param>
        /// <returns>image projected points</returns>
        public ImPoint[] ProjectFWD(PointCloud cloud, bool SkipOutOfFrame, bool SetId)
        { return ProjectFWD(cloud.ToArray(), SkipOutOfFrame, SetId); }

        /// <summary>
        /// Project a set of 3D points into the camera frame
        /// </summary>
        /// <param name="cloud">3D points</param>
        /// <param name="SkipOutOfFrame">Exclude output points outside the image frames</param>
        /// <returns>image projected points</returns>
        public ImPoint[] ProjectFWD(PointCloud cloud, bool SkipOutOfFrame)
        { return ProjectFWD(cloud.ToArray(), SkipOutOfFrame); }

        /// <summary>
        /// Project a set of 3D points into the camera frame
        /// </summary>
        /// <param name="cloud">3D points</param>
        /// <returns>image projected points</returns>
        public ImPoint[] ProjectFWD(PointCloud cloud)
        { return ProjectFWD(cloud.ToArray()); }

        /// <summary>
        /// Project a 3D point into the camera frame
        /// </summary>
        /// <param name="X">3D point</param>
        /// <returns>image projected point</returns>
        public ImPoint Project(GroundPoint X)
        {
            double[] xp = (double[])(camMatrix * new Matrix(X.HPoint));
            ImPoint xi = new ImPoint(xp[0] / xp[2] + 0, xp[1] / xp[2]);
            xi.Id = X.Id;
            xi.Name = X.Name;
            return xi;
        }

        /// <summary>
        /// Project a 3D point into the camera frame
        /// </summary>
        /// <param name="X">3D point</param>
        /// <param name="SkipOutOfFrame">if true, the function returns null if the point projects outside of the frame</param>
        /// <returns>image projected point - null if SkipOutOfFrame is true and if the point projects outside of the frame</returns>
        public ImPoint Project(GroundPoint X, bool SkipOutOfFrame)
        {
            ImPoint x = this.Project(X);

            if (SkipOutOfFrame)
                if (x.X > 0 && (x.X < (oi.W - 1)) && (x.Y > 0 && (x.Y < (oi.H - 1))))
                    return x;
                else
                    return null;
            else
                return x;
        }

        /// <summary>
        /// Project a set of 3D points into the camera frame
        /// </summary>
        /// <param name="Xlist">3D points</param>
        /// <param name="SkipOutOfFrame">Exclude output points outside the image frames</param>
        /// <param name="SetId">If true the ID of the output point is set by the order of its appearance in the array of projections, which might differ from the ID of the input point</param>
        /// <returns>image projected points</returns>
        public ImPoint[] Project(GroundPoint[] Xlist, bool SkipOutOfFrame, bool SetId)
        {
            int np = Xlist.Length;
            ImPoint[] ipt = new ImPoint[np];
            for (int i = 0; i != np; i++)
            {
                ipt[i] = this.Project(Xlist[i]);
                if (SetId)
                    ipt[i].Id = i;
            }
            // eliminate points out of the image
            if (SkipOutOfFrame)
            {
                int w = oi.W - 1;
                int h = oi.H - 1;
                System.Collections.ArrayList xy = new System.Collections.ArrayList(np);
                for (int i = 0; i < np; i++)
                {
                    if (ipt[i].X > 0 & ipt[i].X < w)
                        if (ipt[i].Y > 0 & ipt[i].Y < h)
                            xy.Add(ipt[i]);
                }
                ipt = xy.ToArray(typeof(ImPoint)) as ImPoint[];
            }
            return ipt;
        }

        /// <summary>
        /// Project a set of 3D points into the camera frame
        /// </summary>
        /// <param name="Xlist">3D points</param>
        /// <param name="SkipOutOfFrame">Exclude output points outside the image frames</param>
        /// <returns>image projected points</returns>
        public ImPoint[] Project(GroundPoint[] Xlist, bool SkipOutOfFrame)
        {
            int np = Xlist.Length;
            ImPoint[] ipt = new ImPoint[np];
            for (int i = 0; i != np; i++)
                ipt[i] = this.Project(Xlist[i]);
            // eliminate points out of the image
            if (SkipOutOfFrame)
            {
                int w = oi.W - 1;
                int h = oi.H - 1;
                System.Collections.ArrayList xy = new System.Collections.ArrayList(np);
                for (int i = 0; i < np; i++)
                    if (ipt[i].X > 0 & ipt[i].X < w)
                        if (ipt[i].Y > 0 & ipt[i].Y < h)
                            xy.Add(ipt[i]);
                ipt = xy.ToArray(typeof(ImPoint)) as ImPoint[];
            }
            return ipt;
        }

        /// <summary>
        /// Project a set of 3D points into the camera frame
        /// </summary>
        /// <param name="Xlist">3D points</param>
        /// <returns>image projected points</returns>
        public ImPoint[] Project(GroundPoint[] Xlist)
        { return this.Project(Xlist, true, true); }


        /// <summary>
        /// Project a 3D point into the camera frame
        /// </summary>
        /// <param name="X">3D point</param>
        /// <returns>image projected point - null if point projects before camera</returns>
        public PointFloat2D Project(PointFloat3D X)
        {
            Matrix Xmat = new Matrix(new double[] { X.X, X.Y, X.Z, 1 });
            double[] Xhs = (double[])(camMatrix * Xmat);
            if (Xhs[2] < 0)
                return null;
            return new PointFloat2D((float)(Xhs[0] / Xhs[2]), (float)(Xhs[1] / Xhs[2]));
        }

        /// <summary>
        /// Project a set of 3D points into the camera frame
        /// </summary>
        /// <param name="Xlist">3D points</param>
        /// <param name="SkipOutOfFrame">if true, the function eliminates points that projects outside of the frame</param>
        /// <returns>image projected points</returns>
        public PointFloat2D[] Project(PointFloat3D[] Xlist, bool SkipOutOfFrame)
        {
            int npt = Xlist.Length;
            List<PointFloat2D> list = new List<PointFloat2D>(npt);
            int w = oi.W;
            int h = oi.H;
            for (int i = 0; i < npt; i++)
            {
                PointFloat2D pt = Project(Xlist[i]);
                if (pt == null)
                    continue;
                if (SkipOutOfFrame 
                    && ( pt.X<0 ||
                         pt.Y<0 ||
                         pt.X>w ||
                         pt.Y>h ) )
                    continue;
                list.Add(pt);
            }
            list.TrimExcess();
            return list.ToArray();
        }


        /// <summary>
        /// Project a set of 3D points into the camera frame
        /// </summary>
        /// <param name="Xlist">3D points</param>
        /// <returns>image projected points</returns>
        public PointFloat2D[] Project(PointFloat3D[] Xlist)
        { return this.Project(Xlist, true); }

        /// <summary>
        /// Project a set of 3D points into the camera frame
        /// </summary>
        /// <param name="cloud">3D points</param>
        /// <param name="SkipOutOfFrame">Exclude output points outside the image frames</param>
        /// <param name="SetId">If true the ID of the output point is set by the order of its appearance in the list of projections, which might differ from the ID of the input points</param>
        /// <returns>image projected points</returns>
        public ImPoint[] Project(PointCloud cloud, bool SkipOutOfFrame, bool SetId) 
        { return this.Project(cloud.ToArray(), SkipOutOfFrame, SetId); }
        
        /// <summary>
        /// Project a set of 3D points into the camera frame
        /// </summary>
        /// <param name="cloud">3D points</param>
        /// <param name="SkipOutOfFrame">Exclude output points outside the image frames</param>
        /// <returns>image projected points</returns>
        public ImPoint[] Project(PointCloud cloud, bool SkipOutOfFrame)
        {  return this.Project(cloud.ToArray(), SkipOutOfFrame); }

        /// <summary>
        /// Project a set of 3D points into the camera frame
        /// </summary>
        /// <param name="cloud">3D points</param>
        /// <returns>image projected points</returns>
        public ImPoint[] Project(PointCloud cloud)
        { return this.Project(cloud.ToArray()); }

        /// <summary>
        /// Project a 3D point into the frame using a 14 parameters Agisoft camera model
        /// </summary>
        /// <param name="oe">External Orientation Parameters</param>
        /// <param name="oi">Internal Orientation Parameters in the AgiSoft Format</param>
        /// <param name="X">3D point</param>
        /// <returns>image projected point</returns>
        public static PointFloat2D Project(OeParam oe, MetashapeOiParam oi, PointFloat3D X)
        {
            PointFloat3D diff = X - (PointFloat3D)oe.CameraCenter;
            PointFloat3D rayOut = oe.Rotation.Apply(diff);
            double xp = -rayOut.X / rayOut.Z;
            double yp = rayOut.Y / rayOut.Z;

            double r2 = xp * xp + yp * yp;
            double dist = 1 + oi.K1 * r2 + oi.K2 * r2 * r2 + oi.K3 * r2 * r2 * r2 + oi.K4 * r2 * r2 * r2 * r2;
            double dx = xp * dist + oi.P1 * (r2 + 2 * xp * xp) + 2 * oi.P2 * xp * yp;
            double dy = yp * dist + oi.P2 * (r2 + 2 * yp * yp) + 2 * oi.P1 * xp * yp;

            float x = (float)(oi.W * 0.5 + oi.Cx + dx * oi.F + dx * oi.B1 + dy * oi.B2);
            float y = (float)(oi.H * 0.5 + oi.Cy + dy * oi.F);
            return new PointFloat2D(x, y);
        }

        /// <summary>
        /// Project a 3D point into the frame using a 18 parameters Agisoft camera model
        /// </summary>
        /// <param name="oe">External Orientation Parameters</param>
        /// <param name="oi">Internal Orientation Parameters in the AgiSoft Format</param>
        /// <param name="X">3D point</param>
        /// <returns>image projected point</returns>
        public static PointFloat2D Project(OeParam oe, SeidelOiParam oi, PointFloat3D X)
        {
            PointFloat3D diff = X - (PointFloat3D)oe.CameraCenter;
            PointFloat3D rayOut = oe.Rotation.Apply(diff);
            double xp = -rayOut.X / rayOut.Z;
            double yp = rayOut.Y / rayOut.Z;

            double r2 = xp * xp + yp * yp;
            double r = Math.Sqrt(r2);
            double dist = 1 + oi.O1 * r + oi.K1 * r2 + oi.O2 * r * r2 + oi.K2 * r2 * r2 + oi.O3 * r * r2 * r2 + oi.K3 * r2 * r2 * r2 + oi.O4 * r * r2 * r2 * r2 + oi.K4 * r2 * r2 * r2 * r2;
            double dx = xp * dist + oi.P1 * (r2 + 2 * xp * xp) + 2 * oi.P2 * xp * yp;
            double dy = yp * dist + oi.P2 * (r2 + 2 * yp * yp) + 2 * oi.P1 * xp * yp;

            float x = (float)(oi.W * 0.5 + oi.Cx + dx * oi.F + dx * oi.B1 + dy * oi.B2);
            float y = (float)(oi.H * 0.5 + oi.Cy + dy * oi.F);
            return new PointFloat2D(x,y);
        }


        /// <summary>
        /// Project the corners with equal height
        /// </summary>
        /// <param name="Z">eleation of the projection plane</param>
        /// <returns>corner 3D coordinates</returns>
        public GroundPoint[] ProjectFrameOnZPlane(double Z)
        {
            oe.CameraCenter.TranslZ(-Z);
            UpdateCam();
            Homography2D H = GetHomographyPlaneZ();
            PointFloat2D[] p = H.ApplyInverse(this.FrameVertexPixel);
            GroundPoint[] X = new GroundPoint[4];
            for (int i = 0; i < 4; i++)
                X[i] = new GroundPoint(p[i].X, p[i].Y, Z);
            oe.CameraCenter.TranslZ(Z);
            UpdateCam();
            return X;
        }

        /// <summary>
        /// Compute the area of the image that is seen by both camera (in pixel units)
        /// </summary>
        public PolygonD2D ComputeOverlapArea(GroundPoint[] dtm, PinCamera camera2)
        {
            var p2fwd = this.Project(camera2.ProjectFrameOnDTM(dtm), false);
            PointFloat2D[] p1 = new PointFloat2D[p2fwd.Length];
            for (int i = 0; i < p2fwd.Length; i++)
                p1[i] = new PointFloat2D(p2fwd[i].X, p2fwd[i].Y);
            PolygonD2D P1 = new PolygonD2D(this.FrameVertexPixel);
            PolygonD2D P2 = new PolygonD2D(p1);
            var intersections = PolygonD2D.Intersect(P1, P2);
            if(intersections.Length != 1)
                throw new Exception();
            return intersections[0];
        }

        /// <summary>
        /// Compute the four planes that identify the camera frame border in the 3D space
        /// </summary>
        /// <returns>Four plane in the order west, north east and south</returns>
        public Plane[] BorderFrameProjection()
        {
            GroundPoint[] vertices = this.FrameVertexGround; // 0,0 1,0 1,1 0,1
            Plane[] frameBorders = new Plane[4];
            GroundPoint cameraCenter = this.oe.CameraCenter;
            for (int i = 0; i < 4; i++)
                frameBorders[i] = new Plane(cameraCenter, vertices[i], vertices[(i + 1) % 4]);
            return frameBorders;
        }

        /// <summary>
        /// Check if a bounding box is inside the camera frame
        /// </summary>
        public bool CheckFrameInside(BoundingBox box)
        {
            ImPoint[] pts = Project(box.Vertices, false);
            return CheckFrameInside(pts);
        }
        /// <summary>
        /// Check if the bounding box defined by the array of points is inside the camera frame
        /// </summary>
        /// <param name="pts">Array of 2D pixel points</param>
        public bool CheckFrameInside(ImPoint[] pts)
        {
            float xmn = float.MaxValue;
            float xmx = float.MinValue;
            float ymn = float.MaxValue;
            float ymx = float.MinValue;
            float x;
            float y;
            int npt = pts.Length;
            int w = oi.W;
            int h = oi.H;
            for (int i = 0; i < npt; i++)
            {
                x = pts[i].X;
                y = pts[i].Y;
                if (x < xmn) xmn = x;
                if (x > xmx) xmx = x;
                if (y < ymn) ymn = y;
                if (y > ymx) ymx = y;
            }

            if (xmn > w) return false;
            if (ymn > h) return false;
            if (xmx < 0) return false;
            if (ymx < 0) return false;
            else
                return true;
        }



        /// <summary>
        /// Back projecting a 3D point on the ray passing through an image point.
        /// </summary>
        /// <param name="X">Point on a 3D space</param>
        /// <param name="pt">Corresponding image Point</param>
        public GroundPoint Project2Ray(GroundPoint X, ImPoint pt)
        {
            Matrix vref = oe.Rotation.RotationMatrix.Trans() * pt.FrameCoords;
            vref /= vref.Norm();
            double lambda = Matrix.Dot((Matrix)(X - oe.CameraCenter), vref);
            return new GroundPoint((Matrix)oe.CameraCenter + lambda * vref);
        }

        /// <summary>
        /// Computes the camera matrix that best projects the 3D points on the 2D point.
        /// Normalization is optional and is achieved using Hartley's Normalization step (1997).
        /// </summary>
        /// <param name="X">3D Ground points (no ID) </param>
        /// <param name="x">2D points</param>
        /// <param name="Normalize">Normalizes the points for a better solution</param>
        /// <returns>the resected camera; throws if there are less than 4 points or the number of X and x points is different</returns>
        public static PinCamera DLTResection(GroundPoint[] X, PointFloat2D[] x, OiParam oiParameters = null, bool Normalize = true)
        {
            int n = x.Length;
            PointF2D[] xd = new PointF2D[n];
            for (int i = 0; i < n; i++)
                xd[i] = new PointF2D(x[i].X, x[i].Y);
            return DLTResection(X, xd, oiParameters, Normalize);
        }
        /// <summary>
        /// Computes the camera matrix that best projects the 3D points on the 2D point.
        /// Normalization is optional and is achieved using Hartley's Normalization step (1997).
        /// </summary>
        /// <param name="X">3D Ground points (no ID) </param>
        /// <param name="x">2D points</param>
        /// <param name="Normalize">Normalizes the points for a better solution</param>
        /// <returns>the resected camera; throws if there are less than 4 points or the number of X and x points is different</returns>
        public static PinCamera DLTResection(GroundPoint[] X, PointF2D[] x, OiParam oiParameters = null, bool Normalize = true)
        {
            int n = x.Length;
            if (n < 4 || X.Length != n)
                throw new Exception();

            Helmert2D Hx = null;
            Helmert3D Hx3 = null;
            PointF2D[] xn = x;
            GroundPoint[] Xn = X;
            if (Normalize)
            {
                Hx = PointF2D.NormMatrix(xn);
                xn = Hx.Apply(xn);
                Hx3 = GroundPoint.NormMatrix(X);
                Xn = Hx3.Apply((IEnumerable<GroundPoint>)X).ToArray();
            }

            Matrix kernel = DLTCompileKernel(Xn, xn);

            SVD s = new SVD(kernel);
            Matrix camera = s.VSolution(1);
            camera.Reshape(3, 4, MatrixDirection.Row);
            if (Normalize)
            {
                camera = Hx.InvTransfMatrix * camera * Hx3.TransfMatrix;
                return new PinCamera(camera, oiParameters);
            }
            else return new PinCamera(camera, oiParameters);
        }

        #region private methods
        private void GetParamFromMatrix(Matrix CameraMatrix)
        {
            if (CameraMatrix.M != 3 || CameraMatrix.N != 4)
                throw new Exception();
            Matrix CompM = CameraMatrix.GetSubMatrix(0, 2, 0, 2);

            RQDecomposition qr = new RQDecomposition(CompM); // the K matrix is upper triangular

            Matrix Q = qr.Q;
            Matrix R = qr.R;

            GroundPoint cc = CenterFromMatrix(CameraMatrix);
            CheckMatrices(ref R, ref Q);

            Rotation3D rot = new Rotation3D();
            rot.RotationMatrix =  Rotation3D.im2pix * Q;
            OiParam opar = new OiParam();
            double PixSize = 1; //mm
            double PixSizeY = PixSize * R.matrix[0, 0] / R.matrix[1, 1];

            opar.W = 1;
            opar.H = 1;
            opar.Focal = R.matrix[0, 0];
            opar.SensorWidth = opar.W * PixSize;
            opar.SensorHeight = opar.H * PixSizeY;
            opar.Shear = R.matrix[0, 1];
            opar.PPx = R.matrix[0, 2];
            opar.PPy = R.matrix[1, 2] * PixSizeY/PixSize;
            oi = opar;
            oe = new OeParam(cc, rot);
            UpdateCam();
        }

        private void GetParamFromMatrix(Matrix CameraMatrix, OiParam oiParameters)
        {
            if (CameraMatrix.M != 3 || CameraMatrix.N != 4)
                throw new Exception();
            Matrix CompM = CameraMatrix.GetSubMatrix(0, 2, 0, 2);

            RQDecomposition qr = new RQDecomposition(CompM); // the K matrix is upper triangular

            Matrix Q = qr.Q;
            Matrix R = qr.R;

            GroundPoint cc = CenterFromMatrix(CameraMatrix);
            CheckMatrices(ref R, ref Q);

            Rotation3D rot = new Rotation3D(Q);
            rot.RotationMatrix = Rotation3D.im2pix * Q; 

            OiParam opar = new OiParam();
            opar.W = oiParameters.W;
            opar.H = oiParameters.H;
            opar.SensorWidth = oiParameters.SensorWidth;
            opar.Focal = R.matrix[0, 0] * opar.PixelSizeX;
            opar.SensorHeight = Math.Abs(opar.SensorWidth * (R.matrix[0, 0] * opar.H) / (R.matrix[1, 1] * opar.W));
            opar.Shear = R.matrix[0, 1];
            opar.PPx = R.matrix[0, 2] * opar.PixelSizeX;
            opar.PPy = R.matrix[1, 2] * opar.PixelSizeY;
            oi = opar;
            oe = new OeParam(cc, rot);
            UpdateCam();            
        }

        private void CheckMatrices(ref Matrix K, ref Matrix R)
        {
            if (K.matrix[2, 2] < 0)
            {
                K = -K;
                R = -R;
            }

            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    K[i, j] /= K[2, 2];
                }
            }

            if (K.matrix[0, 0] < 0)
            {
                K.matrix[0, 0] = -K.matrix[0, 0];
                for (int i = 0; i < 3; i++)
                    R.matrix[0, i] = -R.matrix[0, i];
            }

            if (K.matrix[1, 1] < 0)
            {
                K.matrix[0, 1] *= -1;
                K.matrix[1, 1] *= -1;
                for (int i = 0; i < 3; i++)
                    R.matrix[1, i] = -R.matrix[1, i];
            }

            // the matrix is known up to its sign: keep R a proper rotation
            if (R.Determinant() < 0)
                R = -R;
        }

        /// <summary>
        /// Computes the camera center from the camera matrix as the null space of the transformation
        /// </summary>
        /// <param name="CameraMatrix">CameraMatrix</param>
        public GroundPoint CenterFromMatrix(Matrix CameraMatrix)
        {
            if (CameraMatrix.M != 3 || CameraMatrix.N != 4)
                throw new Exception();
            SVD s = new SVD(CameraMatrix);
            Matrix v = s.VSolution(1);
            return new GroundPoint(v);

        }

        /// <summary>
        /// Compute the Homography relating the projection onto the ground blane z=0
        /// </summary>
        public Homography2D GetHomographyPlaneZ()
        {
            Matrix H = new Matrix(3, 3);
            int j = 0;
            for (int i = 0; i < 4; i++)
            {
                if (i == 2) continue;
                for (int k = 0; k < 3; k++) H.matrix[k, j] = this.camMatrix[k, i];
                j++;
            }
            return new Homography2D(H);
        }
        #endregion

        #region static methods
        private static Matrix DLTCompileKernel(GroundPoint[] X, PointF2D[] x)
        {
            int n = X.Length;
            Matrix kernel = new Matrix(3 * n, 12, MatrixType.Zeros);
            for (int i = 0; i != n; i++)
            {
                double[] Xh = X[i].HPoint;
                float[] xh = x[i].HPt;

                kernel[3 * i + 0, 4] = -xh[2] * Xh[0];
                kernel[3 * i + 0, 5] = -xh[2] * Xh[1];
                kernel[3 * i + 0, 6] = -xh[2] * Xh[2];
                kernel[3 * i + 0, 7] = -xh[2] * Xh[3];

                kernel[3 * i + 0, 8] = xh[1] * Xh[0];
                kernel[3 * i + 0, 9] = xh[1] * Xh[1];
                kernel[3 * i + 0, 10] = xh[1] * Xh[2];
                kernel[3 * i + 0, 11] = xh[1] * Xh[3];

                kernel[3 * i + 1, 0] = xh[2] * Xh[0];
                kernel[3 * i + 1, 1] = xh[2] * Xh[1];
                kernel[3 * i + 1, 2] = xh[2] * Xh[2];
                kernel[3 * i + 1, 3] = xh[2] * Xh[3];

                kernel[3 * i + 1, 8] = -xh[0] * Xh[0];
                kernel[3 * i + 1, 9] = -xh[0] * Xh[1];
                kernel[3 * i + 1, 10] = -xh[0] * Xh[2];
                kernel[3 * i + 1, 11] = -xh[0] * Xh[3];

                kernel[3 * i + 2, 0] = -xh[1] * Xh[0];
                kernel[3 * i + 2, 1] = -xh[1] * Xh[1];
                kernel[3 * i + 2, 2] = -xh[1] * Xh[2];
                kernel[3 * i + 2, 3] = -xh[1] * Xh[3];

                kernel[3 * i + 2, 4] = xh[0] * Xh[0];
                kernel[3 * i + 2, 5] = xh[0] * Xh[1];
                kernel[3 * i + 2, 6] = xh[0] * Xh[2];
                kernel[3 * i + 2, 7] = xh[0] * Xh[3];
            }
            return kernel;
        }
       

        public static double AngleBetweenRays(PinCamera cam1, PinCamera cam2, PointFloat2D pt1, PointFloat2D pt2)
        {
            double[] r1 = cam1.oe.Rotation.InverseRotation.Apply(ImPoint.GetFrameCoordinates(pt1, cam1.oi)).ToArray();
            double[] r2 = cam2.oe.Rotation.InverseRotation.Apply(ImPoint.GetFrameCoordinates(pt2, cam2.oi)).ToArray();
            double ang = Math.Acos(Math.Min(1, Matrix.Dot(r1, r2) / (Matrix.Norm(r1) * Matrix.Norm(r2))));
            return ang * 180 / Math.PI;
        }
        #endregion
    }
}
