/*
 * Computes a camera's exterior orientation (centre and rotation) from matching ground and image
 * points when the interior orientation is known. The constructors run PerformResection:
 * CalculateCarnot fills D with squared ground distances and teta with cosines of the angles
 * between image rays. The chosen algorithm then finds camera-to-point distances consistent with
 * these by the law of cosines. CalculateOE places the scaled rays in the camera frame and fits a
 * 3D Helmert transform to the ground points. PerformLeastSqResection can refine oeParameters
 * afterwards, and Residuals and PinCamera read the current value.
 */
using System;
using System.Linq;
using Algebra;
using Common;

namespace Geometry
{
    public class Resection
    {        
        private OiParam oiParameters;
        private OeParam oeParameters;
        private ResectionAlgorithm algor;
        /// <summary>
        /// x[i] is the image of ground point X[i].
        /// </summary>
        private ImPoint[] x;
        private GroundPoint[] X;
        /// <summary>
        /// D[i, j] is the squared distance between ground points i and j; it is symmetric with
        /// zeros on the diagonal.
        /// </summary>
        private double[,] D;
        /// <summary>
        /// teta[i, j] is the cosine of the angle between image rays i and j; it is symmetric with
        /// ones on the diagonal.
        /// </summary>
        private double[,] teta;
        private int n;

        public ResectionAlgorithm Algorithm { get { return algor; } }
        public Matrix Residuals
        {
            get
            {
                // Recomputed on every read: projects the ground points with the current parameters
                // and gives one image-space distance per point.
                Matrix residuals = new Matrix(n, 1);
                ImPoint[] project = this.PinCamera.Project(X, false);
                Matrix compareCoordinates = ImPoint.CompareCoordinates(x, project);
                for (int i = 0; i < n; i++)
                    //Res[i] = Euclidean norm of the residuals.
                    residuals.matrix[i, 0] = Math.Sqrt(compareCoordinates.matrix[i, 0] * compareCoordinates.matrix[i, 0] + compareCoordinates.matrix[i, 1] * compareCoordinates.matrix[i, 1]);
                return residuals;
            }
        }
        public OeParam OeParameters { get { return oeParameters; } set { oeParameters = value; } }
        /// <summary>
        /// A new camera is built on every read, so it follows later changes to OeParameters.
        /// </summary>
        public PinCamera PinCamera { get { return new PinCamera(oeParameters, oiParameters); } }

        /// <summary>
        /// Uses the SVD algorithm.
        /// </summary>
        public Resection(OiParam oiParameters, GroundPoint[] X, ImPoint[] x)
        {      
            PerformResection(oiParameters, X, x, ResectionAlgorithm.SVD);
        }

        public Resection(OiParam oiParameters, GroundPoint[] X, ImPoint[] x, ResectionAlgorithm algor)                                     
        {
            PerformResection(oiParameters,X,x,algor);
        }

