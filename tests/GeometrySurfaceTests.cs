/*
 * Checks the geometry library end to end with xunit facts. It covers triangulated surface models
 * (DSM) and their file formats, point and area quadtrees, a 2D binary space partition, edges,
 * boxes, inverse-distance gridding, elevation grids, 2D meshes, bicubic patch surfaces and point
 * clouds. Shared helpers build fixtures whose right answers are easy to work out: Plane lays
 * triangles on z = x + y, CubicSurface loads a cubic with its exact derivatives, and Faces turns a
 * mesh into one string so two meshes compare exactly. Facts that write files give each file a
 * fresh temp name, so the facts can run in any order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Common;
using Geometry;
using Xunit;

public class GeometrySurfaceTests
{
    /// <summary>
    /// Prefixes the name with a new Guid in "N" form (32 hex digits, no hyphens), so repeated runs
    /// never share a file. With an empty name the result has no extension, and one fact uses it as
    /// a folder that was never created.
    /// </summary>
    static string TempFile(string name) => Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + name);

    /// <summary>n x n unit squares, two triangles each, on the plane z = x + y.</summary>
    static DSM Plane(int n)
    {
        // Plane(1) has 4 vertices and 2 faces; Plane(2) has 9 vertices and 8 faces. Each square is
        // cut along the diagonal from (i, j) to (i+1, j+1), and both faces list their corners
        // counter-clockwise seen from above. The expected normal (-1, -1, 1) depends on that
        // winding: (1,0,1) x (1,1,2) = (-1,-1,1).
        var dsm = new DSM();
        for (int i = 0; i < n; i++)
            for (int j = 0; j < n; j++)
            {
                dsm.AddFace(V(i, j), V(i + 1, j), V(i + 1, j + 1));
                dsm.AddFace(V(i, j), V(i + 1, j + 1), V(i, j + 1));
            }
        return dsm;
    }

    /// <summary>
    /// Without z the vertex lies on the plane z = x + y, so it can coincide with a Plane vertex; an
    /// explicit z puts it off the plane.
    /// </summary>
    static DSMVertex V(float x, float y, float? z = null) => new DSMVertex(x, y, z ?? x + y);

    /// <summary>
    /// Keeps face order, corner order and round-trip ("R") invariant-culture numbers, so two
    /// strings are equal only when every face and coordinate matches bit for bit.
    /// </summary>
    static string Faces(DSM dsm) => string.Join("|", dsm.Faces.Select(f =>
        string.Join(";", new[] { f.vertex1, f.vertex2, f.vertex3 }.Select(v => FormattableString.Invariant($"{v.X:R},{v.Y:R},{v.Z:R}")))));

    /// <summary>
    /// A bare point for the quadtree; facts identify points by reference or by their index in the
    /// list they came from.
    /// </summary>
    class Pt : IQuadTreeAble
    {
        public double XQuadTree { get; set; }
        public double YQuadTree { get; set; }
    }

    static PointD2D P(double x, double y) => new PointD2D(x, y);

    /// <summary>
    /// Its derivatives are 3x² + y, x + 2y and a mixed derivative of 1. It is cubic in x and
    /// quadratic in y, so a bicubic patch given these exact values at its corners should reproduce
    /// it everywhere inside.
    /// </summary>
    static double F(double x, double y) => x * x * x + x * y + y * y;

    /// <summary>Bicubic surface on [0,2]x[0,1] (two unit patches) carrying F and its derivatives at the nodes.</summary>
    static BicubicPatchSurface CubicSurface()
    {
        // A 2 x 1 grid of quadrilaterals over [0,2] x [0,1]: 2 elements and 6 nodes.
        var surface = BicubicPatchSurface.FromMesh(Mesh2D.FromRectangle(new RectangleD(0, 0, 2, 1), 2, 1));
        var p = new double[4 * surface.NumberNodes];
        foreach (var v in surface.Vertices)
        {
            double x = v.X, y = v.Y;
            // Four numbers per node at offset 4 * Id: value, x slope, y slope, mixed slope. For
            // node (2,1) these are 11, 13, 4, 1.
            new[] { F(x, y), 3 * x * x + y, x + 2 * y, 1 }.CopyTo(p, 4 * v.Id);
        }
        // The patches evaluate nothing useful until the array is handed over here.
        surface.SurfaceParameter.UpdateParameters(p);
        return surface;
    }

    // ---- what the part does ----

    [Fact]
    public void DsmMeshEditing_SharesVerticesEvaluatesNormalsAndFilters()
    {
        // Two faces but four vertices, so the corners shared along the diagonal are stored once
        // and both faces hold the same object.
        DSM dsm = Plane(1);
        Assert.Equal(4, dsm.Vertices.Count);
        Assert.Same(dsm.Faces[0].vertex1, dsm.Faces[1].vertex1);
        dsm.EvaluateVertexNormal();
        // Every vertex, including the two shared ones, must get exactly (-1, -1, 1), the cross
        // product of the first face's edges.
        Assert.All(dsm.Vertices.Values, v => Assert.Equal(new[] { -1f, -1f, 1f }, new[] { v.Nx, v.Ny, v.Nz }));

        // A sliver with a 9-long edge from (1,0) to (10,0); its other two corners coincide with
        // existing vertices.
        dsm.AddFace(V(1, 0), V(10, 0), V(1, 1));
        dsm.FilterFaces(3f);
        // With a limit of 3 the sliver goes, and so does the vertex (10,0) that only it used: 4
        // vertices again.
        Assert.Equal(2, dsm.Faces.Count);
        Assert.Equal(4, dsm.Vertices.Count);

        dsm.AddFace(V(1, 0), V(10, 0), V(1, 1));
        dsm.AddFace(V(0, 0, 0), V(1, 0, 0), V(0, 0, 1));    // vertical face, seen edge-on from above
        // CleanDSM(3.0) removes the sliver but keeps the vertical face, whose edges are at most √2
        // long: 3 faces.
        dsm.CleanDSM(3.0);
        Assert.Equal(3, dsm.Faces.Count);

        var camera = new PinCamera(new OeParam(new GroundPoint(0, 0, 10), new Rotation3D()), new OiParam());
        // With a camera at height 10 and no rotation, an angle limit of 90 still keeps the edge-on
        // face, while 60 removes it. What is left must equal a fresh Plane(1) face for face.
        dsm.CleanDSM(3.0, 90, camera);
        Assert.Equal(3, dsm.Faces.Count);
        dsm.CleanDSM(3.0, 60, camera);
        Assert.Equal(Faces(Plane(1)), Faces(dsm));
    }

    [Fact]
    public void DsmFiles_SaveAndReadBackEqual()
    {
        DSM dsm = Plane(2);
        // Normals and offset are set so the round trip below can check them too.
        dsm.EvaluateVertexNormal();
        dsm.DsmOffset = new PointFloat3D(100, 200, 300);
        string expected = Faces(dsm);

        string dsmFile = TempFile(".dsm");
        // The native binary format must keep faces, the 9 shared vertices, the offset and the
        // normals.
        dsm.SaveToBinary(dsmFile);
        DSM back = DSM.ReadFromFile(dsmFile);
        Assert.Equal(expected, Faces(back));
        Assert.Equal(9, back.Vertices.Count);
        Assert.Equal(300f, back.DsmOffset.Z);
        Assert.Equal(-1f, back.Vertices.Values.First().Nx);

        // Each pass writes PLY and STL once as text and once binary.
        foreach (bool binary in new[] { false, true })
        {
            string ply = TempFile(".ply");
            // Colouring one vertex makes the PLY reader report RGB data for the model and for that
            // vertex.
            dsm.Vertices.Values.First().R = 7;
            dsm.SavePly(ply, binary);
            back = DSM.ReadFromFile(ply);
            Assert.Equal(expected, Faces(back));
            Assert.True(back.HasRGBdata);
            Assert.Contains(back.Vertices.Values, v => v.R == 7 && v.HasRGBData);

            string stl = TempFile(".stl");
            // STL stores each triangle's corners on their own, so getting 9 vertices back means
            // the reader merges corners at equal positions. ReadSTL is told the format instead of
            // guessing it.
            dsm.SaveSTL(stl, binary);
            back = DSM.ReadSTL(stl, binary);
            Assert.Equal(expected, Faces(back));
            Assert.Equal(9, back.Vertices.Count);
        }

        string longHeader = TempFile(".ply");
        dsm.SavePly(longHeader, true);
        byte[] bytes = File.ReadAllBytes(longHeader);
        // Assumes the binary PLY starts with exactly these two header lines; the comment line of
        // over 300 characters is spliced in right after them.
        int afterFormat = "ply\nformat binary_little_endian 1.0\n".Length;
        File.WriteAllBytes(longHeader, bytes.Take(afterFormat).Concat(Encoding.ASCII.GetBytes("comment " + new string('x', 300) + "\n")).Concat(bytes.Skip(afterFormat)).ToArray());
        // The reader must still find the end of the header and read the same faces after the
        // longer header.
        Assert.Equal(expected, Faces(DSM.ReadFromFile(longHeader)));

        DSM half = new DSM();
        // Coordinates of one half make the decimal separator show up in the text file.
        half.AddFace(V(0.5f, 0), V(1.5f, 0), V(0.5f, 1));
        CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        try
        {
            // Italian formatting writes 0.5 as "0,5".
            Thread.CurrentThread.CurrentCulture = new CultureInfo("it-IT");    // comma decimals
            string ply = TempFile(".ply");
            half.SavePly(ply, false);
            // The ASCII PLY must still hold "0.5 0 0.5" for the vertex (0.5, 0, 0.5), and read
            // back equal.
            Assert.Contains("0.5 0 0.5 ", File.ReadAllText(ply));
            Assert.Equal(Faces(half), Faces(DSM.ReadFromFile(ply)));
        }
        finally
        {
            // Restores the culture so later code on this thread formats as before.
            Thread.CurrentThread.CurrentCulture = culture;
        }

        // Writing into a folder that doesn't exist surfaces as an IOException, of which
        // DirectoryNotFoundException is a subtype.
        Assert.ThrowsAny<IOException>(() => dsm.SaveSTL(Path.Combine(TempFile(""), "dsm.stl"), true));    // a folder that isn't there
        dsm.DsmOffset = null;
        // The binary format needs an offset; with none, saving throws.
        Assert.ThrowsAny<Exception>(() => dsm.SaveToBinary(TempFile(".dsm")));
    }

    [Fact]
    public void DsmTransformAndRasterize_FillEveryCellOfThePlane()
    {
        DSM dsm = Plane(2);
        dsm.EvaluateVertexNormal();
        dsm.DsmOffset = new PointFloat3D(1, 2, 3);
        // Rotates 90 degrees about z, then shifts 10 along x.
        var turn = new RotoTraslation3D(new Rotation3D(0, 0, 90, AngleUnit.Degrees), new double[] { 10, 0, 0 });
        DSM moved = DSM.Transform(dsm, turn);
        // (2,2) is the only Plane(2) vertex with x + y = 4, and a turn about z keeps Z, so the
        // test can find it by Z alone.
        DSMVertex v = moved.Vertices.Values.First(p => p.Z == 4);    // (2,2,4)
        PointFloat3D expected = turn.Apply(new PointFloat3D(2, 2, 4));
        Assert.Equal(new[] { expected.X, expected.Y }, new[] { v.X, v.Y });
        // Subtracting the image of the origin drops the shift, which gives the rotated direction
        // of (-1, -1, 1); its z stays 1.
        PointFloat3D n = turn.Apply(new PointFloat3D(-1, -1, 1)) - turn.Apply(new PointFloat3D());
        Assert.Equal(n.X, v.Nx, 4);
        Assert.Equal(n.Y, v.Ny, 4);
        Assert.Equal(1f, v.Nz, 4);
        // The offset's Z is still 3 after the transform.
        Assert.Equal(3f, moved.DsmOffset.Z);
        string file = TempFile(".dsm");
        moved.SaveToBinary(file);
        // LoadFromBinary must read back what the transformed model saved.
        Assert.Equal(Faces(moved), Faces(DSM.LoadFromBinary(file)));

        // Identity transform, area [0,2] x [0,2], cell size 1: a 2 x 2 raster.
        float[,] raster = DSM.Rasterize(dsm, new RotoTraslation3D(new Rotation3D(), new double[3]), new RectangleD(0, 0, 2, 2), 1.0);
        Assert.Equal(new[] { 2, 2 }, new[] { raster.GetLength(0), raster.GetLength(1) });
        for (int row = 0; row < 2; row++)
            for (int col = 0; col < 2; col++)
                Assert.Equal(col + (2 - row), raster[row, col], 4);
    }

    [Fact]
    public void PointQuadTree_BuildsQueriesAndGrows()
    {
        var points = new List<Pt>();
        // Point (i, j) sits at index 4i + j, so points[6] is (1,2) and points[5] and points[9] are
        // (1,1) and (2,1).
        for (int i = 0; i < 5; i++)
            for (int j = 0; j < 4; j++)
                points.Add(new Pt { XQuadTree = i, YQuadTree = j });
        // A leaf capacity of 4 for 20 points forces the root to split.
        var tree = new QuadTree(4, points.ToArray());

        Assert.Same(points[6], tree.PointQuery(1.1, 2.1, QuadTreeSelectCriteria.SmallestDistance));
        List<QuadTreeLeaf> leaves = tree.GetAllLeaves();
        Assert.True(leaves.Count > 1);
        // Every point is stored in exactly one leaf.
        Assert.Equal(20, leaves.Sum(l => l.Count));

        var square = new[] { new PointFloat2D(0.5f, 0.5f), new PointFloat2D(2.5f, 0.5f), new PointFloat2D(2.5f, 1.5f), new PointFloat2D(0.5f, 1.5f) };
        // The square from 0.5 to 2.5 in x and 0.5 to 1.5 in y holds only (1,1) and (2,1). The
        // PolygonD2D overload must agree.
        Assert.Equal(new[] { 5, 9 }, tree.AreaQuery(square).Select(p => points.IndexOf((Pt)p)).OrderBy(i => i));
        Assert.Equal(new[] { 5, 9 }, tree.AreaQuery(new PolygonD2D(new[] { P(0.5, 0.5), P(2.5, 0.5), P(2.5, 1.5), P(0.5, 1.5) }))
            .Select(p => points.IndexOf((Pt)p)).OrderBy(i => i));
        // a strip across the whole tree and a slit through a polygon around it: no vertex lies in the tree
        var strip = new[] { new PointFloat2D(-10, 0.9f), new PointFloat2D(20, 0.9f), new PointFloat2D(20, 1.1f), new PointFloat2D(-10, 1.1f) };
        // The strip holds every point with y = 1: indices 1, 5, 9, 13, 17.
        int[] row = { 1, 5, 9, 13, 17 };
        Assert.Equal(row, tree.AreaQuery(strip).Select(p => points.IndexOf((Pt)p)).OrderBy(i => i));
        // The outer square followed by the strip in reverse gives a polygon that goes around the
        // strip, so it contains the other 15 points.
        var slit = new[] { new PointFloat2D(-10, -10), new PointFloat2D(20, -10), new PointFloat2D(20, 20), new PointFloat2D(-10, 20) }.Concat(Enumerable.Reverse(strip)).ToArray();
        Assert.Equal(Enumerable.Range(0, 20).Except(row), tree.AreaQuery(slit).Select(p => points.IndexOf((Pt)p)).OrderBy(i => i));

        var extra = new Pt { XQuadTree = 3.4, YQuadTree = 2.6 };
        tree.Add(extra);
        // The added point must be reachable by a query and counted once: 21 in all.
        Assert.Same(extra, tree.PointQuery(3.4, 2.6, QuadTreeSelectCriteria.SmallestDistance));
        Assert.Equal(21, tree.GetAllLeaves().Sum(l => l.Count));

        Pt[] same = Enumerable.Range(0, 5).Select(i => new Pt { XQuadTree = 1, YQuadTree = 1 }).ToArray();    // more than a leaf holds, at one point
        // Five coincident points can't be separated by splitting, yet all six points must still be
        // stored.
        var stacked = new QuadTree(4, same.Concat(new[] { new Pt { XQuadTree = 2, YQuadTree = 2 } }).ToArray());
        Assert.Equal(6, stacked.GetAllLeaves().Sum(l => l.Count));
        // First returns the earliest inserted of the coincident points.
        Assert.Same(same[0], stacked.PointQuery(1, 1, QuadTreeSelectCriteria.First));
    }

    [Fact]
    public void AreaQuadTree_FindsTheMeshElementUnderAPoint()
    {
        // A 4 x 4 grid of unit quadrilaterals. Elements are numbered along x first, so (2.5, 1.5)
        // falls in column 2 of row 1: 4 + 2 = 6.
        Mesh2D mesh = Mesh2D.FromRectangle(new RectangleD(0, 0, 4, 4), 4, 4);
        var tree = new AreaQuadTree(4, mesh);
        Assert.Contains(0, tree.GetAreaIndices(0.5, 0.5));
        Assert.Contains(6, tree.GetAreaIndices(2.5, 1.5));
        Assert.Contains(15, tree.GetAreaIndices(3.5, 3.5));

        var tight = new AreaQuadTree(1, mesh);    // neighbours share an edge: no cell on it holds just one element
        Assert.Contains(6, tight.GetAreaIndices(2.5, 1.5));
        // With the parameterless constructor, the index is built only when Generate is called.
        var unset = new AreaQuadTree();
        unset.Generate(mesh);
        Assert.Contains(15, unset.GetAreaIndices(3.5, 3.5));
    }

    [Fact]
    public void BinarySpacePartition_SplitsCrossingAndCollinearEdges()
    {
        PointD2D[] c = { P(0, 0), P(2, 0), P(2, 2), P(0, 2) };
        // The square's edges run counter-clockwise with IDs 0 to 3.
        Edge2D[] edges = Enumerable.Range(0, 4).Select(i => new Edge2D(c[i], c[(i + 1) % 4]) { ID = i }).ToArray();
        var bsp = new BinarySpacePartition2D(edges);

        // The query line y = 1 runs from x = -1 to 3 and crosses the left and right sides.
        int[] crossed = bsp.GetPartition(new Edge2D(P(-1, 1), P(3, 1)), out Edge2D[] left, out Edge2D[] right, out _, out _);
        Assert.NotNull(crossed);
        // The 4 comes from the query's own length, cut into pieces at the square, not from the
        // square's perimeter of 8.
        Assert.Equal(4.0, left.Concat(right).Sum(e => e.Length), 6);

        // A query along the bottom side: its overlap (1,0)-(2,0) runs the same way as edge 0, and
        // the part beyond x = 2 is left over.
        bsp.GetPartition(new Edge2D(P(1, 0), P(3, 0)), out left, out right, out Edge2D[] same, out Edge2D[] diff);
        Assert.Single(same);
        Assert.Empty(diff);
        Assert.Equal(1.0, same[0].Length, 6);
        Assert.Contains(left.Concat(right), e => e.Equals(new Edge2D(P(2, 0), P(3, 0))));
    }

    [Fact]
    public void EdgeUtilities_MeasureExtendIntersectAndSubtract()
    {
        var e = new Edge2D(P(0, 0), P(3, 4));
        // A 3-4-5 triangle: length 5 and unit x component 3/5.
        Assert.Equal(5.0, e.Length, 9);
        Assert.Equal(0.6, e.Versor[0], 9);
        // Lengthens by 5 at the last end only, from (3,4) to (6,8); the old end stays on the edge.
        e.Extend(5, EdgeVertex.Last);
        Assert.Equal(6.0, e.X2.X, 9);
        Assert.True(e.Contains(P(3, 4)));
        // The two diagonals of the 2 x 2 square meet at (1,1).
        PointFloat2D hit = new Edge2D(P(0, 0), P(2, 2)).Intersect(new Edge2D(P(0, 2), P(2, 0)).Line);
        Assert.Equal(1.0, hit.X, 5);

        var a = new Edge2D(P(0, 0), P(4, 0));
        var b = new Edge2D(P(1, 0), P(2, 0));
        // (0..4) and (3..6) overlap on (3..4). Note the method's spelling.
        Assert.True(Edge2D.Intesection(a, new Edge2D(P(3, 0), P(6, 0))).Equals(new Edge2D(P(3, 0), P(4, 0))));
        Edge2D[] rest = Edge2D.Difference(a, b);
        // Removing (1..2) from (0..4) leaves (0..1) and (2..4), in that order.
        Assert.Equal(new[] { 1.0, 2.0 }, rest.Select(r => r.Length));

        var e3 = new Edge3D(new PointFloat3D(0, 0, 0), new PointFloat3D(0, 0, 2));
        Assert.Equal(2.0, e3.Length, 6);
        var copy = (Edge3D)e3.Clone();
        Assert.Equal(2f, copy.X2.Z);
        // Extend(1) takes the length from 2 to 4.
        copy.Extend(1);
        Assert.Equal(4.0, copy.Length, 6);
        // The point (3,0,1) drops onto (0,0,1): 3 away and 1 along the edge.
        double dist = e3.DistanceFrom(new PointFloat3D(3, 0, 1), out PointFloat3D foot, out double along);
        Assert.Equal(3.0, dist, 5);
        Assert.Equal(1.0, along, 5);
        // The point (3,0,5) projects past the end at z = 2, so with no extra argument the distance
        // is NaN.
        Assert.True(double.IsNaN(e3.DistanceFrom(new PointFloat3D(3, 0, 5), out foot, out along)));
    }

    [Fact]
    public void BoundingBoxesAndSquares_MergeSplitTestAndHitByRays()
    {
        var box = new BoundingBox(new GroundPoint(0, 0, 0));
        box.AddBoundingBox(new BoundingBox(new GroundPoint(2, 4, 6)));
        // Merging (0,0,0) and (2,4,6) gives sizes 2, 4, 6. The centre of mass is the mean of the
        // points added, so its Z is 3.
        Assert.Equal(new[] { 2.0, 4.0, 6.0 }, new[] { box.SizeX, box.SizeY, box.SizeZ });
        Assert.Equal(2, box.NumberPoints);
        Assert.Equal(3.0, box.CenterOfMass.Z);
        BoundingBox[] eighths = box.SplitBox();
        Assert.Equal(8, eighths.Length);
        // The eight parts tile the box: together they hold 48, which is 2·4·6, so dividing by 8
        // gives 6.
        Assert.Equal(6.0, eighths.Sum(b => b.Volume) / 8);
        // x = 0 is a face of the box, y = 5 lies past its top at 4.
        Assert.True(box.isOnBorder(new GroundPoint(0, 1, 1)));
        Assert.True(box.isInternal(new GroundPoint(1, 1, 1)));
        Assert.True(box.isOutside(new GroundPoint(1, 5, 1)));

        var square = new BoundingSquare(new[] { P(0, 0), P(2, 1), P(1, 3) });
        // The mean of x = 0, 2, 1 is 1.
        Assert.Equal(1.0, square.CenterOfMass.X, 9);
        square = new BoundingSquare(square, new BoundingSquare(P(4, 4)));
        Assert.Equal(new[] { 4.0, 4.0 }, new[] { square.SizeX, square.SizeY });
        Assert.Equal(4, square.SplitBox().Length);
        // The corner (4,4) counts as inside but not internal, since it lies on the border.
        Assert.True(square.isInside(P(4, 4)) && !square.isInternal(P(4, 4)));

        // From (-1,1,1) heading +x, the ray reaches x = 0 at y = z = 1.1, inside the box.
        Assert.True(Intersections.RayIntersectAABB(new Ray(new Vector3D(-1, 1, 1), new Vector3D(1, 0.1, 0.1)), box));
        // Pointing away from the box misses, here with the last argument 0.
        Assert.False(Intersections.RayIntersectAABB(new Ray(new Vector3D(-1, 1, 1), new Vector3D(-1, 0.1, 0.1)), box, 0));
        // At y = 9 the ray passes above the box, whose y runs 0 to 4.
        Assert.False(Intersections.RayIntersectAABB(new Ray(new Vector3D(-1, 9, 1), new Vector3D(1, 0.1, 0.1)), box));
    }

    [Fact]
    public void InverseDistanceGridding_KeepsEverySampleAndLeavesEmptyNodesNaN()
    {
        var samples = new[]
        {
            new FunctionValue(new double[] { 0, 0 }) { Value = 1 },
            new FunctionValue(new double[] { 0.1, 0.1 }) { Value = 3 },
            new FunctionValue(new double[] { 2, 0.5 }) { Value = 2 },
            new FunctionValue(new double[] { 2, 1.5 }) { Value = 4 },
        };
        // Grid (0,0)-(2,2) with spacing 1 gives 9 nodes, indexed y * 3 + x, so index 5 is (2,1)
        // and index 4 is (1,1). Search radius 0.6.
        double[] values = GridInterpolate.Interpolate(new Grid(new double[] { 0, 0 }, new double[] { 2, 2 }, 1), samples, 0.6).GridValues();
        Assert.Equal(9, values.Length);
        // At node (0,0) the sample lying on it decides the value alone, even though (0.1, 0.1)
        // with value 3 is within the radius.
        Assert.Equal(1.0, values[0], 9);
        Assert.Equal(3.0, values[5], 9);     // node (2,1), halfway between 2 and 4
        // Node (1,1) has no sample within 0.6.
        Assert.True(double.IsNaN(values[4]));

        // Per-sample weights multiply the distance weights. At (2,1) both samples are 0.5 away, so
        // (3·2 + 1·4) / (3 + 1) = 2.5.
        values = GridInterpolate.Interpolate(new Grid(new double[] { 0, 0 }, new double[] { 2, 2 }, 1), samples, 0.6, new double[] { 1, 1, 3, 1 }).GridValues();
        Assert.Equal(2.5, values[5], 9);

        var grid = new Grid(new double[] { 0, 0 }, new double[] { 2, 2 }, 1);
        var gridding = new GridInterpolate(grid, samples, 0.6);
        gridding.Start();
        // Start can run again after the radius changes. From (1,1), the samples at (2,0.5) and
        // (2,1.5) are 1.118 away, and (0.1,0.1) at 1.27 stays out.
        gridding.SearchRadius = 1.2;    // again, wide enough for node (1,1)
        gridding.Start();
        Assert.Equal((2 + 4) / 2.0, grid.GridValues()[4], 9);
    }

    [Fact]
    public void ElevationGridAndAscii_InterpolateRoundTripAndExportPoints()
    {
        float?[,] data = { { 4, 5, 6 }, { 1, 2, null } };
        // Two rows of three heights with cell size 2 and lower-left corner (10,20); one cell has
        // no value.
        var dem = new DemGridBase(data, 2.0, P(10, 20));
        // Bilinear blend of 4, 5, 1, 2 gives 3.
        Assert.Equal(3.0f, dem.GetHeight(11, 23).Value, 5);       // halfway between rows, halfway along the first column pair
        dem.GetHeightsExtension(out float min, out float max);
        // The range skips the missing cell.
        Assert.Equal(new[] { 1f, 6f }, new[] { min, max });

        string asc = TempFile(".asc");
        ASCGridInterop.WriteASC(dem, asc);
        float[,] back = ASCGridInterop.ReadASC(asc, out PointD2D lowerLeft, out double cell);
        // The ASC file keeps the corner and cell size, and a missing height comes back as NaN.
        Assert.Equal(new[] { 10.0, 20.0, 2.0 }, new[] { lowerLeft.X, lowerLeft.Y, cell });
        Assert.Equal(5f, back[0, 1]);
        Assert.True(float.IsNaN(back[1, 2]));

        string cloud = TempFile(".txt");
        ASCGridInterop.ASCtoPointCloud(asc, cloud);
        string[] lines = File.ReadAllLines(cloud);
        // Six cells minus the one without a value.
        Assert.Equal(5, lines.Length);
        // The first line puts 4 (row 0, column 0) at (10, 24).
        Assert.Equal(string.Format("{0:F4} {1:F4} {2:F4}", 10f, 24f, 4f), lines[0]);    // written in the current culture
    }

    [Fact]
    public void RasterTriangleInterpolator_FillsEveryCellOfAPlane()
    {
        var nodes = new PointFloat3D[3, 3];
        for (int i = 0; i < 3; i++)
            for (int j = 0; j < 3; j++)
                nodes[i, j] = new PointFloat3D(j, i, i + j);
        float[,] raster = RasterTriangleInterpolator.InterpolateRaster(0, 0, 1, 3, 3, nodes);
        for (int row = 0; row < 3; row++)
            for (int col = 0; col < 3; col++)
                Assert.Equal(col + 2 - row, raster[row, col], 4);
    }

    [Fact]
    public void Mesh2D_FromRectangleSharesNodesAndFollowsMovedNodes()
    {
        // Two squares split into two triangles each: 4 elements on 6 nodes.
        Mesh2D tri = Mesh2D.FromRectangle(new RectangleD(0, 0, 2, 1), 2, 1, ElementType.Triangular);
        Assert.Equal(4, tri.NumberElements);
        Assert.Equal(6, tri.NumberNodes);
        Assert.All(tri.Elements, e => Assert.Equal(ElementType.Triangular, e.ElementType));
        // Node 1, at the bottom middle, touches three triangles.
        Assert.Equal(3, tri.Nodes[1].NumberElementsSharingNode);

        Mesh2D quad = Mesh2D.FromRectangle(new RectangleD(0, 0, 2, 1), 2, 1);
        Assert.Equal(2, quad.NumberElements);
        Mesh2DElement second = quad.Elements[1];
        Assert.Equal(new[] { 1.0, 0, 1, 1 }, new[] { second.BoundingBox.X, second.BoundingBox.Y, second.BoundingBox.Width, second.BoundingBox.Height });
        // Nodes are numbered along the bottom first, so node 1 is (1,0) and is shared by both
        // squares.
        Assert.Equal(new[] { 0, 1 }, quad.Nodes[1].ElementsSharingNodeIds);

        // Elements reference nodes, so moving node 2 from (2,0) to (3,0) widens the second element
        // to x from 1 to 3.
        quad.Nodes[2].NodeCoordinates = P(3, 0);
        Assert.Equal(2.0, second.BoundingBox.Width);
        Assert.Equal(3.0, second.Perimeter.BoundingSquare.Right);

        // The clone has its own nodes: moving its node 2 to (5,0) leaves the original at x = 3,
        // while the clone keeps the sharing lists.
        var copy = (Mesh2D)quad.Clone();
        copy.Nodes[2].NodeCoordinates = P(5, 0);
        Assert.Equal(4.0, copy.Elements[1].BoundingBox.Width);
        Assert.Equal(new[] { 0, 1 }, copy.Nodes[1].ElementsSharingNodeIds);
        Assert.Equal(3.0, quad.Nodes[2].X);
        Assert.Equal(2.0, second.BoundingBox.Width);
    }

    [Fact]
    public void BicubicSurface_ReproducesACubicAndItsSlopes()
    {
        BicubicPatchSurface surface = CubicSurface();
        BicubicPatch patch = surface.Patches[1];
        // Patch 1 covers [1,2] x [0,1], so (1.5, 0.25) is local (0.5, 0.25).
        Assert.Equal(new[] { 0.5, 0.25 }, patch.GetUV(1.5, 0.25).Select(u => Math.Round(u, 9)));
        Assert.Equal(F(1.5, 0.25), patch.GetZ(1.5, 0.25), 9);
        Assert.Equal(3 * 1.5 * 1.5 + 0.25, patch.GetdZx(1.5, 0.25), 9);
        // ∂F/∂y = x + 2y = 1.5 + 0.5.
        Assert.Equal(1.5 + 0.5, patch.GetdZy(1.5, 0.25), 9);
        Assert.Equal(F(0.3, 0.7), surface.Patches[0].GetZ(0.3, 0.7), 9);

        int id = surface.Vertices.Single(v => v.X == 2 && v.Y == 1).Id;
        Assert.Equal(F(2, 1), surface.SurfaceParameter[4 * id]);
        // The patch reads the live parameter array, so raising node (2,1)'s value by 1 raises the
        // height at that corner by 1.
        surface.SurfaceParameter[4 * id] += 1;
        Assert.Equal(F(2, 1) + 1, patch.GetZ(2, 1), 9);

        // One 2 x 4 element: (1,1) is local (0.5, 0.25), and with no parameters loaded the height
        // there is 0.
        BicubicPatch single = BicubicPatch.FromElement(Mesh2D.FromRectangle(new RectangleD(0, 0, 2, 4), 1, 1).Elements[0]);
        Assert.Equal(new[] { 0.5, 0.25 }, single.GetUV(1, 1).Select(u => Math.Round(u, 9)));
        Assert.Equal(0.0, single.GetZ(1, 1));
    }

    [Fact]
    public void PointCloud_TracksItsBoxAndRoundTripsFiles()
    {
        var cloud = new PointCloud();
        cloud.Add(new GroundPoint(0, 0, 0));
        cloud.Add(new GroundPoint(2, 2, 2));
        cloud.Insert(0, new GroundPoint(4, 1, 0));
        // Inserting at the front still updates the box: the centre of mass is (0 + 2 + 4) / 3 = 2,
        // and the centre of the 0-to-4 extent is 2.
        Assert.Equal(3, cloud.BoundingBox.NumberPoints);
        Assert.Equal(2.0, cloud.BoundingBox.CenterOfMass.X, 9);
        Assert.Equal(2.0, cloud.BoundingBox.Center.X, 9);
        // Dropping (4,1,0) leaves x from 0 to 2 with mean 1.
        cloud.Remove(cloud[0]);
        Assert.Equal(2.0, cloud.BoundingBox.SizeX);
        Assert.Equal(1.0, cloud.BoundingBox.CenterOfMass.X, 9);

        string gpd = TempFile(".gpd"), txt = TempFile(".txt");
        cloud.Save(gpd);
        PointCloud back = PointCloud.Load(gpd);
        Assert.Equal(2, back.Count);
        // Order survives the GPD round trip: the second point is still (2,2,2).
        Assert.Equal(2.0, back[1].Z, 5);
        Assert.Equal(2.0, back.BoundingBox.SizeY, 5);
        cloud.Save(txt);
        Assert.Equal(new[] { 2.0, 2, 2 }, GroundPoint.LoadFromText(txt)[1].Point);    // the dialog-driven text load is GeometryPointsTests'
    }

    // ---- rules and error paths ----

    [Fact]
    public void DsmReaders_RejectUnknownOrBrokenFiles()
    {
        // A path with an extension that isn't read, never written.
        Assert.ThrowsAny<Exception>(() => DSM.ReadFromFile(TempFile(".asc")));
        string junk = TempFile(".dsm");
        File.WriteAllBytes(junk, new byte[] { 1, 2, 3 });
        Assert.ThrowsAny<Exception>(() => DSM.ReadFromFile(junk));
        string empty = TempFile(".stl");
        new DSM().SaveSTL(empty, true);
        // An empty binary STL reads back as null rather than as an empty model.
        Assert.Null(DSM.ReadSTL(empty, true));
        string ply = TempFile(".ply");
        // Declares no vertices and stops after the header.
        File.WriteAllLines(ply, new[] { "ply", "format ascii 1.0", "element vertex 0", "property float x", "end_header" });
        Assert.ThrowsAny<Exception>(() => DSM.ReadFromFile(ply));
    }

    [Fact]
    public void GridRules_RejectBadCornersDimensionsAndWeights()
    {
        // The second corner lies below the first in y.
        Assert.Throws<FormatException>(() => new Grid(new double[] { 0, 2 }, new double[] { 2, 0 }, 1));
        var grid = new Grid(new double[] { 0, 0 }, new double[] { 2, 2 }, 1);
        // A sample with three coordinates on a two-axis grid.
        Assert.Throws<InvalidOperationException>(() => new GridInterpolate(grid, new[] { new FunctionValue(new double[] { 0, 0, 0 }) }, 1));
        var samples = new[] { new FunctionValue(new double[] { 0, 0 }) };
        // Two weights for one sample.
        Assert.Throws<ArgumentException>(() => new GridInterpolate(grid, samples, 1, new double[] { 1, 2 }));
    }

    [Fact]
    public void SpatialIndexRules_BoundsThresholdsAndDisjointCollinearEdges()
    {
        // Points (i, i % 2) for i = 0..5, so the tree spans x 0 to 5 and y 0 to 1.
        var points = Enumerable.Range(0, 6).Select(i => new Pt { XQuadTree = i, YQuadTree = i % 2 }).ToArray();
        var tree = new QuadTree(10, points);
        // Adding at x = 9, beyond the tree's extent, throws.
        Assert.Throws<Exception>(() => tree.Add(new Pt { XQuadTree = 9, YQuadTree = 0 }));
        Assert.Null(tree.PointQuery(-1, 0, QuadTreeSelectCriteria.SmallestDistance));
        // The nearest points, (2,0) and (3,1), are √0.5 ≈ 0.707 away, beyond the limit of 0.5.
        Assert.Null(tree.PointQuery(2.5, 0.5, QuadTreeSelectCriteria.SmallestDistance, 0.5));
        // With capacity 10 all six points share one leaf, and First and Last return that leaf's
        // first and last point instead of the one closest to (3,0).
        Assert.Same(points[0], tree.PointQuery(3, 0, QuadTreeSelectCriteria.First));
        Assert.Same(points[5], tree.PointQuery(3, 0, QuadTreeSelectCriteria.Last));

        Assert.Null(Edge2D.Intesection(new Edge2D(P(0, 0), P(1, 0)), new Edge2D(P(2, 0), P(3, 0))));
        PointD2D[] c = { P(0, 0), P(2, 0), P(2, 2), P(0, 2) };
        var bsp = new BinarySpacePartition2D(Enumerable.Range(0, 4).Select(i => new Edge2D(c[i], c[(i + 1) % 4])).ToArray());
        // The query is on the line of the bottom side but past its end, so nothing overlaps.
        bsp.GetPartition(new Edge2D(P(3, 0), P(5, 0)), out Edge2D[] left, out Edge2D[] right, out Edge2D[] same, out Edge2D[] diff);
        Assert.Empty(same.Concat(diff));
        Assert.Contains(left.Concat(right), e => e.Equals(new Edge2D(P(3, 0), P(5, 0))));
        // A negative size is refused.
        Assert.Throws<Exception>(() => new BoundingBox(new GroundPoint(0, 0, 0), -1, 1, 1));
    }

    [Fact]
    public void ElevationRules_OutsideHolesEmptyGridsAndRaggedRows()
    {
        var dem = new DemGridBase(new float?[,] { { 4, 5, 6 }, { 1, 2, null } }, 2.0, P(10, 20));
        // x = 9 lies left of the grid, which starts at 10.
        Assert.Null(dem.GetHeight(9, 23));
        Assert.Null(dem.GetHeight(13, 23));       // a corner of the cell has no value
        // A grid with no values has no range to report.
        Assert.Throws<Exception>(() => new DemGridBase(new float?[1, 1], 1).GetHeightsExtension(out _, out _));
        string asc = TempFile(".asc");
        // The header says two columns, the row has three.
        File.WriteAllLines(asc, new[] { "ncols 2", "nrows 1", "xllcorner 0", "yllcorner 0", "cellsize 1", "NODATA_value -1", "1 2 3" });
        Assert.Throws<Exception>(() => ASCGridInterop.ReadASC(asc, out _, out _));
    }

    [Fact]
    public void MeshRules_OutsidePatchesUnknownElementsAndAssignedParameters()
    {
        BicubicPatchSurface surface = CubicSurface();
        // Patch 0 covers [0,1] x [0,1]; points outside it give NaN for height and slope.
        Assert.True(double.IsNaN(surface.Patches[0].GetZ(1.5, 0.5)));
        Assert.True(double.IsNaN(surface.Patches[0].GetdZx(0.5, 1.5)));
        Assert.Throws<ArgumentException>(() => Mesh2D.FromRectangle(new RectangleD(0, 0, 1, 1), 1, 1, ElementType.Unknown));

        // A fresh parameter set with only the node values set to 5 makes the surface flat at 5
        // with zero slope.
        var flat = new GlobalPatchSurfaceParameters(surface);
        for (int i = 0; i < surface.NumberNodes; i++) flat[4 * i] = 5;
        surface.SurfaceParameter = flat;
        Assert.Equal(5.0, surface.Patches[1].GetZ(1.5, 0.5), 9);
        Assert.Equal(0.0, surface.Patches[1].GetdZy(1.5, 0.5), 9);
    }

    [Fact]
    public void SurfaceParametersClone_CopiesTheValuesIntoItsOwnArray()
    {
        BicubicPatchSurface surface = CubicSurface();
        double[] values = (double[])surface.SurfaceParameter.ParametersArray.Clone();
        // The clone keeps the surface but copies the numbers, so editing it leaves the original
        // unchanged.
        var clone = (GlobalPatchSurfaceParameters)surface.SurfaceParameter.Clone();
        Assert.Same(surface, clone.Surface);
        Assert.Equal(values, clone.ParametersArray);
        clone.ParametersArray[0] += 1;
        Assert.Equal(values, surface.SurfaceParameter.ParametersArray);
    }

    [Fact]
    public void PointCloudRules_EmptyInsertUnorderedRemovalAndWeightedMerges()
    {
        var cloud = new PointCloud();
        // Inserting into an empty cloud starts the box at that point.
        cloud.Insert(0, new GroundPoint(1, 1, 1));
        cloud.AddRange(new[] { new GroundPoint(3, 3, 3) });
        Assert.Equal(2.0, cloud.BoundingBox.SizeX);
        Assert.Equal(2, cloud.BoundingBox.NumberPoints);

        cloud = new PointCloud(Enumerable.Range(0, 5).Select(i => new GroundPoint(i, 0, 0)).ToArray());
        // Both indices refer to the list before removal; removing one at a time would shift the
        // second and drop 4 instead of 3.
        cloud.RemoveAt(new[] { 1, 3 });
        Assert.Equal(new[] { 0.0, 2, 4 }, cloud.Select(p => p.X));

        cloud = new PointCloud(new[] { new GroundPoint(0, 0, 0), new GroundPoint(0, 0, 0), new GroundPoint(6, 0, 0) });
        cloud.RemoveAt(2);    // on the border: the box is recalculated
        cloud.Add(new GroundPoint(3, 0, 0));
        Assert.Equal(3, cloud.BoundingBox.NumberPoints);
        // After the rebuild and the added point, the mean is (0 + 0 + 3) / 3 = 1.
        Assert.Equal(1.0, cloud.BoundingBox.CenterOfMass.X, 9);
    }

    [Fact]
    public void DsmTransform_BehavesAsOneBuiltAtTheNewPositions()
    {
        DSM dsm = Plane(1);
        // Shifts by (1,2,3), turns 90 degrees about z, and scales by 2.
        var helmert = new Helmert3D(new double[] { 1, 2, 3 }, new Rotation3D(0, 0, 90, AngleUnit.Degrees), 2);
        DSM moved = DSM.Transform(dsm, helmert), built = new DSM();
        foreach (DSMFace f in dsm.Faces)
            built.AddFace(DSMVertex.Transform(helmert, f.vertex1), DSMVertex.Transform(helmert, f.vertex2), DSMVertex.Transform(helmert, f.vertex3));
        Func<DSM, string> normals = d => string.Join("|", d.Faces.SelectMany(f => new[] { f.vertex1, f.vertex2, f.vertex3 }).Select(v => $"{v.Nx:R},{v.Ny:R},{v.Nz:R}"));
        built.EvaluateVertexNormal();
        moved.EvaluateVertexNormal();
        // Normals of the transformed model must match those of one built from the transformed
        // vertices.
        Assert.Equal(normals(built), normals(moved));

        DSMVertex corner = moved.Faces[0].vertex3;
        // A new vertex at an existing position: the lookup must use the transformed coordinates
        // and hand back the stored object.
        moved.AddFace(new DSMVertex(corner.X, corner.Y, corner.Z), V(50, 50), V(60, 50));
        // 4 + 2, because the corner is reused.
        Assert.Equal(6, moved.Vertices.Count);
        Assert.Same(corner, moved.Faces[2].vertex1);
    }

    [Fact]
    public void PointQuadTree_QueriesAfterAddReturnJustTheStoredPoints()
    {
        // The root covers [0,4] x [0,4] with capacity 4 before any point arrives.
        var tree = new QuadTree(4, new RectangleD(0, 0, 4, 4));
        Pt[] points = Enumerable.Range(0, 5).Select(i => new Pt { XQuadTree = 0.5 + 0.7 * i, YQuadTree = 0.5 + 0.6 * i }).ToArray();
        foreach (Pt p in points) tree.Add(p);    // the fifth splits the root
        var all = new[] { new PointFloat2D(-1, -1), new PointFloat2D(5, -1), new PointFloat2D(5, 5), new PointFloat2D(-1, 5) };
        // After the split each point is returned once.
        Assert.Equal(5, tree.AreaQuery(all).Count);
        Assert.Same(points[4], tree.PointQuery(3.3, 2.9, QuadTreeSelectCriteria.Last));
    }

    [Fact]
    public void AreaQuadTree_EveryPointInsideTheMeshGetsItsElement()
    {
        // Quadrilateral and triangular meshes of 4 x 3 cells, each with its own leaf capacity.
        foreach (var (type, capacity) in new[] { (ElementType.Quadrilateral, 4), (ElementType.Triangular, 6) })
        {
            Mesh2D mesh = Mesh2D.FromRectangle(new RectangleD(0, 0, 4, 3), 4, 3, type);
            PolygonD2D[] elements = mesh.GetQuadTreeAreaElements();
            var tree = new AreaQuadTree(capacity, mesh);
            for (double x = 0.01; x < 4; x += 0.05)
                for (double y = 0.01; y < 3; y += 0.05)
                    Assert.Contains(tree.GetAreaIndices(x, y), i => i >= 0 && elements[i].Contains(P(x, y)));
        }
    }

    [Fact]
    public void InverseDistanceGridding_CountsEachSampleOnceNearTheGridEdge()
    {
        var samples = new[]
        {
            new FunctionValue(new double[] { 0, 1 }) { Value = 2 },
            new FunctionValue(new double[] { 2, 0 }) { Value = 8 },
        };
        double[] values = GridInterpolate.Interpolate(new Grid(new double[] { 0, 0 }, new double[] { 2, 2 }, 1), samples, 2.5).GridValues();
        // Weights are 1 / distance: (2/1 + 8/2) / (1/1 + 1/2) = 4.
        Assert.Equal((2 / 1.0 + 8 / 2.0) / (1 / 1.0 + 1 / 2.0), values[0], 9);    // node (0,0): samples at distances 1 and 2
    }

    [Fact]
    public void BoundingBoxAndPointCloud_AddingNothingChangesNothing()
    {
        var box = new BoundingBox(new GroundPoint(1, 1, 1));
        // An empty box must not pull the left edge to 0 or give a size.
        box.AddBoundingBox(new BoundingBox(new GroundPoint[0]));
        Assert.Equal(new[] { 1.0, 0 }, new[] { box.Left, box.SizeX });

        var cloud = new PointCloud(new[] { new GroundPoint(1, 1, 1), new GroundPoint(3, 3, 3) });
        cloud.AddRange(new GroundPoint[0]);
        cloud.AddRange(new PointCloud());
        Assert.Equal(2, cloud.Count);
        BoundingBox b = cloud.BoundingBox;
        // Adding nothing keeps the box at 1 to 3 on each axis, 2 points and a centre of mass at 2.
        Assert.Equal(new[] { 1.0, 1, 1, 2, 2, 2, 2 }, new[] { b.Left, b.Front, b.Bottom, b.SizeX, b.SizeY, b.SizeZ, b.CenterOfMass.X });
        Assert.Equal(2, b.NumberPoints);
    }

    [Fact]
    public void Edge3DDistanceFrom_ProjectionFarBeyondTheEndStaysPositive()
    {
        var edge = new Edge3D(new PointFloat3D(10, 0, 0), new PointFloat3D(10, 10, 0));
        // With the extra argument true, a point 15 past the end at y = 10 projects to 25 along the
        // edge.
        edge.DistanceFrom(new PointFloat3D(10, 25, 0), out PointFloat3D foot, out double along, true);
        Assert.Equal(25, along, 5);
        var path = new Polyline3D(new[] { new PointFloat3D(0, 0, 0), new PointFloat3D(10, 0, 0), new PointFloat3D(10, 10, 0) });
        // The polyline's closest point is its end (10,10,0), 15 away, and reaching it takes 10 +
        // 10 = 20 of its length.
        Assert.Equal(15, path.DistanceFrom(new PointFloat3D(10, 25, 0), out double progress, out foot, out _), 5);
        Assert.Equal(20, progress, 5);
    }

    [Fact]
    public void BinarySpacePartition_PutsCollinearOverlapsByDirectionAndLeftoversOnce()
    {
        PointD2D[] c = { P(0, 0), P(2, 0), P(2, 2), P(0, 2) };
        // The same counter-clockwise square as above: edge 0 runs +x along the bottom, edge 2 runs
        // -x along the top.
        var bsp = new BinarySpacePartition2D(Enumerable.Range(0, 4).Select(i => new Edge2D(c[i], c[(i + 1) % 4]) { ID = i }).ToArray());
        // query edge, its overlap with the square, its leftover outside, whether it runs as the square's edge
        var cases = new[]
        {
            (new Edge2D(P(1, 0), P(3, 0)), new Edge2D(P(1, 0), P(2, 0)), new Edge2D(P(2, 0), P(3, 0)), true),
            (new Edge2D(P(3, 0), P(1, 0)), new Edge2D(P(1, 0), P(2, 0)), new Edge2D(P(2, 0), P(3, 0)), false),
            (new Edge2D(P(3, 2), P(1, 2)), new Edge2D(P(1, 2), P(2, 2)), new Edge2D(P(2, 2), P(3, 2)), true),
            (new Edge2D(P(1, 2), P(3, 2)), new Edge2D(P(1, 2), P(2, 2)), new Edge2D(P(2, 2), P(3, 2)), false),
        };
        foreach (var (query, overlap, leftover, sameWay) in cases)
        {
            bsp.GetPartition(query, out Edge2D[] left, out Edge2D[] right, out Edge2D[] same, out Edge2D[] diff);
            // Where the query runs as the square's edge does, the overlap is in same, otherwise in
            // diff. In every case the part outside the square is the single entry of right.
            Assert.Equal(overlap, Assert.Single(sameWay ? same : diff));
            Assert.Empty(sameWay ? diff : same);
            Assert.Empty(left);
            Assert.Equal(leftover, Assert.Single(right));
        }
    }
}
