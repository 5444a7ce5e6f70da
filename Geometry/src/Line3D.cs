/*
 * Represents a 3D line as an origin point plus a direction versor. Projection finds where the line
 * crosses the plane built from the query point and the versor, and distance is measured from the
 * point to that projection. Intersection solves both parametric equations in two coordinates and
 * accepts the result only if the third coordinate agrees.
 */
using System;
using System.Linq;
using Algebra;

namespace Geometry
{
    public class Line3D
    {
        PointFloat3D origin;

        public Versor3D Versor
        {
            get { return versor; }
        }

        public PointFloat3D Origin
        {
            get { return origin; }
        }

        Versor3D versor;

		string name;
		public string Name { get { return name; } set { name = value; } }

        #region Constructors

        /// <summary>
        /// Default Constructor
        /// </summary>
        public Line3D()
        {
            origin = new PointFloat3D();
            versor = new Versor3D();
        }
        /// <summary>
        /// Constructor with the origin and the direction of the line.
        /// </summary>
		/// <param name="origin"></param>
		/// <param name="direction"></param>
        public Line3D(PointFloat3D origin, double[] direction)
        {
            if (direction.Length != 3)
                throw new Exception("You have to specify the 3 parameters for direction");
            this.origin = origin;
            versor = new Versor3D(direction);
        }
        
        #endregion


        #region Programming Logic Methods


        public double DistanceFromPoint(PointFloat3D Pt)
        {
            return PointFloat3D.Distance(Pt,ProjectPoint(Pt));
        }


        public PointFloat3D ProjectPoint(PointFloat3D Pt)
        {
            Plane pl = new Plane(Pt, versor);
            // k is the line parameter where origin + k·versor satisfies the plane equation; the
            // denominator is the dot product of the plane coefficients (A, B, C) with the versor.
            double k = -( pl.A * origin.X + pl.B * origin.Y + pl.C * origin.Z + pl.D)/(pl.A * versor[0] + pl.B * versor[1] + pl.C * versor[2]);
            
            return new PointFloat3D( origin.X + k * versor[0],origin.Y + k * versor[1],origin.Z + k * versor[2]);

        }

        #endregion

        public static Line3D LinePer2Point(PointFloat3D pt1, PointFloat3D pt2)
        {
            return new Line3D(pt1, (double[])(pt2 - pt1));
        }
        public static PointFloat3D PointPer2Line(Line3D line1, Line3D line2)
        {
            return line1.Intersect(line2);
        }

		public PointFloat3D Intersect(Line3D line)
		{
			// solved in the coordinate plane where the two directions cross most, checked along the third axis k
			double[] c = Matrix.Cross(versor.ToArray(), line.versor.ToArray()), o1 = origin, o2 = line.origin;
			int k = Math.Abs(c[2]) >= Math.Max(Math.Abs(c[0]), Math.Abs(c[1])) ? 2 : Math.Abs(c[0]) >= Math.Abs(c[1]) ? 0 : 1, a = (k + 1) % 3, b = (k + 2) % 3;
			// Solves origin + t1·versor = line.origin + t2·line.versor in coordinates a and b;
			// res[0] is t2 and res[1] is t1. The determinant of m equals c[k], so the check below
			// also rules out a singular matrix.
			Matrix m = new Matrix( new double[,] { { line.versor[a], -versor[a]},{ line.versor[b], -versor[b]} });
			if ( Math.Abs(c[k]) < 1e-12 )
				return null;
			Matrix d = new Matrix( new double[] { o1[a] - o2[a], o1[b] - o2[b]});
			Matrix res = m.Inv() * d;
			double z1 = o1[k] + versor[k] * res[1];
			double z2 = o2[k] + line.versor[k] * res[0];

			// Skew lines match in coordinates a and b but differ along k by more than 1e-5, and
			// yield null.
			if ( Math.Abs(z1-z2) < 1e-5 )
				return new PointFloat3D( origin.X + versor[0] * res[1], origin.Y + versor[1] * res[1], origin.Z + versor[2] * res[1] );
			else
				return null;
		}

    }
}
