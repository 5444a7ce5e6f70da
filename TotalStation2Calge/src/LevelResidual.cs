/*
 * Holds a height-difference residual and its standard deviation, both in millimetres, and a local
 * redundancy value.
 */
using DxfInterop;
using System;

namespace TotalStation2Calge
{
    [Serializable]
    public class LevelResidual : Residual
    {
        public double? DeltaZ_mm { get; set; }
        public double? SqmDeltaZ_mm { get; set; }
        public double VoverSigmavDeltaZ
        {
            get
            {
                // Returns 0 when the deviation is missing or not positive, avoiding division by
                // zero. Otherwise it gives |v/σ|, e.g. 4 mm over 2 mm gives 2.
                if ((SqmDeltaZ_mm ?? 0) > 0)
                {
                    return Math.Abs(DeltaZ_mm.Value / SqmDeltaZ_mm.Value);
                }

                return 0;
            }
        }
        public double LocalRedundancyDeltaZ { get; set; }
    }
}
