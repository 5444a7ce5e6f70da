namespace Geometry
{
    /// <summary>
    /// RelativePositioning of test point in relation to specific edge of triangle
    /// </summary>
    internal enum EdgePositioning
    {
        /// <summary>
        /// Undefined
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Left from Edge
        /// </summary>
        Left = 1,

        /// <summary>
        /// Right from Edge
        /// </summary>
        Right = 2,

        /// <summary>
        /// Edge is intersected
        /// </summary>
        Cross = 3,

        /// <summary>
        /// Point is on the edge
        /// </summary>
        Coincident = 4
    }
}
