/*
 * Lets an object expose read-only X and Y values for quad-tree use.
 */
namespace Geometry
{
	public interface IQuadTreeAble
	{
		double XQuadTree { get; }
		double YQuadTree { get; }
	}
}
