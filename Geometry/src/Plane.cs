/*
 * Represents a plane by the four coefficients of Ax + By + Cz + D = 0 and fits such planes to 3D
 * points. Plane offers distances, orthogonal and oblique projections, intersections with another
 * plane, a line or a triangle, and a rotation that lays the plane flat on XY. Fitting is delegated
 * to PlaneEstimation. Plane.Estimate passes the plane in as the parent, and the estimator assigns
 * the solved coefficients to that plane's Parameter, using either SVD of normalised homogeneous
 * points or a normal-equation least-squares solve with a scale constraint. PlaneEstimation also
 * acts as the problem handed to Ransac, supplying a three-point minimal fit and point-to-plane
 * residuals, and it can run a Ransac inlier selection before the final fit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Algebra;
using Solver;
using MoreLinq;

namespace Geometry
{
    /// <summary>
    /// Coefficients keep whatever scale they were given or computed with; the distance methods
    /// divide by the length of (A,B,C) themselves.
    /// </summary>
    public class Plane
    {
        /// <summary>
        /// Holds A, B, C, D in that order; it is null only when set so through Parameter, in which
        /// case the A to D getters throw.
        /// </summary>
        private double[] parameter;
        /// <summary>
        /// Kept only when checkEstimation was true at the last Estimate call, so that Residuals can
        /// report that fit.
        /// </summary>
        PlaneEstimation plEstimation;
        private string name;
        private bool checkEstimation;


        /// <summary>
        /// Parametro A dell'equazione Ax + By + Cz +D = 0
        /// </summary>
        public double A
        {
            get
            {
                if (parameter != null)
                    return parameter[0];
                else
                    throw new Exception("Plane is not defined");
            }
            set
            {
                // Setting a single coefficient when no array exists allocates a zeroed one first,
                // so the other coefficients then read as 0.
                if (parameter == null)
                    parameter = new double[4];

                parameter[0] = value;
            }
        }

        /// <summary>
        /// Parametro B dell'equazione Ax + By + Cz +D = 0
        /// </summary>
        public double B
        {
            get
            {
                if (parameter != null)
                    return parameter[1];
                else
                    throw new Exception("Plane is not defined");
            }
            set
            {
                if (parameter == null)
                    parameter = new double[4];

                parameter[1] = value;
            }
        }

        /// <summary>
        /// Parametro C dell'equazione Ax + By + Cz +D = 0
        /// </summary>
        public double C
        {
            get
            {
                if (parameter != null)
                    return parameter[2];
                else
                    throw new Exception("Plane is not defined");
            }
            set
            {
                if (parameter == null)
                    parameter = new double[4];

                parameter[2] = value;
            }
        }

        /// <summary>
        /// Parametro D dell'equazione Ax + By + Cz +D = 0
        /// </summary>
        public double D
        {
            get
            {
                if (parameter != null)
                    return parameter[3];
                else
                    throw new Exception("Plane is not defined");
            }
            set
            {
                if (parameter == null)
                    parameter = new double[4];

                parameter[3] = value;
            }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public bool CheckEstimation
        {
            get { return checkEstimation; }
            set { checkEstimation = value; }
        }

        /// <summary>
        /// Built from the first three coefficients, ignoring D and without a null check; its
        /// direction follows the sign of the stored coefficients, which InvertOrientation flips.
        /// </summary>
        public Versor3D Normal
        {
            get { return new Versor3D(parameter[0], parameter[1], parameter[2]); }
        }

        /// <summary>
        /// Exposes the live array: writes through it change the plane, and the estimators assign it
        /// to publish their result.
        /// </summary>
        public double[] Parameter
        {
            get { return parameter; }
            set { parameter = value; }
        }

        /// <summary>
        /// Matrix.Null unless CheckEstimation was set before the most recent Estimate; each read
        /// recomputes the distances of the estimator's points from its plane, which is this one.
        /// </summary>
        public Matrix Residuals
        {
            get
            {
                if (checkEstimation && plEstimation != null)
                {
                    return plEstimation.Residuals;
                }
                else
                    return Matrix.Null;
            }
        }

        public Plane()
        {
            parameter = new double[4];
        }
        /// <summary>
        /// D is chosen so that the given point satisfies the equation: for point (1,2,3) and normal
        /// (0,0,1), D is -3 and the plane is z = 3.
        /// </summary>
        public Plane(PointFloat3D point, Versor3D normal)
        {
            double D;

            D = -(normal[0] * point.X + normal[1] * point.Y + normal[2] * point.Z);
            parameter = new double[4] { normal[0], normal[1], normal[2], D };
        }
        public Plane(double A, double B, double C, double D)
        {
            parameter = new double[4] { A, B, C, D };
        }
        /// <summary>
        /// Genera un piano come array di parametri Ax+By+Cz+D=0
        /// </summary>
        public Plane(double[] PlaneParameters)
        {
            if (PlaneParameters.Length != 4)
                throw new Exception("You have to specify the 4 parameters of the plane");

            // Stores the caller's array itself, so later changes to that array change this plane.
            parameter = PlaneParameters;
        }
        /// <summary>
        ///Genera un piano da un insieme di punti con stima SVD
        /// </summary>
        public Plane(PointFloat3D[] Points)
        {
            // Runs an SVD fit while CheckEstimation is still false, so Residuals returns
            // Matrix.Null for planes built this way.
            Estimate(Points, Method.SVD);
        }
        /// <summary>
        /// Genera un piano da un insieme di punti con stima SVD
        /// </summary>
        public Plane(GroundPoint[] Points)
        {
             Estimate(Points, Method.SVD);
        }
        /// <summary>
        /// The normal is the cross product of the two edges leaving pt1, scaled to unit length, and
        /// the vertex order fixes its sign. For (0,0,0), (1,0,0), (0,1,0) this gives coefficients
        /// 0, 0, 1, 0, the plane z = 0. Collinear points have a zero cross product and do not
        /// define a plane here.
        /// </summary>
        public Plane(GroundPoint pt1, GroundPoint pt2, GroundPoint pt3)
        {
            Matrix vec1, vec2, X;

            vec1 = new Matrix(new double[3] { pt2.X - pt1.X, pt2.Y - pt1.Y, pt2.Z - pt1.Z });
            vec2 = new Matrix(new double[3] { pt3.X - pt1.X, pt3.Y - pt1.Y, pt3.Z - pt1.Z });
            X = Matrix.Cross(vec1, vec2);
            X /= X.Norm();

            parameter = new double[] { X[0], X[1], X[2], -(X[0] * pt1.X + X[1] * pt1.Y + X[2] * pt1.Z) };
        }

        /// <summary>
        /// Stima il piano da un insieme di punti
        /// </summary>
        /// <param name="Points"> Punti</param>
        public void Estimate(PointFloat3D[] Points, Solver.Method method)
        {
            // Only plain LeastSquares or SVD get through: the parent constructor switches on the
            // exact method value and throws for TLS, Ransac or combined flags. The estimator has
            // assigned this plane's Parameter before it returns.
            if (Points.Length < 3)
                throw new Exception("You need at least 3 points to estimate a plane!");

            PlaneEstimation plEstimation = new PlaneEstimation(Points, method, this);

            if (checkEstimation)
                this.plEstimation = plEstimation;
            else
                this.plEstimation = null;
        }
        /// <summary>
        /// Stima il piano da un insieme di punti
        /// </summary>
        /// <param name="Points"> Punti</param>
        public void Estimate(GroundPoint[] Points, Solver.Method method)
        {
            if (Points.Length < 3)
                throw new Exception("You need at least 3 points to estimate a plane!");

            PlaneEstimation plEstimation = new PlaneEstimation(Points, method, this);

            if (checkEstimation)
                this.plEstimation = plEstimation;
            else
                this.plEstimation = null;
        }
        /// <summary>
        /// Calcola l'intersezione con un altro piano
        /// </summary>
        /// <param name="pt0"> Punto per cui passa la retta di intersezione</param>
        /// <param name="v"> Versore direzione della retta di intersezione</param>
        public void IntersectionPlane(Plane plane2, out GroundPoint pt0, out Versor3D v)
        {
            // Treats both normals as unit vectors, matching D1 and D2, which are D divided by the
            // length of (A,B,C). The point t1·n1 + t2·n2 solves t1 + t2·v12 = -D1 and t1·v12 + t2
            // = -D2. It lies in the span of the normals, so it is the line's point closest to the
            // origin. For z = 0 and x = 1 (coefficients 0,0,1,0 and 1,0,0,-1), v12 is 0, t1 is 0
            // and t2 is 1, giving point (1,0,0) and direction (0,1,0).
            double D1, D2, v12, k, t1, t2;
            double[] vec, n1, n2;

            n1 = Normal.ToArray();
            n2 = plane2.Normal.ToArray();

            vec = Matrix.Cross(n1, n2);
            v = new Versor3D(vec);

            v12 = Matrix.Dot(n1, n2);
            // k is zero for parallel planes, and the floating-point divisions below then give
            // infinities or NaN rather than throwing.
            k = 1 - v12 * v12;

            D1 = D / Math.Sqrt(A * A + B * B + C * C);
            D2 = plane2.D / Math.Sqrt(plane2.A * plane2.A + plane2.B * plane2.B + plane2.C * plane2.C);

            t1 = (D2 * v12 - D1) / k;
            t2 = (D1 * v12 - D2) / k;

            pt0 = new GroundPoint(t1 * n1[0] + t2 * n2[0], t1 * n1[1] + t2 * n2[1], t1 * n1[2] + t2 * n2[2]);
        }
        public GroundPoint IntersectionLine(GroundPoint pt0, Versor3D v)
        {
            double dist;
            return IntersectionLine(pt0, v, out dist);
        }
        /// <summary>
        /// prj lies on the plane, so (pt0 - prj)·(A,B,C) equals A·x + B·y + C·z + D at pt0;
        /// dividing by v·(A,B,C) gives the step along v that reaches the plane. For z = 0, pt0
        /// (0,0,5) and v (0,0,-1), the step is 5 and the hit is the origin. The step is in
        /// multiples of v and is negative for a hit behind pt0; a line parallel to the plane
        /// returns null.
        /// </summary>
        public GroundPoint IntersectionLine(GroundPoint pt0, Versor3D v, out double distance)
        {
            GroundPoint prj = ProjectPoint(new GroundPoint(0,0,0));

            double[] lambda = { A, B, C};
            double[] v1 = v.ToArray();
            double[] vec = new double[3] { pt0.X - prj.X, pt0.Y - prj.Y, pt0.Z - prj.Z };

            distance = -Matrix.Dot(vec, lambda) / Matrix.Dot(v1, lambda);

            if (double.IsInfinity(distance) || double.IsNaN(distance))
                return null;
            else
                return new GroundPoint(pt0.X + distance * v1[0], pt0.Y + distance * v1[1], pt0.Z + distance * v1[2]);
        }
        public GroundPoint[] IntersectionTriangle(GroundPoint v1, GroundPoint v2, GroundPoint v3)
        {
            return IntersectionTriangle(new GroundPoint[] { v1, v2, v3 });
        }
        /// <summary>
        /// Tests the edges v0 to v1, v1 to v2 and v2 to v0, keeping a crossing only when its step
        /// along the edge direction lies between 0 and the edge length. A parallel edge gives an
        /// infinite or NaN step, fails the test and adds nothing. A vertex on the plane is reached
        /// by both of its edges, once at 0 and once at full length, so it can appear twice. Entries
        /// after the third are ignored.
        /// </summary>
        public GroundPoint[] IntersectionTriangle(GroundPoint[] vertices)
        {
            double distance;
            List<GroundPoint> ret = new List<GroundPoint>();

            for(int i = 0; i < 3; i++)
            {
                GroundPoint pt1 = vertices[i];
                GroundPoint pt2 = vertices[(i + 1) % 3];

                GroundPoint inter = IntersectionLine(pt1, new Versor3D(pt2.X - pt1.X, pt2.Y - pt1.Y, pt2.Z - pt1.Z), out distance);

                if(distance >= 0 && distance <= GroundPoint.Distance(pt1, pt2))
                    ret.Add(inter);
            }

            return ret.ToArray();
        }

         /// <summary>
        /// Calcola la distanza di un punto da un piano
        /// </summary>
        /// <returns>distanza</returns>
        public double DistanceFromPoint(PointFloat3D X)
        {
            // Absolute value of the equation divided by the length of (A,B,C), so unnormalised
            // coefficients work: 0,0,2,-6 and point (0,0,5) give |10-6|/2 = 2.
            double S = Math.Sqrt(parameter[0] * parameter[0] + parameter[1] * parameter[1] + parameter[2] * parameter[2]);
            return Math.Abs((parameter[0] * X.X + parameter[1] * X.Y + parameter[2] * X.Z + parameter[3]) / S);
        }
        /// <summary>
        ///Calcola la distanza di un punto da un piano
        /// </summary>
        public double DistanceFromPoint(GroundPoint X)
        {
            // Same formula on the homogeneous HPoint, with its fourth component multiplying D.
            double S = Math.Sqrt(parameter[0] * parameter[0] + parameter[1] * parameter[1] + parameter[2] * parameter[2]);
            double[] x = X.HPoint;
            return Math.Abs((parameter[0] * x[0] + parameter[1] * x[1] + parameter[2] * x[2] + parameter[3] * x[3]) / S);
        }

        /// <summary>
        /// Calcola la distanza di un punto da un piano tenendo conto del segno
        /// </summary>
        public double SignedDistanceFromPoint(PointFloat3D X)
        {
            // Positive on the side that (A,B,C) points to. Results smaller than 1e-13 times the
            // largest of X, Y, Z are snapped to 0; when that largest coordinate is zero or
            // negative, the threshold is not positive and nothing is snapped.
            double S = Math.Sqrt(parameter[0] * parameter[0] + parameter[1] * parameter[1] + parameter[2] * parameter[2]);

            double dist = (parameter[0] * X.X + parameter[1] * X.Y + parameter[2] * X.Z + parameter[3]) / S;

            if (Math.Abs(dist) < 1e-13 * Math.Max(X.X, Math.Max(X.Y, X.Z)))
                return 0;
            else
                return dist;
        }
        /// <summary>
        /// Calcola la distanza di un punto da un piano tenendo conto del segno
        /// </summary>
        public double SignedDistanceFromPoint(GroundPoint X)
        {
            double[] x = X.HPoint;
            double S = Math.Sqrt(parameter[0] * parameter[0] + parameter[1] * parameter[1] + parameter[2] * parameter[2]);

            double dist = (parameter[0] * x[0] + parameter[1] * x[1] + parameter[2] * x[2] + parameter[3] * x[3]) / S;

            // The tolerance uses the largest of the fourth homogeneous component, x and y; z takes
            // no part, unlike the PointFloat3D overload.
            if (Math.Abs(dist) < 1e-13 * Math.Max(x[3], Math.Max(x[0], x[1])))
                return 0;
            else
                return dist;

        }
        /// <summary>
        ///Proietta un punto ortogonalmente su un piano
        /// </summary>
        public PointFloat3D ProjectPoint(PointFloat3D X)
        {
            // Moving by -dist along Normal lands on the plane when Normal is the unit (A,B,C)
            // direction, since dist is measured in that unit.
            double dist = SignedDistanceFromPoint(X);
            return PointFloat3D.Translate(X, Normal, -dist);
        }
        /// <summary>
        /// Proietta un punto ortogonalmente su un piano
        /// </summary>
        public GroundPoint ProjectPoint(GroundPoint X)
        {
            double dist = SignedDistanceFromPoint(X);
            return GroundPoint.Translate(X, Normal, -dist);
        }
        /// <summary>
        ///  Proietta un punto su un piano con una direzione diversa dal versore ortogonale
        /// </summary>
        public GroundPoint ProjectPoint(GroundPoint X, double[] projDirection)
        {
            // Solves plane(X + t·dir) = 0 for t; dir need not be unit length, and a direction
            // parallel to the plane makes the denominator zero.
            double dist = -(A * X.X + B * X.Y + C * X.Z + D)/ (A* projDirection[0] + B* projDirection[1] + C* projDirection[2]);
            return new GroundPoint(X.X + dist * projDirection[0], X.Y + dist * projDirection[1], X.Z + dist * projDirection[2]);
        }
        /// <summary>
        /// Proietta un punto su un piano con una direzione diversa dal versore ortogonale
        /// </summary>
        public PointFloat3D ProjectPoint(PointFloat3D X, double[] projDirection)
        {
            double dist = -(A * X.X + B * X.Y + C * X.Z + D) / (A * projDirection[0] + B * projDirection[1] + C * projDirection[2]);
            return new PointFloat3D(X.X + dist * projDirection[0], X.Y + dist * projDirection[1], X.Z + dist * projDirection[2]);
        }
        /// <summary>
        /// Genera una matrice di rotazione perchè il piano risulti parallelo al piano xy
        /// </summary>
        /// <returns>Rotazione</returns>
        public Rotation3D RotationToXY()
        {
            // Subtracting the projected origin from the projected unit axes gives each axis's
            // in-plane component. The longest of these becomes r1, which keeps the first basis
            // vector away from zero length. With r2 the normal and r3 = r2 × r1, the matrix whose
            // rows are r1, r3, r2 is right-handed and sends r1 to (1,0,0), r3 to (0,1,0) and the
            // normal to (0,0,1). For z = 0 the x and y components tie, First picks x, and the
            // matrix is the identity.
            GroundPoint bscVert = ProjectPoint(new GroundPoint(0, 0, 0));
            GroundPoint u1 = ProjectPoint(new GroundPoint(1, 0, 0)) - bscVert;
            GroundPoint v1 = ProjectPoint(new GroundPoint(0, 1, 0)) - bscVert;
            GroundPoint n1 = ProjectPoint(new GroundPoint(0, 0, 1)) - bscVert;

            GroundPoint[] vec = { u1, v1, n1 };

            GroundPoint v = vec.MaxBy(vec1 => vec1.X * vec1.X + vec1.Y * vec1.Y + vec1.Z * vec1.Z).First();

            Versor3D r1 = new Versor3D(v.Point);

            Versor3D r2 = new Versor3D(A, B, C);
            Versor3D r3 = new Versor3D(Matrix.Cross((double[])r2, (double[])r1));

            Matrix Rot = new Matrix(3, 3);

            Rot.SetSubMatrix(0, 2, 0, 0, new Matrix(r1.ToArray()));
            Rot.SetSubMatrix(0, 2, 1, 1, new Matrix(r3.ToArray()));
            Rot.SetSubMatrix(0, 2, 2, 2, new Matrix(r2.ToArray()));

            return new Rotation3D(Rot.Trans());
        }
        /// <summary>
        /// Inverte l'orientazione del piano
        /// </summary>
        public void InvertOrientation()
        {
            // Negating all four coefficients keeps the same set of points but flips the normal and
            // the sign of every signed distance.
            parameter[0] = -parameter[0];
            parameter[1] = -parameter[1];
            parameter[2] = -parameter[2];
            parameter[3] = -parameter[3];
        }
        /// <summary>
        /// Pairs the flattening rotation with the given point's coordinates as translation; the
        /// overload below passes the centroid of a point set.
        /// </summary>
        public RotoTraslation3D RototransToBaricentricXY(GroundPoint G)
        {
            Rotation3D rot = RotationToXY();
           
            return new RotoTraslation3D(rot, G.Point);
        }
        public RotoTraslation3D RototransToBaricentricXY(IEnumerable<GroundPoint> Points)
        {
            return RototransToBaricentricXY(GroundPoint.Centroid(Points));
        }
    }
    /// <summary>
    /// Fits a plane to a point set and stays bound to it: the constructors taking a Plane write
    /// into that parent, the others into a fresh plane exposed through Plane. pt holds the points
    /// in use, which a Ransac pass narrows to the inliers.
    /// </summary>
    public class PlaneEstimation : IRansac, ISVDEstimation<Plane, PointFloat3D>
    {
        private Plane plane;

        /// <summary>
        /// Residuals of pt against plane; the SVD and Ransac paths fill it, and the Residuals
        /// getter refreshes it.
        /// </summary>
        private Matrix Res;
        /// <summary>
        /// Set di Punti oggetto della stima
        /// </summary>
        public PointFloat3D[] pt;
        private delegate void AddConstraints();

        /// <summary>
        /// Constraint hooks that CompileMatrices runs after the normal matrix is built; EstimateLS
        /// subscribes NormOneConstraint.
        /// </summary>
        private event AddConstraints AddConstraint;

        public double[] Weight;

        private LinearLS LS;

        #region Proprietà
        public Matrix Residuals
        {
            get
            {
                CompileResiduals();

                return Res;
            }
        }
        public Plane Plane { get { return plane; } }
        #endregion

        #region Costruttori
        public PlaneEstimation(IEnumerable<PointFloat3D> Points) : this(Points, Method.LeastSquares) { }
        public PlaneEstimation(IEnumerable<PointFloat3D> Points, Method method) : this(Points, method, new Ransac(1, false)) { }
        public PlaneEstimation(IEnumerable<PointFloat3D> Points, Method method, double RansacThresh) : this(Points, method, new Ransac(RansacThresh, false)) { }
        /// <summary>
        /// Method is tested as bit flags. If the Ransac flag is set, this object goes to
        /// Ransac.Start as the IRansac problem, and the inlier points replace pt. The plane then
        /// takes Ransac.BestParameters, or an SVD fit of the inliers when those are null. After
        /// that, at most one final step runs, checked in the order LeastSquares, TLS, SVD,
        /// IterativeSVD, on the possibly reduced pt.
        /// </summary>
        public PlaneEstimation(IEnumerable<PointFloat3D> Points, Method method, Ransac ransac)//Metodo Principale
        {
            plane = new Plane();
            pt = Points.ToArray();
            Ransac = ransac;

            if ((method & Method.Ransac) == Method.Ransac)
            {
                Ransac.Start(this);
                int[] inlInd, outInd;
                int inlCount, outCount;
                Ransac.GetInlierAndOutlierIndex(out inlInd, out outInd, out inlCount, out outCount);

                PointFloat3D[] inlier = new PointFloat3D[inlCount];
                for(int i = 0; i < inlCount; i++)
                {
                    inlier[i] = pt[inlInd[i]];
                }

                pt = inlier;

                plane.Parameter = Ransac.BestParameters ?? EstimateSVD(pt, pt, out _).Parameter;
                CompileResiduals();
            }


            if ((method & Method.LeastSquares) == Method.LeastSquares)
            {
                LS = new LinearLS();
                EstimateLS();
            }
            else if ((method & Method.TLS) == Method.TLS)
            {
                throw new Exception("Method not yet implemented");
            }
            else if ((method & Method.SVD) == Method.SVD)
            {
                EstimateSVD();
            }
            else if((method & Method.IterativeSVD) == Method.IterativeSVD)
            {
                // Receives both the original points and the current pt, plus the Ransac threshold;
                // its result replaces the plane object itself and pt, so an earlier reference to
                // Plane does not see it.
                IterativeSVD<Plane, PointFloat3D> svdEstimation = new IterativeSVD<Plane, PointFloat3D>(this, Points, pt, Ransac.Threshold);

                plane = svdEstimation.Result;
                pt = svdEstimation.Inlier;
            }
        }

        public PlaneEstimation(IEnumerable<PointFloat3D> Points, Plane Parent) //Metodo utilizzato dalla procedura di stima diretta del piano da una serie di punti
        {
            this.pt = Points.ToArray();
            this.plane = Parent;

            LS = new LinearLS();
            EstimateLS();
        }

        /// <summary>
        /// Switches on the exact value, so only LeastSquares and SVD succeed and any flag
        /// combination reaches default.
        /// </summary>
        public PlaneEstimation(IEnumerable<PointFloat3D> Points, Method method, Plane Parent) //Metodo utilizzato dalla procedura di stima diretta del piano da una serie di punti
        {
            this.pt = Points.ToArray();
            this.plane = Parent;

            switch (method)
            {
                case Method.LeastSquares:
                    LS = new LinearLS();

                    EstimateLS();
                    break;
                case Method.TLS:
                    throw new Exception("Method not yet implemented");
                case Method.SVD:
                    EstimateSVD();
                    break;
                default:
                    throw new Exception("Method not yet implemented");

            }
        }

        public PlaneEstimation(IEnumerable<GroundPoint> Points) : this(Points, Method.LeastSquares) { }
        /// <summary>
        /// A plain number here selects the double overload, giving a Ransac threshold of 1, as with
        /// the PointFloat3D constructors.
        /// </summary>
        public PlaneEstimation(IEnumerable<GroundPoint> Points, Method method) : this(Points, method, 1) { }
        public PlaneEstimation(IEnumerable<GroundPoint> Points, Method method, double RansacThresh) : this(Points, method, new Ransac(RansacThresh, false)) { }
        public PlaneEstimation(IEnumerable<GroundPoint> Points, Method method, Ransac ransac) : this(ConvertGroundPoint(Points), method, ransac) { }

        /// <summary>
        /// Lazy conversion that keeps X, Y and Z; the GroundPoint constructors turn it into an
        /// array or pass it on.
        /// </summary>
        private static IEnumerable<PointFloat3D> ConvertGroundPoint(IEnumerable<GroundPoint> Points)
        {
            foreach (GroundPoint pt in Points)
                yield return new PointFloat3D(pt.X, pt.Y, pt.Z);
        }
        public PlaneEstimation(IEnumerable<GroundPoint> Points, Plane Parent) //Metodo utilizzato dalla procedura di stima diretta del piano da una serie di punti
        {
            pt = ConvertGroundPoint(Points).ToArray();
            plane = Parent;

            LS = new LinearLS();
            EstimateLS();
        }
        public PlaneEstimation(IEnumerable<GroundPoint> Points, Method method, Plane Parent) //Metodo utilizzato dalla procedura di stima diretta del piano da una serie di punti
        {
            pt = ConvertGroundPoint(Points).ToArray();
            plane = Parent;

            switch (method)
            {
                case Method.LeastSquares:
                    LS = new LinearLS();

                    EstimateLS();
                    break;
                case Method.TLS:
                    throw new Exception("Method not yet implemented");
                case Method.SVD:
                    EstimateSVD();
                    break;
                default:
                    throw new Exception("Method not yet implemented");

            }
        }
       #endregion

        /// <summary>
        /// The threshold is inclusive; the list is sized for all points and trimmed afterwards.
        /// </summary>
        public List<int> GetInlierIndices(double thresh)
        {
            int n = pt.Length;

            List<int> inlier = new List<int>(n);
            for (int i = 0; i < n; i++)
                if (plane.DistanceFromPoint(pt[i]) <= thresh)
                    inlier.Add(i);

            inlier.TrimExcess();

            return inlier;
        }

        /// <summary>
        /// Conditions the inliers with the Helmert3D from NormMatrix, then fits p' to rows [x y z
        /// 1] of the transformed points by taking one solution column of the SVD's V. The product
        /// (p'ᵀ·T)ᵀ equals Tᵀ·p', and (Tᵀ·p')·x = p'·(T·x), which carries the fit back to the
        /// original coordinates. Residuals cover every dataset point, including any outside the
        /// fitting set.
        /// </summary>
        public Plane EstimateSVD(IEnumerable<PointFloat3D> inlier, IEnumerable<PointFloat3D> dataset, out double[] residuals)
        {
            int n = inlier.Count();
            Helmert3D Trasf = PointFloat3D.NormMatrix(inlier);

            IEnumerable<PointFloat3D> inl = Trasf.Apply(inlier);

            Matrix A = new Matrix(n, 4);

            int i = 0;
            foreach(PointFloat3D pt in inl)
            {
                A.matrix[i, 0] = pt.X;
                A.matrix[i, 1] = pt.Y;
                A.matrix[i, 2] = pt.Z;
                A.matrix[i++, 3] = 1;
            }

            SVD svdS = new SVD(A);

            Matrix V = svdS.VSolution(1);

            Plane plane = new Plane((double[])(V.Trans() * Trasf.TransfMatrix).Trans());
            residuals = CompileResiduals(plane, dataset.ToArray());

            return plane;
        }

        /// <summary>
        /// Fits and scores on the same set pt, storing the coefficients in the bound plane and the
        /// distances in Res.
        /// </summary>
        private void EstimateSVD()
        {
            double[] residuals;

            plane.Parameter = EstimateSVD(pt, pt, out residuals).Parameter;

            Res = new Matrix(residuals);
        }

        
        #region LeastSquares
        /// <summary>
        /// The solver pulls the normal matrix and right-hand side through the two callbacks, which
        /// both use the lazily compiled N and CN; NormOneConstraint is hooked in beforehand so that
        /// CompileMatrices applies it.
        /// </summary>
        private void EstimateLS()
        {
            LinearLS LS = new LinearLS();

            LS.EvalNormMatrix += new LinearLS.NormMatrix(GetNormMatrix);
            LS.EvalCoefMatrix += new LinearLS.NormCoef(GetCoeffMatrix);
            AddConstraint += new AddConstraints(NormOneConstraint);

            LS.StartEstimation();

            plane.Parameter = (double[])LS.Solution;
        }

        /// <summary>
        /// Whichever callback runs first compiles both matrices; the other then reuses them.
        /// </summary>
        private Matrix GetNormMatrix()
        {
            if (!Compiled) CompileMatrices();
            return N;
        }


        private Matrix GetCoeffMatrix()
        {
            if (!Compiled) CompileMatrices();
            return CN;
        }


        #endregion

        #region RANSAC

        /// <summary>
        /// Unsigned point-to-plane distances, one per data point, in input order.
        /// </summary>
        private double[] CompileResiduals(Plane plane, PointFloat3D[] data)
        {
            int n = data.Length;
            double[] residuals = new double[n];

            for (int i = 0; i != n; i++)
                residuals[i] = plane.DistanceFromPoint(data[i]);

            return residuals;
        }
        #endregion

        #region Inneficienti
        /// <summary>
        /// Recomputes Res for the current pt and plane.
        /// </summary>
        private void CompileResiduals()
        {
            double[] result = CompileResiduals(plane, pt);

            Res = new Matrix(result);
        }

        #endregion

        #region Matrix Compiling
        /// <summary>
        /// Order matters: the constraints read N, so they must run after the normal matrix is
        /// summed.
        /// </summary>
        private void CompileMatrices()
        {
            CompileNormMatrix();
            CompileCoeffMatrix();

            if (AddConstraint != null)
                AddConstraint();

            Compiled = true;
        }

        /// <summary>
        /// Right-hand side; CompileCoeffMatrix adds nothing, so it stays zero until a constraint
        /// writes to it.
        /// </summary>
        Matrix CN = new Matrix(4, 1);
        Matrix N = new Matrix(4, 4);
        /// <summary>
        /// Needed because compilation adds into N and CN, so a second compile would double the
        /// sums.
        /// </summary>
        bool Compiled = false;

        /// <summary>
        /// Accumulates N = Σ h·hᵀ over the homogeneous points h, so pᵀ·N·p is the sum of squared
        /// p·h. Only the upper triangle is summed, then mirrored. HPoint is float, so each product
        /// is formed in single precision before being added.
        /// </summary>
        private void CompileNormMatrix()
        {
            float[] X;
            int n = pt.Length;

            for (int l = 0; l != n; l++)
            {
                X = pt[l].HPoint; 

                for (int i = 0; i != 4; i++)
                {
                    for (int j = i; j != 4; j++)
                    {
                        N.matrix[i, j] += X[i] * X[j];
                    }
                }
            }

            for (int i = 0; i != 4; i++) for (int j = i + 1; j != 4; j++) N.matrix[j, i] = N.matrix[i, j];
        }

        private void CompileCoeffMatrix()
        {
        }
        #endregion

        #region Constraints

        /// <summary>
        /// With a zero right-hand side the system alone is satisfied by p = 0. This adds a heavily
        /// weighted pseudo-observation v·p = 1, with v the column that VSolution(1) takes from the
        /// SVD of N: N += w·v·vᵀ and CN += w·v with w = 1e10, which fixes the scale of p along v.
        /// </summary>
        private void NormOneConstraint()
        {
            Matrix v = new SVD(N).VSolution(1);
            N += 1e10 * v * v.Trans();
            CN += 1e10 * v;
        }

        #endregion

        #region Ransac

        /// <summary>
        /// Set by the main constructor; its threshold is also read on the IterativeSVD path.
        /// </summary>
        public Ransac Ransac { get; set; }

        public int RansacDataSetSize
        {
            get
            {
                return pt.Length;
            }
        }

        /// <summary>
        /// Minimal fit: a plane through the three indexed points, made by the SVD constructor,
        /// whose Parameter array becomes the candidate.
        /// </summary>
        public void RansacMinParam(int[] Indices, ref double[] Param)
        {
            PointFloat3D[] Points = new PointFloat3D[3] { pt[Indices[0]], pt[Indices[1]], pt[Indices[2]] };

            Plane pl = new Plane(Points);
            Param = pl.Parameter;
        }

        /// <summary>
        /// Fills the caller's array with unsigned distances of every point in pt, so the array must
        /// hold at least RansacDataSetSize entries.
        /// </summary>
        public void RansacResiduals(double[] Param, ref double[] residuals)
        {
            Plane pl = new Plane(Param);

            for (int i = 0, n = pt.Length; i < n; i++)
                residuals[i] = pl.DistanceFromPoint(pt[i]);
        }

        public int RansacSampleSize
        {
            get
            {
                return 3;
            }
        }

        /// <summary>
        /// Only single-solution sampling is offered: UseMultipleSolutions is false and this entry
        /// point throws.
        /// </summary>
        public void RansacMinParamMultiSolutions(int[] Indices, out double[][] Param)
        {
            throw new NotSupportedException();
        }

        public bool UseMultipleSolutions
        {
            get
            {
                return false;
            }
        }

        #endregion
    }
}
