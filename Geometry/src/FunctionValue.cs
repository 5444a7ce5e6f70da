namespace Geometry
{
    /// <summary>
    /// Value of a scalar function at a point of an N-dimension space (a grid node or an ungridded sample)
    /// </summary>
    public class FunctionValue
    {
        private readonly double[] coord;

        public FunctionValue(double[] coord)
        {
            this.coord = coord;
        }

        /// <summary>
        /// Coordinates of the point
        /// </summary>
        public double[] Coord { get { return coord; } }

        /// <summary>
        /// Function value at the point
        /// </summary>
        public double Value { get; set; }

        /// <summary>
        /// Space dimension
        /// </summary>
        public int Dimension { get { return coord.Length; } }
    }
}
