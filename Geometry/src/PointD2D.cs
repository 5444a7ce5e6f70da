using System;

using Algebra;

using Math = System.Math;

namespace Geometry
{
    [Serializable]
    public class PointD2D
    {
        protected double hx, hy, hw;

        public double[] Pt
        {
            set
            {
                hx = value[0];
                hy = value[1];
                hw = 1;
            }
            get
            {
                return new double[] { hx / hw, hy / hw };
            }
        }

        public double[] HPt
        {
            set
            {
                hx = value[0];
                hy = value[1];
                hw = value[2];
            }
            get
            {
                return new double[] { hx, hy, hw };
            }
        }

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

        public PointD2D()
        {
            hw = 1;
        }

        public PointD2D(double x, double y)
        {
            hx = x;
            hy = y;
            hw = 1;
        }

        public PointD2D(double x, double y, double w)
        {
            hx = x;
            hy = y;
            hw = w;
        }

        public PointD2D(double[] point)
        {
            switch (point.Length)
            {
                case 2:
                    hx = point[0];
                    hy = point[1];
                    hw = 1;
                    break;
                case 3:
                    hx = point[0];
                    hy = point[1];
                    hw = point[2];
                    break;
                default:
                    throw new System.ArgumentException("Coordinate dimensions is not correct");
            }
        }

        public PointD2D(Matrix point)
        {
            if (!point.isVector) throw new System.ArgumentException("You need to use a 2/3 length vector!");
            switch (point.Length)
            {
                case 2:
                    hw = 1;
                    break;
                case 3:
                    hw = point[2];
                    break;
                default:
                    throw new System.ArgumentException("You need to use a 2/3 length vector!");
            }
            hx = point[0];
            hy = point[1];
        }

        //Implicit Cast System.Drawing.PointF to PointD2D
        public static implicit operator PointD2D(System.Drawing.PointF pt)
        {
            return new PointD2D(pt.X, pt.Y);
        }

        //Implicit Cast System.Drawing.Point to PointD2D
        public static implicit operator PointD2D(System.Drawing.Point pt)
        {
            return new PointD2D(pt.X, pt.Y);
        }

        //Implicit Cast PointF2D to PointD2D
        public static implicit operator PointD2D(PointF2D pt)
        {
            return new PointD2D(pt.X, pt.Y);
        }

        //Sum of Points 2D
        public static PointD2D[] operator +(PointD2D[] x, PointD2D P)
        {
            int N = x.Length;
            PointD2D[] pt = new PointD2D[N];
            for (int i = 0; i != N; i++)
                pt[i] = new PointD2D(x[i].Pt[0] + P.Pt[0], x[i].Pt[1] + P.Pt[1]);

            return pt;
        }

        //Subtraction of Points 2D
        public static PointD2D[] operator -(PointD2D[] x, PointD2D P)
        {
            int N = x.Length;
            PointD2D[] pt = new PointD2D[N];
            for (int i = 0; i != N; i++)
                pt[i] = new PointD2D(x[i].Pt[0] - P.Pt[0], x[i].Pt[1] - P.Pt[1]);

            return pt;
        }

        public PointD2D Clone()
        {
            return new PointD2D(this.hx, this.hy, this.hw);
        }

        /// <summary>
        /// Distance of a PointD2D object from the specified point (pt)
        /// </summary>
        /// <param name="pt"></param>
        public double DistanceFromPoint(PointD2D pt)
        {
            return Math.Sqrt(Math.Pow((X - pt.X), 2) + Math.Pow((Y - pt.Y), 2));
        }

        /// <summary>
        /// Translates the point along X and Y.
        /// </summary>
        /// <param name="Dx">X translation.</param>
        /// <param name="Dy">Y translation.</param>
        public void Translate(double Dx, double Dy)
        {
            hx = hx + Dx * hw;
            hy = hy + Dy * hw;
        }

        /// <summary>
        /// Translates the point along X and Y.
        /// </summary>
        /// <param name="TraslVector">The double array of the traslation vector.</param>
        public void Translate(double[] TraslVector)
        {
            if (TraslVector.Length != 2)
                throw new System.Exception("Wrong Array Size");

            this.Translate(TraslVector[0], TraslVector[1]);
        }

        /// <summary>
        /// Translates the point along X and Y.
        /// </summary>
        /// <param name="TraslVector">The matrix of the traslation vector.</param>
        public void Translate(Matrix TraslVector)
        {
            if (!TraslVector.isVector)
                throw new System.Exception("You must use a vector");

            this.Translate((double[])TraslVector);
        }

        /// <summary>
        /// Translates the point along a 2D Versor by a certain Length.
        /// </summary>
        /// <param name="Direction">The 2D Versor defining direction.</param>
        /// <param name="Length">The distance to translate.</param>
        public void Translate(Versor2D Direction, double Length)
        {
            if (Direction.isNull)
                throw new System.Exception("The 2d Versor must be initialized");

            double[] traslVec = { Direction[0] * Length, Direction[1] * Length };
            this.Translate(traslVec);
        }

