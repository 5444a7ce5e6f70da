/*
 * Holds a triangulated surface as vertices keyed by Guid and faces that point at those same vertex
 * objects, and converts it to and from a tagged binary format, ASCII and binary PLY, and binary
 * STL. AddFace and the loaders store one vertex per GetKey value and build faces from the stored
 * instance, which EvaluateVertexNormal, Transform and the PLY writers rely on when they reach
 * vertices through faces. FilterFaces and CleanDSM prune faces in place, and Rasterize projects a
 * transformed copy onto a grid of heights. SaveToBinary and LoadFromBinary share section order and
 * record layouts driven by the DsmVertexStructure flags.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using Algebra;
using Common;
using MoreLinq;
using Solver;

namespace Geometry
{
    public partial class DSM
    {
        /// <summary>
        /// Restitisce una matrice di altimetrie a partire da un DSM triangolato e una trasformazione 3D (in pratica proietta sul piano XY trasformato tramite la trasformazione T).
        /// </summary>
        /// <param name="dsm"></param>
        /// <param name="T"></param>
        /// <param name="bound"></param>
        /// <param name="gridStep"></param>
        /// <returns></returns>
        public static float[,] Rasterize(DSM dsm, Transform3D T, RectangleD bound, double gridStep)
        {
            // Works on a transformed copy, so sorting its face list leaves the caller's face order
            // untouched. Faces are sorted with DSMFace.CompareByZ because a later face overwrites
            // any cell an earlier one already filled; the sort order therefore decides which
            // surface wins where triangles overlap in XY.
            DSM transformed = Transform(dsm, T);
            transformed.faces.Sort(new DSMFace.CompareByZ());

            // Grid size truncates: a 10 by 10 bound with gridStep 0.3 gives 33 rows and 33
            // columns, so a partial last step is dropped. Column 0 lies at bound.Left and row 0 at
            // bound.Bottom, with Y decreasing by gridStep for each further row.
            int nRow = (int)(bound.Height / gridStep);
            int maxRow = nRow - 1;
            int nCol = (int)(bound.Width / gridStep);
            int maxCol = nCol - 1;
            float[,] rasterized = new float[nRow, nCol];

            // Cells that no triangle covers keep NaN, which is how missing height shows in the
            // result.
            for (var row = 0; row < nRow; row++)
            for (var col = 0; col < nCol; col++)
                rasterized[row, col] = float.NaN;

            foreach (DSMFace face in transformed.faces)
            {
                // Height goes in as the single attribute of each 2D vertex, so the triangle
                // carries Z alongside its XY outline.
                var v1 = new Point2DAttribute(face.vertex1.X, face.vertex1.Y, face.vertex1.Z);
                var v2 = new Point2DAttribute(face.vertex2.X, face.vertex2.Y, face.vertex2.Z);
                var v3 = new Point2DAttribute(face.vertex3.X, face.vertex3.Y, face.vertex3.Z);
                var triangle = new TriangleD(v1, v2, v3);
                
                // Clips the triangle's bounding box to grid indices; a box that starts past the
                // last row or column, or ends before index 0, is skipped. Example with bound.Left
                // 0, gridStep 0.5, box Left 1.2 and Right 2.1: startColumn is (int)2.4 = 2 and
                // stopColumn is (int)4.2 + 1 = 5, so columns 2 to 4 at X 1.0, 1.5 and 2.0 are
                // tested.
                int startColumn = (int)((triangle.BoundingSquare.Left - bound.Left) / gridStep);
                if (startColumn > maxCol) continue;
                if (startColumn < 0) startColumn = 0;
                // startRow comes from the box Bottom and stopRow from its Top, both measured from
                // bound.Bottom; the +1 on both stop indexes makes them exclusive bounds for the
                // loops below.
                int startRow = (int)((bound.Bottom - triangle.BoundingSquare.Bottom) / gridStep);
                if (startRow > maxRow) continue;
                if (startRow < 0) startRow = 0;
                int stopColumn = (int)((triangle.BoundingSquare.Right - bound.Left) / gridStep) + 1;
                if (stopColumn < 0) continue;
                if (stopColumn > nCol) stopColumn = nCol;
                int stopRow = (int)((bound.Bottom - triangle.BoundingSquare.Top) / gridStep) + 1;
                if (stopRow < 0) continue;
                if (stopRow > nRow) stopRow = nRow;

                for (var column = startColumn; column < stopColumn; column++)
                {
                    // Each cell is sampled at its grid node, Left plus column times gridStep, not
                    // at the cell centre.
                    var X = bound.Left + column * gridStep;
                    for (var row = startRow; row < stopRow; row++)
                    {
                        var Y = bound.Bottom - row * gridStep;
                        // The probe point is built without a height; on a hit the cell takes the
                        // first attribute of the probe point as it stands after the IsInside call.
                        var point = new Point2DAttribute(X, Y);
                        if (triangle.IsInside(point, false))
                            rasterized[row, column] = (float)point.Attributes[0];
                    }
                }
            }

            return rasterized;
        }

        /// <summary>
        /// Restituisce un oggetto DSM trasformato.
        /// </summary>
        /// <param name="dsm"></param>
        /// <param name="T"></param>
        /// <returns></returns>
        public static DSM Transform(DSM dsm, Transform3D T)
        {
            // Copies the header settings, then maps every vertex through T. Transformed vertices
            // whose keys coincide are merged into one instance, and vert maps each original key to
            // the instance kept, so faces are rebuilt against the new vertices and still share
            // them. A face vertex not stored in dsm.vertices under its key makes the vert lookup
            // throw.
            DSM t = new DSM { DsmOffset = dsm.DsmOffset, DsmDataStructure = dsm.DsmDataStructure, DsmVertexStructure = dsm.DsmVertexStructure, HasRGBdata = dsm.HasRGBdata };
            int nVertices = dsm.vertices.Count;
            int nFaces = dsm.faces.Count;
            t.vertices = new Dictionary<Guid, DSMVertex>(nVertices);
            t.faces = new List<DSMFace>(nFaces);

            var vert = new Dictionary<Guid, DSMVertex>(nVertices);
            foreach (var key in dsm.vertices.Keys)
            {
                DSMVertex vertex = dsm.vertices[key];
                DSMVertex tVertex = DSMVertex.Transform(T, vertex);
                if (!t.vertices.ContainsKey(tVertex.GetKey()))
                    t.vertices.Add(tVertex.GetKey(), tVertex);
                vert.Add(key, t.vertices[tVertex.GetKey()]);
            }
            for (var i = 0; i < nFaces; i++)
                t.faces.Add(new DSMFace(
                            vert[dsm.faces[i].vertex1.GetKey()],
                            vert[dsm.faces[i].vertex2.GetKey()],
                            vert[dsm.faces[i].vertex3.GetKey()]));
            return t;
        }

        #region [Class
        /// <summary>
        /// Offset costante del DSM che viene memorizzato nell'header come rappresentante dell'origine delle coordinate. L'offset viene presupposto come viene inserito e salva e legge così come messo, quindi è problema dell'utente
        /// che maneggia il DSM quello di mettere un valore consistente.
        /// </summary>
        public PointFloat3D DsmOffset { get; set; }

        /// <summary>
        /// Section identifiers of the binary DSM format; SaveToBinary records one entry per written
        /// section and LoadFromBinary switches on them, skipping any tag it does not handle and
        /// stopping at DsmEnd.
        /// </summary>
        public enum DataTag
        {
            DsmStructure = 11,
            DsmOffset = 12,
            DsmVertexStructure = 30,
            DsmVerticesData = 31,
            DsmFacesData = 41,
            DsmEnd = 99
        }

        /// <summary>
        /// Se presente indica l'appartenenza dei punti in faces.
        /// </summary>
        public DsmDataStructure DsmDataStructure { get; set; }

        /// <summary>
        /// Definisce la struttura delle informazioni contenute in ciascun vertice.
        /// </summary>
        public DsmVertexStructure DsmVertexStructure { get; set; }

        /// <summary>
        /// Every face must reference the instance stored here under its key; EvaluateVertexNormal,
        /// the PLY writers and the faces section of SaveToBinary all reach vertices through faces.
        /// </summary>
        private Dictionary<Guid, DSMVertex> vertices;

        /// <summary>
        /// Set by the PLY loaders, and by LoadFromBinary when colour is present; SaveToBinary
        /// decides on colour from DsmVertexStructure alone, not from this flag.
        /// </summary>
        public bool HasRGBdata { get; set; }

        /// <summary>
        /// The setter swaps the whole dictionary without checking it against Faces.
        /// </summary>
        public Dictionary<Guid, DSMVertex> Vertices
        {
            get { return vertices; }
            set { vertices = value; }
        }

        /// <summary>
        /// Order matters: Rasterize sorts it, and the binary, PLY and STL writers emit faces in
        /// list order.
        /// </summary>
        private List<DSMFace> faces;

        public List<DSMFace> Faces
        {
            get { return faces; }
            set { faces = value; }
        }

        #endregion

        /// <summary>
        /// Defaults the loaders start from: the PLY loaders only OR Color into the vertex
        /// structure, so Position and Normals stay set even when the file carries no normals.
        /// </summary>
        public DSM()
        {
            DsmOffset = new PointFloat3D();
            DsmDataStructure = DsmDataStructure.TriangularFaces;
            DsmVertexStructure = DsmVertexStructure.Position | DsmVertexStructure.Normals;
            vertices = new Dictionary<Guid, DSMVertex>();
            faces = new List<DSMFace>();
        }

        /// <summary>
        /// A vertex whose key is already stored is not added; the face uses the stored instance, so
        /// the passed object is ignored along with any differing fields it carries. One instance
        /// per key is what lets normal averaging and PLY index assignment work through faces.
        /// </summary>
        public void AddFace(DSMVertex vertex1, DSMVertex vertex2, DSMVertex vertex3)
        {
            Guid guid1 = vertex1.GetKey();
            Guid guid2 = vertex2.GetKey();
            Guid guid3 = vertex3.GetKey();

            if (!vertices.ContainsKey(guid1))
                vertices.Add(guid1, vertex1);
            if (!vertices.ContainsKey(guid2))
                vertices.Add(guid2, vertex2);
            if (!vertices.ContainsKey(guid3))
                vertices.Add(guid3, vertex3);

            DSMFace face = new DSMFace(vertices[guid1],
                vertices[guid2],
                vertices[guid3]);

            faces.Add(face);
        }

        /// <summary>
        /// Averages face normals into each vertex: normals are zeroed, each face adds its
        /// FaceNormal to its three vertices and counts the use, then each counted vertex is divided
        /// by its count. Example: a vertex on two faces with normals (0,0,1) and (1,0,0) ends at
        /// (0.5,0,0.5); the mean is not rescaled to unit length. Vertices on no face are left at
        /// zero.
        /// </summary>
        public void EvaluateVertexNormal()
        {
            System.Collections.Hashtable hash = new System.Collections.Hashtable(vertices.Count);

            foreach (DSMVertex vertex in vertices.Values)
            {
                vertex.Nx = 0;
                vertex.Ny = 0;
                vertex.Nz = 0;
            }

            // Sums go onto the face's own vertex objects while the division goes through
            // vertices[key], so both must be the same instance, as AddFace and the loaders
            // arrange.
            foreach (DSMFace face in faces)
            {
                float[] normal = face.FaceNormal;

                Guid hcode1 = face.vertex1.GetKey();
                face.vertex1.Nx += normal[0];
                face.vertex1.Ny += normal[1];
                face.vertex1.Nz += normal[2];
                if (!hash.ContainsKey(hcode1))
                    hash.Add(hcode1, 1f);
                else
                    hash[hcode1] = (float)hash[hcode1] + 1;

                Guid hcode2 = face.vertex2.GetKey();
                face.vertex2.Nx += normal[0];
                face.vertex2.Ny += normal[1];
                face.vertex2.Nz += normal[2];
                if (!hash.ContainsKey(hcode2))
                    hash.Add(hcode2, 1f);
                else
                    hash[hcode2] = (float)hash[hcode2] + 1;

                Guid hcode3 = face.vertex3.GetKey();
                face.vertex3.Nx += normal[0];
                face.vertex3.Ny += normal[1];
                face.vertex3.Nz += normal[2];
                if (!hash.ContainsKey(hcode3))
                    hash.Add(hcode3, 1f);
                else
                    hash[hcode3] = (float)hash[hcode3] + 1;
            }

            foreach (Guid key in hash.Keys)
            {
                // Every key in the table was added with a count of 1, so the divisor is never
                // zero.
                float div = (float)hash[key];
                DSMVertex vertex = vertices[key];
                try
                {
                    vertex.Nx /= div;
                    vertex.Ny /= div;
                    vertex.Nz /= div;
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Filtro le facce tenendo solo quelle valide e aggiornando i vertici di conseguenza.
        /// </summary>
        public void FilterFaces(float lengthThresh)
        {
            // Keeps a face only when all three edges are at most lengthThresh, so an edge exactly
            // at the limit is kept, and rebuilds the vertex set from kept faces, dropping vertices
            // no remaining face uses.
            List<DSMFace> validFaces = new List<DSMFace>(faces.Count);
            Dictionary<Guid, DSMVertex> validVertices = new Dictionary<Guid, DSMVertex>(vertices.Count);

            foreach (DSMFace face in Faces)
            {
                if (face.vertex1.DistanceFromPoint(face.vertex2) > lengthThresh) continue;
                if (face.vertex2.DistanceFromPoint(face.vertex3) > lengthThresh) continue;
                if (face.vertex1.DistanceFromPoint(face.vertex3) > lengthThresh) continue;

                validFaces.Add(face);
                Guid key = face.vertex1.GetKey();
                if (!validVertices.ContainsKey(key))
                    validVertices.Add(key, face.vertex1);

                key = face.vertex2.GetKey();
                if (!validVertices.ContainsKey(key))
                    validVertices.Add(key, face.vertex2);

                key = face.vertex3.GetKey();
                if (!validVertices.ContainsKey(key))
                    validVertices.Add(key, face.vertex3);
            }

            // Both collections are replaced together so every vertex left is referenced by a face.
            Faces = validFaces;
            Vertices = validVertices;
        }



        /// <summary>
        /// Salva il dsm su file binario.
        /// Copia del metodo SaveToBinary per poter inoltrare un binary writer.
        /// </summary>
        /// <param name="fileName"></param>
        public void SaveToBinary(string fileName)
        {
            // FileMode.Create truncates an existing file; the finally closes the writer, and with
            // it the stream, whether or not writing succeeds.
            BinaryWriter bw = new BinaryWriter(new FileStream(fileName, FileMode.Create, FileAccess.Write));
            try
            {
                SaveToBinary(bw);
            }
            finally
            {
                bw.Close();
            }
        }

        /// <summary>
        /// Salva il dsm su file binario.
        /// </summary>
        /// <param name="bw"></param>
        public void SaveToBinary(BinaryWriter bw)
        {
            // Dichiaro l'array di FileHeaderInfo
            List<FileHeaderInfo<DataTag>> elements = new List<FileHeaderInfo<DataTag>>();

            // Salvo la posizione attuale per successivo calcolo della memoria del dato
            long actualPosition = bw.BaseStream.Position;

            // Scrivo le prime informazioni (struttura del dsm)
            bw.Write(-1L);                        // la prima informazione sarà l'indirizzo di partenza delle informazioni, per ora scrivo qualsiasi cosa e me la segno.
            // A placeholder long goes first, and WriteHeader later receives the entries and that
            // placeholder's position. Sections follow a fixed order, structure, offset, vertex
            // structure, vertices, faces, and the vertex structure must precede the vertices so
            // the loader knows the record layout before reading it.
            long nextPosition = bw.BaseStream.Position;
            // Each section follows the same steps: create the entry at nextPosition, write, set
            // MemoryLenght from the stream position delta, advance nextPosition, add the entry.
            FileHeaderInfo<DataTag> fileHeaderInfo = new FileHeaderInfo<DataTag>(DataTag.DsmStructure, nextPosition, 1u);
            bw.Write((int)DsmDataStructure);
            fileHeaderInfo.MemoryLenght = bw.BaseStream.Position - nextPosition;
            nextPosition = bw.BaseStream.Position;
            elements.Add(fileHeaderInfo);

            // Scrivo l'offset
            fileHeaderInfo = new FileHeaderInfo<DataTag>(DataTag.DsmOffset, nextPosition, 1u);
            // Read back by LoadFromBinary as three singles in this order.
            bw.Write(DsmOffset.X);
            bw.Write(DsmOffset.Y);
            bw.Write(DsmOffset.Z);
            fileHeaderInfo.MemoryLenght = bw.BaseStream.Position - nextPosition;
            nextPosition = bw.BaseStream.Position;
            elements.Add(fileHeaderInfo);

            // Definisco ed inserisco le informazioni riguardanti i punti con le relative posizioni
            fileHeaderInfo = new FileHeaderInfo<DataTag>(DataTag.DsmVertexStructure, nextPosition, 1u);
            bw.Write((int)DsmVertexStructure);
            fileHeaderInfo.MemoryLenght = bw.BaseStream.Position - nextPosition;
            nextPosition = bw.BaseStream.Position;
            elements.Add(fileHeaderInfo);

            // Prima di scrivere i dati calcolo dove verrà posizionato il comando successivo (ultimo punto + file header info sbagliato a scopo temporaneo)
            int count = vertices.Count;
            // Each record holds, in this order and only when the flag is set, position as three
            // floats, normals as three floats, then R, G, B; LoadFromBinary reads fields in the
            // same order, so the two must change together.
            fileHeaderInfo = new FileHeaderInfo<DataTag>(DataTag.DsmVerticesData, nextPosition, (uint)count);
            // Scrivo i dati dell'adsm
            foreach (var vertex in vertices.Values)
            {
                if ((DsmVertexStructure & DsmVertexStructure.Position) != 0)
                {
                    bw.Write(vertex.X);
                    bw.Write(vertex.Y);
                    bw.Write(vertex.Z);
                }
                if ((DsmVertexStructure & DsmVertexStructure.Normals) != 0)
                {
                    bw.Write(vertex.Nx);
                    bw.Write(vertex.Ny);
                    bw.Write(vertex.Nz);
                }
                if ((DsmVertexStructure & DsmVertexStructure.Color) != 0)
                {
                    bw.Write(vertex.R);
                    bw.Write(vertex.G);
                    bw.Write(vertex.B);
                }
            }
            fileHeaderInfo.MemoryLenght = bw.BaseStream.Position - nextPosition;
            nextPosition = bw.BaseStream.Position;
            elements.Add(fileHeaderInfo);

            // SE LA STRUTTURA DEL DSM E' TRIANGOLARE, SCRIVO ANCHE I TRIANGOLI
            if ((DsmDataStructure & DsmDataStructure.TriangularFaces) != 0 && faces.Count > 0)
            {
                // salvo i triangoli rappresentanti i punti secondo l'indice di vertex
                count = faces.Count;
                // Faces are stored by vertex key: three 16-byte Guids, 48 bytes per face, the size
                // LoadFromBinary uses when sizing its list. Faces are written only under
                // TriangularFaces and when at least one exists, so an empty mesh has no faces
                // section.
                fileHeaderInfo = new FileHeaderInfo<DataTag>(DataTag.DsmFacesData, nextPosition, (uint)count);
                for (int i = 0; i < count; i++)
                {
                    bw.Write(faces[i].vertex1.GetKey().ToByteArray());
                    bw.Write(faces[i].vertex2.GetKey().ToByteArray());
                    bw.Write(faces[i].vertex3.GetKey().ToByteArray());
                }
                fileHeaderInfo.MemoryLenght = bw.BaseStream.Position - nextPosition;
                nextPosition = bw.BaseStream.Position;
                elements.Add(fileHeaderInfo);
            }

            // Salvo l'fileHeaderInfo
            FileHeaderInfo<DataTag>.WriteHeader(elements, bw, actualPosition); // le prime informazioni che ho scritto sono le fileHeaderInfos e vanno scritte in testa.
        }

        /// <summary>
        /// Restituisce un dsm caricato da file.
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static DSM LoadFromBinary(string fileName)
        {
            // Opens the file read-only and delegates to the reader overload, closing the reader
            // after a successful load.
            BinaryReader br = new BinaryReader(new FileStream(fileName, FileMode.Open, FileAccess.Read));
            try
            {
                DSM dsm = LoadFromBinary(br);
                br.Close();

                return dsm;
            }
            catch
            {
                throw new Exception();
            }
        }

        /// <summary>
        /// Restituisce un dsm caricato da file.
        /// </summary>
        /// <param name="br"></param>
        /// <returns></returns>
        public static DSM LoadFromBinary(BinaryReader br)
        {
            // Entries are handled in list order, seeking to each Address before reading, so the
            // vertex structure entry must come before the vertex data, and the vertex data before
            // the faces, which look vertices up by key. Reading starts from the constructor
            // defaults, so a file without structure entries is read as TriangularFaces with
            // Position and Normals.
            List<FileHeaderInfo<DataTag>> fileHeaderInfos = FileHeaderInfo<DataTag>.ReadHeader(br);
            DSM dsm = new DSM();
            for (var i = 0; i < fileHeaderInfos.Count; i++)
            {
                // Punto il dato
                br.BaseStream.Position = fileHeaderInfos[i].Address;

                // Leggo il dato in base alla tipologia ed alla struttura predefinita
                switch (fileHeaderInfos[i].Tag)
                {
                    case DataTag.DsmStructure:
                        dsm.DsmDataStructure = (DsmDataStructure)br.ReadInt32();
                        break;
                    case DataTag.DsmOffset:
                        dsm.DsmOffset = new PointFloat3D(br.ReadSingle(), br.ReadSingle(), br.ReadSingle());
                        break;
                    case DataTag.DsmVertexStructure:
                        dsm.DsmVertexStructure = (DsmVertexStructure)br.ReadInt32();
                        break;
                    case DataTag.DsmVerticesData:
                        // Unknown is only reached when the file itself stored it, since the
                        // constructor default is Position and Normals.
                        if (dsm.DsmVertexStructure == DsmVertexStructure.Unknown) throw new Exception();
                        var vertexCount = (int)fileHeaderInfos[i].Count;
                        // Capacity is capped by the bytes left in the stream at one byte per item,
                        // so a large stored count cannot force a huge allocation; the loop still
                        // reads count records.
                        dsm.vertices = new Dictionary<Guid, DSMVertex>(InitialCapacity(vertexCount, br.BaseStream.Length - br.BaseStream.Position, 1));
                        for (var j = 0; j < vertexCount; j++)
                        {
                            var vertex = new DSMVertex();
                            if ((dsm.DsmVertexStructure & DsmVertexStructure.Position) != 0)
                            {
                                vertex.X = br.ReadSingle();
                                vertex.Y = br.ReadSingle();
                                vertex.Z = br.ReadSingle();
                            }
                            if ((dsm.DsmVertexStructure & DsmVertexStructure.Normals) != 0)
                            {
                                vertex.Nx = br.ReadSingle();
                                vertex.Ny = br.ReadSingle();
                                vertex.Nz = br.ReadSingle();
                            }
                            if ((dsm.DsmVertexStructure & DsmVertexStructure.Color) != 0)
                            {
                                vertex.R = br.ReadByte();
                                vertex.G = br.ReadByte();
                                vertex.B = br.ReadByte();
                                // Any vertex with colour also sets the DSM-level flag.
                                vertex.HasRGBData = dsm.HasRGBdata = true;
                            }
                            // Dictionary.Add throws if two records produce the same key.
                            dsm.vertices.Add(vertex.GetKey(), vertex);
                        }
                        break;
                    case DataTag.DsmFacesData:
                        var faceCount = (int)fileHeaderInfos[i].Count;
                        // Capacity assumes 48 bytes per face; a stored key that matches no loaded
                        // vertex makes the lookup throw.
                        dsm.faces = new List<DSMFace>(InitialCapacity(faceCount, br.BaseStream.Length - br.BaseStream.Position, 48));
                        for (var j = 0; j < faceCount; j++)
                        {
                            dsm.faces.Add(new DSMFace(
                                dsm.vertices[new Guid(br.ReadBytes(16))],
                                dsm.vertices[new Guid(br.ReadBytes(16))],
                                dsm.vertices[new Guid(br.ReadBytes(16))]));
                        }
                        break;
                    // DsmEnd stops reading before any later entries are processed.
                    case DataTag.DsmEnd:
                        return dsm;
                }
            }
            return dsm;
        }

        /// <summary>
        /// Dispatches to the binary or ASCII STL writer on the flag.
        /// </summary>
        public void SaveSTL(string fileName, bool bynary)
        {
            if (bynary)
                SaveBinarySTL(fileName);
            else
                SaveAsciiSTL(fileName);
        }


        /// <summary>
        /// Dispatches to the binary or ASCII PLY writer on the flag.
        /// </summary>
        public void SavePly(string fileName, bool bynary)
        {
            if (bynary)
                SaveBinaryPly(fileName);
            else
                SaveAsciiPly(fileName);
        }

        /// <summary>
        /// The header always declares x, y, z and red, green, blue but no normals, so normals are
        /// not saved. Vertices are written in dictionary order and each gets an Id equal to its row
        /// index, then faces refer to those Ids, which is why the vertex pass must come first.
        /// </summary>
        private void SaveAsciiPly(string fileName)
        {
            using (StreamWriter writer = new StreamWriter(fileName))
            {
                writer.WriteLine("ply");
                writer.WriteLine("format ascii 1.0");

                writer.WriteLine("element vertex {0}", vertices.Count);
                writer.WriteLine("property float x");
                writer.WriteLine("property float y");
                writer.WriteLine("property float z");

                writer.WriteLine("property uchar red");
                writer.WriteLine("property uchar green");
                writer.WriteLine("property uchar blue");

                writer.WriteLine("element face {0}", Faces.Count);
                writer.WriteLine("property list uchar int vertex_indices");

                writer.WriteLine("end_header");

                int index = 0;
                foreach (Guid key in vertices.Keys)
                {
                    DSMVertex vertex = Vertices[key];
                    // InvariantCulture keeps the dot as decimal separator so LoadAsciiPly, which
                    // also parses with InvariantCulture, reads the values back.
                    writer.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3} {4} {5}",
                        vertex.X, vertex.Y, vertex.Z, vertex.R, vertex.G, vertex.B));
                    vertex.Id = (uint)index++;
                }

                foreach (DSMFace face in Faces)
                    writer.WriteLine("3 {0} {1} {2}", face.vertex1.Id, face.vertex2.Id, face.vertex3.Id);

            }
        }

        /// <summary>
        /// Same layout as the ASCII writer in little-endian binary, BinaryWriter's byte order:
        /// header lines end with one newline byte, each vertex is three floats then colour, and
        /// each face a count byte of 3 and three int indices, 13 bytes, the size LoadBinaryPly uses
        /// for its capacity.
        /// </summary>
        private void SaveBinaryPly(string fileName)
        {
            using (BinaryWriter writer = new BinaryWriter(File.Create(fileName)))
            {
                // Char arrays go through the writer's encoding, UTF-8 by default, so the ASCII
                // header is written one byte per character.
                writer.Write("ply".ToCharArray());
                writer.Write((byte)'\n');
                writer.Write("format binary_little_endian 1.0".ToCharArray());
                writer.Write((byte)'\n');

                writer.Write(string.Format("element vertex {0}", vertices.Count).ToCharArray());
                writer.Write((byte)'\n');
                writer.Write("property float x".ToCharArray());
                writer.Write((byte)'\n');
                writer.Write("property float y".ToCharArray());
                writer.Write((byte)'\n');
                writer.Write("property float z".ToCharArray());
                writer.Write((byte)'\n');

                writer.Write("property uchar red".ToCharArray());
                writer.Write((byte)'\n');
                writer.Write("property uchar green".ToCharArray());
                writer.Write((byte)'\n');
                writer.Write("property uchar blue".ToCharArray());
                writer.Write((byte)'\n');

                writer.Write(string.Format("element face {0}", Faces.Count).ToCharArray());
                writer.Write((byte)'\n');
                writer.Write("property list uchar int vertex_indices".ToCharArray());
                writer.Write((byte)'\n');
                writer.Write("end_header".ToCharArray());
                writer.Write((byte)'\n');

                int index = 0;
                foreach (Guid key in vertices.Keys)
                {
                    DSMVertex vertex = Vertices[key];
                    writer.Write(vertex.X);
                    writer.Write(vertex.Y);
                    writer.Write(vertex.Z);
                    writer.Write(vertex.R);
                    writer.Write(vertex.G);
                    writer.Write(vertex.B);

                    vertex.Id = (uint)index++;
                }

                foreach (DSMFace face in Faces)
                {
                    writer.Write((byte)3);
                    writer.Write((int)face.vertex1.Id);
                    writer.Write((int)face.vertex2.Id);
                    writer.Write((int)face.vertex3.Id);
                }
            }
        }

        /// <summary>
        /// The first two lines must contain ply and the ASCII format line, header lines are
        /// collected up to end_header, and property lines decide where normals and colour sit.
        /// Vertices are kept in two maps: by file index for resolving faces and by key in the DSM.
        /// </summary>
        public static DSM LoadAsciiPly(string fileName)
        {
            DSM ret = new DSM();

            using (StreamReader reader = new StreamReader(fileName))
            {
                string headerLine;

                if (!reader.ReadLine().Contains("ply")) throw new Exception("Error reading file!!!");
                if (!reader.ReadLine().Contains("format ascii 1.0")) throw new Exception("Error reading file!!!");
                var header = new List<string>();
                while (!(headerLine = reader.ReadLine()).Contains("end_header"))
                    header.Add(headerLine);

                // check properties
                if (header.FirstOrDefault(s => s.Contains("property float x")) == null &&
                    header.FirstOrDefault(s => s.Contains("property float y")) == null &&
                    header.FirstOrDefault(s => s.Contains("property float z")) == null &&
                    header.FirstOrDefault(s => s.Contains("property double x")) == null &&
                    header.FirstOrDefault(s => s.Contains("property double y")) == null &&
                    header.FirstOrDefault(s => s.Contains("property double z")) == null)
                    throw new Exception("Error reading file!!!");

                // The coordinate check above throws only when none of the six coordinate
                // properties appears. Colour needs all three uchar properties; normals need all
                // three of either the float set or the double set.
                var hasRgb = header.FirstOrDefault(s => s.Contains("property uchar red")) != null &&
                             header.FirstOrDefault(s => s.Contains("property uchar green")) != null &&
                             header.FirstOrDefault(s => s.Contains("property uchar blue")) != null;

                bool hasNormals = !(header.FirstOrDefault(s => s.Contains("property float nx")) == null ||
                                    header.FirstOrDefault(s => s.Contains("property float ny")) == null ||
                                    header.FirstOrDefault(s => s.Contains("property float nz")) == null) ||
                                  header.FirstOrDefault(s => s.Contains("property double nx")) != null &&
                                  header.FirstOrDefault(s => s.Contains("property double ny")) != null &&
                                  header.FirstOrDefault(s => s.Contains("property double nz")) != null;

                // Columns 0 to 2 are always x, y, z. When only one of normals or colour is present
                // it starts at column 3; when both are, the one declared first keeps 3 and the
                // other moves to 6. Example: x y z red green blue nx ny nz gives colour at 3 and
                // normalIndex 6.
                uint normalIndex = 3;
                uint colorIndex = 3;
                ret.HasRGBdata = hasRgb;
                if (hasRgb) ret.DsmVertexStructure |= DsmVertexStructure.Color;

                if (hasNormals && hasRgb)
                    if (header.FindIndex(s => s.Contains("property uchar red")) <
                        header.FindIndex(s => s.Contains("nx")))
                        normalIndex = 6;
                    else
                        colorIndex = 6;

                // Only triangle lists with a uchar count and int indices are accepted.
                if (header.FirstOrDefault(s => s.Contains("property list uchar int vertex_indices")) == null)
                    throw new Exception("Error reading file!!!");

                // Counts come from the last whitespace-separated token, so element vertex 1200
                // gives 1200.
                var line = header.Find(s => s.Contains("element vertex"));
                int vertexCount = int.Parse(line.Split(" \t".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).Last());
                line = header.Find(s => s.Contains("element face"));
                int faceCount = int.Parse(line.Split(" \t".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).Last());

                long fileLength = reader.BaseStream.Length;
                // Capacities assume at least 6 bytes per vertex line and 8 per face line of the
                // file.
                var vertices = new Dictionary<uint, DSMVertex>(InitialCapacity(vertexCount, fileLength, 6));
                ret.faces = new List<DSMFace>(InitialCapacity(faceCount, fileLength, 8));

                for (uint i = 0; i < vertexCount; i++)
                {
                    var s = reader.ReadLine().Split(" \t".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    var vertex = new DSMVertex();
                    vertex.Id = i;
                    vertex.X = float.Parse(s[0], CultureInfo.InvariantCulture);
                    vertex.Y = float.Parse(s[1], CultureInfo.InvariantCulture);
                    vertex.Z = float.Parse(s[2], CultureInfo.InvariantCulture);
                    if (hasNormals)
                    {
                        vertex.Nx = float.Parse(s[(int)normalIndex], CultureInfo.InvariantCulture);
                        vertex.Ny = float.Parse(s[1 + (int)normalIndex], CultureInfo.InvariantCulture);
                        vertex.Nz = float.Parse(s[2 + (int)normalIndex], CultureInfo.InvariantCulture);
                    }
                    if (hasRgb)
                    {
                        vertex.R = byte.Parse(s[(int)colorIndex]);
                        vertex.G = byte.Parse(s[1 + (int)colorIndex]);
                        vertex.B = byte.Parse(s[2 + (int)colorIndex]);
                        vertex.HasRGBData = true;
                    }

                    // aggiusto il problema di vertici coincidenti
                    if (ret.vertices.ContainsKey(vertex.GetKey()))
                    {
                        // A vertex whose key is already taken gets X raised by 0.0001 and is
                        // checked again; a second clash throws. Faces still resolve it through its
                        // file index.
                        vertex.X += 0.0001f;
                        if (ret.vertices.ContainsKey(vertex.GetKey()))
                            throw new Exception();
                    }

                    vertices.Add(i, vertex);
                    ret.vertices.Add(vertex.GetKey(), vertex);
                }
                for (uint i = 0; i < faceCount; i++)
                {
                    // Each face line must start with 3 and hold three file indices; an index with
                    // no vertex makes the lookup throw.
                    var s = reader.ReadLine().Split(" \t".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    if (s[0] != "3") throw new Exception("Error reading file!!!");
                    var v1 = vertices[uint.Parse(s[1])];
                    var v2 = vertices[uint.Parse(s[2])];
                    var v3 = vertices[uint.Parse(s[3])];
                    ret.faces.Add(new DSMFace(v1, v2, v3));
                }
            }
            return ret;
        }

        /// <summary>
        /// Reads float x, y, z and optional uchar colour only; normals and other properties are not
        /// read, so each vertex record must be exactly 12 or 15 bytes for the offsets to line up.
        /// </summary>
        public static DSM LoadBinaryPly(string fileName)
        {
            DSM ret = new DSM();

            using (BinaryReader reader = new BinaryReader(File.Open(fileName, FileMode.Open)))
            {
                // read header
                List<char> fileHeader = new List<char>(256);
                // Reads one char at a time until the text ends with end_header and a newline; if
                // the stream ends first, the exception ends the loop with whatever was read.
                try
                {
                    while (!new string(fileHeader.ToArray()).EndsWith("end_header\n")) fileHeader.Add(reader.ReadChar());
                }
                catch
                {
                    // ignored
                }
                var header = new string(fileHeader.ToArray());
                List<string> lines = new List<string>(header.Split('\n'));

                // check format;
                if (lines[0] != "ply") throw new Exception("Error reading file!!!");
                if (lines[1] != "format binary_little_endian 1.0") throw new Exception("Error reading file!!!");
                if ((lines.FirstOrDefault(s => s.StartsWith("property float x")) == null) ||
                    (lines.FirstOrDefault(s => s.StartsWith("property float y")) == null) ||
                    (lines.FirstOrDefault(s => s.StartsWith("property float z")) == null))
                    throw new Exception("Error reading file!!!");
                bool hasRgb = (lines.FirstOrDefault(s => s.StartsWith("property uchar red")) != null) &&
                              (lines.FirstOrDefault(s => s.StartsWith("property uchar green")) != null) &&
                              (lines.FirstOrDefault(s => s.StartsWith("property uchar blue")) != null);

                ret.HasRGBdata = hasRgb;
                if (hasRgb) ret.DsmVertexStructure |= DsmVertexStructure.Color;
                int endHeaderIndex = lines.FindIndex(s => s.StartsWith("end_header"));
                int vertexCountIndex = lines.FindIndex(s => s.StartsWith("element vertex "));
                int faceCountIndex = lines.FindIndex(s => s.StartsWith("element face "));
                List<int> linesIndex = new List<int>(fileHeader.AllIndexesOf('\n'));

                // Data starts one past the newline that ends the end_header line; the char index
                // equals the byte offset because each ASCII header char was read as one byte.
                reader.BaseStream.Position = linesIndex[endHeaderIndex] + 1;
                // Counts are the text after the element prefix, so element face 500 gives 500.
                int vertexCount = int.Parse(lines[vertexCountIndex].Replace("element vertex ", ""));
                int faceCount = int.Parse(lines[faceCountIndex].Replace("element face ", ""));

                // Capacities assume 12 bytes per vertex and 13 per face over the bytes after the
                // header.
                long remaining = reader.BaseStream.Length - reader.BaseStream.Position;
                var vertices = new Dictionary<uint, DSMVertex>(InitialCapacity(vertexCount, remaining, 12));
                ret.faces = new List<DSMFace>(InitialCapacity(faceCount, remaining, 13));

                for (uint i = 0; i < vertexCount; i++)
                {

                    var vertex = new DSMVertex();
                    vertex.Id = i;
                    vertex.X = reader.ReadSingle();
                    vertex.Y = reader.ReadSingle();
                    vertex.Z = reader.ReadSingle();
                    if (hasRgb)
                    {
                        vertex.R = reader.ReadByte();
                        vertex.G = reader.ReadByte();
                        vertex.B = reader.ReadByte();
                        vertex.HasRGBData = true;
                    }

                    // A repeated key throws here, with no nudge as in the ASCII loader.
                    if (ret.vertices.ContainsKey(vertex.GetKey()))
                        throw new Exception();

                    vertices.Add(i, vertex);
                    ret.vertices.Add(vertex.GetKey(), vertex);
                }
                for (uint i = 0; i < faceCount; i++)
                {
                    // Each face is a count byte that must be 3 followed by three int32 file
                    // indices.
                    if (reader.ReadByte() != 3) throw new Exception("Error reading file!!!");
                    var v1 = vertices[(uint)reader.ReadInt32()];
                    var v2 = vertices[(uint)reader.ReadInt32()];
                    var v3 = vertices[(uint)reader.ReadInt32()];
                    ret.faces.Add(new DSMFace(v1, v2, v3));
                }
            }
            return ret;
        }

        /// <summary>
        /// Prunes faces in two passes and leaves Vertices untouched, so vertices may remain with no
        /// face. The first pass keeps faces whose longest edge is strictly below maxEdgeLength; a
        /// face exactly at the limit is dropped.
        /// </summary>
        public void CleanDSM(double maxEdgeLength, double maxAngle = 90.0, PinCamera cam = null)
        {
            // Elimino le facce con lati maggiori di maxEdgeLength
            List<DSMFace> newFaces = new List<DSMFace>(faces.Count);
            foreach (DSMFace face in faces)
            {
                var edgeLength = Math.Max(face.vertex1.DistanceFromPoint(face.vertex2), Math.Max(face.vertex2.DistanceFromPoint(face.vertex3), face.vertex1.DistanceFromPoint(face.vertex3)));
                if (edgeLength < maxEdgeLength)
                    newFaces.Add(face);
            }
            faces = newFaces;


            // Elimino le facce che sono verticali (orizzontali) rispetto all'asse ottico della telecamera. Per fare questo calcolo il coseno dell'angolo formato tra l'asse della camera e
            // la normale alla faccia e confronto questo valore con il coseno di maxAngle
            newFaces = new List<DSMFace>(faces.Count);
            // maxAngle comes in degrees. The angle pass runs only with a camera and a limit other
            // than 90 degrees; the absolute cosine folds the angle into 0 to 90 degrees, so
            // normals pointing toward or away from the camera count alike. Example with maxAngle
            // 60: a normal along the optical axis, 0 degrees, is kept; one at 70 degrees is
            // dropped.
            maxAngle *= Math.PI / 180.0;
            if (cam != null & (maxAngle != Math.PI / 2))
            {
                foreach (DSMFace face in faces)
                {
                    // The face normal is scaled to unit length before the dot product.
                    var faceNormalVector = new Matrix(new double[] { face.FaceNormal[0], face.FaceNormal[1], face.FaceNormal[2] });
                    var cosAngle = Math.Abs(Matrix.Dot(cam.OpticalVersor, faceNormalVector / faceNormalVector.Norm()));
                    var angle = Math.Acos(cosAngle);

                    if (angle < maxAngle)
                        newFaces.Add(face);
                }
                faces = newFaces;
            }
        }

        /// <summary>
        /// Writes an 80-character header, an int32 face count, then per face 50 bytes: a normal,
        /// three vertices as floats and a zero two-byte attribute. The normal written is the mean
        /// of the three vertex normals, not one computed from the vertex positions.
        /// </summary>
        private void SaveBinarySTL(string fileName)
        {
            using (BinaryWriter writer = new BinaryWriter(File.Create(fileName)))
            {
                string head = "This file is property of ZenreFen Solutions S.r.l.";
                // Padding makes the header exactly 80 characters, one byte each for ASCII text.
                head = head.PadRight(80);
                writer.Write(head.ToCharArray());

                int fCount = faces.Count;
                writer.Write(fCount);
                for (int iFace = 0; iFace < fCount; iFace++)
                {
                    // Calcolo la normale
                    DSMVertex v1 = faces[iFace].vertex1;
                    DSMVertex v2 = faces[iFace].vertex2;
                    DSMVertex v3 = faces[iFace].vertex3;

                    writer.Write((v1.Nx + v2.Nx + v3.Nx) / 3);
                    writer.Write((v1.Ny + v2.Ny + v3.Ny) / 3);
                    writer.Write((v1.Nz + v2.Nz + v3.Nz) / 3);

                    writer.Write(v1.X);
                    writer.Write(v1.Y);
                    writer.Write(v1.Z);

                    writer.Write(v2.X);
                    writer.Write(v2.Y);
                    writer.Write(v2.Z);

                    writer.Write(v3.X);
                    writer.Write(v3.Y);
                    writer.Write(v3.Z);
                    writer.Write(new byte[2]);
                }

                writer.Close();
            }
        }

        /// <summary>
        /// Chooses the loader by extension, compared exactly, so upper-case extensions and any
        /// other type throw. For .ply the second line decides: containing ascii picks the ASCII
        /// loader, anything else the binary one.
        /// </summary>
        public static DSM ReadFromFile(string fileName)
        {
            string extension = Path.GetExtension(fileName);
            switch (extension)
            {
                case ".stl":
                    return ReadBinarySTL(fileName);
                case ".dsm":
                    return LoadFromBinary(fileName);
                case ".ply":
                    // File.ReadLines is lazy, so only the first two lines are read here before the
                    // chosen loader opens the file again.
                    return File.ReadLines(fileName).Skip(1).First().Contains("ascii") ? LoadAsciiPly(fileName) : LoadBinaryPly(fileName);
                case ".txt":
                case ".asc":
                default:
                    throw new Exception();
            }
        }

        public static DSM ReadSTL(string fileName, bool bynary)
        {
            return bynary ? ReadBinarySTL(fileName) : ReadAsciiSTL(fileName);
        }

        /// <summary>
        /// Skips the 80-byte header and returns null when the count is below 1, so callers must
        /// handle null. Vertices are merged by key across faces, and a shared vertex keeps the
        /// facet normal of the first face that added it.
        /// </summary>
        private static DSM ReadBinarySTL(string fileName)
        {
            DSM ret = new DSM
            {
                DsmDataStructure = DsmDataStructure.TriangularFaces,
                DsmVertexStructure = DsmVertexStructure.Position | DsmVertexStructure.Normals
            };

            using (BinaryReader reader = new BinaryReader(File.OpenRead(fileName)))
            {
                reader.ReadBytes(80);
                int facesCount = reader.ReadInt32();
                if (facesCount < 1) return null;
                // Capacity assumes 50 bytes per face; the vertex dictionary reuses the face-based
                // figure.
                int capacity = InitialCapacity(facesCount, reader.BaseStream.Length - reader.BaseStream.Position, 50);
                ret.faces = new List<DSMFace>(capacity);
                ret.vertices = new Dictionary<Guid, DSMVertex>(capacity);

                // read faces
                for (var iFace = 0; iFace < facesCount; iFace++)
                {
                    DSMFace face = new DSMFace();

                    float nx = reader.ReadSingle();
                    float ny = reader.ReadSingle();
                    float nz = reader.ReadSingle();

                    for (int vertexIndex = 0; vertexIndex < 3; vertexIndex++)
                    {
                        // Each vertex takes the facet normal read just before it.
                        var vertex = new DSMVertex { Nx = nx, Ny = ny, Nz = nz, X = reader.ReadSingle(), Y = reader.ReadSingle(), Z = reader.ReadSingle() };
                        if (!ret.vertices.ContainsKey(vertex.GetKey()))
                            ret.vertices.Add(vertex.GetKey(), vertex);

                        switch (vertexIndex)
                        {
                            case 0:
                                face.vertex1 = ret.vertices[vertex.GetKey()];
                                break;
                            case 1:
                                face.vertex2 = ret.vertices[vertex.GetKey()];
                                break;
                            case 2:
                                face.vertex3 = ret.vertices[vertex.GetKey()];
                                break;
                        }
                    }
                    ret.faces.Add(face);
                    // Skips the two attribute bytes that close each 50-byte record.
                    reader.ReadBytes(2);
                }
                reader.Close();
            }
            return ret;
        }

        /// <summary>
        /// Returns the smaller of count and the number of items availableBytes could hold, never
        /// below 0. Example: count 1,000,000 with 4,800 bytes at 48 per item gives 100; a negative
        /// byte count gives 0. It only sizes collections; the loaders still read count items.
        /// </summary>
        private static int InitialCapacity(int count, long availableBytes, int bytesPerItem)
        {
            return (int)Math.Min(count, Math.Max(0L, availableBytes) / bytesPerItem);
        }
    }
}
