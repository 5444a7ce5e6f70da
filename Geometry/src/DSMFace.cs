/*
 * Holds a triangle of three DSMVertex references and derives a face normal and a height ordering
 * from them. FaceNormal takes the cross product of the two edges that leave vertex1, and
 * CompareByZ lets a sort put faces in order of their highest vertex.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

namespace Geometry
{
    public struct DSMFace
    {
        public DSMVertex vertex1;
        public DSMVertex vertex2;
        public DSMVertex vertex3;

        public DSMFace(DSMVertex vertex1, DSMVertex vertex2, DSMVertex vertex3)
        {
            this.vertex1 = vertex1;
            this.vertex2 = vertex2;
            this.vertex3 = vertex3;
        }

        /// <summary>
        /// The normal is not normalized: its length is twice the triangle's area. It points by the
        /// right-hand rule for the order vertex1, vertex2, vertex3, so swapping two vertices
        /// reverses it.
        /// </summary>
        public float[] FaceNormal
        {
            get
            {
                float[] n = new float[3];
                float v0 = vertex2.X - vertex1.X;
                float v1 = vertex2.Y - vertex1.Y;
                float v2 = vertex2.Z - vertex1.Z;
                float w0 = vertex3.X - vertex1.X;
                float w1 = vertex3.Y - vertex1.Y;
                float w2 = vertex3.Z - vertex1.Z;

                n[0] = v1 * w2 - v2 * w1;
                n[1] = v2 * w0 - v0 * w2;
                n[2] = v0 * w1 - v1 * w0;
                return n;
            }
        } // Property FaceNormal

        public class CompareByZ : IComparer<DSMFace>
        {
            /// <summary>
            /// Ascending order by highest Z: a face whose top vertex is at 5 sorts before one whose
            /// top vertex is at 7, whatever the lower vertices are.
            /// </summary>
            public int Compare(DSMFace x, DSMFace y)
            {
                float maxZx = Math.Max(x.vertex1.Z, Math.Max(x.vertex2.Z, x.vertex3.Z));
                float maxZy = Math.Max(y.vertex1.Z, Math.Max(y.vertex2.Z, y.vertex3.Z));
  
                return maxZx.CompareTo(maxZy);
            }
        } // Class CompareByZ
    } // Struct DSMFace

}
