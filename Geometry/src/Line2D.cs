/*
 * Represents a 2D line as the coefficients A, B, C of Ax + By + C = 0, held in one three-element
 * array. Each setter, Parameter and most constructors end in UpdateLine. UpdateLine recomputes the
 * norm sqrt(A² + B²), which the distance methods divide by, and the direction versor. Lines also
 * come from point estimation, from two points, or from a versor and a start point. Two lines meet
 * through the cross product of their coefficient vectors in homogeneous form.
 */
using System;
using System.Linq;
using Algebra;

namespace Geometry
{
    //La definisco come caso speciale di un piano in uno spazio 2D: Ax+By+C
    //Per la natura dei parametri non serve imporre il vincolo di morsa ma devo garantirmi che A e B non siano entrambi zero percho' M=-A/B
    public class Line2D
    {
        double[] parameter;
        Versor2D versor;

        public double A
        {
            get { if (parameter != null)
                    return parameter[0];
                else
                    throw new Exception("Line is not defined");
            }

            set 
            {
                // The array is created on the first write so that A, B and C can be set one at a
                // time; the coefficients not yet assigned stay zero.
                if (parameter == null)
                    parameter = new double[3];
                parameter[0] = value;
                UpdateLine();
            }
        }
        public double B
        {
            get
            {
                if (parameter != null)
                    return parameter[1];
                else
                    throw new Exception("Line is not defined");
            }

            set
            { 
                if (parameter == null)
                    parameter = new double[3];
                parameter[1] = value;
                UpdateLine();
            }
        }
		public double C
        {
            get
            {
                if (parameter != null)
                    return parameter[2];
                else
                    throw new Exception("Line is not defined");
            }

            set
            {
                if (parameter == null)
                    parameter = new double[3];
                parameter[2] = value;
                UpdateLine();
            }
        }
        /// <summary>
        /// Slope-intercept form y = Mx + Q. With B = 0 (a vertical line) the double division gives
        /// an infinity or NaN rather than an exception. Example: x + y - 2 = 0 gives M = -1 and Q =
        /// 2.
        /// </summary>
        public double M
        {
            get
            {
                return -parameter[0] / parameter[1];

            }
		}
		public double Q
		{
			get
			{
				return -parameter[2] / parameter[1];

			}
		}
		public Versor2D Versor
        {
            get { return versor; }
        }

        /// <summary>
        /// Angle from the x axis in radians, within ±π/2; M = -1 gives -π/4.
        /// </summary>
        public double Slope
        {
            get { return Math.Atan(M); }
        }


        /// <summary>
        /// Equals |C| / sqrt(A² + B²); for x + y - 2 = 0 that is 2/√2 ≈ 1.414.
        /// </summary>
        public double Odistance
        {
            get { return DistanceFromPoint(new ImPoint(0, 0)); }
        }


        string name;
        public string Name { get { return name; } set { name = value; } }

        double denomNorm;
        /// <summary>
        /// False when A and B are both zero, as after the default constructor, since the
        /// coefficients then describe no line.
        /// </summary>
        public bool isReal { get { if (denomNorm == 0) return false; return true; } }

        bool checkEstimation = false;
        public bool CheckEstimation
        {
            set { checkEstimation = value; }
            get { return checkEstimation; }
        }
        LineEstimation lnEstimation;
        public Versor2D Normal
        {
            get { return new Versor2D(parameter[0], parameter[1]); }

        }

        public double[] Parameter
        {
            set
            {
                parameter = value;
                UpdateLine();
            }
            get { return parameter; }
        }

        /// <summary>
        /// Residuals are kept only if CheckEstimation was true when Estimate last ran; otherwise
        /// Matrix.Null is returned.
        /// </summary>
        public Matrix Residuals
        {
            get
            {
                if (checkEstimation && lnEstimation != null)
                {
                    return lnEstimation.Residuals;

                }
                else
                    return Matrix.Null;
            }
        }


        #region Constructors

        /// <summary>
        /// Default Constructor
        /// </summary>
        public Line2D()
        {
            parameter = new double[3];
            UpdateLine();
        }
		/// <summary>
		///  Constructor with the parameters.
		/// </summary>
		/// <param name="A"></param>
		/// <param name="B"></param>
		/// <param name="C"></param>
		public Line2D( double A, double B, double C)
        {
            parameter = new double[3] { A, B, C };
            UpdateLine();
        }
        /// <summary>
        /// Constructor with the parameters.
        /// </summary>
        /// <param name="PlaneParameters">It must be a double PlaneParameters[3]</param>
        public Line2D(double[] PlaneParameters)
        {
            if (PlaneParameters.Length != 3)
                throw new Exception("You have to specify the 3 parameters of the plane");
            parameter = PlaneParameters;
            UpdateLine();
        }

		/// <summary>
		/// Construct a line estimated from the specified points.
		/// </summary>
		/// <param name="Points">Points the line is estimated from.</param>
		public Line2D( PointD2D[] Points)
        {
            // Two points use SVD and three or more use least squares; fewer than two make Estimate
            // throw.
            if (Points.Length < 3)
                Estimate(Points, Solver.Method.SVD, null);
            else
                Estimate(Points, Solver.Method.LS, null);
        }
        public Line2D(PointD2D[] Points, Solver.Method method, Object Parameters)
        {
            Estimate(Points, method, Parameters);
        }


