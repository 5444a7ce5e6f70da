/*
 * Wraps a levelling observation with its estimated residual and exposes adjusted values. The
 * height-difference residual is stored in millimetres and added in metres. The same residual is
 * split in half between the backward and forward heights. Points, distances and the levelling line
 * number pass through from the original observation unchanged.
 */
using Common;
using DxfInterop;
using Geometry;
using Pirates;
using System;
using System.Linq;

namespace TotalStation2Calge
{
    [Serializable]
    public class LevelEstimatedObservation : EstimatedObservation<LevelObservation, LevelResidual>, IDeltaZ
    {
        public LevelEstimatedObservation(LevelObservation obs) : base(obs) 
        { }

        public LevelEstimatedObservation() 
        { }
        public Point PointBackward
        {
            get
            {
                return this.OriginalObservation.PointBackward;
            }
        }



        public Point PointForward
        {
            get
            {
                return this.OriginalObservation.PointForward;
            }
        }

        public double DeltaZ
        {
            get
            {
                // A null residual counts as no correction. Otherwise the millimetres are divided
                // by 1000, e.g. 1.2345 m with a 3 mm residual gives 1.2375 m.
                return this.OriginalObservation.DeltaZ + ((this.EstimatedResiduals.DeltaZ_mm ?? 0) / 1000);
            }
        }

        public double Distance
        {
            get
            {
                return this.OriginalObservation.Distance;
            }
        }

        public double DistanceBack
        {
            get
            {
                return this.OriginalObservation.DistanceBack;
            }
        }

        public double DistanceForward
        {
            get
            {
                return this.OriginalObservation.DistanceForward;
            }
        }

        public double HeightForward
        {
            get
            {
                // Half the residual, in metres, is subtracted here and added to the backward
                // height, so backward minus forward shifts by the full residual: 3 mm moves each
                // by 1.5 mm.
                return this.OriginalObservation.HeightForward - ((this.EstimatedResiduals.DeltaZ_mm ?? 0) / 2000);
            }
        }

        public double HeightBackward
        {
            get
            {
                return this.OriginalObservation.HeightBackward + ((this.EstimatedResiduals.DeltaZ_mm ?? 0) / 2000);
            }
        }

        public int LevellingLine
        {
            get
            {
                return this.OriginalObservation.LevellingLine;
            }
        }

        public override IFromTo Reverse()
        {
            LevelEstimatedObservation R = new LevelEstimatedObservation((LevelObservation)this.OriginalObservation.Reverse());
            // Negating keeps the residual consistent with the reversed direction, and a null
            // residual stays null.
            R.EstimatedResiduals.DeltaZ_mm = this.EstimatedResiduals.DeltaZ_mm == null ? null : -this.EstimatedResiduals.DeltaZ_mm;
            return R;
        }
    }
}
