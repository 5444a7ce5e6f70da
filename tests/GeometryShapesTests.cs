using System;
using System.Drawing;
using System.Linq;
using Geometry;
using Xunit;

public class GeometryShapesTests
{
    static PolygonD2D Square(double x, double y, double s) =>
        new PolygonD2D(new[] { new PointD2D(x, y), new PointD2D(x + s, y), new PointD2D(x + s, y + s), new PointD2D(x, y + s) });

    static PolygonD2D Rect(double x, double y, double w, double h) =>
        new PolygonD2D(new[] { new PointD2D(x, y), new PointD2D(x + w, y), new PointD2D(x + w, y + h), new PointD2D(x, y + h) });
    static void Dump(string s, PolygonD2D[] ps) { foreach (var p in ps) Console.WriteLine(s + ": " + string.Join(" ", p.Points.Select(q => $"({q.X},{q.Y})"))); }

    static double Area(PolygonD2D p)
    {
        var q = p.Points;
        double a = 0;
        for (int i = 0; i < q.Length; i++)
            a += q[i].X * q[(i + 1) % q.Length].Y - q[(i + 1) % q.Length].X * q[i].Y;
        return Math.Abs(a) / 2;
    }

    // Job 4
    [Fact]
    public void PolygonsIntersectUniteAndDraw()
    {
        Dump("I", PolygonD2D.Intersect(Rect(0, 1, 4, 1), Rect(1, 0, 1, 4)));
        Dump("U", PolygonD2D.Union(Rect(0, 1, 4, 1), Rect(1, 0, 1, 4)));
        Dump("Itri", PolygonD2D.Intersect(Square(0, 0, 2), new PolygonD2D(new[] { new PointD2D(1, -1), new PointD2D(3, 1), new PointD2D(1, 3) })));
        Dump("Utri", PolygonD2D.Union(Square(0, 0, 2), new PolygonD2D(new[] { new PointD2D(1, -1), new PointD2D(3, 1), new PointD2D(1, 3) })));
        PolygonD2D a = Square(0, 0, 2), b = Square(1, 1, 2);
        var inter = PolygonD2D.Intersect(a, b);
        foreach (var p in inter) Console.WriteLine("I: " + string.Join(" ", p.Points.Select(q => $"({q.X},{q.Y})")));
        var uni = PolygonD2D.Union(a, b);
        foreach (var p in uni) Console.WriteLine("U: " + string.Join(" ", p.Points.Select(q => $"({q.X},{q.Y})")));
    }
}
