/*
 * Builds and queries a 2D binary space partition tree of edges. ConstructTree uses the first
 * edge's line as this node's splitter. It sorts each edge to the left (positive signed distance),
 * to the right, or into the coincident list, cutting straddling edges at the splitter, and then
 * builds child nodes from each side's list. GetPartition later pushes a query edge down the built
 * tree the same way. Pieces that reach a side with no child go into Left or Right, parts
 * overlapping stored coincident edges are sorted by direction, and ids of splitters that cut the
 * edge are collected.
 */
using System.Collections;

namespace Geometry
{
	internal class BSPLeaf
	{
		#region Properties
		public ArrayList Coincident { get { return coincident; } }

		public bool HasLeftElement { get { return left != null; } }

		public bool HasRightElement { get { return right != null; } }

		public bool HasChild { get { return HasLeftElement | HasRightElement; } }

		public int LineId { get { return edgeId; } }

		#endregion

		#region Fields
		BSPLeaf left;
		BSPLeaf right;

		/// <summary>
		/// Id of the edge whose line splits this node; -1 until ConstructTree runs.
		/// </summary>
		int edgeId;

		ArrayList leftList;
		ArrayList rightList;

		/// <summary>
		/// Edges lying on this node's splitter line; GetPartition matches query edges against them.
		/// </summary>
		ArrayList coincident;
		Line2D line;
		#endregion

		#region Constructors
		public BSPLeaf()
		{
			leftList = new ArrayList();
			rightList = new ArrayList();

			coincident = new ArrayList();

			edgeId = -1;
		}
		#endregion

		#region Methods

		public void ConstructTree(Edge2D[] edges)
		{
			ConstructTree(edges, false);
		}

		public void ConstructTree(Edge2D[] edges, bool isConvex)
		{
			if (edges == null)
				return;

			int n = edges.Length;

			line = GetLineFromEdges(edges, isConvex);

			for (int i = 0; i < n; i++)
			{
				Edge2D SubLeft, SubRight;

				EdgePositioning pos = Classify(line, edges[i], out SubLeft, out SubRight);
				switch (pos)
				{
					case EdgePositioning.Left:
						leftList.Add(edges[i]);
						break;

					case EdgePositioning.Right:
						rightList.Add(edges[i]);
						break;

					case EdgePositioning.Cross:
						leftList.Add(SubLeft);
						rightList.Add(SubRight);
						break;

					case EdgePositioning.Coincident:
						coincident.Add(edges[i]);
						break;

					default:
						throw new System.Exception("Unrecognized edge position");
				}
			}


			// A child is made only for a non-empty side, so HasLeftElement and HasRightElement
			// tell whether that side has further splitters; child builds use the overload with
			// isConvex false.
			if (leftList.Count != 0)
			{
				left = new BSPLeaf();
				left.ConstructTree(leftList.ToArray(typeof(Edge2D)) as Edge2D[]);
			}

			if (rightList.Count != 0)
			{
				right = new BSPLeaf();
				right.ConstructTree(rightList.ToArray(typeof(Edge2D)) as Edge2D[]);
			}

		}

		private Line2D GetLineFromEdges(Edge2D[] edges, bool isConvex)
		{
			edgeId = edges[0].ID;
			return edges[0].Line;

		}

		EdgePositioning Classify(Line2D line, Edge2D edge2D, out Edge2D SubLeft, out Edge2D SubRight)
		{
			double sd0 = line.SignedDistanceFromPoint(edge2D.X1);
			double sd1 = line.SignedDistanceFromPoint(edge2D.X2);
			SubLeft = null;
			SubRight = null;

			// The endpoints are strictly on opposite sides, so the edge is cut where its line
			// meets the splitter and the piece on the positive side becomes SubLeft; e.g. sd0 = 2
			// and sd1 = -3 put X1 to the crossing point on the left. Both pieces keep the original
			// ID.
			if ((sd0 * sd1) < 0)
			{
				PointD2D crossPt = Line2D.PointPer2Line(line, edge2D.Line);
				if (sd1 < 0)
				{
					SubLeft = new Edge2D(edge2D.X1, crossPt);
					SubLeft.ID = edge2D.ID;
					SubRight = new Edge2D(crossPt, edge2D.X2);
					SubRight.ID = edge2D.ID;
				}
				else
				{
					SubLeft = new Edge2D(crossPt, edge2D.X2);
					SubLeft.ID = edge2D.ID;
					SubRight = new Edge2D(edge2D.X1, crossPt);
					SubRight.ID = edge2D.ID;
				}

				return EdgePositioning.Cross;
			}
			// An edge touching the line at one endpoint goes to the side of its other endpoint;
			// only when both distances are zero is it coincident.
			if ((sd0 > 0) | (sd1 > 0))
				return EdgePositioning.Left;
			if ((sd0 < 0) | (sd1 < 0))
				return EdgePositioning.Right;

			return EdgePositioning.Coincident;

		}

