namespace Geometry
{
    /// <summary>
    /// Component element type
    /// </summary>
    public enum ElementType
    {
        /// <summary>
        /// Unknown component type
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// Triangular element structure
        /// </summary>
        Triangular = 0,

        /// <summary>
        /// Quadrilateral element structure
        /// </summary>
        Quadrilateral = 1,

        /// <summary>
        /// Variable number of faces element
        /// </summary>
        Variable = 1001
    }
}
