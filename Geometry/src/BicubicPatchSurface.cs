/*
 * Assembles a surface from bicubic patches and keeps a flat per-node parameter array beside the
 * mesh. FromMesh converts each mesh node once, so neighbouring patches share vertex objects.
 * Reading SurfaceParameter first copies the current vertex values into that array.
 */
using Algebra;
using System;
namespace Geometry
{

    /// <summary>
    /// Implements a 3D surface based on an array of 4x4 control points (x, y, z) bicubic patches
    /// </summary>
    public partial class BicubicPatchSurface : Mesh2D
    {
        /// <summary>
        /// Four slots per node, indexed by node Id.
        /// </summary>
        private GlobalPatchSurfaceParameters surfaceParameter;

        /// <summary>
        /// Surface made of the patches, which become the elements of the mesh
        /// </summary>
        public BicubicPatchSurface(BicubicPatch[] patches) : base(patches)
        {
            surfaceParameter = new GlobalPatchSurfaceParameters(this);
        }

        public BicubicPatchVertex[] Vertices
        {
            get
            {
                int nNodes = Nodes.Length;
                BicubicPatchVertex[] v = new BicubicPatchVertex[nNodes];
                for (int i = 0; i < nNodes; i++) v[i] = (BicubicPatchVertex)Nodes[i];
                return v;
            }
        }
        public BicubicPatch[] Patches
        {
            get { return Elements as BicubicPatch[]; }
        }

        public GlobalPatchSurfaceParameters SurfaceParameter
        {
            // Refreshed first, so values set directly on the vertices are also returned.
            get { GetUp2DateSurfaceParameters(); return surfaceParameter; }
            // The new object's Surface setter pushes its array onto this surface's vertices.
            set { surfaceParameter = value; surfaceParameter.Surface = this; }
        }

        private void GetUp2DateSurfaceParameters()
        {
            int nNodes = NumberNodes;
            for (int i = 0; i < nNodes; i++)
            {
                BicubicPatchVertex v = nodes[i] as BicubicPatchVertex;
                // Needs an array with at least 4*(largest Id + 1) entries.
                int j = 4 * nodes[i].Id;
                double[] p = surfaceParameter.ParametersArray;
                p[j] = v.Z;
                p[j + 1] = v.ZdX;
                p[j + 2] = v.ZdY;
                p[j + 3] = v.ZdXY;
            }
        }

        protected override Mesh2D CopyTo(Mesh2D clone)
        {
            // The patch array is cloned shallowly, and the parameter object is shared with the
            // original.
            BicubicPatchSurface brother = (BicubicPatchSurface)base.CopyTo(new BicubicPatchSurface((BicubicPatch[])this.Patches.Clone()));
            brother.surfaceParameter = this.surfaceParameter;

            return brother;
        }

        public static BicubicPatchSurface FromMesh(Mesh2D mesh)
        {
            int nElements = mesh.NumberElements;
            
            BicubicPatch[] patches = new BicubicPatch[nElements];

            // Indexed by node Id, so each element's nodes resolve to the same shared vertex
            // objects.
            BicubicPatchVertex[] newVertices = BicubicPatchVertex.FromNodes(mesh.Nodes);

            for (int i = 0; i < nElements; i++)
            {
                patches[i] = new BicubicPatch(mesh.Elements[i].Id);

                for (int j = 0; j < mesh.Elements[i].NumberNodes; j++)
                    patches[i].AddNode(newVertices[mesh.Elements[i].Nodes[j].Id]);

                // Refits the xy-to-uv map once all of the element's nodes are added.
                patches[i].UpdateTransformXY();
            }
            return new BicubicPatchSurface(patches);

        }

        public void ResetMatrices()
        {
            foreach (BicubicPatch patch in Patches)
                patch.ResetMatrices();
        }

    }
}