        /// <summary>
        /// Translates the point along X axis.
        /// </summary>
        /// <param name="delta">The lenght of the traslation vector.</param>
        public void TranslateX(double delta)
        {
            this.Translate(delta, 0);
        }

        /// <summary>
        /// Translates the point along Y axis.
        /// </summary>
        /// <param name="delta">The lenght of the traslation vector.</param>
        public void TranslateY(double delta)
        {
            this.Translate(0, delta);
        }

        /// <summary>
        /// Returns a new PointD2D translated according the specified X and Y deltas
        /// </summary>
        /// <param name="Dx"></param>
        /// <param name="Dy"></param>
        /// <returns></returns>
        public PointD2D GetTranslated(double Dx, double Dy)
        {
            PointD2D pt = this.Clone();
            pt.Translate(Dx, Dy);
            return pt;
        }

        /// <summary>
        /// The ToString method override.
        /// </summary>
        public override string ToString()
        {
            return X.ToString() + " " + Y.ToString();
        }

        /// <summary>
        /// Returns an array with coordinates of the Ceneter of Mass of an array of Points.
        /// </summary>
        /// <param name="x">The array of Points</param>
        public static PointD2D Centroid(PointD2D[] x)
        {
            int N = x.Length;
            double x_mean = 0;
            double y_mean = 0;
            for (int j = 0; j != N; j++)
            {
                x_mean += x[j].Pt[0];
                y_mean += x[j].Pt[1];
            }
            x_mean /= N;
            y_mean /= N;

            return new PointD2D(x_mean, y_mean);
        }

        /// <summary>
        /// Returns an array with coordinates of the Center of Mass of an array of Points.
        /// </summary>
        /// <param name="x">The (N,2) double matrix of the Points</param>
        public static double[] Centroid(double[,] x)
        {
            int N = x.GetLength(0);
            double x_mean = 0;
            double y_mean = 0;
            for (int j = 0; j != N; j++)
            {
                x_mean += x[j, 0];
                y_mean += x[j, 1];
            }
            x_mean /= N;
            y_mean /= N;

            return new double[] { x_mean, y_mean };
        }

        /// <summary>
        /// Returns the Polar Inertia of an array of Points.
        /// </summary>
        /// <param name="x">The array of Points</param>
        public static double PolarInertia(PointD2D[] x)
        {
            int N = x.Length;
            double sum = 0;
            for (int j = 0; j != N; j++)
                sum += x[j].Pt[0] * x[j].Pt[0] + x[j].Pt[1] * x[j].Pt[1];

            return sum;
        }

        /// <summary>
        /// Returns the Polar Inertia of an array of Points.
        /// </summary>
        /// <param name="x">The (N,2) double matrix of the Points</param>
        public static double PolarInertia(double[,] x)
        {
            int N = x.GetLength(0);
            double sum = 0;
            for (int j = 0; j != N; j++)
                sum += x[j, 0] * x[j, 0] + x[j, 1] * x[j, 1];

            return sum;
        }

        /// <summary>
        /// Returns the Average Polar Inertia of an array of Points.
        /// </summary>
        /// <param name="x">The array of Points</param>
        public static double AvgPolarInertia(PointD2D[] x)
        {
            int N = x.Length;
            double sum = 0;
            for (int j = 0; j != N; j++)
                sum += x[j].Pt[0] * x[j].Pt[0] + x[j].Pt[1] * x[j].Pt[1];

            return sum / N;
        }

        /// <summary>
        /// Returns the Average Polar Inertia of an array of Points.
        /// </summary>
        /// <param name="x">The (N,2) double matrix of the Points</param>
        public static double AvgPolarInertia(double[,] x)
        {
            int N = x.GetLength(0);
            double sum = 0;
            for (int j = 0; j != N; j++)
                sum += x[j, 0] * x[j, 0] + x[j, 1] * x[j, 1];

            return sum / N;
        }

        /// <summary>
        /// Returns an array with the Helmert2D transformation Matrix of an array of Points.
        /// </summary>
        /// <param name="x">The array of Points</param>
        /// 
        public static Helmert2D NormMatrix(PointD2D[] x)
        {
            PointD2D T = Centroid(x);

            x -= T;

            double S = System.Math.Sqrt(2.0 / AvgPolarInertia(x));

            return new Helmert2D(new double[] { -T.X, -T.Y }, 0, S);
        }

        /// <summary>
        /// Returns an array with the Helmert2D transformation Matrix of an array of Points.
        /// </summary>
        /// <param name="x">The (N,2) double matrix of the Points</param>
        /// 
        public static Helmert2D NormMatrix(double[,] x)
        {
            int N = x.GetLength(0);
            double[,] xc = new double[N, 2];
            double[] T = Centroid(x);
            double S;

            for (int j = 0; j != N; j++)
            {
                xc[j, 0] = x[j, 0] - T[0];
                xc[j, 1] = x[j, 1] - T[1];
            }

            S = System.Math.Sqrt(2.0 / AvgPolarInertia(xc));

            return new Helmert2D(new double[] { -T[0], -T[1] }, 0.0, S);
        }

