/*
 * Tests two estimated-observation wrappers and the name-matched 2.5D transform. Residuals set
 * after construction are added to the raw readings, and unset residuals leave the raw values
 * unchanged. Level observations reverse by swapping their ends, while total-station shots refuse
 * to reverse. Transform2_5D pairs source and target points by name and reports per-pair residuals
 * in millimetres.
 */
using System;
using System.Linq;
using CompensaMisure;
using Geometry;
using Pirates;
using TotalStation2Calge;
using Xunit;

public class TotalStationTests
{
    /// <summary>
    /// Shared instances, so Assert.Same can check that wrappers and Reverse keep the very same
    /// point objects.
    /// </summary>
    static readonly Point A = new Point(), B = new Point();
    static readonly Station S1 = new Station();

    static LevelObservation Level() => new LevelObservation
    {
        PointBackward = A, PointForward = B, HeightBackward = 1.500, HeightForward = 1.200,
        DistanceBack = 30, DistanceForward = 25, LevellingLine = 4
    };

    [Fact]
    public void LevelEstimatedObservation_AddsTheResidualToDeltaZAndHeights()
    {
        var obs = new LevelEstimatedObservation(Level());
        // Raw DeltaZ is 1.500 − 1.200 = 0.3 m, so +2 mm gives 0.302. The residual is split half to
        // each reading: backward 1.501, forward 1.199.
        obs.EstimatedResiduals.DeltaZ_mm = 2;
        obs.EstimatedResiduals.SqmDeltaZ_mm = 0.5;

        Assert.Equal(0.302, obs.DeltaZ, 12);
        Assert.Equal(1.501, obs.HeightBackward, 12);
        Assert.Equal(1.199, obs.HeightForward, 12);
        // Distance is the sum of both sight lengths: 30 + 25.
        Assert.Equal(55, obs.Distance);
        // Residual over its sigma: 2 / 0.5 = 4.
        Assert.Equal(4, obs.EstimatedResiduals.VoverSigmavDeltaZ);

        var rev = (LevelEstimatedObservation)obs.Reverse();
        Assert.Same(B, rev.PointBackward);
        Assert.Same(A, rev.PointForward);
        Assert.Equal(-0.302, rev.DeltaZ, 12);
        Assert.Equal(1.199, rev.HeightBackward, 12);
        Assert.Equal(1.501, rev.HeightForward, 12);
        // Reversing swaps the two sight distances but keeps the levelling line number.
        Assert.Equal((30.0, 25.0, 4), (rev.DistanceForward, rev.DistanceBack, rev.LevellingLine));
    }

    [Fact]
    public void LevelEstimatedObservation_NotYetEstimated_GivesTheOriginalValues()
    {
        var obs = new LevelEstimatedObservation(Level());
        var rev = (LevelEstimatedObservation)obs.Reverse();

        Assert.Equal(0.3, obs.DeltaZ, 12);
        Assert.Equal((1.5, 1.2), (obs.HeightBackward, obs.HeightForward));
        // An unset residual stays null through Reverse instead of becoming zero.
        Assert.Null(rev.EstimatedResiduals.DeltaZ_mm);
        Assert.Equal(-0.3, rev.DeltaZ, 12);
        // With no residual the ratio reads 0 rather than failing.
        Assert.Equal(0, obs.EstimatedResiduals.VoverSigmavDeltaZ);
    }

    static TotalStationObservation Shot() => new TotalStationObservation
    {
        PointFrom = S1, PointTo = B, ReflectorHeight = 1.6,
        AzimuthAngle = 123.4567, ZenithAngle = 99.5, SlopeDistance = 50.0, HorizontalDistance = 49.9985, VerticalDistance = 0.3927
    };

