using System;

namespace TotalStation2Calge
{
    /// <summary>
    /// Estimated residuals of a total-station observation: angles in cc (1/10000 gon), distances in mm; null where not estimated
    /// </summary>
    [Serializable]
    public class TotalStationResidual : Residual
    {
        public double? AzimuthAngle_cc { get; set; }
        public double? ZenithAngle_cc { get; set; }
        public double? SlopeDistance_mm { get; set; }
        public double? HorizontalDistance_mm { get; set; }
        public double? VerticalDistance_mm { get; set; }
    }
}