		public void GetPartition(Edge2D Edge, ArrayList Left, ArrayList Right, ArrayList CoincidentSame, ArrayList CoincidentDiff, ArrayList CrossId)
		{
			Edge2D SubLeft, SubRight;

			int cross;
			EdgePositioning pos = PartitionClassify(line, Edge, out SubLeft, out SubRight, out cross);
			// cross holds this node's splitter id when the query edge was cut here, so a query cut
			// at several nodes reports each of them.
			if (cross != -1)
				CrossId.Add(cross);

			switch (pos)
			{
				case EdgePositioning.Left:
					GetLeftPartition(this, Edge, Left, Right, CoincidentSame, CoincidentDiff, CrossId);
					break;

				case EdgePositioning.Right:
					GetRightPartition(this, Edge, Left, Right, CoincidentSame, CoincidentDiff, CrossId);
					break;

				case EdgePositioning.Cross:
					GetLeftPartition(this, SubLeft, Left, Right, CoincidentSame, CoincidentDiff, CrossId);
					GetRightPartition(this, SubRight, Left, Right, CoincidentSame, CoincidentDiff, CrossId);
					break;

				case EdgePositioning.Coincident:
					{

						ArrayList intersection = new ArrayList();
						foreach (Edge2D E in coincident)
						{
							Edge2D I = Edge2D.Intesection(Edge, E);
							if (I != null) intersection.Add(I);
						}
						foreach (Edge2D E in intersection)
						{
							if (E.Versor.hasSameVersus(line.Versor))
								CoincidentSame.Add(E);
							else
								CoincidentDiff.Add(E);
						}
						// Parts of the query edge not overlapping any stored coincident edge go on
						// down the right side, either as the whole edge or as the pieces
						// Difference returns.
						Edge2D[] diff = intersection.Count == 0 ? new[] { Edge } : Edge2D.Difference(Edge, intersection.ToArray(typeof(Edge2D)) as Edge2D[]);
						if (diff != null)
						{
							int nDiff = diff.Length;
							for (int i = 0; i < nDiff; i++)
							{
								GetRightPartition(this, diff[i], Left, Right, CoincidentSame, CoincidentDiff, CrossId);
							}
						}
					}
					break;
				default:
					throw new System.Exception("Unrecognized edge position");
			}
		}

		/// <summary>
		/// Sends the piece into the left subtree, or stores it in Left and returns true when there
		/// is no left subtree.
		/// </summary>
		bool GetLeftPartition(BSPLeaf BSPLeaf, Edge2D E, ArrayList Left, ArrayList Right, ArrayList CoincidentSame, ArrayList CoincidentDiff, ArrayList CrossId)
		{
			if (BSPLeaf.HasLeftElement)
				BSPLeaf.left.GetPartition(E, Left, Right, CoincidentSame, CoincidentDiff, CrossId);
			else
			{
				Left.Add(E);
				return true;
			}

			return false;
		}

		bool GetRightPartition(BSPLeaf BSPLeaf, Edge2D E, ArrayList Left, ArrayList Right, ArrayList CoincidentSame, ArrayList CoincidentDiff, ArrayList CrossId)
		{
			if (BSPLeaf.HasRightElement)
				BSPLeaf.right.GetPartition(E, Left, Right, CoincidentSame, CoincidentDiff, CrossId);
			else
			{
				Right.Add(E);
				return true;
			}

			return false;
		}

		EdgePositioning PartitionClassify(Line2D line, Edge2D edge2D, out Edge2D SubLeft, out Edge2D SubRight, out int cross)
		{
			double sd0 = line.SignedDistanceFromPoint(edge2D.X1);
			double sd1 = line.SignedDistanceFromPoint(edge2D.X2);
			SubLeft = null;
			SubRight = null;

			cross = -1;

			if ((sd0 * sd1) < 0)
			{
				PointD2D crossPt = Line2D.PointPer2Line(line, edge2D.Line);
				cross = edgeId;

				if (sd1 < 0)
				{
					SubLeft = new Edge2D(edge2D.X1, crossPt);
					SubRight = new Edge2D(crossPt, edge2D.X2);
				}
				else
				{
					SubLeft = new Edge2D(crossPt, edge2D.X2);
					SubRight = new Edge2D(edge2D.X1, crossPt);
				}

				return EdgePositioning.Cross;
			}
			if ((sd0 > 0) | (sd1 > 0))
				return EdgePositioning.Left;
			if ((sd0 < 0) | (sd1 < 0))
				return EdgePositioning.Right;

			return EdgePositioning.Coincident;

		}

		#endregion

	}
}