        /// <summary>
        /// The normal (-v[1], v[0]) is perpendicular to the direction, and C is chosen so the start
        /// point lies on the line: -v[1]·x + v[0]·y + v[1]·x - v[0]·y = 0. The given versor is
        /// stored as is.
        /// </summary>
        public Line2D(Versor2D versor, PointD2D StartPoint)
        {
            parameter = new double[3];
            parameter[0] = -versor[1];
            parameter[1] = versor[0];
            parameter[2] = versor[1] * StartPoint.X - versor[0] * StartPoint.Y;
            UpdateLine(versor);
        }

        #endregion




        #region Programming Logic Methods
 
        public void Estimate(PointD2D[] Points, Solver.Method method, Object Parameters)
        {
            if (Points.Length < 2)
                throw new Exception("You need at least 2 points to estimate a line!");

            LineEstimation lnEstim = new LineEstimation(Points, method, Parameters, this);
            if (checkEstimation)
                lnEstimation = lnEstim;
            else
                lnEstimation = null;

            UpdateLine();
        }

        private void UpdateLine()
        {
            // The direction (B, -A) is perpendicular to the normal (A, B), so it runs along the
            // line.
            UpdateLine(new Versor2D(parameter[1], -parameter[0]));
        }


        private void UpdateLine(Versor2D versor)
        {

            denomNorm = Math.Sqrt(parameter[0] * parameter[0] + parameter[1] * parameter[1]);
            this.versor = versor;

        }


        public double DistanceFromPoint(PointD2D Pt)
        {

            return Math.Abs(parameter[0] * Pt.X + parameter[1] * Pt.Y + parameter[2]) / denomNorm;

        }
        public double DistanceFromPoint(ImPoint Pt)
        {

            return Math.Abs(parameter[0] * Pt.X + parameter[1] * Pt.Y + parameter[2]) / denomNorm;

        }
        public double DistanceFromPoint(PointFloat2D Pt)
        {

            return Math.Abs(parameter[0] * Pt.X + parameter[1] * Pt.Y + parameter[2]) / denomNorm;

        }


        public double SignedDistanceFromPoint(PointD2D Pt)
        {

            double d = (parameter[0] * Pt.X + parameter[1] * Pt.Y + parameter[2]) / denomNorm;
            // Values below 1E-13 times the larger of X and Y snap to zero, so points on the line
            // read as exactly on it. For (1000, 5), values under 1E-10 become 0. When both
            // coordinates are zero or negative, the threshold is not positive and nothing snaps.
            if (Math.Abs(d) < 1E-13 * Math.Max(Pt.X, Pt.Y))
                return 0;
            else
                return d;
        }
        public double SignedDistanceFromPoint(ImPoint Pt)
        {

            double d = (parameter[0] * Pt.X + parameter[1] * Pt.Y + parameter[2]) / denomNorm;
            if (Math.Abs(d) < 1E-13 * Math.Max(Pt.X, Pt.Y))
                return 0;
            else
                return d;
        }



        /// <summary>
        /// It Projects the point passed as parameter onto the line and returns the projection point
        /// </summary>
        /// <param name="Pt"></param>
        /// <returns></returns>
        public PointD2D ProjectPoint(PointD2D Pt)
        {
            double dist = SignedDistanceFromPoint(Pt);

            // The signed distance is positive on the side the normal (A, B) points to, so moving
            // back by it along the normal lands on the line.
            return PointD2D.Translate(Pt, Normal, -dist);

        }

        #endregion

        /// <summary>
        /// It return the line containing the two specified points
        /// </summary>
        /// <param name="pt1"></param>
        /// <param name="pt2"></param>
        /// <returns></returns>
        public static  Line2D LinePer2Point(PointD2D pt1, PointD2D pt2)
        {
            // The cross product of two homogeneous points gives the coefficients of the line
            // through both; (0, 0, 1) and (1, 1, 1) give (-1, 1, 0), the line y = x.
            Matrix pt1m = new Matrix(pt1.HPt);
            Matrix pt2m = new Matrix(pt2.HPt);
            Matrix linem = Matrix.Cross(pt1m, pt2m);
            return new Line2D((double[])linem);
        }

        /// <summary>
        /// It returns the point intersection bewteen the two lines specified
        /// </summary>
        /// <param name="line1"></param>
        /// <param name="line2"></param>
        /// <returns></returns>
        public static PointD2D PointPer2Line(Line2D line1, Line2D line2)
        {
            // The cross product of two coefficient vectors is their homogeneous intersection
            // point; its last component is zero for parallel lines.
            Matrix line1m = new Matrix(line1.parameter);
            Matrix line2m = new Matrix(line2.parameter);
            Matrix ptm = Matrix.Cross(line1m, line2m);
            return new PointD2D(ptm);
        }

		public PointFloat2D Intersect(Line2D line)
		{
			// A zero third component means the lines are parallel and null is returned; otherwise
			// x and y are the first two components divided by it. Example: this = x - 1 (1, 0, -1)
			// and line = y - 2 (0, 1, -2) give (-1, -2, -1), hence (1, 2).
			Matrix pt = Matrix.Cross(new Matrix(line.parameter), new Matrix(parameter));
			if ( pt.matrix[2,0] == 0)
				return null;
			else
				return new PointFloat2D( (float)(pt.matrix[0,0]/pt.matrix[2,0]), (float)(pt.matrix[1,0]/pt.matrix[2,0]) );
		}

    }
}
