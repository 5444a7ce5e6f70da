/*
 * Enumerates whether a shape is convex or concave, for shared geometry use.
 */
namespace Geometry
{
    /// <summary>
    /// Convexity
    /// </summary>
    public enum Convexity
    {
        Convex,

        Concave
    }
}
