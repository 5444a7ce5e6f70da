/*
 * Wraps a total-station observation with its estimated residuals and exposes adjusted angles and
 * distances. Each residual, when present, is scaled from its stored unit and added to the original
 * value; a missing one leaves the value unchanged. Station, target, reflector height and the XY/Z
 * enable flags pass through from the original observation. Reversal is not supported for this
 * type.
 */
using Common;
using DxfInterop;
using Geometry;
using Pirates;
using System;

namespace TotalStation2Calge
{
    [Serializable]
    public class TotalStationEstimatedObservation : EstimatedObservation<TotalStationObservation, TotalStationResidual>
    {
        public TotalStationEstimatedObservation(TotalStationObservation obs) : base(obs) 
        { }

        public TotalStationEstimatedObservation() 
        { }

        public Station PointFrom
        {
            get
            {
                return this.OriginalObservation.PointFrom;
            }
        }


        public Point PointTo
        {
            get
            {
                return this.OriginalObservation.PointTo;
            }
        }


        public double ReflectorHeight
        {
            get
            {
                return this.OriginalObservation.ReflectorHeight;
            }
        }

        public double AzimuthAngle
        {
            get
            {
                // The angle residual is stored in cc and divided by 10000 before adding, e.g. 25
                // cc adds 0.0025 to the angle. A null residual adds nothing.
                return this.OriginalObservation.AzimuthAngle + (this.EstimatedResiduals.AzimuthAngle_cc ?? 0) / 10000;
            }
        }

        public double ZenithAngle
        {
            get
            {
                return this.OriginalObservation.ZenithAngle + (this.EstimatedResiduals.ZenithAngle_cc ?? 0) / 10000;
            }
        }

        public double SlopeDistance
        {
            get
            {
                // A null residual returns the measured distance as is. Otherwise the millimetres
                // become metres, e.g. 100.000 with 2.5 mm gives 100.0025.
                if (this.EstimatedResiduals.SlopeDistance_mm == null)
                    return this.OriginalObservation.SlopeDistance;
                else
                    return this.OriginalObservation.SlopeDistance + this.EstimatedResiduals.SlopeDistance_mm.Value / 1000;
            }
        }

        public double HorizontalDistance
        {
            get
            {
                // Each distance takes only its own residual, so the horizontal, vertical and slope
                // values are not recomputed from one another.
                if (this.EstimatedResiduals.HorizontalDistance_mm == null)
                    return this.OriginalObservation.HorizontalDistance;
                else
                    return this.OriginalObservation.HorizontalDistance + this.EstimatedResiduals.HorizontalDistance_mm.Value / 1000;
            }
        }

        public double VerticalDistance
        {
            get
            {
                if (this.EstimatedResiduals.VerticalDistance_mm == null)
                    return this.OriginalObservation.VerticalDistance;
                else
                    return this.OriginalObservation.VerticalDistance + this.EstimatedResiduals.VerticalDistance_mm.Value / 1000;
            }
        }

        public bool EnabledXY
        {
            get
            {
                return this.OriginalObservation.EnabledXY;
            }
        }

        public bool EnabledZ
        {
            get
            {
                return this.OriginalObservation.EnabledZ;
            }
        }

        public override IFromTo Reverse()
        {
            // Always throws, so callers must not reverse total-station observations through this
            // type.
            throw new NotSupportedException();
        }
    }
}
