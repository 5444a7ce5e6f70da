/*
 * Models a 3D segment between two points, X1 and X2, with a cached supporting Line3D. Setting an
 * endpoint through its property, or building the edge with two points, rebuilds that line. Length
 * and Versor are worked out from the current endpoints on each call. Contains, Intersect and
 * DistanceFrom first test against the supporting line and then check that the result falls within
 * the segment. Equals and GetHashCode ignore which endpoint comes first.
 */
using System;
using System.Linq;


namespace Geometry
{
    public class Edge3D : ICloneable
    {
        #region Variables

        private PointFloat3D x1;	// coordinates of the first point
        private PointFloat3D x2;	// coordinates of the second point
        /// <summary>
        /// Rebuilt only by UpdateLine, so Extend, which writes x1 and x2 directly, keeps the old
        /// line. The moved endpoints still lie on it, because they move along Versor.
        /// </summary>
        private Line3D line;	// line where edge is defined
        private string name;

        /// <summary>
        /// Every constructor sets -1, and Clone does not carry the id over.
        /// </summary>
        private int id;

        #endregion


        #region Properties

        public PointFloat3D X1
        {
            get { return x1; }
            set
            {
                x1 = value;
                UpdateLine();
            }
        }

        public PointFloat3D X2
        {
            get { return x2; }
            set
            {
                x2 = value;
                UpdateLine();
            }
        }

        public Line3D Line
        { get { return line; } }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        public double Length
        { get { return PointFloat3D.Distance(x1, x2); } }

        /// <summary>
        /// Not stored: each access builds a new Versor3D from X2 minus X1.
        /// </summary>
        public Versor3D Versor
        { get { return new Versor3D(X2.X - X1.X, X2.Y - X1.Y, X2.Z - X1.Z); } }

        #endregion


        #region Constructors

        /// <summary>
        /// UpdateLine is not called, so line stays null until X1 or X2 is assigned.
        /// </summary>
        public Edge3D()
        {
            x1 = new PointFloat3D();
            x2 = new PointFloat3D();
            id = -1;
        }

        public Edge3D(PointFloat3D Start, PointFloat3D End)
        {
            x1 = Start;
            x2 = End;
            UpdateLine();
            id = -1;
        }

        public Edge3D(PointFloat3D Start, Versor3D Direction, double EdgeLength)
        {
            x1 = Start;
            x2 = new PointFloat3D(x1.X + Direction[0] * EdgeLength, x1.Y + Direction[1] * EdgeLength, x1.Z + Direction[2] * EdgeLength);
            UpdateLine();
            id = -1;
        }

        #endregion


        #region Private Methods

        private void UpdateLine()
        {
            // When the endpoints compare equal the direction is undefined, so line keeps its
            // previous value, which is null on a fresh edge.
            if (x1 != x2)
                line = new Line3D(x1, Versor);
        }

        #endregion


        #region Public Methods

        public bool Contains(PointFloat3D pt)
        {
            // 0.0001 is the tolerance for the point lying on the supporting line.
            if (line.DistanceFromPoint(pt) > 0.0001)
                return false;
            double a = PointFloat3D.Distance(pt, x1); //A e' lunghezza del vettore (x3-x1)
            double b = PointFloat3D.Distance(pt, x2); //B e' lunghezza del vettore (x3-x2)

            // The strict < rejects the endpoints themselves. On (0,0,0)-(2,0,0) the point (2,0,0)
            // gives a = 2, which is not below Length 2, so the result is false.
            if ((a < Length) & (b < Length))
                return true;
            return false;
        }

        public void Extend(double Extension)
        { Extend(Extension, EdgeVertex.Both); }

        /// <summary>
        /// First moves x1 backward along Versor, Last moves x2 forward, and Both moves each; a
        /// negative Extension shortens the edge.
        /// </summary>
        public void Extend(double Extension, EdgeVertex Side)
        {
            switch (Side)
            {
                case EdgeVertex.First:
                    {
                        x1 = new PointFloat3D(X1.X - Versor[0] * Extension, X1.Y - Versor[1] * Extension, X1.Z - Versor[2] * Extension);
                        break;
                    }
                case EdgeVertex.Last:
                    {
                        x2 = new PointFloat3D(X2.X + Versor[0] * Extension, X2.Y + Versor[1] * Extension, X2.Z + Versor[2] * Extension);
                        break;
                    }
                case EdgeVertex.Both:
                    {
                        x1 = new PointFloat3D(X1.X - Versor[0] * Extension, X1.Y - Versor[1] * Extension, X1.Z - Versor[2] * Extension);
                        x2 = new PointFloat3D(X2.X + (float)(Versor[0] * Extension), X2.Y + Versor[1] * Extension, X2.Z + Versor[2] * Extension);
                        break;
                    }
            }
        }

        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
                return false;

