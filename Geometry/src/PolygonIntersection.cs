using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Geometry
{
    /// <summary>
    /// This class does not work for tangent polygons
    /// </summary>
    class PolygonIntersection
    {
        PolygonD2D poly1;
        PolygonD2D poly2;

        Edge2D[] edgeList1;
        Edge2D[] edgeList2;

        ArrayList NodeList;
        ArrayList AddedNodeList;

        int n1;
        int n2;
        int n;

        ArrayList Intersections1 = new ArrayList();
        ArrayList Intersections2 = new ArrayList();

        ArrayList IntersTable = new ArrayList();

        private PolygonD2D[] intersection;
        public PolygonD2D[] Intersections { get { return intersection; } }
        public PolygonIntersection(PolygonD2D poly1,PolygonD2D poly2)
        {
            this.poly1 = poly1;
            this.poly2 = poly2;

            Initialize();
            CalculateIntersections();
            ParseIntersections();
        }

        void Initialize()
        {
            n1 = poly1.NumberEdges;
            n2 = poly2.NumberEdges;
            n = n1 + n2;
            edgeList1 = poly1.Edges;
            edgeList2 = poly2.Edges;

            NodeList = new ArrayList(n1+n2);
            AddedNodeList = new ArrayList();
            for (int i = 0; i < n; i++)
                NodeList.Add(null);
        }

        void CalculateIntersections()
        {
            int id, knownV;

            int[] intersectionArray;
            // Start by polygon 1's edges iteration
            for (int i = 0; i < n1; i++)
            {
                Edge2D[] above, in1, below, on1;
                poly2.BSP.GetPartition(edgeList1[i], out above, out in1, out below, out on1);
                intersectionArray = Crossings(edgeList1[i], ref above, edgeList2);
                
                // If there aren't any intersections continue
                if (above.Length != 0 | below.Length != 0)
                {
                    // Find continuous edge
                    id = (i + 1) == n1 ? 0 : i + 1;
                    // If there isn't any
                    if (intersectionArray == null)
                    {
                        // Set its intersected Node
                        if (NodeList[i] == null)
                            NodeList[i] = new Node(edgeList1[i].X1);
                        (NodeList[i] as Node).AddEdge(id);
                        // Set it's second intersected Node (the one it is connected to... the edge)
                        if (NodeList[id] == null)
                            NodeList[id] = new Node(edgeList1[id].X1);
                        (NodeList[id] as Node).AddEdge(i);
                    }
                    // If there's at least one intersection
                    else
                    {
                        int cross = 0;
                        // For every intersecting poylgon2's edge add new nodes
                        foreach (Edge2D edge in above)
                        {
                            Node node1 = new Node();
                            Node node2 = null;
                            
                            // Check if first edge in polygon2 collides with one of two poylgon 1's edge vertexes
                            if ((knownV = isKnownVertex(edge.X1, edgeList1[i])) == -1)
                                // If it doesn't collide with any of the polygon 1's edge Vertexes
                                // Check if second edge in polygon2 collides with one of two poylgon 1's edge vertexes
                                knownV = isKnownVertex(edge.X2, edgeList1[i]);

                            switch (knownV)
                            {
                                case -1:
                                    node1.point = edge.X1;
                                    //Adding the edge ID according to the number of nodes already in "AddedNodeList"
                                    node1.AddEdge(n + AddedNodeList.Count + 1);
                                    node2 = new Node(edge.X2);
                                    node2.AddEdge(n + AddedNodeList.Count);

                                    // Index of the Intersection. Required on the intersection order to the edge reversing subsequent to PolygonCuttingBy2
                                    IntersTable.Add(new int[] { intersectionArray[cross++], i,IntersTable.Count });
                                    IntersTable.Add(new int[] { intersectionArray[cross++], i,IntersTable.Count });

                                    break;
                                case 0:
                                    node1.point = edge.X2;
                                    node1.AddEdge(i);
                                    
                                    if (NodeList[i] == null)
                                        NodeList[i] = new Node(edgeList1[i].X1);
                                    (NodeList[i] as Node).AddEdge(n + AddedNodeList.Count);

                                    IntersTable.Add(new int[] { intersectionArray[cross++], i,IntersTable.Count });
                                    break;

                                case 1:
                                    node1.point = edge.X1;
                                    node1.AddEdge(id);

                                    if (NodeList[id] == null)
                                        NodeList[id] = new Node(edgeList1[id].X1);
                                    (NodeList[id] as Node).AddEdge(n + AddedNodeList.Count);

                                    IntersTable.Add(new int[] { intersectionArray[cross++], i,IntersTable.Count });
                                    break;
                            }
                            // Node will never be a collinear point because of previous edge continuity check
                            AddedNodeList.Add(node1);
                            if(node2!=null)
                                AddedNodeList.Add(node2);
                        }
                    }

                    // Add intersection edges to list to construct new polygons from created nodes with AddedNodeList
                    Intersections1.AddRange(above);
                    Intersections1.AddRange(below);

                }
            }
            // Start by polygon 2's edges iteration
            for (int i = 0; i < n2; i++)
            {
                Edge2D[] above, in1, below, on1;
                poly1.BSP.GetPartition(edgeList2[i], out above, out in1, out below, out on1);
                intersectionArray = Crossings(edgeList2[i], ref above, edgeList1);
                if (above.Length != 0 | below.Length != 0)
                {
                    // Find continuous edge
                    id = (i + 1) == n2 ? 0 : i + 1;
                    // If there isn't any (no intersections)
                    if (intersectionArray == null)
                    {
                        // Set continuous edge's first intersected Node
                        if (NodeList[n1 + i] == null)
                            NodeList[n1 + i] = new Node(edgeList2[i].X1);

                        (NodeList[n1 + i] as Node).AddEdge(n1 + id);
                        // Set it's second intersected Node (the one it is connected to... the edge)
                        if (NodeList[n1 + id] == null)
                            NodeList[n1 + id] = new Node(edgeList2[id].X1);
                        (NodeList[n1 + id] as Node).AddEdge(n1 + i);
                    }
                    // If there are intersections
                    else
                    {
                        int cross = 0;

                        int tableIndex, index;
                        // Check if new node has collided with any node already created in the previous loop
                        foreach (Edge2D edge in above)
                        {
                            // Check if first edge in polygon2 collides with one of two poylgon 1's edge vertexes
                            if ((knownV = isKnownVertex(edge.X1, edgeList2[i])) == -1)
                                // If it doesn't collide with any of the polygon 1's edge Vertexes
                                // Check if second edge in polygon2 collides with one of two poylgon 1's edge vertexes
                                knownV = isKnownVertex(edge.X2, edgeList2[i]);
                            
                            switch (knownV)
                            {
                                // No intersection
                                case -1:
                                    // The two edges already have an intersection in the middle each with a location
                                    // on its edge list. We'll find which one they are by looking through the table
                                    tableIndex = findIntersection(ref cross, intersectionArray, i);
                                    // Get the intersection node id saved in the table
                                    index = (IntersTable[tableIndex] as int[])[2];
                                    // Erase that line on the table
                                    IntersTable.RemoveAt(tableIndex);
                                    int index1 = index;
                                    // The two edges has another intersection in the middle each with a location
                                    // on its edge list. We'll find which one they are by looking through the table
                                    tableIndex = findIntersection(ref cross, intersectionArray, i);
                                    // Get the intersection node id saved in the table
                                    index = (IntersTable[tableIndex] as int[])[2];
                                    // Erase that line on the table
                                    IntersTable.RemoveAt(tableIndex);
                                    // Join the two intersection nodes at the ends of this edge's piece
                                    (AddedNodeList[index] as Node).AddEdge(n + index1);
                                    (AddedNodeList[index1] as Node).AddEdge(n + index);
                                    break;
                                // It has an intersection with the edge's first point
                                case 0:
                                    // The two edges have found an intersection in the way... we'll find which edge they are concerning 
                                    // by looking through the table
                                    tableIndex = findIntersection(ref cross, intersectionArray, i);
                                    // Get the intersection node id saved in the table
                                    index = (IntersTable[tableIndex] as int[])[2];
                                    // Erase that line on the table
                                    IntersTable.RemoveAt(tableIndex);
                                    // Add edge n1+i (Poly1 edges count plus i)
                                    (AddedNodeList[index] as Node).AddEdge(n1 + i);
                                    if (NodeList[n1 + i] == null)
                                        NodeList[n1 + i] = new Node(edgeList2[i].X1);
                                    // Add edge n + index (because we found the intersection on the table, and all the intersections are end up added to the (above) list
                                    (NodeList[n1 + i] as Node).AddEdge(n + index);
                                    break;
                                case 1:
                                    tableIndex = findIntersection(ref cross, intersectionArray, i);
                                    // Get the intersection node id saved in the table
                                    index = (IntersTable[tableIndex] as int[])[2];
                                    // Erase that line on the table
                                    IntersTable.RemoveAt(tableIndex);
                                    // Add edge n1+id (Poly1 edges count plus id)
                                    (AddedNodeList[index] as Node).AddEdge(n1 + id);
                                    if (NodeList[n1 + id] == null)
                                        NodeList[n1 + id] = new Node(edgeList2[id].X1);
                                    // Add edge n + index (because we found the intersection on the table, and all the intersections are end up added to the (above) list
                                    (NodeList[n1 + id] as Node).AddEdge(n + index);
                                    break;
                            }
                        }
                    }

                    // Add intersection edges to list to construct new polygons from created nodes with AddedNodeList
                    Intersections2.AddRange(above);
                    Intersections2.AddRange(below);

                }
            }
        }

        // The BSP also cuts an edge where it crosses the extension of another edge: pieces that meet
        // at such a cut both lie inside and are joined again. Every cut end left lies on the other
        // polygon's boundary; returns the ids of the edges it crosses there, in the order the pieces
        // use them (X1 before X2), or null when the edge is not crossed.
        int[] Crossings(Edge2D edge, ref Edge2D[] pieces, Edge2D[] others)
        {
            List<Edge2D> joined = pieces.OrderBy(p => PointD2D.Distance(p.X1, edge.X1)).ToList();
            for (int k = joined.Count - 1; k > 0; k--)
                if (ReferenceEquals(joined[k - 1].X2, joined[k].X1))
                {
                    joined[k - 1] = new Edge2D(joined[k - 1].X1, joined[k].X2);
                    joined.RemoveAt(k);
                }
            pieces = joined.ToArray();
            List<int> crossed = new List<int>();
            foreach (PointD2D pt in joined.SelectMany(p => new[] { p.X1, p.X2 }))
                if (isKnownVertex(pt, edge) == -1)
                    crossed.Add(others.Where(e => e.Contains(pt)).OrderBy(e => e.Line.DistanceFromPoint(pt)).First().ID);
            return crossed.Count == 0 ? null : crossed.ToArray();
        }

        int findIntersection(ref int nEdge, int[] cross, int i)
        {
            int n = IntersTable.Count;
            int j = 0;
            
            while(true)
            {
                // If intersecting with the "nEdge" intersection point on the booleaned polygon and the iterating edge
                if ((IntersTable[j] as int[])[0] == i && (IntersTable[j] as int[])[1] == cross[nEdge])
                    break;

                j++;
                if (j == n)
                {
                    nEdge++;
                    j = 0;
                }
            }
            
            // Increment n edge to find the next intersection node that was polygon's edge was split into in both polygons 
            nEdge++;

            return j;
        }

        // Check if one of the edge vertexes is a knownVertex
        int isKnownVertex(PointD2D pointD2D,Edge2D edge2D)
        {
            if (ReferenceEquals(pointD2D, edge2D.X1))
                return 0;
            else if (ReferenceEquals(pointD2D, edge2D.X2))
                return 1;
            else
                return -1;
        }

        void ParseIntersections()
        {
            int i = 0;
            ArrayList points = new ArrayList();
            ArrayList intersec = new ArrayList();
            NodeList.AddRange(AddedNodeList);

            int count = NodeList.Count;
            // Find all objective polygons
            while (i<count)
            {
                if (NodeList[i] == null)
                { i++; continue; }

                points = new ArrayList();

                Node n = NodeList[i] as Node;
                points.Add(n.point);
                int first = i;
                int oldval = i;
                int val = n.ToNode1;
                NodeList[i] = null;

                while (val != first)
                {
                    n = NodeList[val] as Node;
                    points.Add(n.point);
                    if (oldval == n.ToNode1)
                    {
                        oldval = val;
                        val = n.ToNode2;
                    }
                    else
                    {
                        oldval = val;
                        val = n.ToNode1;
                    }
                    NodeList[oldval] = null;
                }

                intersec.Add(new PolygonD2D(points.ToArray(typeof(PointD2D)) as PointD2D[]));
            }
            intersection = intersec.ToArray(typeof(PolygonD2D)) as PolygonD2D[];
        }

        class Node
        {
            public PointD2D point;

            public int ToNode1 { get { return toNode1; } }
            public int ToNode2 { get { return toNode2; } }

            public bool isEmpty { get { return toNode1 == -1 | toNode2 == -1 ; } }

            private int toNode1 = -1;
            private int toNode2 = -1;

            public Node()
            {

            }

            public Node(PointD2D point)
            {
                this.point = point;
            }

            public void AddEdge(int toNodeId)
            {
                if (toNode1 == -1)
                    toNode1 = toNodeId;
                else
                    toNode2 = toNodeId;
            }
        }
    }
}
