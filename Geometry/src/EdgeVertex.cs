namespace Geometry
{
    /// <summary>
    /// Select edge vertex
    /// </summary>
    public enum EdgeVertex
    {
        /// <summary>
        /// First point of edge
        /// </summary>
        First,

        /// <summary>
        /// Last point of edge
        /// </summary>
        Last,

        /// <summary>
        /// Both edge vertecies
        /// </summary>
        Both
    }
}