            Edge3D edgeTarget = ((Edge3D)obj);
            // Coordinates are compared exactly. A-B equals B-A, but both must be Edge3D of exactly
            // the same type.
            if ((x1.X != edgeTarget.x1.X) || (x1.Y != edgeTarget.x1.Y) || (x1.Z != edgeTarget.x1.Z) || (x2.X != edgeTarget.x2.X) || (x2.Y != edgeTarget.x2.Y) || (x2.Z != edgeTarget.x2.Z))
            {
                if ((x1.X == edgeTarget.x2.X) && (x1.Y == edgeTarget.x2.Y) && (x1.Z == edgeTarget.x2.Z) && (x2.X == edgeTarget.x1.X) && (x2.Y == edgeTarget.x1.Y) && (x2.Z == edgeTarget.x1.Z))
                    return true;
                else
                    return false;
            }
            else
                return true;
        }

        public override int GetHashCode()
        {
            // Multiplication binds before ^, so each endpoint hashes to x ^ (31·y) ^ (961·z).
            // Adding the two endpoint hashes is order-free, so A-B and B-A hash alike, as Equals
            // needs.
            return (x1.X.GetHashCode() ^ 31 * x1.Y.GetHashCode() ^ 961 * x1.Z.GetHashCode()) + (x2.X.GetHashCode() ^ 31 * x2.Y.GetHashCode() ^ 961 * x2.Z.GetHashCode());
        }

        /// <summary>
        /// The parameter hides the field, hence this.line. Each bounds check is inclusive, so an
        /// intersection exactly at an endpoint counts.
        /// </summary>
        public PointFloat3D Intersect(Line3D line)
        {
            PointFloat3D PInt = this.line.Intersect(line);
            if (PInt == null)
                return null;

            // The edge may run along Z, so it chooses the first coordinate that varies (X, then Y,
            // then Z) and checks the intersection against that range.
            if (x2.X == x1.X && x2.Y == x1.Y)
                return (PInt.Z >= Math.Min(x1.Z, x2.Z) && PInt.Z <= Math.Max(x1.Z, x2.Z)) ? PInt : null;
            if(x2.X == x1.X)
            {
                if (x2.Y > x1.Y)
                {
                    if (PInt.Y >= x1.Y && PInt.Y <= x2.Y)
                        return PInt;
                    else
                        return null;
                }
                else
                {
                    if (PInt.Y >= x2.Y && PInt.Y <= x1.Y)
                        return PInt;
                    else
                        return null;
                }
            }
            else
            {
                if (x2.X > x1.X)
                {
                    if (PInt.X >= x1.X && PInt.X <= x2.X)
                        return PInt;
                    else
                        return null;
                }
                else
                {
                    if (PInt.X >= x2.X && PInt.X <= x1.X)
                        return PInt;
                    else
                        return null;
                }
            }
        }

        /// <summary>
        /// With the projection outside the segment, distFromVertex1 turns negative on the X1 side.
        /// On (0,0,0)-(2,0,0), pt (-1,1,0) projects to (-1,0,0): d1 = 1 and d2 = 3, so
        /// distFromVertex1 becomes -1. The result is NaN, or 1 when extrapolate is set.
        /// </summary>
        public double DistanceFrom(PointFloat3D pt, out PointFloat3D projection, out double distFromVertex1, bool extrapolate=false)
        {
            projection = Line.ProjectPoint(pt);
            distFromVertex1 = PointFloat3D.Distance(projection, X1);
            double distFromVertex2 = PointFloat3D.Distance(projection, X2);
            if (distFromVertex1 <= Length && distFromVertex2 <= Length)
                return PointFloat3D.Distance(pt, projection);
            else
            {
                if (distFromVertex2 > distFromVertex1)
                    distFromVertex1 = distFromVertex1 * -1;
                return extrapolate ? PointFloat3D.Distance(pt, projection) : double.NaN;
            }
        }

        #endregion

        #region ICloneable Members

        public object Clone()
        {
            // The new edge gets fresh copies of both points, but Name and ID are not copied.
            return new Edge3D(new PointFloat3D(x1.X, x1.Y, x1.Z), new PointFloat3D(x2.X, x2.Y, x2.Z));
        }

        #endregion
    }
}