        /// <summary>
        /// Translates a point according to the TraslVector and returns the result
        /// </summary>
        /// <param name="pt"></param>
        /// <param name="TraslVector"></param>
        /// <returns></returns>
        public static PointD2D Translate(PointD2D pt, double[] TraslVector)
        {
            if (TraslVector.Length != 2)
                throw new System.Exception("Wrong Array Size");

            double X=pt.X+TraslVector[0];
            double Y=pt.Y+TraslVector[1];
            return new PointD2D(X,Y);
        }

        /// <summary>
        /// Translates a point according to the TraslVector and returns the result
        /// </summary>
        /// <param name="pt"></param>
        /// <param name="TraslVector"></param>
        /// <returns></returns>
        public static PointD2D Translate(PointD2D pt, Matrix TraslVector)
        {
            if (!TraslVector.isVector)
                throw new System.Exception("You must use a vector");

            return Translate(pt, (double[])TraslVector);
        }

        /// <summary>
        /// Translates a point according to the Direction and of a certain Length and returns the result
        /// </summary>
        /// <param name="pt"></param>
        /// <param name="Direction">The 2D Versor defining direction</param>
        /// <param name="Length">Length of the translation</param>
        /// <returns></returns>
        public static PointD2D Translate(PointD2D pt, Versor2D Direction, double Length)
        {
            if (Direction.isNull)
                throw new System.Exception("The 2d Versor must be initialized");

            double[] traslVec = { Direction[0] * Length, Direction[1] * Length };
            return Translate(pt, traslVec);
        }

        /// <summary>
        /// Return the 2D distance between pt1 and pt2
        /// </summary>
        /// <param name="pt1"></param>
        /// <param name="pt2"></param>
        public static double Distance(PointD2D pt1, PointD2D pt2)
        {
            return Math.Sqrt(Math.Pow(pt1.X - pt2.X, 2) + Math.Pow(pt1.Y - pt2.Y, 2));
        }

        /// <summary>
        /// Returns the coordinates of the PointD2D
        /// </summary>
        /// <param name="x"></param>
        public static double[] ToDouble(PointD2D x)
        {
            return new double[] { x.X, x.Y };
        }

        /// <summary>
        /// Returns the coordinates of the PointD2D
        /// </summary>
        /// <param name="x"></param>
        public static double[,] ToDouble(PointD2D[] x)
        {
            double[,] Q = new double[x.Length, 2];

            int k = 0;
            while (k != x.Length)
            {
                Q[k, 0] = x[k].X;
                Q[k, 1] = x[k].Y;
                k++;
            }

            return Q;
        }

        /// <summary>
        /// Returns the coordinates of the PointD2D
        /// </summary>
        /// <param name="x"></param>
        public static double[] HomToDouble(PointD2D x)
        {
            return new double[] { x.hx, x.hy, x.hw };
        }

        /// <summary>
        /// Returns the coordinates of the PointD2D
        /// </summary>
        /// <param name="x"></param>
        public static double[,] HomToDouble(PointD2D[] x)
        {
            double[,] Q = new double[x.Length, 3];

            int k = 0;
            while (k != x.Length)
            {
                Q[k, 0] = x[k].hx;
                Q[k, 1] = x[k].hy;
                Q[k, 2] = x[k].hw;
                k++;
            }

            return Q;
        }

        /// <summary>
        /// Compare whether two PointD2D objects have the same coordinates.
        /// </summary>
        /// <param name="obj">A PointD2D object.</param>
        /// <returns>True if they have the same coordinates, false otherwise.</returns>
        public override bool Equals(object obj)
        {
            //Check for null and compare run-time types.
            if (obj == null) return false;
            if (!(obj is PointD2D)) return false;

            PointD2D p = (PointD2D)obj;
            return (Math.Abs(X - p.X) <= double.Epsilon) && (Math.Abs(Y - p.Y) <= double.Epsilon);
        }

        /// <summary>
        /// Compare whether two PointD2D objects have the same coordinates.
        /// </summary>
        /// <param name="p">The PointD2D to be compared.</param>
        /// <returns>True if they have the same coordinates, false otherwise.</returns>
        public bool Equals(PointD2D p)
        {
            if (p == null) return false;
            return (Math.Abs(X - p.X) <= double.Epsilon) && (Math.Abs(Y - p.Y) <= double.Epsilon);
        }

        /// <summary>
        /// The GetHashCode method override. Required when override "Equals" method.
        /// </summary>
        /// 
        public override int GetHashCode()
        {
            return X.GetHashCode() ^ Y.GetHashCode();
        }
    }
}
