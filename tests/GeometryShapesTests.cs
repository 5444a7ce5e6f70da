/*
 * Tests for a geometry library: 2D and 3D lines, planes, polylines, polygon booleans, 2D
 * transforms, deformation generators with their WinForms dialogs, point statistics and point-file
 * type checks. Small helpers build polygons from coordinate pairs, compute shoelace areas and
 * compare arrays to a number of decimal places. Dialog tests must call WhenShown before the call
 * that opens a dialog modally. A timer then finds the visible dialog, types into it and clicks it,
 * and keeps any exception in the static failure field. Rethrow must follow once the modal call
 * returns, so that the exception fails the test.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Common.Controls;
using Geometry;
using Geometry.Deformation;
using Solver;
using Xunit;
using Matrix = Algebra.Matrix;

public class GeometryShapesTests
{
    /// <summary>
    /// Reads xy as consecutive (x, y) pairs; integer division drops an odd trailing value, so
    /// Poly(0, 0, 2, 0, 2, 2) gives the three points (0,0), (2,0), (2,2).
    /// </summary>
    static PolygonD2D Poly(params double[] xy) =>
        new PolygonD2D(Enumerable.Range(0, xy.Length / 2).Select(i => new PointD2D(xy[2 * i], xy[2 * i + 1])).ToArray());

    /// <summary>
    /// Corners run (x,y), (x+s,y), (x+s,y+s), (x,y+s), counter-clockwise with y up, so Area gives
    /// +s².
    /// </summary>
    static PolygonD2D Square(double x, double y, double s) => Poly(x, y, x + s, y, x + s, y + s, x, y + s);

    /// <summary>Signed (shoelace) area: positive when the points run counter-clockwise.</summary>
    static double Area(PolygonD2D p)
    {
        var q = p.Points;
        double a = 0;
        // The (i + 1) % Length index pairs the last point with the first. For Square(0, 0, 2) the
        // terms are 0, 4, 4 and 0, so the area is 8 / 2 = 4.
        for (int i = 0; i < q.Length; i++)
            a += q[i].X * q[(i + 1) % q.Length].Y - q[(i + 1) % q.Length].X * q[i].Y;
        return a / 2;
    }

    static void Near(double[] expected, double[] actual, int digits = 6)
    {
        Assert.Equal(expected.Length, actual.Length);
        // xUnit's precision overload rounds both values to digits decimal places before comparing,
        // so digits = 6 accepts differences below about 5e-7.
        for (int i = 0; i < expected.Length; i++) Assert.Equal(expected[i], actual[i], digits);
    }

    static double[] XY(PointD2D p) => new[] { p.X, p.Y };
    static double[] XYZ(PointFloat3D p) => new double[] { p.X, p.Y, p.Z };
    static double[] XYZ(GroundPoint p) => new[] { p.X, p.Y, p.Z };

    /// <summary>Points on z = 0.5x − 0.2y + 3 with ±0.01 noise, then the outliers, 5 above.</summary>
    static PointFloat3D[] NoisyPlane(int outliers)
    {
        var r = new Random(3);
        var pts = new List<PointFloat3D>();
        for (int i = 0; i < 40; i++)
        {
            double x = r.NextDouble() * 20, y = r.NextDouble() * 20;
            pts.Add(new PointFloat3D(x, y, 0.5 * x - 0.2 * y + 3 + (r.NextDouble() - 0.5) * 0.02));
        }
        for (int i = 0; i < outliers; i++)
            pts.Add(new PointFloat3D(i * 3, 10, 0.5 * i * 3 + 1 + 5));
        return pts.ToArray();
    }

    static void OnTruePlane(Plane p)
    {
        var n = p.Normal;
        // 0.5x − 0.2y + 3 − z = 0 has normal direction (0.5, −0.2, −1). Taking the absolute dot
        // product lets a normal of either sign pass.
        var expected = new Versor3D(0.5, -0.2, -1);
        Assert.Equal(1, Math.Abs(n[0] * expected[0] + n[1] * expected[1] + n[2] * expected[2]), 4);
        // (4, 5, 4) lies on the true plane, since 2 − 1 + 3 = 4; the 0.02 bound leaves room for
        // the ±0.01 noise.
        Assert.True(p.DistanceFromPoint(new PointFloat3D(4, 5, 4)) < 0.02);
    }

    /// <summary>
    /// The generators only read the shape of these rows-by-cols matrices; the tests take cell [r,
    /// c] as the point x = c, y = r.
    /// </summary>
    static Displacement Grid(int rows, int cols) => new Displacement { FieldX = new Matrix(rows, cols), FieldY = new Matrix(rows, cols) };

    /// <summary>
    /// Depth-first over all descendants, excluding c itself: each child is yielded if it is a T,
    /// followed by its own matches.
    /// </summary>
    static IEnumerable<T> All<T>(Control c) where T : Control =>
        c.Controls.Cast<Control>().SelectMany(k => (k is T t ? new[] { t } : new T[0]).Concat(All<T>(k)));

    /// <summary>Types text into the numeric box labelled label, as a user would, and leaves it.</summary>
    static void Type(Control root, string label, string text)
    {
        // Single fails unless exactly one picker has this label and it holds exactly one masked
        // box, so a label typo fails the test instead of typing into the wrong box.
        var box = All<MaskedTextBox>(All<Vert1DPicker>(root).Single(p => p.Label == label)).Single();
        box.Focus();
        box.Text = text;
        // ValidateChildren runs the form's validation now, as leaving the box would, so the picker
        // parses the text before the test reads it or clicks.
        root.FindForm().ValidateChildren();
    }

    static void Click(Control root, string text)
    {
        var button = All<Button>(root).Single(b => b.Text == text);
        // Moving focus to the button first lets WinForms validate the control that held focus, as
        // a user's click would.
        button.Focus();
        button.PerformClick();
    }

    /// <summary>
    /// An assertion thrown inside the timer tick would not reach the test method, so it is parked
    /// here until Rethrow.
    /// </summary>
    static Exception failure;

    /// <summary>Runs act on the dialog of type T once its modal loop shows it; a failure cancels it.</summary>
    static void WhenShown<T>(Action<T> act) where T : Form
    {
        failure = null;
        // A WinForms timer ticks on the UI thread through whatever message loop is running,
        // including the modal one that blocks the test, so it can reach the dialog while the test
        // waits.
        var timer = new Timer { Interval = 50 };
        timer.Tick += (s, e) =>
        {
            // The form can be in OpenForms before it is visible; returning leaves the timer
            // running to retry 50 ms later.
            T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
            if (form == null) return;
            // Stopping before act means act runs once, even if its own work pumps messages and
            // lets another tick arrive.
            timer.Stop();
            // Setting DialogResult on a modally shown form closes it, so a failing act still
            // returns control to the test instead of leaving the dialog open.
            try { act(form); }
            catch (Exception ex) { failure = ex; form.DialogResult = DialogResult.Cancel; }
        };
        timer.Start();
    }

    static void Rethrow()
    {
        // Wraps rather than rethrows, so the assertion from inside the dialog appears as the inner
        // exception.
        if (failure != null) throw new Exception("in the dialog", failure);
    }

    /// <summary>
    /// Uses the current culture's formatting, so 2.5 is typed with the local decimal separator.
    /// </summary>
    static string S(double v) => v.ToString();

    [Fact]
    public void Lines2DFitMeasureAndIntersect()
    {
        // diag is y = x. Its distance from (0,2) is |0 − 2| / √2 = √2, and its foot is (1,1).
        var diag = Line2D.LinePer2Point(new PointD2D(0, 0), new PointD2D(2, 2));
        Assert.Equal(Math.Sqrt(2), diag.DistanceFromPoint(new PointD2D(0, 2)), 9);
        Near(new double[] { 1, 1 }, XY(diag.ProjectPoint(new PointD2D(0, 2))));
        // Read as ax + by + c = 0, these numbers give x + y = 2, which meets y = x at (1,1); both
        // intersection calls must agree.
        var anti = new Line2D(1, 1, -2);
        Near(new double[] { 1, 1 }, XY(Line2D.PointPer2Line(diag, anti)));
        var cross = diag.Intersect(anti);
        Near(new double[] { 1, 1 }, new double[] { cross.X, cross.Y });
        var perpendicular = new Line2D(diag.Normal, new PointD2D(0, 2));
        // A slope of −1 shows the line built from diag.Normal through (0,2) is y = 2 − x,
        // perpendicular to diag and meeting it at (1,1).
        Assert.Equal(-1, perpendicular.M, 9);
        Near(new double[] { 1, 1 }, XY(Line2D.PointPer2Line(diag, perpendicular)));

        // y = x through the origin, from many points: least squares (the default) and SVD
        var pts = Enumerable.Range(0, 10).Select(i => new PointD2D(i, i + (i % 2 == 0 ? 0.01 : -0.01))).ToArray();
        // Offsets alternate +0.01 and −0.01 around y = x, so both fitting methods must recover
        // slope 1 to two places and intercept 0 to one place.
        foreach (var line in new[] { new Line2D(pts), new Line2D(pts, Method.SVD, null) })
        {
            Assert.Equal(1, line.M, 2);
            Assert.Equal(0, line.Q, 1);
        }

        // y = 2x + 1 with three far outliers: RANSAC keeps the line
        var withOutliers = Enumerable.Range(0, 20).Select(i => new PointD2D(i, 2 * i + 1))
            .Concat(new[] { new PointD2D(3, 40), new PointD2D(8, -20), new PointD2D(15, 0) }).ToArray();
        // The 20 inliers lie exactly on y = 2x + 1, so six-place agreement shows that none of the
        // three outliers entered the fit.
        var ransac = new Line2D(withOutliers, Method.Ransac, new Ransac(0.1));
        Assert.Equal(2, ransac.M, 6);
        Assert.Equal(1, ransac.Q, 6);
    }

    [Fact]
    public void PlanesEstimatedMeasuredAndIntersected()
    {
        var clean = NoisyPlane(0);
        OnTruePlane(new PlaneEstimation(clean).Plane);
        OnTruePlane(new PlaneEstimation(clean, Method.SVD).Plane);
        // Three routes to the same plane: the default estimation, SVD, and the Plane constructor
        // taking the points directly.
        OnTruePlane(new Plane(clean));

        var noisy = NoisyPlane(6);
        // The outliers lie 5 / |(0.5, −0.2, −1)| ≈ 4.40 from the true plane, far beyond the 0.1
        // threshold, while the noise stays within 0.01.
        var ransac = new PlaneEstimation(noisy, Method.Ransac | Method.LeastSquares, 0.1);
        OnTruePlane(ransac.Plane);
        // 40 is the number of clean points NoisyPlane makes before the six outliers.
        Assert.Equal(40, ransac.pt.Length);
        OnTruePlane(new PlaneEstimation(noisy, Method.IterativeSVD, 1).Plane);

        // 2z − 2 = 0 is z = 1. The point at z = 4 lies 3 away, and the signed distance of (5,5,0)
        // is (0 − 2) / |(0,0,2)| = −1, negative below.
        var z1 = new Plane(0, 0, 2, -2);
        Assert.Equal(3, z1.DistanceFromPoint(new PointFloat3D(5, 5, 4)), 6);
        Assert.Equal(-1, z1.SignedDistanceFromPoint(new GroundPoint(5, 5, 0)), 9);
        Near(new double[] { 5, 6, 1 }, XYZ(z1.ProjectPoint(new GroundPoint(5, 6, 7))));
        // From (0,0,3) along (−1,−2,2), reaching z = 1 needs t = −1, giving (1,2,1).
        Near(new double[] { 1, 2, 1 }, XYZ(z1.IntersectionLine(new GroundPoint(0, 0, 3), new Versor3D(-1, -2, 2))));

        // Planes z = 1 and y = 1 meet in the line (x, 1, 1), which runs along x, so only the first
        // direction component may be ±1.
        z1.IntersectionPlane(new Plane(0, 2, 0, -2), out GroundPoint onBoth, out Versor3D along);
        Near(new double[] { 0, 1, 1 }, XYZ(onBoth));
        Assert.Equal(1, Math.Abs(along[0]), 9);

        // The plane through (0,0,1), (1,0,2), (0,1,1) is z = x + 1: rotated and moved to its
        // barycentre, its points lie on z = 0 around the origin.
        var tilted = new Plane(new GroundPoint(0, 0, 1), new GroundPoint(1, 0, 2), new GroundPoint(0, 1, 1));
        // Each point satisfies z = x + 1; their barycentre is (1.5, 1, 2.5).
        var onTilted = new[] { new GroundPoint(0, 0, 1), new GroundPoint(2, 0, 3), new GroundPoint(0, 3, 1), new GroundPoint(4, 1, 5) };
        // The rotation carries the plane's (A, B, C) normal onto the z axis, so the rotated plane
        // is horizontal.
        var up = tilted.RotationToXY().RotationMatrix * new[] { tilted.A, tilted.B, tilted.C };
        Assert.Equal(1, Math.Abs(up[2]), 6);
        var local = tilted.RototransToBaricentricXY(onTilted);
        var moved = onTilted.Select(p => local.Apply(p)).ToArray();
        Assert.All(moved, p => Assert.Equal(0, p.Z, 5));
        Assert.Equal(0, moved.Average(p => p.X), 5);
        Assert.Equal(0, moved.Average(p => p.Y), 5);
        // The first and third points are 3 apart; the move must keep that length, here compared
        // with the same 3 measured in 2D.
        Assert.Equal(PointD2D.Distance(new PointD2D(0, 0), new PointD2D(0, 3)), GroundPoint.Distance(moved[0], moved[2]), 5);
    }

    [Fact]
    public void Lines3DAndPolylinesFindClosestPointsAndCrossings()
    {
        var axis = Line3D.LinePer2Point(new PointFloat3D(0, 0, 0), new PointFloat3D(2, 0, 0));
        // The x axis is 5 from (3,3,4), since √(3² + 4²) = 5, with foot (3,0,0).
        Assert.Equal(5, axis.DistanceFromPoint(new PointFloat3D(3, 3, 4)), 5);
        Near(new double[] { 3, 0, 0 }, XYZ(axis.ProjectPoint(new PointFloat3D(3, 3, 4))), 5);
        var other = Line3D.LinePer2Point(new PointFloat3D(1, -1, 0), new PointFloat3D(1, 1, 0));
        Near(new double[] { 1, 0, 0 }, XYZ(Line3D.PointPer2Line(axis, other)), 5);
        // The line x = 1, z = 1 runs along y and passes 1 above the x axis without meeting it, so
        // Intersect gives null.
        Assert.Null(axis.Intersect(Line3D.LinePer2Point(new PointFloat3D(1, -1, 1), new PointFloat3D(1, 1, 1))));

        var zigzag = new Polyline2D(new[] { new PointD2D(0, 0), new PointD2D(2, 2), new PointD2D(4, 0) });
        // Read as 0x + 1y − 1 = 0, this is y = 1, which cuts the rising edge at x = 1 and the
        // falling edge at x = 3. OrderBy makes the check independent of the order of the hits.
        var hits = zigzag.Intersect(new Line2D(0, 1, -1));
        Assert.Equal(new[] { 1f, 3f }, hits.Select(h => h.X).OrderBy(x => x).ToArray());
        Assert.Equal(2, zigzag.Edges.Length);
        Assert.Equal(2, zigzag.NumberEdges);
        // An edge holds only the points on it; equal edges, either way round, hash alike
        Assert.False(zigzag.Edges[0].Contains(new PointD2D(1.5, 0.5)));
        Assert.True(zigzag.Edges[0].Contains(new PointD2D(1.5, 1.5)));
        // One entry in the set means Equals and GetHashCode ignore the direction of an edge.
        Assert.Single(new HashSet<Edge2D> { zigzag.Edges[0], new Edge2D(new PointD2D(2, 2), new PointD2D(0, 0)) });

        var path = new Polyline3D(new[] { new PointFloat3D(0, 0, 0), new PointFloat3D(10, 0, 0), new PointFloat3D(10, 10, 0) });
        // The nearest point to (12,4,0) is (10,4,0) on the second edge, 2 away. The progress is 10
        // along the first edge plus 4 along the second, giving 14, and an ID of 1 marks that
        // second edge.
        double d = path.DistanceFrom(new PointFloat3D(12, 4, 0), out double progress, out PointFloat3D foot, out Edge3D edge);
        Assert.Equal(2, d, 5);
        Assert.Equal(14, progress, 5);
        Near(new double[] { 10, 4, 0 }, XYZ(foot), 5);
        Assert.Equal(1, edge.ID);
        var crossings = path.Intersect(Line3D.LinePer2Point(new PointFloat3D(0, -5, 0), new PointFloat3D(10, 5, 0)));
        // The line y = x − 5 crosses the first edge at (5,0,0) and the second at (10,5,0), listed
        // in path order.
        Near(new double[] { 5, 0, 0, 10, 5, 0 }, crossings.SelectMany(XYZ).ToArray(), 5);
        Assert.Equal(2, path.NumberEdges);
        Assert.Single(new HashSet<Edge3D> { path.Edges[0], new Edge3D(new PointFloat3D(10, 0, 0), new PointFloat3D(0, 0, 0)) });
        Assert.Equal(path.Edges[1], path.Edges[1].Clone());
        // A zero-length edge has no direction, and its versor reports isNull instead of dividing
        // by zero.
        Assert.True(new Edge3D(new PointFloat3D(1, 2, 3), new PointFloat3D(1, 2, 3)).Versor.isNull);
        Assert.True(new Edge2D(new PointD2D(1, 2), new PointD2D(1, 2)).Versor.isNull);

        // Lines in a plane of constant X meet; a vertical edge is crossed only within its height
        var rising = Line3D.LinePer2Point(new PointFloat3D(0, 0, 1), new PointFloat3D(0, 1, 0));
        // In the plane x = 0, rising is z = 1 − y and meets the y axis at (0,1,0).
        Near(new double[] { 0, 1, 0 }, XYZ(Line3D.LinePer2Point(new PointFloat3D(0, 0, 0), new PointFloat3D(0, 2, 0)).Intersect(rising)), 5);
        var wall = new Polyline3D(new[] { new PointFloat3D(0, 0, 0), new PointFloat3D(0, 0, 2), new PointFloat3D(3, 0, 2) });
        // The line y = 0, z = 1 crosses the vertical edge from z = 0 to z = 2 at height 1. At z =
        // 5 it passes above the wall and finds nothing.
        Near(new double[] { 0, 0, 1 }, wall.Intersect(Line3D.LinePer2Point(new PointFloat3D(-1, 0, 1), new PointFloat3D(1, 0, 1))).SelectMany(XYZ).ToArray(), 5);
        Assert.Empty(wall.Intersect(Line3D.LinePer2Point(new PointFloat3D(-1, 0, 5), new PointFloat3D(1, 0, 5))));
    }

    [Fact]
    public void Line3DIntersect_LinesParallelInPlanGiveNoPoint()
    {
        var axis = Line3D.LinePer2Point(new PointFloat3D(0, 0, 0), new PointFloat3D(2, 0, 0));
        // Parallel lines with different offsets, y = 0, z = 0 and y = 3, z = 1, have no
        // intersection, so Intersect gives null.
        Assert.Null(axis.Intersect(Line3D.LinePer2Point(new PointFloat3D(0, 3, 1), new PointFloat3D(5, 3, 1))));
        var path = new Polyline3D(new[] { new PointFloat3D(0, 0, 0), new PointFloat3D(10, 0, 0), new PointFloat3D(10, 10, 0) });
        // y = 5 is parallel to the first edge, so the second edge gives the only crossing.
        var crossings = path.Intersect(Line3D.LinePer2Point(new PointFloat3D(0, 5, 0), new PointFloat3D(20, 5, 0)));
        Near(new double[] { 10, 5, 0 }, crossings.SelectMany(XYZ).ToArray(), 5);
    }

    [Fact]
    public void PolygonsClassifyIntersectUniteAndDraw()
    {
        // By the shoelace formula these points in the given order enclose −4. The asserted
        // positive area therefore shows that PolygonD2D stores its points counter-clockwise.
        var clockwise = Poly(0, 0, 0, 2, 2, 2, 2, 0);
        Assert.True(Area(clockwise) > 0);
        Assert.Equal(Convexity.Convex, clockwise.Convexity);
        // An L of area 5. (2,2) lies in its notch, and (3, 0.5) lies on its right edge and still
        // counts as contained.
        var ell = Poly(0, 0, 3, 0, 3, 1, 1, 1, 1, 3, 0, 3);
        Assert.Equal(Convexity.Concave, ell.Convexity);
        Assert.True(ell.Contains(new PointD2D(0.5, 2.5)));
        Assert.False(ell.Contains(new PointD2D(2, 2)));
        Assert.True(ell.Contains(new PointFloat2D(3f, 0.5f)));
        Assert.Equal(9, ell.BoundingSquare.Area, 9);
        // The cut along y = 0.5 runs from x = −1 to x = 4; only the stretch from 0 to 3 lies
        // inside the L, a total length of 3.
        ell.BSP.GetPartition(new Edge2D(new PointD2D(-1, 0.5), new PointD2D(4, 0.5)), out Edge2D[] inside, out _, out _, out _);
        Assert.Equal(3, inside.Sum(e => e.Length), 9);

        PolygonD2D a = Square(0, 0, 2), b = Square(1, 1, 2);
        var inter = PolygonD2D.Intersect(a, b).Single();
        // The squares overlap in [1,2]², area 1; their union has area 4 + 4 − 1 = 7, and (2.5,
        // 0.5) lies in neither.
        Assert.Equal(1, Area(inter), 9);
        Assert.True(inter.Contains(new PointD2D(1.5, 1.5)));
        var union = PolygonD2D.Union(a, b).Single();
        Assert.Equal(7, Area(union), 9);
        Assert.True(union.Contains(new PointD2D(2.5, 2.5)) && union.Contains(new PointD2D(0.5, 0.5)));
        Assert.False(union.Contains(new PointD2D(2.5, 0.5)));

        var triangle = Poly(10, 20, 30, 20, 20, 30);
        using var bmp = new Bitmap(100, 100);
        using (var g = Graphics.FromImage(bmp))
            triangle.Draw(g, true);
        // scaled by 5 from its bounding square's corner: the sides run through (25, 25) and (75, 25)
        Func<int, int, bool> blueNear = (x, y) => Enumerable.Range(-1, 3).Any(d => bmp.GetPixel(x + d, y).B == 255);
        Assert.True(blueNear(25, 25) && blueNear(75, 25));
        Assert.False(blueNear(50, 25));
    }

    [Fact]
    public void Transforms2DApplyInvertAndCompose()
    {
        var shift = new Translation2D(10, 0);
        var quarter = new Rotation2D(Math.PI / 2);
        var helmert = new Helmert2D(new double[] { 1, 2 }, Math.PI / 2, 2);
        var affine = new Affine2D(1, 2, 0, 3, 0, 4);
        var homography = new Homography2D(new Matrix(new double[,] { { 1, 0, 0 }, { 0, 1, 0 }, { 0.1, 0, 1 } }));
        var cases = new (Transform2D t, double[] from, double[] to)[]
        {
            (shift, new double[] { 1, 2 }, new double[] { 11, 2 }),
            (quarter, new double[] { 1, 0 }, new double[] { 0, 1 }),
            (helmert, new double[] { 0, 0 }, new double[] { -4, 2 }),
            (affine, new double[] { 1, 1 }, new double[] { 3, 7 }),
            (homography, new double[] { 10, 0 }, new double[] { 5, 0 }),
        };
        foreach (var (t, from, to) in cases)
        {
            Near(to, t.Apply(from[0], from[1]));
            Near(from, t.ApplyInverse(to[0], to[1]));
        }

        Transform2D shiftThenTurn = shift * quarter;
        Assert.IsType<RotoTraslation2D>(shiftThenTurn);
        // Shifting (1,0) gives (11,0), and the quarter turn then gives (0,11), so a * b applies a
        // first.
        Near(new double[] { 0, 11 }, shiftThenTurn.Apply(1, 0));
        Assert.IsType<Helmert2D>(helmert * quarter);
        Assert.IsType<Affine2D>(affine * shift);
        Assert.IsType<Homography2D>(homography * affine);

        var p2 = Enumerable.Range(0, 12).Select(i => new PointFloat2D(i, i * i % 7)).ToArray();
        // The first ten points move by (5, −3) and the last two by (−40, 9); with a 0.5 threshold
        // RANSAC must keep the ten and return (5, −3).
        var p1 = p2.Select((p, i) => i < 10 ? new PointFloat2D(p.X + 5, p.Y - 3) : new PointFloat2D(p.X - 40, p.Y + 9)).ToArray();
        var estimate = new Translation2DEstimation(p1, p2, new Ransac(0.5));
        Near(new double[] { 5, -3 }, estimate.Translation.Translation, 5);
    }

    [Fact]
    public void DeformationGeneratorsFillTheirFieldAndFollowChanges()
    {
        var grid = Grid(2, 3);
        var move = new Translation(2, -1);
        var field = move.GetDisplacement(grid);
        Assert.Equal(2, field.FieldX[1, 2]);
        Assert.Equal(-1, field.FieldY[0, 0]);
        move.TranslationX = 5;
        // A changed parameter shows up in the next GetDisplacement on the same grid.
        Assert.Equal(5, move.GetDisplacement(grid).FieldX[1, 2]);

        var turn = new Rotation(0, 0, 90);
        field = turn.GetDisplacement(grid);
        // For cell [0,1], the point (1,0) goes to (0,−1) at 90° and to (−1,0) at 180°, giving
        // displacements (−1,−1) and (−2,0).
        Assert.Equal(-1, field.FieldX[0, 1], 9);
        Assert.Equal(-1, field.FieldY[0, 1], 9);
        turn.Angle = 180;
        Assert.Equal(-2, turn.GetDisplacement(grid).FieldX[0, 1], 9);

        var scale = new Scale(1, 0, 2, 3);
        // The values fit a displacement of (coordinate − centre) × (factor − 1). Cell [0,2] gives
        // (2 − 1) × (2 − 1) = 1, and cell [1,0] gives (1 − 0) × (3 − 1) = 2.
        Assert.Equal(1, scale.GetDisplacement(grid).FieldX[0, 2]);
        Assert.Equal(2, scale.GetDisplacement(grid).FieldY[1, 0]);
        scale.ScaleX = 4;
        scale.CenterY = 1;
        // With ScaleX 4, the same cell gives (2 − 1) × 3 = 3. With CenterY 1, cell [0,0] gives (0
        // − 1) × 2 = −2.
        Assert.Equal(3, scale.GetDisplacement(grid).FieldX[0, 2]);
        Assert.Equal(-2, scale.GetDisplacement(grid).FieldY[0, 0]);

        var quad = new QuadricDeformation(0, 0, new QuadricParam(1, 0, 0, 0, 0, 0), new QuadricParam(0, 1, 0, 0, 0, 2));
        field = quad.GetDisplacement(grid);
        // The first Dx parameter multiplies x²: cell [1,2] (x = 2) gives 4, and moving the centre
        // to x = 1 gives (2 − 1)² = 1.
        Assert.Equal(4, field.FieldX[1, 2]);
        Assert.Equal(4, field.FieldY[1, 2]);
        quad.CenterX = 1;
        Assert.Equal(1, quad.GetDisplacement(grid).FieldX[1, 2]);
        quad.DyParameters = new QuadricParam(0, 0, 0, 0, 0, 7);
        // With only the sixth parameter set, FieldY is that constant in every cell.
        Assert.Equal(7, quad.GetDisplacement(grid).FieldY[0, 0]);

        var node = quad.GetTransformationNode("1. ");
        Assert.Equal("1. Quadric Displacement", node.Text);
        // Child 1 of the node holds the Dy parameters, and its sixth child names the constant f.
        Assert.Equal("f: 7", node.Nodes[1].Nodes[5].Text);
        Assert.Equal("Scale X: 4", scale.GetTransformationNode("").Nodes[1].Text);
        Assert.Same(turn, turn.GetTransformationTag().Generator);
    }

    [Fact]
    public void DeformationDialogsHandTypedValuesToTheGenerators()
    {
        // WhenShown is armed before SetTranslation because that call shows the dialog modally and
        // blocks until it closes.
        WhenShown<TranslationDialog>(d => { Type(d, "Translation X:", S(2.5)); Type(d, "Translation Y:", "-4"); Click(d, "OK"); });
        var move = Translation.SetTranslation();
        Rethrow();
        Assert.Equal(new[] { 2.5, -4 }, new[] { move.TranslationX, move.TranslationY });

        var grid = Grid(1, 2);
        move.GetDisplacement(grid);
        // The reopened dialog starts from the current values. The new value then reaches a field
        // first built at 350.
        WhenShown<TranslationDialog>(d => { Assert.Equal(2.5, d.TranslationX); Type(d, "Translation X:", "7"); Click(d, "OK"); });
        move.ChangeParameters();
        Rethrow();
        Assert.Equal(7, move.GetDisplacement(grid).FieldX[0, 1]);

        WhenShown<RotationDialog>(d => { Type(d, "Center X:", "3"); Type(d, "Rotation (deg):", "45"); Click(d, "OK"); });
        var turn = Rotation.SetRotation();
        Rethrow();
        // Center Y was not typed and keeps its default of 0.
        Assert.Equal(new[] { 3.0, 0, 45 }, new[] { turn.CenterX, turn.CenterY, turn.Angle });

        WhenShown<ScaleDialog>(d => { Type(d, "Scale X:", "2"); Type(d, "Scale Y:", "3"); Click(d, "OK"); });
        var scale = Scale.SetScale();
        Rethrow();
        Assert.Equal(new[] { 2.0, 3 }, new[] { scale.ScaleX, scale.ScaleY });

        WhenShown<QuadDeformDialog>(d =>
        {
            // Both sub-panels use the same picker labels, so each search is confined to the panel
            // found by name.
            Type(d.Controls.Find("QuadDx", true)[0], "a (x²):", "1");
            Type(d.Controls.Find("QuadDy", true)[0], "f:", "6");
            Click(d, "OK");
        });
        var quad = QuadricDeformation.SetQuadricDeformation();
        Rethrow();
        Assert.Equal(new[] { 1.0, 6 }, new[] { quad.DxParameters.X2, quad.DyParameters.C });
        Assert.Equal(6, quad.GetDisplacement(grid).FieldY[0, 0]);

        // A value the box has to repair raises Error, and Enter (OK) then leaves the dialog open
        bool error = false;
        // Abort and false are start values that the dialog code must overwrite, so the assertions
        // show that the lambda ran.
        DialogResult afterOk = DialogResult.Abort;
        WhenShown<ScaleDialog>(d =>
        {
            Type(d, "Scale X:", "2x");
            error = All<Vert1DPicker>(d).Single(p => p.Label == "Scale X:").Error;
            // After the error, OK leaves DialogResult at None and the dialog open; only Cancel
            // closes it, and SetScale then returns null.
            d.AcceptButton.PerformClick();
            afterOk = d.DialogResult;
            Click(d, "Cancel");
        });
        Assert.Null(Scale.SetScale());
        Rethrow();
        Assert.True(error);
        Assert.Equal(DialogResult.None, afterOk);
    }

    [Fact]
    public void PointSetStatisticsAndPointFileTypes()
    {
        var pts = new[] { new PointFloat3D(1, 2, 3), new PointFloat3D(3, 2, 5), new PointFloat3D(5, 2, 10) };
        // Mean (3,2,6) and median (3,2,5). RMS per coordinate: x gives √((1 + 9 + 25) / 3) and z
        // gives √((9 + 25 + 100) / 3).
        Near(new double[] { 3, 2, 6 }, XYZ(pts.CoordinatesAverage()), 5);
        Near(new double[] { 3, 2, 5 }, XYZ(pts.CoordinatesMedian()), 5);
        Near(new double[] { Math.Sqrt(35 / 3.0), 2, Math.Sqrt(134 / 3.0) }, XYZ(pts.CoordinatesRMSE()), 4);
        // Deviations (−2,0,2) and (−3,−1,4) are divided by n = 3, not n − 1. The float points are
        // checked to fewer places than the double GroundPoints.
        Near(new double[] { Math.Sqrt(8 / 3.0), 0, Math.Sqrt(26 / 3.0) }, XYZ(pts.CoordinatesStdDev()), 3);
        var ground = pts.Select(p => new GroundPoint(p)).ToArray();
        Near(new double[] { 3, 2, 6 }, XYZ(ground.CoordinatesAverage()));
        Near(new double[] { 3, 2, 5 }, XYZ(ground.CoordinatesMedian()));
        Near(new double[] { Math.Sqrt(8 / 3.0), 0, Math.Sqrt(26 / 3.0) }, XYZ(ground.CoordinatesStdDev()), 5);
        Near(new double[] { Math.Sqrt(35 / 3.0), 2, Math.Sqrt(134 / 3.0) }, XYZ(ground.CoordinatesRMSE()), 5);
        var mean = new[] { new Rotation3D(0.1, 0.2, 0.3), new Rotation3D(0.3, 0.4, 0.5) }.AverageRotation();
        // For these angles the average rotation equals the component-wise mean.
        Near(new[] { 0.2, 0.3, 0.4 }, new[] { mean.Omega, mean.Fi, mean.Kappa });

        // Extensions match without regard to case, and the same ".stl" is unknown for 2D but
        // binary for 3D.
        Assert.Equal(Point2DFileType.Text, GeometryCommon.Check2DPointFileType(".TXT"));
        Assert.Equal(Point2DFileType.Proprietary, GeometryCommon.Check2DPointFileType(".ipd"));
        Assert.Equal(Point2DFileType.Unknown, GeometryCommon.Check2DPointFileType(".stl"));
        Assert.Equal(Point3DFileType.Binary, GeometryCommon.Check3DPointFileType(".stl"));
        Assert.Equal(Point3DFileType.Text, GeometryCommon.Check3DPointFileType(".asc"));
        Assert.Equal(Point3DFileType.Proprietary, GeometryCommon.Check3DPointFileType(".GPD"));
    }

    [Fact]
    public void EstimationConstraintsResidualsAndFailures()
    {
        // The least-squares constraint is on the norm: parameters that sum to zero still come out
        var level = new PlaneEstimation(new[] { new PointFloat3D(0, 0, 1), new PointFloat3D(1, 0, 1), new PointFloat3D(0, 1, 1), new PointFloat3D(1, 1, 1) }).Plane;
        // The points fit 0x + 0y + Cz + D = 0 with D = −C, which is z = 1.
        Assert.Equal(-1, level.D / level.C, 6);
        Assert.Equal(0, Math.Abs(level.A / level.C) + Math.Abs(level.B / level.C), 5);

        // After RANSAC and least squares the residuals are those of the final plane
        var est = new PlaneEstimation(NoisyPlane(6), Method.Ransac | Method.LeastSquares, 0.1);
        for (int i = 0; i < est.pt.Length; i++)
            Assert.Equal(est.Plane.DistanceFromPoint(est.pt[i]), est.Residuals[i, 0], 9);
        // Residuals asked for where no estimation was kept are none, not a failure
        Assert.True(new Line2D(1, -1, 0) { CheckEstimation = true }.Residuals.isNull);
        Assert.True(new Plane(NoisyPlane(0)) { CheckEstimation = true }.Residuals.isNull);

        // Iterative SVD: the third pass (fit with the two points below) raises the mean residual
        // and is rejected, so the result stays the second pass's plane z = 0.
        var pts = new List<PointFloat3D>();
        // A 5 × 4 grid gives 20 points on z = 0. Together with the two at −0.9, that accounts for
        // the 22 asserted below, while the point at z = 10 is not among them.
        for (int x = 0; x <= 40; x += 10)
            for (int y = 0; y <= 30; y += 10)
                pts.Add(new PointFloat3D(x, y, 0));
        pts.AddRange(new[] { new PointFloat3D(20, 15, -0.9), new PointFloat3D(20, 15, -0.9), new PointFloat3D(20, 15, 10) });
        var iterative = new PlaneEstimation(pts, Method.IterativeSVD, 1);
        Assert.Equal(0, iterative.Plane.DistanceFromPoint(new PointFloat3D(0, 0, 0)), 5);
        Assert.Equal(22, iterative.pt.Length);

        // RANSAC that runs out of iterations (no three of 70 random points share a plane) keeps
        // the plane of its best sample
        var r = new Random(5);
        var scattered = Enumerable.Range(0, 70).Select(i => new PointFloat3D(r.NextDouble() * 100, r.NextDouble() * 100, r.NextDouble() * 100)).ToArray();
        // (samples drawn from a seeded generator, so that the best sample is the same in every run)
        var sampler = new Random(7);
        var exhaustedRansac = new Ransac(1e-6);
        // Shuffling and taking three guarantees three distinct indices, and the seeded sampler
        // makes the draw repeatable.
        exhaustedRansac.GetRandomIndex += () => Enumerable.Range(0, 70).OrderBy(i => sampler.Next()).Take(3).ToArray();
        var exhausted = new PlaneEstimation(scattered, Method.Ransac | Method.LeastSquares, exhaustedRansac);
        Assert.Equal(RansacResults.MaximumIterationReached, exhausted.Ransac.Result);
        // 3 is the size of one sample, and the final plane passes through all three.
        Assert.Equal(3, exhausted.pt.Length);
        Assert.All(exhausted.pt, p => Assert.True(exhausted.Plane.DistanceFromPoint(p) < 1e-3));

        // The same for a line: after the warning the line runs through its best sample
        var scattered2D = Enumerable.Range(0, 300).Select(i => new PointD2D(r.NextDouble() * 100, r.NextDouble() * 100)).ToArray();
        var warned = new List<string>();
        // The fit shows its warning modally and blocks the test. This timer closes each visible
        // form whose type is named MessageBoxForm and records its caption.
        var closer = new Timer { Interval = 100 };
        closer.Tick += (s, e) =>
        {
            foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.GetType().Name == "MessageBoxForm").ToList())
            {
                warned.Add(box.Text);
                box.Close();
            }
        };
        closer.Start();
        var fitted = new Line2D(scattered2D, Method.Ransac, new Ransac(1e-9));
        closer.Stop();
        Assert.Equal(new[] { "Warning!!!" }, warned);
        // Only the two sampled points lie within 1e-9 of the line.
        Assert.Equal(2, scattered2D.Count(p => fitted.DistanceFromPoint(p) < 1e-9));

        // xUnit's Throws<Exception> demands exactly Exception, not a subclass. The cases are: one
        // point for a line, DLT for a line, two points for a plane, three coefficients for a
        // plane, and TLS for plane estimation.
        Assert.Throws<Exception>(() => new Line2D(new[] { new PointD2D(1, 1) }));
        Assert.Throws<Exception>(() => new Line2D(new[] { new PointD2D(1, 1), new PointD2D(2, 2) }, Method.DLT, null));
        Assert.Throws<Exception>(() => new Plane(new[] { new PointFloat3D(1, 1, 1), new PointFloat3D(2, 2, 2) }));
        Assert.Throws<Exception>(() => new Plane(new double[] { 1, 2, 3 }));
        Assert.Throws<Exception>(() => new PlaneEstimation(NoisyPlane(0), Method.TLS));
    }

    [Fact]
    public void PolygonBooleansFollowEveryKindOfCrossing()
    {
        // A repeated first point closes the list without an extra edge
        var closed = Poly(0, 0, 2, 0, 2, 2, 0, 2, 0, 0);
        // Four edges, not five, and the same area as the plain square. Negate reverses the
        // orientation, so its area turns negative.
        Assert.Equal(4, closed.NumberEdges);
        Assert.Equal(Area(Square(0, 0, 2)), Area(closed), 9);
        Assert.True(Area(PolygonD2D.Negate(closed)) < 0);

        // Two bars crossing: every edge piece inside runs between two crossings
        var plus = PolygonD2D.Intersect(Poly(0, 1, 4, 1, 4, 2, 0, 2), Poly(1, 0, 2, 0, 2, 4, 1, 4)).Single();
        // The bars 0..4 × 1..2 and 1..2 × 0..4 overlap in [1,2]², area 1; their union has area 4 +
        // 4 − 1 = 7.
        Assert.Equal(1, Area(plus), 9);
        var cross = PolygonD2D.Union(Poly(0, 1, 4, 1, 4, 2, 0, 2), Poly(1, 0, 2, 0, 2, 4, 1, 4)).Single();
        Assert.Equal(7, Area(cross), 9);
        // the union is an ordinary (counter-clockwise) polygon that takes part in further operations
        Assert.Equal(1.75, Area(PolygonD2D.Intersect(cross, Poly(1.5, 1.5, 5, 1.5, 5, 3, 1.5, 3)).Single()), 9);

        // A whole edge inside the other polygon, from either side
        foreach (var pair in new[] { (Square(0, 0, 4), Poly(1, 1, 3, 1, 3, 5, 1, 5)), (Poly(1, 1, 3, 1, 3, 5, 1, 5), Square(0, 0, 4)) })
        {
            var inside = PolygonD2D.Intersect(pair.Item1, pair.Item2).Single();
            // The overlap is 1..3 × 1..4, area 6. The rectangle's bottom edge lies wholly inside
            // the square, and the check runs with either argument first.
            Assert.Equal(6, Area(inside), 9);
            Assert.True(inside.Contains(new PointD2D(2, 3.9)) && !inside.Contains(new PointD2D(0.5, 2)));
        }

        var rest = PolygonD2D.Difference(Square(0, 0, 2), Square(1, 1, 2)).Single();
        Assert.Equal(3, Area(rest), 9);
        // The difference has area 4 − 1 = 3; the exclusive or adds the two leftovers, 3 + 3,
        // summed over however many polygons it returns.
        Assert.Equal(6, PolygonD2D.ExclusiveOr(Square(0, 0, 2), Square(1, 1, 2)).Sum(p => Area(p)), 9);
    }

    [Fact]
    public void TransformMatricesKeepTheirInverse()
    {
        var t = new Translation2D();
        t.TransfMatrix = new Translation2D(10, 0).TransfMatrix;
        // Setting the matrix also updates the inverse, and so does changing TranslationY
        // afterwards.
        Near(new double[] { 0, 0 }, t.ApplyInverse(10, 0));
        t.TranslationY = 3;
        Near(new double[] { 0, 0 }, t.ApplyInverse(10, 3));
        var r = new Rotation2D { Rotation = Math.PI };
        Near(new double[] { -1, 0 }, r.ApplyInverse(1, 0));
        Assert.Equal(Math.PI, r.Rotation, 9);

        // ArgumentException is demanded exactly for wrongly sized matrices; a rotation matrix
        // given to Translation2D raises plain Exception.
        Assert.Throws<ArgumentException>(() => t.TransfMatrix = new Matrix(2, 2));
        Assert.Throws<ArgumentException>(() => new Affine2D(new Matrix(4, 4)));
        Assert.Throws<Exception>(() => new Translation2D(new Rotation2D(1).TransfMatrix));
    }

    [Fact]
    public void DisplacementFieldsRefillForTheirGrid()
    {
        var move = new Translation(4, 1);
        var field = move.GetDisplacement(Grid(1, 1));
        // A new grid set on the field it handed out is refilled by the generator
        field.FieldX = new Matrix(2, 2);
        // Replacing FieldX alone leaves it unfilled; once FieldY is replaced too, both are
        // refilled with (4, 1).
        Assert.Equal(0, field.FieldX[1, 1]);
        field.FieldY = new Matrix(2, 2);
        Assert.Equal(4, field.FieldX[1, 1]);
        Assert.Equal(1, field.FieldY[1, 0]);
        // Another grid gives another field of that shape; the same grid keeps it
        var wide = move.GetDisplacement(Grid(3, 5));
        Assert.Equal(5, wide.FieldX.N);
        // N counts columns. A new grid of the same shape returns the same field object, so the
        // field is reused by shape, not by grid instance.
        Assert.Same(wide, move.GetDisplacement(Grid(3, 5)));

        // Cancel leaves the parameters and the field as they were
        WhenShown<ScaleDialog>(d => { Type(d, "Scale X:", "9"); Click(d, "Cancel"); });
        var scale = new Scale(0, 0, 2, 1);
        scale.ChangeParameters();
        Rethrow();
        Assert.Equal(2, scale.ScaleX);
        // After Cancel, ScaleX is still 2, so cell [0,1] gives (1 − 0) × (2 − 1) = 1.
        Assert.Equal(1, scale.GetDisplacement(Grid(1, 2)).FieldX[0, 1]);
    }
}
