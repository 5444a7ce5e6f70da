/*
 * PointD3D holds a 3D point in homogeneous form (hx, hy, hz, hw), so that a weight other than 1
 * can be kept. The Cartesian getters divide by hw, and the setters multiply by hw so the weight
 * stays unchanged. The instance Translate overloads change the point in place. GetTranslated and
 * the static Translate overloads return a new point with weight 1. The static helpers average the
 * points or sum their squared norms, and equality compares the Cartesian coordinates.
 */
using System;

using Algebra;

using Math = System.Math;

namespace Geometry
{
    [Serializable]
    public class PointD3D
    {
        /// <summary>
        /// The Cartesian values are h/hw; with hw = 0, the double division gives infinity or NaN
        /// instead of throwing.
        /// </summary>
        protected double hx, hy, hz, hw;

        /// <summary>
        /// The setter reads only the first three entries and resets hw to 1. The getter builds a
        /// new Cartesian array each time, e.g. hx=2, hy=4, hz=6, hw=2 gives {1, 2, 3}.
        /// </summary>
        public double[] Pt
        {
            set
            {
                hx = value[0];
                hy = value[1];
                hz = value[2];
                hw = 1;
            }
            get
            {
                return new double[] { hx / hw, hy / hw, hz / hw };
            }
        }

        /// <summary>
        /// The setter stores the four raw entries, so the array needs at least four of them.
        /// </summary>
        public double[] HPt
        {
            set
            {
                hx = value[0];
                hy = value[1];
                hz = value[2];
                hw = value[3];
            }
            get
            {
                return new double[] { hx, hy, hz, hw };
            }
        }

        /// <summary>
        /// The setter scales by the current hw so the getter returns the value set: with hw=2,
        /// setting X=3 stores hx=6, and 6/2 reads back as 3.
        /// </summary>
        public double X
        {
            set
            {
                hx = value * hw;
            }
            get
            {
                return hx / hw;
            }
        }

        public double Y
        {
            set
            {
                hy = value * hw;
            }
            get
            {
                return hy / hw;
            }
        }

        public double Z
        {
            set
            {
                hz = value * hw;
            }
            get
            {
                return hz / hw;
            }
        }

        /// <summary>
        /// Setting W changes only hw, so the Cartesian reads change: with hx=2, raising W from 1 to
        /// 2 turns X from 2 into 1.
        /// </summary>
        public double W
        {
            set
            {
                hw = value;
            }
            get
            {
                return hw;
            }
        }

        public PointD3D()
            : this(0, 0, 0, 1)
        {
        }

        public PointD3D(double x, double y, double z)
            : this(x, y, z, 1)
        {
        }


        public PointD3D(double x, double y, double z, double w)
        {
            hx = x;
            hy = y;
            hz = z;
            hw = w;
        }

        /// <summary>
        /// A length of 3 means weight 1, a length of 4 is taken as homogeneous, and any other
        /// length throws ArgumentException.
        /// </summary>
        public PointD3D(double[] point)
        {
            switch (point.Length)
            {
                case 3:
                    hx = point[0];
                    hy = point[1];
                    hz = point[2];
                    hw = 1;
                    break;
                case 4:
                    hx = point[0];
                    hy = point[1];
                    hz = point[2];
                    hw = point[3];
                    break;
                default:
                    throw new System.ArgumentException("Coordinate dimensions is not correct");
            }
        }

        /// <summary>
        /// The copy keeps the raw homogeneous values, weight included.
        /// </summary>
        public PointD3D Clone()
        {
            return new PointD3D(this.hx, this.hy, this.hz, this.hw);
        }

        /// <summary>
        /// Distance of a PointD3D object from the specified point (pt)
        /// </summary>
        /// <param name="pt"></param>
        public double DistanceFromPoint(PointD3D pt)
        {
            return Math.Sqrt(Math.Pow(X - pt.X, 2) + Math.Pow(Y - pt.Y, 2) + Math.Pow(Z - pt.Z, 2));
        }

        /// <summary>
        /// Each offset is scaled by hw so the Cartesian point moves by exactly Dx, Dy, Dz: with
        /// hw=2 and hx=2 (X=1), Dx=3 gives hx=8, so X=4.
        /// </summary>
        public void Translate(double Dx, double Dy, double Dz)
        {
            hx = hx + Dx * hw;
            hy = hy + Dy * hw;
            hz = hz + Dz * hw;
        }

