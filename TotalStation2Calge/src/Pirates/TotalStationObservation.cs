using System;

namespace Pirates
{
    /// <summary>
    /// A total-station observation from a station to a point: angles in gon, distances in m
    /// </summary>
    [Serializable]
    public class TotalStationObservation
    {
        public Station PointFrom { get; set; }
        public Point PointTo { get; set; }
        public double ReflectorHeight { get; set; }
        public double AzimuthAngle { get; set; }
        public double ZenithAngle { get; set; }
        public double SlopeDistance { get; set; }
        public double HorizontalDistance { get; set; }
        public double VerticalDistance { get; set; }
        public bool EnabledXY { get; set; } = true;
        public bool EnabledZ { get; set; } = true;
    }
}
