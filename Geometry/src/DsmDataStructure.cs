namespace Geometry
{
    /// <summary>
    /// Mesh data structure pattern model
    /// </summary>
    public enum DsmDataStructure
    {
        /// <summary>
        /// Uknown structure
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// No relation between vertecies and faces
        /// </summary>
        Vertices = 1,

        /// <summary>
        /// Every face holds addresses to vertex
        /// </summary>
        TriangularFaces = 2,
    }
}
