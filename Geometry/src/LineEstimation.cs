/*
 * Fits a 2D line, held as the parameter vector of a Line2D, to a set of points by one of three
 * routes. One is an SVD of the design matrix with rows [x, y, 1]. Another is a linear
 * least-squares solve whose normal matrix is built here and handed to LinearLS through callbacks,
 * together with a normalising penalty. The third is RANSAC driven through the IRansac members with
 * two-point samples. The Parent constructors write the result into a caller-supplied Line2D
 * instead of a new one, and residuals are point-to-line distances computed on first access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Algebra;
using Solver;
namespace Geometry
{
    public class LineEstimation: IRansac
    {
        private Line2D line;
        /// <summary>
        /// Empty until the Residuals getter first fills it from the current line; later getter
        /// calls return the cached values.
        /// </summary>
        private Matrix Res = new Matrix();
        public PointD2D[] pt;
        public double[] Weight;
        public Matrix Residuals { get { if (Res.isNull) CompileResiduals(); return Res; } }
        public Line2D Line { get { return line; } }
        /// <summary>
        /// Extra terms applied to N and CN once the normal matrix is built; EstimateLS registers
        /// NormOneConstraint here.
        /// </summary>
        private event AddConstraints AddConstraint;


        /// <summary>
        /// Float 2D and 3D points are reduced to their X and Y, and the fit takes the SVD route.
        /// </summary>
        public LineEstimation(IEnumerable<PointFloat2D> Points) : this(Points.Select(p => new PointD2D(p.X, p.Y)).ToArray(), Method.SVD, null) { }
        public LineEstimation(IEnumerable<PointFloat3D> Points) : this(Points.Select(p => new PointD2D(p.X, p.Y)).ToArray(), Method.SVD, null) { }
        public LineEstimation(PointD2D[] Points)
        {
            line = new Line2D();
            pt = Points;
            EstimateSVD();
        }
        public LineEstimation(PointD2D[] Points, Method method, object Parameters)
        {
            line = new Line2D();
            pt = Points;
            Estimate(method, Parameters);
        }
        /// <summary>
        /// The fitted parameters are written into Parent, so the caller's Line2D object is changed.
        /// </summary>
        public LineEstimation(PointD2D[] Points, Line2D Parent)
        {
            pt = Points;
            line = Parent;
            EstimateSVD();
        }
        public LineEstimation(PointD2D[] Points, Method method, object Parameters,  Line2D Parent)
        {
            pt = Points;
            line = Parent;
            Estimate(method, Parameters);
        }
        /// <summary>
        /// CN and N are the right-hand side and normal matrix of the least-squares system; they
        /// accumulate and are built only once, guarded by Compiled.
        /// </summary>
        private Matrix CN = new Matrix(3, 1);
        private Matrix N = new Matrix(3, 3);
        private bool Compiled = false;
        public void Estimate(Method method, object Parameters)
        {
            // Parameters is only read for Ransac, where it must be a Ransac instance; DLT and any
            // other value throw.
            switch (method)
            {
                case Method.LS:
                    EstimateLS();
                    break;
                case Method.DLT:
                    throw new Exception("Method not yet implemented");
                case Method.SVD:
                    EstimateSVD();
                    break;
                case Method.Ransac:
                    EstimateRansac((Ransac)Parameters);
                    break;
                default:
                    throw new Exception("Method not yet implemented");
            }
        }
        public void EstimateSVD()
        {
            int n = pt.Length;
            // Each row [x, y, 1] dotted with line parameters (a, b, c) gives a*x + b*y + c, which
            // is zero for a point on the line; the vector from VSolution(1) is stored as those
            // parameters.
            Matrix A = new Matrix(n, 3);

            for (int i = 0; i != n; i++)
            {
                A.matrix[i, 0] = pt[i].X;
                A.matrix[i, 1] = pt[i].Y;
                A.matrix[i, 2] = 1;
            }
            SVD s = new SVD(A);
            line.Parameter = (double[]) s.VSolution(1);

        }
        public void EstimateLS()
        {
            // LinearLS pulls N and CN through the two callbacks while StartEstimation runs, so the
            // handlers are attached before it.
            LinearLS lls = new LinearLS();
            lls.EvalNormMatrix += new LinearLS.NormMatrix(GetNormMatrix);
            lls.EvalCoefMatrix += new LinearLS.NormCoef(GetCoeffMatrix);
            AddConstraint += new AddConstraints(NormOneConstraint);
            lls.StartEstimation();
            line.Parameter = (double[])lls.Solution;
        }
        public void EstimateRansac(Ransac ransac)
        {
            // Hitting the iteration limit shows a blocking warning dialog and then carries on with
            // the best result found.
            if (ransac.Start(this) == RansacResults.MaximumIterationReached)
                System.Windows.Forms.MessageBox.Show("Maximum iteration Reached during Ransac Execution!!!", "Warning!!!");
            ransac.GetInlierAndOutlierIndex(out int[] inlier, out _, out _, out _);
            // When RANSAC yields no parameters, the line is refitted by SVD on the inlier points
            // only.
            line.Parameter = ransac.BestParameters ?? new LineEstimation(inlier.Select(i => pt[i]).ToArray()).Line.Parameter;
        }
        /// <summary>
        /// residuals must already have room for every point; each entry is the distance from that
        /// point to the candidate line.
        /// </summary>
        void IRansac.RansacResiduals(double[] Param, ref double[] residuals)
        {
            Line2D line = new Line2D(Param);
            int n = pt.Length;
            for (int v = 0; v != n; v++)
                residuals[v] = line.DistanceFromPoint(pt[v]);

        }
        /// <summary>
        /// Two points fix a line, hence a sample size of 2.
        /// </summary>
        void IRansac.RansacMinParam(int[] Indices, ref double[] Param)
        {
            PointD2D[] pe = new PointD2D[] { pt[Indices[0]], pt[Indices[1]] };
            Line2D line = new Line2D(pe);
            Param = line.Parameter;
        }
        int IRansac.RansacSampleSize
        {
            get { return 2; }
        }
        int IRansac.RansacDataSetSize
        {
            get { return pt.Length; }
        }
        private Matrix GetNormMatrix()
        {
            if (!Compiled)
                CompileMatrices();
            return N;
        }
        private Matrix GetCoeffMatrix()
        {
            if (!Compiled)
                CompileMatrices();
            return CN;
        }
        private void CompileResiduals()
        {
            int n = pt.Length;
            Res = new Matrix(n, 1);
            for (int i = 0; i != n; i++)
                Res.matrix[i, 0] = line.DistanceFromPoint(pt[i]);
        }
        /// <summary>
        /// The constraint runs after both matrices exist because it reads N and adds onto N and CN.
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
        /// Sums the outer products of each point's HPt vector, filling only the upper triangle (j
        /// &gt;= s) and then copying it below the diagonal; entries add onto the existing N, so N
        /// must start at zero.
        /// </summary>
        private void CompileNormMatrix()
        {
            double[] pl;
            int n = pt.Length;
            for (int i = 0; i != n; i++)
                for (int s = 0; s != 3; s++)
                    for (int j = s; j != 3; j++)
                    {
                        pl = pt[i].HPt;
                        N.matrix[s, j] += pl[s] * pl[j];
                    }
            	// mirror the new components
            for (int s = 0; s!=3; s++)
            	for (int j = s + 1; j!=3; j++)
            		N.matrix[j, s] = N.matrix[s, j];

        }
        /// <summary>
        /// CN stays zero here; only NormOneConstraint fills it.
        /// </summary>
        private void CompileCoeffMatrix()
        {
        }
        private delegate void AddConstraints();
        /// <summary>
        /// Adds the penalty w*(v'p - 1)^2 to the objective, with v taken from the SVD of N, which
        /// steers the solution away from the zero vector. The weight w grows as 10^n, capped at
        /// 1e7: 3 points give 1000, and 7 or more give 10000000.
        /// </summary>
        private void NormOneConstraint()
        {
            double w = Math.Min(Math.Pow(10, pt.Length), 10000000);
            Matrix v = new SVD(N).VSolution(1);
            N += w * v * v.Trans();
            CN += w * v;
        }
        public void RansacMinParamMultiSolutions(int[] Indices, out double[][] Param)
        {
            throw new NotSupportedException();
        }
        public bool UseMultipleSolutions
        {
            get { return false; }
        }
    }    
}