        /// <summary>
        /// Refines OeParameters by Gauss-Newton steps on the collinearity equations of the ground and image points
        /// </summary>
        public void PerformLeastSqResection()
        {
            // p holds the centre followed by Omega, Fi and Kappa in radians. The caller's angle
            // unit is put back on the result at the end.
            AngleUnit unit = oeParameters.Rotation.AngType;
            double[] p = { oeParameters.CameraCenter.X, oeParameters.CameraCenter.Y, oeParameters.CameraCenter.Z,
                UnitConversion.Convert(oeParameters.Rotation.Omega, unit, AngleUnit.Radians),
                UnitConversion.Convert(oeParameters.Rotation.Fi, unit, AngleUnit.Radians),
                UnitConversion.Convert(oeParameters.Rotation.Kappa, unit, AngleUnit.Radians) };
            // Forward-difference step used to build the Jacobian.
            const double h = 1e-6;
            for (int iter = 0; iter < 50; iter++)
            {
                Matrix r = Misclosures(p), J = new Matrix(2 * n, 6);
                for (int j = 0; j < 6; j++)
                {
                    double[] q = (double[])p.Clone();
                    q[j] += h;
                    // dr is r(p) - r(p + h·e_j), so each column of J is the derivative of the
                    // projected coordinates. Because r is observed minus projected, dp = J⁺·r is
                    // the Gauss–Newton step that moves the projections toward the observations.
                    Matrix dr = r - Misclosures(q);
                    for (int i = 0; i < 2 * n; i++) J.matrix[i, j] = dr.matrix[i, 0] / h;
                }
                Matrix dp = J.PseudoInv() * r;
                for (int j = 0; j < 6; j++) p[j] += dp[j];
                // Stops once the step norm falls below 1e-10, or after 50 iterations; the last
                // estimate is kept in either case.
                if (dp.Norm() < 1e-10) break;
            }
            this.oeParameters = ToOe(p);
            this.oeParameters.Rotation.AngType = unit;
        }
        private static OeParam ToOe(double[] p)
        {
            return new OeParam(new GroundPoint(p[0], p[1], p[2]), new Rotation3D(p[3], p[4], p[5], AngleUnit.Radians));
        }
        /// <summary>
        /// Image coordinates less their projections through the exterior parameters p (in double, as PinCamera.Project), as one column (x0, y0, x1, y1, ...)
        /// </summary>
        private Matrix Misclosures(double[] p)
        {
            Matrix camMatrix = new PinCamera(ToOe(p), oiParameters).CamMatrix, r = new Matrix(2 * n, 1);
            for (int i = 0; i < n; i++)
            {
                // HPoint is the homogeneous ground point; dividing by the third component gives
                // image coordinates.
                Matrix xp = camMatrix * new Matrix(X[i].HPoint);
                r[2 * i, 0] = x[i].X - xp[0] / xp[2];
                r[2 * i + 1, 0] = x[i].Y - xp[1] / xp[2];
            }
            return r;
        }
        private void PerformResection(OiParam oiParameters, GroundPoint[] X, ImPoint[] x, ResectionAlgorithm algor)
        {
            this.oiParameters = oiParameters;
            this.algor = algor;
            this.x = x;
            this.X = X;
            // Requires equal counts and at least four pairs; otherwise a plain Exception is
            // thrown.
            if (X.Length != x.Length || X.Length < 4)
                throw new Exception();
            this.n = X.Length;

            // D and teta must be filled before either algorithm runs.
            CalculateCarnot(this.oiParameters, this.X, this.x);

            double[] DX;
            switch (this.algor)
            {
                case ResectionAlgorithm.SVD: DX = SvdResection(D, teta, this.n);
                    break;
                case ResectionAlgorithm.SVDKrauss: DX = SvdResectionKrauss(D, teta, this.n);
                    break;
                default: throw new Exception("Algorithm not yet implemented");
            }
            // Each DX[i] is used as the distance along image ray i.
            CalculateOE(DX);
        }
        private void CalculateOE(double[] DX)
        {
            GroundPoint[] I = new GroundPoint[this.n];
            Matrix invKalib = this.oiParameters.Kalib.Inv();
            for (int i = 0; i < this.n; i++)
            {
                // Each image point is taken through the inverse calibration to a camera-frame ray,
                // normalised to unit length and scaled by DX[i], giving its camera-frame position
                // I[i].
                Matrix pt = new Matrix(new double[3] { this.x[i].X, this.x[i].Y, 1 });
                Matrix dX = invKalib * pt;
                Matrix newPt = dX / dX.Norm() * DX[i];
                I[i] = new GroundPoint(newPt[0], newPt[1], newPt[2]);
            }			

            // The fitted transform is applied to the camera-frame origin to give the centre. Its
            // inverse rotation, combined with Rotation3D.im2pix, gives the rotation.
            Helmert3D h = Helmert3D.Estimate(X, I);
            Rotation3D o = new Rotation3D();
            o.RotationMatrix = Rotation3D.im2pix.RotationMatrix * h.Rotation.InverseRotation.RotationMatrix;

            this.oeParameters = new OeParam(h.Apply(new GroundPoint(0, 0, 0)),o);
        }
        private void CalculateCarnot(OiParam oiParameters, GroundPoint[] X, ImPoint[] x)
        {
            int n = X.Length;
            // With W = (K Kᵀ)⁻¹, xᵢᵀ W xⱼ equals the dot product of the rays K⁻¹xᵢ and K⁻¹xⱼ.
            Matrix temp = oiParameters.Kalib;
            temp = oiParameters.Kalib * temp.Trans();
            Matrix invCarnot = temp.Inv();

            this.D = new double[n, n];
            this.teta = new double[n, n];
            
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < n; j++)
                {
                    double dx = X[i].X - X[j].X;
                    double dy = X[i].Y - X[j].Y;
                    double dz = X[i].Z - X[j].Z;
                    D[i, j] = dx * dx + dy * dy + dz * dz;
                    Matrix ptI = new Matrix(new double[3] { x[i].X, x[i].Y, 1 });
                    Matrix ptJ = new Matrix(new double[3] { x[j].X, x[j].Y, 1 });			
                    // Dividing by both ray norms turns that dot product into the cosine of the
                    // angle between rays i and j.
                    teta[i, j] = (double)(ptI.Trans() * invCarnot * ptJ / Math.Sqrt((double)(ptI.Trans() * invCarnot * ptI * (ptJ.Trans() * invCarnot * ptJ))));

                }
            }
        }

        /// <summary>
        /// Finds the first point whose resultant passes CheckResultant, then a second such point,
        /// and takes square roots as their distances. Every other distance comes from the law of
        /// cosines D[c, i] = a² + x² − 2ax·cos. Subtracting this equation for c = count and c =
        /// count2 cancels x². Throws when n is exactly four or when no two points pass.
        /// </summary>
        private static double[] SvdResection(double[,] D, double[,] teta, int n)
        {
            int count = 0;
            double[] DX = new double[n];
            if (n == 4) throw new Exception();
            while (count < n)
            {
                Matrix R = GetResultantMatrix(D, teta, count);
                double val = CheckResultant(R);
                if (val > 0)
                {
                    DX[count] = Math.Sqrt(val);
                    break;
                }
                count++;
                if (count >= n) throw new Exception("The Resection Parameters cannot be affordably calculated");
            }

            int count2 = 0;
            while (count2 < n)
            {
                if (count2 != count)
                {
                    Matrix R = GetResultantMatrix(D, teta, count2);
                    double val = CheckResultant(R);
                    if (val > 0)
                    {
                        DX[count2] = Math.Sqrt(val);
                        break;
                    }
                }
                count2++;
                if (count2 >= n) throw new Exception("The Resection Parameters cannot be affordably calculated");
            }

            for (int i = 0; i < n; i++)
            {
                if (i == count || i == count2) continue;
                // Example: D[count2, i] 5, D[count, i] 3, DX[count] 2, DX[count2] 1, and both
                // cosines 0.5 give (5 − 3 + 4 − 1) / (2 − 1) = 5.
                DX[i] = (D[count2, i] - D[count, i] + DX[count] * DX[count] - DX[count2] * DX[count2]) / (2 * DX[count] * teta[count, i] - 2 * DX[count2] * teta[count2, i]);
            }

            return DX;
        }

        /// <summary>
        /// Tries pairs (count, i) until CheckResultantKrauss gives a positive ratio t =
        /// Dx[i]/Dx[count]. Then D[count, i] = Dx[count]²(1 + t² − 2t·cos) gives Dx[count], and the
        /// rest follow as in SvdResection. Requires at least six points. Example: D 3, cos 0.5 and
        /// t 2 give Dx[count] = 1 and Dx[i] = 2.
        /// </summary>
        private static double[] SvdResectionKrauss(double[,] D, double[,] teta, int n)
        {
            int count = 0;
            double[] Dx = new double[n];

            if (n < 6) throw new Exception();
            while (count < n)
            {
                for (int i = 0; i < n; i++)
                {
                    if (i == count) continue;
                    Matrix R = GetResultantMatrixKrauss(D, teta, count, i);
                    double val;
                    if ((val = CheckResultantKrauss(R, teta[count, i])) > 0)
                    {
                        Dx[count] = Math.Sqrt(D[count, i] / (1 + val * val - 2 * val * teta[count, i]));
                        Dx[i] = val * Dx[count];

                        for (int j = 0; j < n; j++)
                        {
                            if (j == count || j == i) continue;
                            Dx[j] = (D[i, j] - D[count, j] + Dx[count] * Dx[count] - Dx[i] * Dx[i]) / (2 * Dx[count] * teta[count, j] - 2 * Dx[i] * teta[i, j]);
                        }
                        return Dx;
                    }
                }
                count++;
                if (count >= n) throw new Exception("The Resection Parameters cannot be affordably calculated");
            }
            return Dx;
        }

        /// <summary>
        /// Treats the vector VSolution(1) returns as (1, s, s², s³, s⁴) up to scale, where s
        /// becomes DX² for the caller, so consecutive ratios all equal s. Returns their mean if no
        /// ratio is negative and each lies within 1% of that mean, otherwise −1. Example: (1, 4,
        /// 16, 64, 256) gives 4, hence a distance of 2.
        /// </summary>
        private static double CheckResultant(Matrix A)
        {
            SVD svd = new SVD(A);
            Matrix vMatrix = svd.VSolution(1);
            double[] res = new double[4];

            double sum = 0;
            for (int i = 0; i < 4; i++)
            {
                res[i] = vMatrix[i + 1] / vMatrix[i];
                if (res[i] < 0)
                    return -1;
                sum += res[i];
            }
            sum /= 4;
            for (int i = 0; i < 4; i++)
            {
                if (Math.Abs(res[i] - sum) / sum > 0.01)
                    return -1;
            }

            return sum;
        }

        /// <summary>
        /// The rows of the Krauss resultant are quartics in the distance ratio t, so (1, t, t^2, t^3, t^4) is in
        /// their null space; so is w = (-1, -1/(2 cos), 0, 1/(2 cos), 1) for every data set. Returns t from the
        /// null space component p orthogonal to w, or -1 if t is not positive or the data disagree.
        /// </summary>
        private static double CheckResultantKrauss(Matrix A, double cos)
        {
            SVD svd = new SVD(A);
            Matrix v = svd.VSolution(1), u = svd.VSolution(2);
            double[] w = { -1, -0.5 / cos, 0, 0.5 / cos, 1 };
            double wv = 0, wu = 0;
            for (int i = 0; i < 5; i++) { wv += w[i] * v[i]; wu += w[i] * u[i]; }
            double[] p = new double[5];
            // p is orthogonal to w, since w·p = wu·wv − wv·wu = 0.
            for (int i = 0; i < 5; i++) p[i] = wu * v[i] - wv * u[i];
            double s = (p[1] + p[3]) / p[2]; // t + 1/t
            double d = (p[4] - p[0] - 2 * cos * (p[3] - p[1])) / p[2] / (s - 2 * cos); // t - 1/t
            // This is the positive root of t² − d·t − 1 = 0. For example, d = 1.5 gives t = 2,
            // which agrees with s = 2.5.
            double t = (d + Math.Sqrt(d * d + 4)) / 2;
            // A NaN t fails the first test.
            if (!(t > 0) || Math.Abs(t + 1 / t - s) / s > 0.01)
                return -1;
            return t;
        }

        /// <summary>
        /// One row per pair i &lt; j of the points other than ptId, giving (all−1)(all−2)/2 rows,
        /// so five points give 6 rows. Each row holds the coefficients, lowest power in column 0,
        /// of a quartic in the unknown squared distance from ptId, built from D and teta of
        /// triangle ptId, i, j.
        /// </summary>
        private static Matrix GetResultantMatrix(double[,] D, double[,] teta, int ptId)
        {
            int all = D.GetLength(0);
            int n = (all - 1) * (all - 2) / 2;
            Matrix A = new Matrix(n, 5);
            int count = 0;
            for (int i = 0; i < all - 1; i++)
            {
                if (i == ptId) continue;
                //we save a loop by defining these numbers once and only once
                double q2 = teta[ptId, i];
                double q2Squared = q2 * q2;
                double q2Cubed = q2Squared * q2;
                double q2ofPow4 = q2Cubed * q2;
                double d2 = D[ptId, i];
                double d2Squared = d2 * d2;
                double d2Cubed = d2Squared * d2;
                double d2ofPow4 = d2Cubed * d2;
                for (int j = i + 1; j < all; j++)
                {
                    if (j == ptId) continue;
                    double q1 = teta[ptId, j];
                    double q1Squared = q1 * q1;
                    double q1Cubed = q1Squared * q1;
                    double q1ofPow4 = q1Cubed * q1;
                    double d1 = D[ptId, j];
                    double d1Squared = d1 * d1;
                    double d1Cubed = d1Squared * d1;
                    double d1ofPow4 = d1Cubed * d1;
                    double q12 = teta[i, j];
                    double q12Squared = q12 * q12;
                    double q12Cubed = q12Squared * q12;
                    double q12ofPow4 = q12Cubed * q12;
                    double d12 = D[i, j];
                    double d12Squared = d12 * d12;
                    double d12Cubed = d12Squared * d12;
                    double d12ofPow4 = d12Cubed * d12;

                    A.matrix[count, 4] = 32 * q2Squared * q1Squared + 16 * q2ofPow4 - 32 * q12Squared - 64 * q12Cubed * q2 * q1 + 64 * q2 * q12 * q1
                        + 64 * q2Squared * q12Squared * q1Squared + 16 * q12ofPow4 + 16 * q1ofPow4 - 64 * q1Cubed * q2 * q12 - 32 * q1Squared
                        + 32 * q12Squared * q1Squared + 16 + 32 * q2Squared * q12Squared - 64 * q2Cubed * q12 * q1 - 32 * q2Squared;
                    A.matrix[count, 3] = -64 * q1Squared * d12 + 32 * q2Squared * d2 + 64 * d2 * q1Squared + 64 * d2 * q12Squared + 64 * q2Squared * d1
                        - 64 * q2Squared * d12 - 32 * q2ofPow4 * d1 + 32 * q2ofPow4 * d12 - 32 * q12ofPow4 * d2 - 32 * q12Squared * d12
                        - 32 * q12ofPow4 * d1 + 32 * q1ofPow4 * d12 - 32 * q1ofPow4 * d2 + 32 * q1Squared * d1
                        - 96 * q12 * q1 * d1 * q2 + 96 * q12Cubed * q1 * d1 * q2 + 32 * q12 * q1Cubed * d1 * q2 - 64 * q12Squared * q1Squared * d1 * q2Squared
                        + 96 * q12 * q1 * d1 * q2Cubed + 32 * q12 * q1 * d12 * q2 + 32 * q12Cubed * q1 * d12 * q2 - 32 * q12 * q1Cubed * d12 * q2
                        - 128 * q12Squared * q1Squared * d12 * q2Squared - 32 * q12 * q1 * d12 * q2Cubed - 96 * q2 * d2 * q12 * q1 + 96 * d2 * q12Cubed * q1 * q2
                        + 96 * d2 * q12 * q1Cubed * q2 - 64 * d2 * q12Squared * q1Squared * q2Squared + 32 * d2 * q12 * q1 * q2Cubed + 128 * q1Cubed * d12 * q2Cubed * q12
                        - 64 * q2Squared * q12Squared * d1 - 32 * d2 * q2Squared * q12Squared - 32 * d2 * q2Squared * q1Squared + 32 * q2Squared * q12Squared * d12
                        - 32 * q2Squared * d1 * q1Squared + 128 * q2Squared * d12 * q1Squared + 32 * q12Squared * q1Squared * d12 - 64 * q12Squared * d2 * q1Squared
                        - 32 * q1Squared * q12Squared * d1 - 64 * q1Squared * d12 * q2ofPow4 - 64 * q1ofPow4 * d12 * q2Squared
                        - 32 * d1 + 32 * d12 + 64 * q12Squared * d1 - 32 * d2;
                    A.matrix[count, 2] = -112 * d2 * q12Squared * d1 - 40 * d1Squared * q12Squared + 16 * d1Squared * q2ofPow4 - 40 * d12Squared * q1Squared
                        + 16 * d12Squared * q2ofPow4 - 8 * d2Squared * q2Squared - 40 * q2Squared * d1Squared - 40 * q2Squared * d12Squared + 16 * q1ofPow4 * d12Squared
                        - 8 * q12Squared * d12Squared + 16 * q12ofPow4 * d1Squared - 8 * q1Squared * d1Squared - 40 * q12Squared * d2Squared - 40 * q1Squared * d2Squared
                        + 16 * d2Squared * q12ofPow4 + 16 * d2Squared * q1ofPow4 + 32 * q12Squared * q1Squared * d1 * d2 - 32 * q12Cubed * q1 * d1Squared * q2
                        + 16 * q12 * q1 * d1Squared * q2 - 64 * q12Squared * q1Squared * d12 * d2 + 16 * q12 * q1 * d12Squared * q2 + 16 * d2Squared * q12 * q1 * q2
                        + 32 * d2 * q2Squared * q12Squared * d1 - 64 * q2Squared * q12Squared * d1 * d12 - 32 * d2Squared * q12Cubed * q1 * q2
                        - 32 * d2Squared * q12 * q1Cubed * q2 - 64 * d2 * q2Squared * d12 * q1Squared - 32 * d1Squared * q2Cubed * q12 * q1
                        - 64 * q1Squared * d12 * q2Squared * d1 - 32 * d12Squared * q2Cubed * q12 * q1 - 32 * q1Cubed * d12Squared * q2 * q12
                        + 16 * q12Squared * q1Squared * d1Squared + 16 * q12Squared * q1Squared * d12Squared + 48 * d2Squared * q12Squared * q1Squared
                        - 48 * d2 * q2Squared * d1 + 48 * d2 * q2Squared * d12 + 48 * q2Squared * q12Squared * d1Squared + 80 * q2Squared * d1 * d12
                        + 16 * d2Squared * q2Squared * q12Squared + 16 * d2Squared * q2Squared * q1Squared + 16 * d12Squared * q2Squared * q12Squared
                        + 48 * d1 * q1Squared * d12 - 48 * d1 * d2 * q1Squared + 48 * d12 * d2 * q12Squared + 80 * d12 * d2 * q1Squared + 48 * d12 * q12Squared * d1
                        - 32 * q1ofPow4 * d12 * d2 + 48 * q1Squared * d12Squared * q2Squared + 64 * q12ofPow4 * d2 * d1 + 16 * d1Squared * q2Squared * q1Squared
                        - 32 * d1 * d12 * q2ofPow4 + 160 * q12 * q1 * d1 * d2 * q2 - 32 * q12 * q1 * d1 * q2 * d12 - 32 * q12 * q1 * d12 * d2 * q2
                        - 32 * q12Cubed * q1 * d12 * q2 * d1 - 128 * d2 * q12Cubed * q1 * q2 * d1 - 32 * d2 * q12 * q1Cubed * d1 * q2
                        + 64 * d2 * q12Squared * q1Squared * d1 * q2Squared - 32 * d2 * q12 * q1 * d1 * q2Cubed - 32 * d2 * q12Cubed * q1 * d12 * q2
                        + 64 * d2 * q12 * q1Cubed * d12 * q2 + 64 * d2 * q12Squared * q1Squared * d12 * q2Squared - 32 * d2 * q12 * q1 * d12 * q2Cubed
                        + 64 * d1 * d12 * q2Cubed * q12 * q1 + 64 * q1Squared * d12 * q2Squared * q12Squared * d1 - 32 * q1Cubed * d12 * q2 * q12 * d1
                        + 24 * d12Squared - 48 * d1 * d12 + 24 * d1Squared + 48 * d2 * d1 - 48 * d2 * d12 + 24 * d2Squared;
                    A.matrix[count, 1] = -8 * d12Cubed * q2Squared + 8 * d1Cubed * q2Squared - 24 * d1Squared * d2 + 24 * d1Squared * d12 - 24 * d12Squared * d2
                        - 8 * d12Cubed * q1Squared - 24 * d12Squared * d1 + 8 * d1Cubed * q12Squared - 24 * d1 * d2Squared + 24 * d12 * d2Squared
                        + 8 * d2Cubed * q12Squared + 8 * d2Cubed * q1Squared - 16 * d2 * q12Squared * q1Squared * d1Squared - 16 * d2 * q12Squared * q1Squared * d12Squared
                        + 32 * d2Squared * q12Squared * q1Squared * d12 + 8 * d2Cubed * q12 * q1 * q2 - 16 * d2Squared * q2Squared * q12Squared * d1
                        - 32 * d2 * q2Squared * d1 * d12 + 8 * d1Cubed * q2 * q12 * q1 - 16 * d12Squared * q2Squared * q12Squared * d1
                        - 64 * d12 * d2 * q12Squared * d1 - 32 * d1 * d12 * d2 * q1Squared + 8 * d12Cubed * q2 * q12 * q1
                        + 32 * d1Squared * d12 * q2Squared * q12Squared - 16 * d2Cubed * q12Squared * q1Squared + 8 * d2Squared * q2Squared * d1
                        - 8 * d2Squared * q2Squared * d12 + 16 * d2 * q2Squared * d1Squared + 16 * d2 * q2Squared * d12Squared - 8 * d1Squared * q1Squared * d12
                        + 56 * d1Squared * d2 * q12Squared + 8 * d1Squared * d2 * q1Squared - 24 * d1Squared * q2Squared * d12 + 8 * d12Squared * d2 * q12Squared
                        + 24 * d12Squared * d2 * q1Squared + 8 * d12Squared * q12Squared * d1 + 24 * d12Squared * q2Squared * d1 + 16 * d1 * d12Squared * q1Squared
                        - 16 * d1Squared * d12 * q12Squared - 32 * q12ofPow4 * d1Squared * d2 - 16 * d1Cubed * q2Squared * q12Squared + 48 * d1 * d2 * d12
                        - 24 * q1Squared * d12 * d2Squared + 56 * q12Squared * d1 * d2Squared - 32 * d2Squared * q12ofPow4 * d1 + 16 * d2Squared * d1 * q1Squared
                        - 16 * d2Squared * d12 * q12Squared - 40 * d2Squared * q12 * q1 * d1 * q2 + 32 * d2 * q12Cubed * q1 * d1Squared * q2
                        - 40 * d2 * q12 * q1 * d1Squared * q2 + 48 * d2 * q12 * q1 * d1 * q2 * d12 - 8 * d2Squared * q12 * q1 * d12 * q2
                        + 32 * d2 * q12Cubed * q1 * d12 * q2 * d1 - 8 * d2 * q12 * q1 * d12Squared * q2 + 32 * d2Squared * q12Cubed * q1 * q2 * d1
                        - 8 * d1Squared * q2 * q12 * q1 * d12 - 8 * d12Squared * q2 * q12 * q1 * d1 - 8 * d1Cubed + 8 * d12Cubed - 8 * d2Cubed;
                    A.matrix[count, 0] = -8 * d1Cubed * d2 * q12Squared - 12 * d1Squared * d2 * d12 + 4 * d1Cubed * d2 + 12 * d12Squared * d2 * d1
                        - 8 * d12Squared * d2 * q12Squared * d1 + 6 * d1Squared * d12Squared - 4 * d1Cubed * d12 - 4 * d12Cubed * d1 + 6 * d1Squared * d2Squared
                        - 4 * d12Cubed * d2 + 6 * d12Squared * d2Squared + d1ofPow4 + d12ofPow4 + 16 * d1Squared * d12 * d2 * q12Squared + d2ofPow4
                        - 12 * d1 * d12 * d2Squared + 16 * d2Squared * q12ofPow4 * d1Squared - 16 * d2Squared * d1Squared * q12Squared
                        - 8 * d2Cubed * q12Squared * d1 + 16 * d2Squared * d12 * q12Squared * d1 + 4 * d2Cubed * d1 - 4 * d2Cubed * d12;
                    count++;
                }

            }
            return A;
        }

        /// <summary>
        /// One row per third point g, giving all − 2 rows. Every distance is divided by D[ptId, i],
        /// so the quartic coefficients in t do not depend on scale. Columns 0 and 4, and columns 1
        /// and 3, differ only by swapping the roles of ptId and i (z with d, angGPtk with angGPti).
        /// </summary>
        private static Matrix GetResultantMatrixKrauss(double[,] D, double[,] teta, int ptId, int i)
        {
            int all = D.GetLength(0);
            int n = all - 2;
            Matrix A = new Matrix(n, 5);
            int count = 0;
            for (int g = 0; g < all; g++)
            {
                if (g == ptId || g == i) continue;
                double QIG = (D[i, g] + D[ptId, g]) / D[ptId, i];
                double QCg = (D[i, g] - D[ptId, g]) / D[ptId, i];
                // From here on, QCg holds the squared value.
                QCg *= QCg;
                double d = D[ptId, g] / D[ptId, i];
                double z = D[i, g] / D[ptId, i];
                // One minus a squared cosine, i.e. the squared sine of the ray angle.
                double angGPti = 1 - teta[i, g] * teta[i, g];
                double angGPtk = 1 - teta[ptId, g] * teta[ptId, g];
                double tetaTKI = teta[ptId, i];
                double tetaIG = teta[i, g];
                double tetaTKG = teta[ptId, g];
                A.matrix[count, 4] = 1 - 2 * QIG + QCg + 4 * d * angGPti;
                A.matrix[count, 3] = 4 * (-tetaIG * tetaTKG + QIG * (tetaIG * tetaTKG + tetaTKI) - QCg * tetaTKI - 2 * d * angGPti * tetaTKI);
                A.matrix[count, 2] = 2 * (1 + 2 * (tetaIG * tetaIG - angGPtk) - 2 * QIG * (1 + 2 * tetaTKI * tetaIG * tetaTKG) + QCg * (1 + 2 * tetaTKI * tetaTKI) + 2 * (D[i, g] * angGPtk + D[ptId, g] * angGPti) / D[ptId, i]);
                A.matrix[count, 1] = 4 * (-tetaIG * tetaTKG + QIG * (tetaIG * tetaTKG + tetaTKI) - QCg * tetaTKI - 2 * z * angGPtk * tetaTKI);
                A.matrix[count, 0] = 1 - 2 * QIG + QCg + 4 * z * angGPtk;
                count++;
            }

            return A;
        }
    }
}
