using System.Linq;
using Geometry;
using Xunit;

public class GeometrySurfaceEdgeTests
{
    static PointD2D P(double x, double y) => new PointD2D(x, y);

    [Fact]
    public void Edge3DDistanceFrom_ProjectionFarBeyondTheEndStaysPositive()
    {
        var edge = new Edge3D(new PointFloat3D(10, 0, 0), new PointFloat3D(10, 10, 0));
        edge.DistanceFrom(new PointFloat3D(10, 25, 0), out PointFloat3D foot, out double along, true);
        Assert.Equal(25, along, 5);
        var path = new Polyline3D(new[] { new PointFloat3D(0, 0, 0), new PointFloat3D(10, 0, 0), new PointFloat3D(10, 10, 0) });
        Assert.Equal(15, path.DistanceFrom(new PointFloat3D(10, 25, 0), out double progress, out foot, out _), 5);
        Assert.Equal(20, progress, 5);
    }

    [Fact]
    public void BinarySpacePartition_PutsCollinearOverlapsByDirectionAndLeftoversOnce()
    {
        PointD2D[] c = { P(0, 0), P(2, 0), P(2, 2), P(0, 2) };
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
            Assert.Equal(overlap, Assert.Single(sameWay ? same : diff));
            Assert.Empty(sameWay ? diff : same);
            Assert.Empty(left);
            Assert.Equal(leftover, Assert.Single(right));
        }
    }
}
