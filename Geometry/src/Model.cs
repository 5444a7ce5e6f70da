/*
 * Builds and holds a two-dimensional mesh: Mesh2D keeps an array of elements and derives from them
 * a node array indexed by node Id, the grid extent and a bounding rectangle. Elements are
 * assembled through AddNode, which records the element on the node and subscribes to the node's
 * CoordinateChanged event. As a result, moving a node through NodeCoordinates makes every owning
 * element recompute its bounding box and raise VertexChanged. FromRectangle lays out a regular
 * grid of nodes tagged with row and column positions and splits each cell into one quadrilateral
 * or two triangles. Cloning copies the nodes first, rebuilds the elements around the copies by Id,
 * then lets subclasses finish through CopyTo.
 */
using System;
using System.Collections;
using System.Linq;
using Algebra;

namespace Geometry
{
    /// <summary>
    /// Owns the element array; the nodes, dof, M, N and bounds are all derived from it by
    /// InitializeMesh, so changing the elements afterwards needs UpdateNodes, and only
    /// InitializeMesh refreshes the bounds.
    /// </summary>
    public class Mesh2D : ICloneable, IAreaQuadTreeAble
    {
        protected Mesh2DElement[] elements;
        protected Mesh2DNode[] nodes;
        /// <summary>
        /// Number of node slots: one more than the largest node Id found in any element, so Ids 0
        /// to dof-1 index nodes directly.
        /// </summary>
        protected int dof;

        /// <summary>
        /// Largest PositionI and PositionJ among the nodes, which are last row and column indices
        /// rather than counts; they start at zero and UpdateNodes only ever raises them.
        /// </summary>
        private int M, N;

        private RectangleD bounds;

        public Mesh2DNode[] Nodes { get { return nodes; } }
        public Mesh2DElement[] Elements { get { return elements; } }
        public int NumberElements { get { return elements.Length; } }
        public int NumberNodes { get { return nodes.Length; } }
        /// <summary>
        /// Index-based: a grid built by FromRectangle with 2 rows of elements reports 2 here,
        /// although it has 3 rows of nodes.
        /// </summary>
        public int NodesRows { get { return M; } }
        public int NodesColumns { get { return N; } }
        public RectangleD BoundingRectangle { get { return bounds; } }
        
        public Mesh2D(Mesh2DElement[] elements)
        {
            this.elements = elements;
            InitializeMesh();
        }

        /// <summary>
        /// Order matters: UpdateBounds reads the node array that UpdateNodes builds.
        /// </summary>
        protected void InitializeMesh()
        {
            UpdateNodes();
            UpdateBounds();
        }

        private void UpdateBounds()
        {
            double minX, minY, maxX, maxY;
            minX = double.MaxValue;
            maxX = double.MinValue;

            minY = double.MaxValue;
            maxY = double.MinValue;

            // Scans the derived node array, so a node shared by several elements counts once.
            for (int i = NumberNodes, j = 0; j != i; j++)
            {
                if (nodes[j].X > maxX) maxX = nodes[j].X;
                if (nodes[j].X < minX) minX = nodes[j].X;

                if (nodes[j].Y > maxY) maxY = nodes[j].Y;
                if (nodes[j].Y < minY) minY = nodes[j].Y;
            }

            // Width and height are spans, so nodes from (1,2) to (4,6) give a rectangle at (1,2)
            // of size 3 by 4.
            bounds = new RectangleD(minX, minY, maxX - minX, maxY - minY);
        }

        protected void UpdateNodes()
        {
            int n = elements.Length;

            // Starts at -1 so that, after the scan and the increment, an element set whose largest
            // Id is 7 gives dof 8.
            dof = -1;

            ///Calcolo dei gradi di liberta massimi
            for (int i = 0; i != n; i++)
            {
                for (int j = elements[i].Nodes.Length, k = 0; k != j; k++)
                    if (elements[i].Nodes[k].Id > dof) dof = elements[i].Nodes[k].Id;                
            }

            dof++;

            ///Allocazione nodi
            nodes = new Mesh2DNode[dof];

            ///inserimento dei nodi nel array
            for (int i = 0; i != dof; i++)
            {
                // For each Id, the elements are scanned in order until one contains it, and that
                // element's node object fills slot i, so slot i holds the node whose Id is i.
                // Every Id from 0 up to the largest must appear in some element, otherwise its
                // slot stays null.
                int j = 0;
                bool found = false;

                while (j < n & !found)
                {
                    for (int l = elements[j].Nodes.Length, k = 0; k != l; k++)
                        if (elements[j].Nodes[k].Id == i)
                        {
                            nodes[i] = elements[j].Nodes[k];
                            found = true;
                        }

                    j++;
                }
            }                                  

            // Runs over every slot, so it relies on the gap-free Id range described above.
            for (int i = 0; i != dof; i++)
            {
                if (nodes[i].PositionI > M) M = nodes[i].PositionI;
                if (nodes[i].PositionJ > N) N = nodes[i].PositionJ;
            }
        }

