/*
 * Writes the DSM's triangular faces as ASCII STL and reads such a file back into a new DSM.
 * SaveAsciiSTL writes one facet per face, using invariant culture so the decimal separator is
 * always a dot. ReadAsciiSTL goes through the file line by line and switches on the first token. A
 * "facet" line sets the normal for the vertices that follow it. Each "vertex" line adds a point to
 * the current facet. "endfacet" turns the collected points into a face.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Geometry
{
    /// <summary>
    /// ASCII STL reading and writing of the DSM, twins of SaveBinarySTL and ReadBinarySTL
    /// </summary>
    public partial class DSM
    {
        private void SaveAsciiSTL(string fileName)
        {
            CultureInfo ci = CultureInfo.InvariantCulture;
            using (StreamWriter writer = new StreamWriter(fileName))
            {
                writer.WriteLine("solid dsm");
                foreach (DSMFace face in faces)
                {
                    DSMVertex v1 = face.vertex1, v2 = face.vertex2, v3 = face.vertex3;
                    // The facet normal is the plain mean of the three vertex normals and is not
                    // rescaled to unit length: (0,0,1), (0,0,1) and (1,0,0) give (0.333…, 0,
                    // 0.667).
                    writer.WriteLine(string.Format(ci, "facet normal {0:R} {1:R} {2:R}",
                        (v1.Nx + v2.Nx + v3.Nx) / 3, (v1.Ny + v2.Ny + v3.Ny) / 3, (v1.Nz + v2.Nz + v3.Nz) / 3));
                    writer.WriteLine("outer loop");
                    // The "R" format writes each coordinate as round-trip text, so it reads back
                    // to the same value.
                    foreach (DSMVertex v in new[] { v1, v2, v3 })
                        writer.WriteLine(string.Format(ci, "vertex {0:R} {1:R} {2:R}", v.X, v.Y, v.Z));
                    writer.WriteLine("endloop");
                    writer.WriteLine("endfacet");
                }
                writer.WriteLine("endsolid dsm");
            }
        }

        private static DSM ReadAsciiSTL(string fileName)
        {
            DSM ret = new DSM
            {
                DsmDataStructure = DsmDataStructure.TriangularFaces,
                DsmVertexStructure = DsmVertexStructure.Position | DsmVertexStructure.Normals
            };

            float[] n = new float[3];
            var faceVertices = new List<DSMVertex>(3);
            foreach (string line in File.ReadLines(fileName))
            {
                // Splitting on blanks and tabs and dropping empty entries lets indentation and
                // repeated spaces through; a blank line gives no tokens and is skipped.
                string[] tokens = line.Trim().Split(new[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
                if (tokens.Length == 0) continue;
                switch (tokens[0])
                {
                    case "facet":
                        // The line reads "facet normal nx ny nz", so the numbers sit at tokens 2
                        // to 4. Clearing the list here starts a new facet.
                        for (int i = 0; i < 3; i++) n[i] = float.Parse(tokens[i + 2], CultureInfo.InvariantCulture);
                        faceVertices.Clear();
                        break;
                    case "vertex":
                        // Each vertex takes the normal of the facet line read before it; "outer
                        // loop", "endloop", "solid" and "endsolid" match no case and are ignored.
                        faceVertices.Add(new DSMVertex(
                            float.Parse(tokens[1], CultureInfo.InvariantCulture),
                            float.Parse(tokens[2], CultureInfo.InvariantCulture),
                            float.Parse(tokens[3], CultureInfo.InvariantCulture)) { Nx = n[0], Ny = n[1], Nz = n[2] });
                        break;
                    case "endfacet":
                        // Only the first three vertices of a facet are used; with fewer than three
                        // the indexing throws.
                        ret.AddFace(faceVertices[0], faceVertices[1], faceVertices[2]);
                        break;
                }
            }
            // A file that yields no face returns null rather than an empty DSM.
            return ret.faces.Count < 1 ? null : ret;
        }
    }
}