        public void Translate(double[] TraslVector)
        {
            if (TraslVector.Length != 3)
                throw new System.Exception("Wrong Array Size");

            this.Translate(TraslVector[0], TraslVector[1], TraslVector[2]);
        }

        public void Translate(Versor3D Direction, double Length)
        {
            if (Direction.isNull)
                throw new System.Exception("The 3d Versor must be initialized");

            this.Translate(new double[] { Direction[0] * Length, Direction[1] * Length, Direction[2] * Length });
        }

        public void TranslateX(double delta)
        {
            this.Translate(delta, 0, 0);
        }

        public void TranslateY(double delta)
        {
            this.Translate(0, delta, 0);
        }

        public void TranslateZ(double delta)
        {
            this.Translate(0, 0, delta);
        }

        /// <summary>
        /// Unlike Translate, this leaves the point unchanged and returns a new one with weight 1.
        /// </summary>
        public PointD3D GetTranslated(double Dx, double Dy, double Dz)
        {
            return new PointD3D(X + Dx, Y + Dy, Z + Dz);
        }

        /// <summary>
        /// The ToString method override.
        /// </summary>
        public override string ToString()
        {
            return X.ToString() + " " + Y.ToString() + " " + Z.ToString();
        }

        /// <summary>
        /// Averages the Cartesian coordinates; an empty array gives N=0, and 0/0 makes every
        /// coordinate NaN.
        /// </summary>
        public static PointD3D Centroid(PointD3D[] x)
        {
            int N = x.Length;
            double x_mean = 0;
            double y_mean = 0;
            double z_mean = 0;
            for (int j = 0; j != N; j++)
            {
                x_mean += x[j].X;
                y_mean += x[j].Y;
                z_mean += x[j].Z;
            }
            x_mean /= N;
            y_mean /= N;
            z_mean /= N;

            return new PointD3D(x_mean, y_mean, z_mean);
        }

        /// <summary>
        /// Sums the squared distances from the origin, not from the centroid: (1,0,0) and (0,2,0)
        /// give 1 + 4 = 5.
        /// </summary>
        public static double PolarInertia(PointD3D[] x)
        {
            int N = x.Length;
            double sum = 0;
            double x0, y0, z0;
            for (int j = 0; j != N; j++)
            {
                x0 = x[j].X;
                y0 = x[j].Y;
                z0 = x[j].Z;
                sum += x0 * x0 + y0 * y0 + z0 * z0;
            }

            return sum;
        }

        /// <summary>
        /// An empty array gives 0/0, which is NaN.
        /// </summary>
        public static double AvgPolarInertia(PointD3D[] x)
        {
            return PolarInertia(x) / x.Length;
        }

        public static PointD3D Translate(PointD3D pt, double Dx, double Dy, double Dz)
        {
            return new PointD3D(pt.X + Dx, pt.Y + Dy, pt.Z + Dz);
        }

        public static PointD3D Translate(PointD3D pt, double[] TraslVector)
        {
            return Translate(pt, TraslVector[0], TraslVector[1], TraslVector[2]);
        }

        public static PointD3D Translate(PointD3D pt, Versor3D Direction, double Length)
        {
            if (Direction.isNull)
                throw new System.Exception("The 2d Versor must be initialized");

            return Translate(pt, Direction[0] * Length, Direction[1] * Length, Direction[2] * Length);
        }

        public static double Distance(PointD3D pt1, PointD3D pt2)
        {
            return pt1.DistanceFromPoint(pt2);
        }

        public static double[] ToDouble(PointD3D x)
        {
            return new double[] { x.X, x.Y, x.Z };
        }

        /// <summary>
        /// Returns the raw stored values, not divided by the weight.
        /// </summary>
        public static double[] HomToDouble(PointD3D x)
        {
            return new double[] { x.hx, x.hy, x.hz, x.hw };
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as PointD3D);
        }

        public bool Equals(PointD3D p)
        {
            if (p == null) return false;
            // double.Epsilon is the smallest positive double, so this is close to exact equality
            // of the Cartesian values. Points with different weights can still be equal, e.g.
            // (1,2,3,1) and (2,4,6,2).
            return (Math.Abs(X - p.X) <= double.Epsilon) && (Math.Abs(Y - p.Y) <= double.Epsilon) && (Math.Abs(Z - p.Z) <= double.Epsilon);
        }

        public override int GetHashCode()
        {
            // XOR of the three hashes ignores coordinate order, so (1,2,3) and (3,2,1) hash alike.
            return X.GetHashCode() ^ Y.GetHashCode() ^ Z.GetHashCode();
        }
    }
}