        /// <summary>
        /// Nodes get Ids row by row, Id = i·(Xelement+1)+j, with rows stepping from rect.Y by
        /// Height/Yelement and columns from rect.X by Width/Xelement. For Xelement 3 and Yelement 2
        /// this makes 12 nodes, then 6 quadrilaterals or 12 triangles; element Ids follow the same
        /// row-major order.
        /// </summary>
        public static Mesh2D FromRectangle(RectangleD rect, int Xelement, int Yelement, ElementType ElementType)
        {
            double dx = rect.Width / Xelement, dy = rect.Height / Yelement;
            
            double x, y;

            Mesh2DNode[,] nodes = new Mesh2DNode[Yelement + 1, Xelement + 1];
            int counter = 0;

            Mesh2DElement[] element;
            int k;

            for (int i = 0; i != Yelement + 1; i++)
            {
                y = rect.Y + i * dy;

                for (int j = 0; j != Xelement + 1; j++)
                {
                    x = rect.X + j * dx;

                    nodes[i, j] = new Mesh2DNode(counter, x, y);
                    nodes[i, j].PositionI = i;
                    nodes[i, j].PositionJ = j;
                    counter++;
                }
            }

            k = 0;
            counter = 0;

            switch (ElementType)
            {
                case ElementType.Triangular:
                    // Each cell is cut along the diagonal from (i,j) to (i+1,j+1): the first
                    // triangle uses the next row's node (i+1,j), the second the next column's node
                    // (i,j+1).
                    element = new Mesh2DElement[2 * Xelement * Yelement];

                    for (int i = 0; i != Yelement; i++)
                    {
                        for (int j = 0; j != Xelement; j++)
                        {
                            element[k] = new Mesh2DElement(counter);

                            element[k].AddNode(nodes[i, j]);
                            element[k].AddNode(nodes[i + 1, j]);
                            element[k].AddNode(nodes[i + 1, j + 1]);
                            counter++;
                            k++;

                            element[k] = new Mesh2DElement(counter);

                            element[k].AddNode(nodes[i, j]);
                            element[k].AddNode(nodes[i, j + 1]);
                            element[k].AddNode(nodes[i + 1, j + 1]);
                            counter++;
                            k++;
                        }
                    }
                    break;
                case ElementType.Quadrilateral:
                    element = new Mesh2DElement[Xelement * Yelement];

                    for (int i = 0; i != Yelement; i++)
                    {
                        for (int j = 0; j != Xelement; j++)
                        {
                            element[k] = new Mesh2DElement(counter);

                            // Corners go (i,j), (i+1,j), (i+1,j+1), (i,j+1), one full turn around
                            // the cell; GetQuadTreeAreaElements and Perimeter use this order as
                            // polygon vertex order.
                            element[k].AddNode(nodes[i, j]);
                            element[k].AddNode(nodes[i + 1, j]);
                            element[k].AddNode(nodes[i + 1, j + 1]);
                            element[k].AddNode(nodes[i, j + 1]);
                            counter++;
                            k++;
                        }
                    }
                    break;
                default:
                    throw new ArgumentException("Element Type not yet implemented!");
            }

            // The constructor derives nodes, M, N and bounds from these elements, and each grid
            // node already lists its elements through AddNode.
            return new Mesh2D(element);
        }
        public static Mesh2D FromRectangle(RectangleD rect, int Xelement, int Yelement)
        {
             return FromRectangle(rect, Xelement, Yelement, ElementType.Quadrilateral);
        }
        /// <summary>
        /// Nodes are cloned first and looked up by Id, which works because UpdateNodes stores the
        /// node with Id i at index i. Rebuilt elements keep Id, isProcess and node order, and
        /// AddNode reconnects each copy to its new elements. Each copy also inherits the source
        /// node's CoordinateChanged subscribers, which include the source elements' handlers.
        /// </summary>
        public object Clone()
        {
            Mesh2DNode[] copies = Array.ConvertAll(nodes, n => (Mesh2DNode)n.Clone());
            return CopyTo(new Mesh2D(Array.ConvertAll(elements, e =>
            {
                Mesh2DElement copy = new Mesh2DElement(e.Id) { isProcess = e.isProcess };
                foreach (Mesh2DNode n in e.Nodes) copy.AddNode(copies[n.Id]);
                return copy;
            })));
        }
        /// <summary>
        /// The mesh constructor has already derived the nodes; this repeats UpdateNodes on the
        /// clone and is where subclasses can copy further state.
        /// </summary>
        protected virtual Mesh2D CopyTo(Mesh2D clone)
        {
            clone.UpdateNodes();
            return clone;
        }