    [Fact]
    public void TotalStationEstimatedObservation_AddsCcToAnglesAndMmToDistances()
    {
        var obs = new TotalStationEstimatedObservation(Shot());
        obs.EstimatedResiduals.AzimuthAngle_cc = 12;
        obs.EstimatedResiduals.ZenithAngle_cc = -5;
        obs.EstimatedResiduals.SlopeDistance_mm = 3;
        obs.EstimatedResiduals.HorizontalDistance_mm = -2;
        obs.EstimatedResiduals.VerticalDistance_mm = 1;

        // Angles gain residual × 0.0001 (12 → +0.0012, −5 → −0.0005), and distances gain mm /
        // 1000.
        Assert.Equal(123.4579, obs.AzimuthAngle, 10);
        Assert.Equal(99.4995, obs.ZenithAngle, 10);
        Assert.Equal(50.003, obs.SlopeDistance, 10);
        Assert.Equal(49.9965, obs.HorizontalDistance, 10);
        Assert.Equal(0.3937, obs.VerticalDistance, 10);
        Assert.Same(S1, obs.PointFrom);
        Assert.Same(B, obs.PointTo);
        Assert.Equal(1.6, obs.ReflectorHeight);
        Assert.True(obs.EnabledXY && obs.EnabledZ);
    }

    [Fact]
    public void TotalStationEstimatedObservation_NotYetEstimated_GivesTheOriginalValues()
    {
        var obs = new TotalStationEstimatedObservation(Shot());

        Assert.Equal((123.4567, 99.5), (obs.AzimuthAngle, obs.ZenithAngle));
        Assert.Equal((50.0, 49.9985, 0.3927), (obs.SlopeDistance, obs.HorizontalDistance, obs.VerticalDistance));
        // Unlike the level wrapper, a total-station observation cannot be reversed.
        Assert.Throws<NotSupportedException>(() => obs.Reverse());
    }

    static GroundPoint P(string name, double x, double y, double z) => new GroundPoint(x, y, z) { Name = name };

    /// <summary>Target = 2·R(30°)·source + (100, 200), heights + 5.</summary>
    static GroundPoint Mapped(GroundPoint p)
    {
        // c = √3 and s = 1, giving scale 2 and a 30° counterclockwise rotation.
        double c = 2 * Math.Cos(Math.PI / 6), s = 2 * Math.Sin(Math.PI / 6);
        return P(p.Name, c * p.X - s * p.Y + 100, s * p.X + c * p.Y + 200, p.Z + 5);
    }

    [Fact]
    public void Transform2_5D_FromNamedPairs_GivesEachPairsResiduals()
    {
        // "free" has no target and "other" has no source, so only 1–4 form pairs and only they get
        // residuals.
        var source = new[] { P("1", 0, 0, 10), P("2", 10, 0, 11), P("3", 10, 10, 12), P("4", 0, 10, 13), P("free", 5, 5, 0) };
        var target = source.Take(4).Select(Mapped).ToList();
        target[2].X += 0.004;      // 4 mm off on one point
        target[0].Z += 0.004;      // and 4 mm high on another
        target.Add(P("other", 1, 1, 1));

        var t = new Transform2_5D(source, target);

        Assert.Equal(new[] { "1", "2", "3", "4" }, t.Residuals.Keys.OrderBy(k => k));
        Assert.Equal("3", t.Residuals["3"].Name);
        // least squares: residuals sum to zero, and the off point has the largest
        Assert.Equal(0, t.Residuals.Values.Sum(r => r.X_mm), 9);
        Assert.Equal(0, t.Residuals.Values.Sum(r => r.Y_mm), 9);
        Assert.Equal("3", t.Residuals.Values.OrderBy(r => r.X_mm * r.X_mm + r.Y_mm * r.Y_mm).Last().Name);
        // Of the 4 mm X error at one square corner, the fit absorbs half and leaves 2 mm on that
        // point.
        Assert.Equal(2, t.Residuals["3"].X_mm, 6);   // a square's corner has redundancy 1/2
        // The 4 mm height error on point 1 raises the fitted shift by 1 mm, leaving 3 mm there and
        // −1 mm on each other point.
        Assert.Equal(new[] { 3.0, -1, -1, -1 }, new[] { "1", "2", "3", "4" }.Select(k => Math.Round(t.Residuals[k].Z_mm, 6)));
    }

    [Fact]
    public void Transform2_5D_FewerThanTwoNamedPairs_Throws()
    {
        var source = new[] { P("a", 3, 4, 0), P("b", -2, 7, 1) };

        // Only "a" finds a same-named target ("z" matches nothing), and one pair is too few.
        Assert.Throws<ArgumentException>(() => new Transform2_5D(source, new[] { Mapped(source[0]), P("z", 0, 0, 0) }));
    }
}
