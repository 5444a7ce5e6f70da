using System;

namespace Pirates
{
    /// <summary>
    /// One levelling set-up: rod readings (m) and sight distances (m) on the backward and forward points
    /// </summary>
    [Serializable]
    public class LevelObservation : IFromTo
    {
        public Point PointBackward { get; set; }
        public Point PointForward { get; set; }
        public double HeightBackward { get; set; }
        public double HeightForward { get; set; }
        public double DistanceBack { get; set; }
        public double DistanceForward { get; set; }
        public int LevellingLine { get; set; }

        /// <summary>
        /// Height difference from the backward to the forward point
        /// </summary>
        public double DeltaZ
        {
            get { return this.HeightBackward - this.HeightForward; }
        }

        public double Distance
        {
            get { return this.DistanceBack + this.DistanceForward; }
        }

        public IFromTo Reverse()
        {
            return new LevelObservation
            {
                PointBackward = this.PointForward,
                PointForward = this.PointBackward,
                HeightBackward = this.HeightForward,
                HeightForward = this.HeightBackward,
                DistanceBack = this.DistanceForward,
                DistanceForward = this.DistanceBack,
                LevellingLine = this.LevellingLine
            };
        }
    }
}