        /// <summary>
        /// One polygon per element, with vertices in the element's node order and taken from the
        /// current node coordinates.
        /// </summary>
        public PolygonD2D[] GetQuadTreeAreaElements()
        {
            int n = NumberElements;
            PolygonD2D[] polygons = new PolygonD2D[n];

            for(int i = 0; i < n; i++)
            {
                int m = elements[i].NumberNodes;
                PointD2D[] pts = new PointD2D[m];

                for (int j = 0; j < m; j++) pts[j] = new PointD2D(elements[i].Nodes[j].X, elements[i].Nodes[j].Y);
                polygons[i] = new PolygonD2D(pts);
            }

            return polygons;
        }
    }
    /// <summary>
    /// Nodes are shared by reference between elements; each element that adds the node is appended
    /// to its list, which is how connectivity is queried.
    /// </summary>
    public class Mesh2DNode : ICloneable
    {
        protected int id;

        protected ICloneable tag;

        protected double x, y;
        protected int posI, posJ;

        public int Id { get { return id; } set { id = value; } }
        public double X { get { return x; } set { x = value; } }
        public double Y { get { return y; } set { y = value; } }
        public int PositionI { get { return posI; } set { posI = value; } }
        public int PositionJ { get { return posJ; } set { posJ = value; } }
        /// <summary>
        /// True for any count other than one, so a node used by no element also reports connected;
        /// in a FromRectangle quadrilateral grid only the four corner nodes report false.
        /// </summary>
        public bool isConnected { get { return NumberElementsSharingNode != 1; } }
        
        public ICloneable Tag { get { return tag; } set { tag = value; } }



        /// <summary>
        /// Filled only by Mesh2DElement.AddNode, in the order elements add this node.
        /// </summary>
        protected ArrayList elements = new ArrayList();

        public Mesh2DNode(int id, double x, double y)
        {
            this.x = x;
            this.y = y;
            this.id = id;
        }

        internal void AddElement(Mesh2DElement element)
        {
            elements.Add(element);
        }
        public int NumberElementsSharingNode { get { return elements.Count; } }
        public int[] ElementsSharingNodeIds
        {
            get
            {
                int n = NumberElementsSharingNode;
                int[] elementsId = new int[n];

                for (int i = 0; i != n; i++)
                {
                    elementsId[i] = ((Mesh2DElement)elements[i]).Id;
                }

                return elementsId;
            }
        }
        /// <summary>
        /// Only this setter raises CoordinateChanged; assigning X or Y directly moves the node
        /// without notifying its elements, whose bounding boxes then keep their old values.
        /// </summary>
        public PointD2D NodeCoordinates { get { return new PointD2D(x, y); }
            set
            {
                x = value.X;
                y = value.Y;

                if (CoordinateChanged != null) CoordinateChanged();
            }
        }
        public Mesh2DElement[] ElementsSharingNode { get { return (Mesh2DElement[])elements.ToArray(typeof(Mesh2DElement)); } }

        public object Clone()
        {
            return CopyTo(new Mesh2DNode(id, x, y));
        }
        /// <summary>
        /// The copy starts with no owning elements. The event's invocation list is copied, so
        /// handlers registered on the source, including its elements, also run when the copy moves.
        /// A non-null Tag is copied through its own Clone.
        /// </summary>
        protected virtual Mesh2DNode CopyTo(Mesh2DNode clone)
        {
            clone.elements = new ArrayList();
            
            clone.posI = posI;
            clone.posJ = posJ;

            clone.CoordinateChanged = CoordinateChanged;
            if (tag != null) clone.tag = (ICloneable)tag.Clone();
            return clone;
        }

