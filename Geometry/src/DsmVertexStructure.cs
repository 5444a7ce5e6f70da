namespace Geometry
{
    /// <summary>
    /// Mask for vertex formats
    /// </summary>
    public enum DsmVertexStructure
    {
        /// <summary>
        /// Uknown vertex structure
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Absence of normal vectors only the vertex position
        /// </summary>
        Position = 1,

        /// <summary>
        /// Vertex holds normal vector
        /// </summary>
        Normals = 2,

        /// <summary>
        /// Vertex holds color
        /// </summary>
        Color = 4,

        /// <summary>
        /// Vertex holds texture data
        /// </summary>
        TextureCoord = 8,
    }
}
