/*
 * Wraps a BSPLeaf root so callers can build a partition tree from edges, classify a query edge
 * against it, and get the four output lists back as arrays.
 */
using System.Collections;

namespace Geometry
{
	public class BinarySpacePartition2D
	{

		#region Properties
		#endregion

		#region Fields
		BSPLeaf root;
		#endregion

		#region Constructors
		public BinarySpacePartition2D(Edge2D[] edges)
		{
			root = new BSPLeaf();
			root.ConstructTree(edges, false);
		}

		public BinarySpacePartition2D(Edge2D[] edges, bool isConvex)
		{
			root = new BSPLeaf();
			root.ConstructTree(edges, isConvex);
		}
		#endregion

		#region Methods

		public int[] GetPartition(Edge2D Edge, out Edge2D[] Left, out Edge2D[] Right, out Edge2D[] CoincidentSame, out Edge2D[] CoincidentDiff)
		{
			ArrayList left = new ArrayList();
			ArrayList right = new ArrayList();
			ArrayList coincidentsame = new ArrayList();
			ArrayList coincidentdiff = new ArrayList();

			ArrayList crossId = new ArrayList();
			root.GetPartition(Edge, left, right, coincidentsame, coincidentdiff, crossId);
			Left = left.ToArray(typeof(Edge2D)) as Edge2D[];
			Right = right.ToArray(typeof(Edge2D)) as Edge2D[];
			CoincidentSame = coincidentsame.ToArray(typeof(Edge2D)) as Edge2D[];
			CoincidentDiff = coincidentdiff.ToArray(typeof(Edge2D)) as Edge2D[];

			// Returns the ids of splitters that cut the query edge, in the order they were
			// visited, or null when none did.
			if (crossId.Count > 0)
				return crossId.ToArray(typeof(int)) as int[];
			else
				return null;
		}
		#endregion
	}
}
