/*
 * Models a height field z(x, y) as a set of bicubic Hermite patches over quadrilateral mesh
 * elements. Each vertex stores a height and three derivatives. A patch maps (x, y) into the unit
 * square (u, v) with a homography fitted to its four corners, then evaluates U·M·Q·Mᵀ·V.
 * GlobalPatchSurfaceParameters keeps those vertex values in one flat array; writing to it pushes
 * the values into the vertices and clears the cached coefficient matrices of every patch that uses
 * the node. A patch has no xy-to-uv map until its fourth node is added.
 */
using Algebra;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Geometry
{
    /// <summary>
    /// Bicubic patch parameters
    /// </summary>
    public class PatchParameters
    {
        /// <summary>
        /// Filled from the patch's a and b by BicubicPatch.Parameters; no computation in this file
        /// reads them.
        /// </summary>
        public double A = 1.0;
        public double B = 1.0;

        /// <summary>
        /// The first digit is the corner's u index and the second its v index, so p10 is the height
        /// at (u, v) = (1, 0); pu and pw are first derivatives and puw the cross derivative.
        /// </summary>
        public double p00, p01, p10, p11;
        public double pw00, pw01, pw10, pw11;
        public double pu00, pu01, pu10, pu11;
        public double puw00, puw01, puw10, puw11;

        /// <summary>
        /// Hermite geometry matrix Q: heights top-left, second-direction derivatives top-right,
        /// first-direction derivatives bottom-left, cross derivatives bottom-right; each row holds
        /// one u index.
        /// </summary>
        public Matrix ParameterMatrix
        {
            get
            {
                return new Matrix(new double[,]
                    { { p00, p01, pw00, pw01 },
                      { p10, p11, pw10, pw11 },
                      { pu00,  pu01, puw00,  puw01 },
                      { pu10,  pu11, puw10,  puw11 }
                    });
        }
        }

        /// <summary>
        /// The flat order groups by kind (p, pw, pu, puw) and then by corner 00, 01, 10, 11, which
        /// differs from the row layout of ParameterMatrix.
        /// </summary>
        public double[] ParamArray {
            get
            {
                return new double[] {p00, p01, p10, p11, 
                    pw00,pw01, pw10, pw11,
                    pu00, pu01, pu10, pu11,
                    puw00, puw01, puw10, puw11};
            }
        }
    }
    /// <summary>
    /// Surface parameters
    /// </summary>
    public class GlobalPatchSurfaceParameters  
    {
        /// <summary>
        /// Four slots per node: node k uses k*4 to k*4+3 for z, dz/dx, dz/dy and the cross
        /// derivative, the same order as BicubicPatchVertex.Parameters.
        /// </summary>
        protected double[] nodeParameters;
        protected BicubicPatchSurface surface;

        public double this[int i]
        {
            get
            {
                return nodeParameters[i];
            }
            // Setting index 9 updates node 9 / 4 = 2, whose dz/dx lives in slot 4*2 + 1.
            set { nodeParameters[i] = value; if (surface != null) UpdateVertex(i / 4); }
        }

        public double[] ParametersArray
        {
            get { return nodeParameters; }
        }

        /// <summary>
        /// Assigning a surface pushes the current array onto that surface's vertices at once.
        /// </summary>
        public BicubicPatchSurface Surface { get => surface; set { surface = value; UpdateParameters(nodeParameters); } }

        public GlobalPatchSurfaceParameters() { }

        public GlobalPatchSurfaceParameters(BicubicPatchSurface surface)
        {
            this.surface = surface;
            int nNodes = surface.NumberNodes;
            // Sized four per node; all zeros until values are written or UpdateParameters replaces
            // the array.
            nodeParameters = new double[4 * nNodes];
        }

        public object Clone()
        {
            GlobalPatchSurfaceParameters clone = new GlobalPatchSurfaceParameters();
            clone.surface = surface;
            // The array is copied, but the surface reference is shared, so writes through the
            // clone still reach the same vertices.
            clone.nodeParameters = (double[])nodeParameters?.Clone();
            return clone;
        }

        public void UpdateParameters(double[] newParam)
        {
            // Keeps the caller's array rather than a copy. Later edits to that array reach the
            // vertices only through the indexer or another call here. A null array is stored
            // without pushing anything.
            nodeParameters = newParam;
            if (surface != null && newParam != null)
                for (int i = 0; i < surface.NumberNodes; i++) UpdateVertex(i);
        }

        /// <summary>
        /// Copies the four parameters of node id to the surface vertex and drops the matrices of the patches sharing it
        /// </summary>
        private void UpdateVertex(int id)
        {
            BicubicPatchVertex v = (BicubicPatchVertex)surface.Nodes[id];
            v.Parameters = new double[] { nodeParameters[4 * id], nodeParameters[4 * id + 1], nodeParameters[4 * id + 2], nodeParameters[4 * id + 3] };
            // Clears the caches so the next evaluation on any of these patches rebuilds A, Ax and
            // Ay from the new values.
            foreach (BicubicPatch patch in v.ElementsSharingNode) patch.ResetMatrices();
        }

    }

    public class BicubicPatchVertex : Mesh2DNode
    {
        
        /// <summary>
        /// Height and its derivatives at this vertex, read by BicubicPatch.Parameters to form the
        /// corner values of each patch.
        /// </summary>
        private double z;
        private double zdx;
        private double zdy;
        private double zdxy;

        public double Z { get => z; set { z = value; } }
        public double ZdX { get => zdx; set { zdx = value; } }
        public double ZdY { get => zdy; set { zdy = value; } }
        public double ZdXY { get => zdxy; set { zdxy = value; } }

        /// <summary>
        /// The getter returns a new four-element array on each call. The setter reads value[0] to
        /// value[3], so it needs at least four entries.
        /// </summary>
        public double[] Parameters {  get  => new double[] { z, zdx, zdy, zdxy};
            set
            {
                z = value[0];
                zdx = value[1];
                zdy = value[2];
                zdxy = value[3];
            }
        }
        public BicubicPatchVertex(int id, double x, double y) : base(id, x, y)
        {

        }

        protected override Mesh2DNode CopyTo(Mesh2DNode clone)
        {
            BicubicPatchVertex brother = (BicubicPatchVertex)base.CopyTo(new BicubicPatchVertex(this.id, this.x, this.y));
            brother.z = this.z;
            brother.zdx = this.zdx;
            brother.zdy = this.zdy;
            brother.zdxy = this.zdxy;

            return brother;
        }

        /// <summary>
        /// Copies only the id, coordinates and grid position, so the new vertex starts with height
        /// and derivatives at zero.
        /// </summary>
        public static BicubicPatchVertex FromNode(Mesh2DNode node)
        {
            BicubicPatchVertex v = new BicubicPatchVertex(node.Id, node.X, node.Y);
            v.posI = node.PositionI;
            v.posJ = node.PositionJ;
            return v;
        }

        public static BicubicPatchVertex[] FromNodes(Mesh2DNode[] nodes)
        {
            int nNodes = nodes.Length;
            BicubicPatchVertex[] v = new BicubicPatchVertex[nNodes];
            for (int i = 0; i < nNodes; i++) v[i] = BicubicPatchVertex.FromNode(nodes[i]);
            return v;
        }



    }
    /// <summary>
    /// Implements a 3D surface bicubic based on an array of 4x4 control points (x, y, z) bicubic patch
    /// </summary>
    public class BicubicPatch : Mesh2DElement
    {

        /// <summary>
        /// Node k of a patch is mapped to entry k, e.g. node 2 to (1, 1); Parameters uses the same
        /// corner order.
        /// </summary>
        private static readonly PointD2D[] vertexUV = new PointD2D[] {
            new PointD2D(0, 0),
            new PointD2D(0, 1),
            new PointD2D(1, 1),
            new PointD2D(1, 0)
        };
        /// <summary>
        /// Bicubic Hermite basis matrix
        /// </summary>
        private static readonly Matrix M = new Matrix(new double[,]
                    {{2, -2, 1, 1},
                     {-3, 3, -2, -1},
                     {0, 0, 1, 0},
                     {1, 0, 0, 0 }
                    });

        /// <summary>
        /// First derivative of the basis matrix
        /// </summary>
        private static readonly Matrix Mu = new Matrix(new double[,]
                    {{0, 0, 0, 0},
                     {6, -6, 3, 3},
                     {-6, 6, -4, -2},
                     {0, 0, 1, 0 }
                    });

        /// <summary>
        /// Transposed forms act on the column vector V.
        /// </summary>
        private static readonly Matrix Mv = Mu.Trans();
        private static readonly Matrix Mt = M.Trans();

        /// <summary>
        /// Lazy caches; each stays null until the first evaluation that needs it and again after
        /// ResetMatrices.
        /// </summary>
        private Matrix A = default(Matrix);
        private Matrix Ax = default(Matrix);
        private Matrix Ay = default(Matrix);

        /// <summary>
        /// Reused buffers that UpdateUV overwrites on every evaluation.
        /// </summary>
        private Matrix U = new Matrix(1, 4);
        private Matrix V = new Matrix(4, 1);

        /// <summary>
        /// xy2uv maps mesh coordinates into the unit square; uv2xy is built from its inverse
        /// matrix.
        /// </summary>
        private XYtransform xyDomainTransform;
        private Transform2D xy2uv;
        private Transform2D uv2xy;

        /// <summary>
        /// Bicubic patch first marginal parameter
        /// </summary>
        private double a = 1.0;
        /// <summary>
        /// Bicubic patch second marginal parameter
        /// </summary>
        private double b = 1.0;

        public BicubicPatchVertex[] Vertices {
            // Builds a new array from the node list on every access.
            get{ return (BicubicPatchVertex[]) nodes.ToArray(typeof(BicubicPatchVertex)); }
            set {  Nodes = value; }
        }

        public XYtransform XYDomainTransform
        {
            get => xyDomainTransform;
            set { xyDomainTransform = value; UpdateVertexData(); }
        }
        public PatchParameters Parameters
        {
            // Corners are read in node order 0, 1, 2, 3 into p00, p01, p11, p10, following
            // vertexUV. ZdX fills the pu slots and ZdY fills the pw slots.
            get
            {
                
                PatchParameters P = new PatchParameters();
                P.p00 = Vertices[0].Z;
                P.pu00 = Vertices[0].ZdX;
                P.pw00 = Vertices[0].ZdY;
                P.puw00 = Vertices[0].ZdXY;

                P.p01 = Vertices[1].Z;
                P.pu01 = Vertices[1].ZdX;
                P.pw01 = Vertices[1].ZdY;
                P.puw01 = Vertices[1].ZdXY;

                P.p11 = Vertices[2].Z;
                P.pu11 = Vertices[2].ZdX;
                P.pw11 = Vertices[2].ZdY;
                P.puw11 = Vertices[2].ZdXY;

                P.p10 = Vertices[3].Z;
                P.pu10 = Vertices[3].ZdX;
                P.pw10 = Vertices[3].ZdY;
                P.puw10 = Vertices[3].ZdXY;

                P.A = a;
                P.B = b;

                return P;
            }
        }

        public double Aparameter { get => a; set { a = value; } }
        public double Bparameter { get => b; set { b = value; } }

        public BicubicPatch(int id) : base(id)
        {
            // The transform cannot be fitted before four nodes exist, so it is first built when
            // the node count reaches vertexUV.Length; later vertex changes refit it.
            xyDomainTransform = XYtransform.Homography;
            VertexChanged += UpdateVertexData;
            VertexAdded += () => { if (NumberNodes == vertexUV.Length) UpdateTransformXY(); };
        }


        /// <summary>
        /// Constructs matrix of parameters
        /// </summary>
        private void CalcAMatrix()
        {
            //A = M * Q * M'
            A = M * Parameters.ParameterMatrix * Mt;
        }

        private void CalcAxMatrix()
        {
            // Derivative of the surface along u, using Mu in place of M.
            Ax = Mu * Parameters.ParameterMatrix * Mt;
        }


        private void CalcAyMatrix()
        {
            // Derivative along v, using Mv in place of Mt.
            Ay = M * Parameters.ParameterMatrix * Mv;
        }

        private void UpdateVertexData()
        {
            UpdateTransformXY();

        }

        internal void UpdateTransformXY()
        {
            switch (xyDomainTransform)
            {

                case XYtransform.Homography:
                    // Fits the homography from the four node coordinates to the unit-square
                    // corners; any other transform kind throws.
                    xy2uv = Homography2D.Estimate(vertexUV, NodesCoordinates, true);
                    uv2xy = new Homography2D(xy2uv.InvTransfMatrix);
                    break;
                default:
                    throw new ApplicationException("Transformation not yet implemented");
            }
        }

        internal void ResetMatrices()
        {
            A = default(Matrix);
            Ax = default(Matrix);
            Ay = default(Matrix);
        }

        private void UpdateUV(double[] uv)
        {
            // Each power is built from the previous one; u = 0.5 gives U = [0.125, 0.25, 0.5, 1].
            U.matrix[0, 3] = 1;
            U.matrix[0, 2] = uv[0];
            U.matrix[0, 1] = uv[0] * U.matrix[0, 2];
            U.matrix[0, 0] = uv[0] * U.matrix[0, 1];

            V.matrix[3, 0] = 1;
            V.matrix[2, 0] = uv[1];
            V.matrix[1, 0] = uv[1] * V.matrix[2, 0];
            V.matrix[0, 0] = uv[1] * V.matrix[1, 0];
        }

        public double GetZ(double x, double y)
        {
            return CalculateZ(x, y);
        }
        public double GetZ(int x, int y, ref double[] uv)
        {
            return CalculateZ(x, y, ref uv);
        }
        public double GetZ(double[] uv)
        {
            return CalculateZ(uv);
        }

        private double CalculateZ(double[] uv)
        {
            // The uv pair is used as given, with no range check.
            if (A.isNull)
                CalcAMatrix();
            UpdateUV(uv);

            return (double)(U * A * V);
        }

        private double CalculateZ(double x, double y)
        {

            double[] uv = GetUV(x, y);
            
            // Points up to 0.0001 outside the unit square still count as inside; anything farther
            // gives NaN.
            if (uv[0] < -0.0001 | uv[1] < -0.0001 | uv[0] > 1.0001 | uv[1] > 1.0001)
                return double.NaN;

            if (A.isNull)
                CalcAMatrix();
            UpdateUV(uv);

            return (double)(U * A * V);
        }
        private double CalculateZ(double x, double y, ref double[] uv)
        {

            // uv is returned to the caller even when the result is NaN.
            uv = GetUV(x, y);
            if (uv[0] < -0.0001 | uv[1] < -0.0001 | uv[0] > 1.0001 | uv[1] > 1.0001)
                return double.NaN;

            if (A.isNull)
                CalcAMatrix();
            UpdateUV(uv);

            return (double)(U * A * V);
        }

        public double GetdZx(double x, double y)
        {
            return CalculatedZx(x, y);
        }

        private double CalculatedZx(double x, double y)
        {

            double[] uv = GetUV(x, y);
            // Unlike the height, the bounds here are exact: uv = (1.00005, 0.5) gives a height but
            // a NaN derivative.
            if (uv[0] < 0 | uv[1] < 0 | uv[0] > 1 | uv[1] > 1)
                return double.NaN;

            if (Ax.matrix == null)
                CalcAxMatrix();
            UpdateUV(uv);

            return (double)(U * Ax * V);
        }

        public double GetdZy(double x, double y)
        {
            return CalculatedZy(x, y);
        }

        private double CalculatedZy(double x, double y)
        {

            double[] uv = GetUV(x, y);
            if (uv[0] < 0 | uv[1] < 0 | uv[0] > 1 | uv[1] > 1)
                return double.NaN;

            if (Ay.matrix == null)
                CalcAyMatrix();
            UpdateUV(uv);

            return (double)(U * Ay * V);
        }

        public double[] GetUV(double x, double y)
        {
            double[] uv;
            switch (xyDomainTransform)
            {
                case XYtransform.Homography:
                    // No range check; points outside the patch map to u or v outside [0, 1].
                    uv = xy2uv.Apply(x, y);
                    break;
                default:
                    throw new ApplicationException("Transformation not yet implemented");
            }
            return uv;
        }



        #region internal methods

        internal void UpdateParameters(Matrix Param, double[] A, double[] B)
        {
            this.A = Matrix.Null;
        }
        #endregion

        public static BicubicPatch FromElement(Mesh2DElement mesh2DElement)
        {
            int nNodes = mesh2DElement.NumberNodes;
            // Each node becomes a new vertex, so patches built this way share no vertex objects.
            // The fourth AddNode triggers the transform fit.
            BicubicPatch patch = new BicubicPatch(mesh2DElement.Id);
            for (int i = 0; i < nNodes; i++) patch.AddNode(BicubicPatchVertex.FromNode(mesh2DElement.Nodes[i]));
            return patch;
        }


    }
}