        public event MethodInvoke CoordinateChanged;
    }
    /// <summary>
    /// A polygon over shared nodes, with a cached bounding box refreshed on AddNode, on assignment
    /// of Nodes and whenever a node raises CoordinateChanged.
    /// </summary>
    public class Mesh2DElement
    {
        protected int id;

        protected ArrayList nodes;
        protected bool process;

        protected RectangleD xyBound;

        public int Id { get { return id; } set { id = value; } }
        public bool isProcess { get { return process; } set { process = value; } }
        /// <summary>
        /// The getter builds a new array on each access. The setter replaces the list wholesale
        /// but, unlike AddNode, neither registers the element on the nodes nor subscribes to their
        /// movement, and it raises VertexChanged rather than VertexAdded.
        /// </summary>
        public Mesh2DNode[] Nodes
        {
            get
            {
                return (Mesh2DNode[])nodes.ToArray(typeof(Mesh2DNode));
            }
            set
            {
                nodes = new ArrayList(value);
                UpdateBound();
                if (VertexChanged != null) VertexChanged();
            }
        }

        public PointD2D[] NodesCoordinates
        {
            get
            {
                int n = NumberNodes;
                PointD2D[] coordinates = new PointD2D[n];

                // Reads Nodes inside the loop, so a fresh array is built for every vertex.
                for (int i = 0; i != n; i++) coordinates[i] = new PointD2D(Nodes[i].X, Nodes[i].Y);

                return coordinates;
            }
        }
        public int[] NodesIds
        {
            get
            {
                int n = NumberNodes;
                int[] ids = new int[n];

                for (int i = 0; i < n; i++) ids[i] = Nodes[i].Id;

                return ids;
            }
        }
        public PolygonD2D Perimeter { get { return new PolygonD2D(NodesCoordinates); } }
        /// <summary>
        /// Decided purely by vertex count: 3 is triangular, 4 is quadrilateral, and any other count
        /// is Unknown.
        /// </summary>
        public ElementType ElementType
        {
            get
            {
                switch (NumberNodes)
                {
                    case 3:
                        return ElementType.Triangular;
                    case 4:
                        return ElementType.Quadrilateral;
                }

                return ElementType.Unknown;
            }
        }
        public RectangleD BoundingBox { get { return xyBound; } }
        public double Area { get { throw new Exception(); } }
        public int NumberNodes { get { return nodes.Count; } }

        /// <summary>
        /// With no nodes yet, UpdateBound leaves the box at its starting extremes; the box becomes
        /// meaningful after the first AddNode.
        /// </summary>
        public Mesh2DElement(int id)
        {
            this.id = id;
            nodes = new ArrayList();
            UpdateBound();
            process = true;
        }

        /// <summary>
        /// Links both ways before the box is updated: the node lists this element, and NodeMoved is
        /// subscribed so later coordinate changes refresh the box.
        /// </summary>
        public void AddNode(Mesh2DNode node)
        {
            node.AddElement(this);
            nodes.Add(node);
            node.CoordinateChanged += NodeMoved;
            UpdateBound();
            if (VertexAdded != null)
                VertexAdded();
        }

        private void NodeMoved()
        {
            UpdateBound();
            if (VertexChanged != null) VertexChanged();
        }

        /// <summary>
        /// Recomputed from scratch over all nodes; for nodes (0,0), (2,0) and (2,1) the box is at
        /// (0,0) with size 2 by 1.
        /// </summary>
        protected void UpdateBound()
        {
            double maxX, maxY, minX, minY;
            minX = double.MaxValue;
            maxX = double.MinValue;

            minY = double.MaxValue;
            maxY = double.MinValue;

            foreach (Mesh2DNode node in nodes)
            {
                if (node.X < minX) minX = node.X;
                if (node.X > maxX) maxX = node.X;
                if (node.Y < minY) minY = node.Y;
                if (node.Y > maxY) maxY = node.Y;
            }

            xyBound = new RectangleD(minX, minY, maxX - minX, maxY - minY);
        }

        public event MethodInvoke VertexChanged;
        public event MethodInvoke VertexAdded;
    }
}
