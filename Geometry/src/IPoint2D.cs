/*
 * Generic read-only 2D point that exposes X and Y of any coordinate type.
 */
namespace Geometry
{
    /// <summary>
    /// Generic interface for a 2D point
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface IPoint2D<T>
    {
        T X { get; }

        T Y { get; }
    }
}
