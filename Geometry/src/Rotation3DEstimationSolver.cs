/*
 * Rotation3DEstimation's non-linear half: the rotation R that maps Points2 onto Points1 is refined
 * by NonLinearLSSolverBase over the nine entries of R (row by row, as CurrentSolution holds them).
 * The equations are R·p2 = p1, three per point pair, linear in the entries, so J holds the p2
 * coordinates; the step is kept tangent to the rotations at R, and every trial solution is turned
 * back into a rotation by Rotation3D.FromArray.
 * Levenberg-Marquardt adds a damping term to the normal matrix that shrinks after each accepted
 * step; Gauss-Newton uses the plain normal matrix.
 */
using Solver;

namespace Geometry
{
    public partial class Rotation3DEstimation
    {
        /// <summary>
        /// Levenberg-Marquardt damping, relative to the mean diagonal of the normal matrix; 0 for Gauss-Newton.
        /// </summary>
        private double damping;

        private void GaussNewtonEstimation()
        {
            damping = 0;
            NonLinearEstimation();
        }

        private void LevenbergMarquadtEstimation()
        {
            damping = 1e-3;
            NonLinearEstimation();
        }

        /// <summary>
        /// Starts from the rotation already estimated (e.g. by Ransac), else from the identity.
        /// </summary>
        private void NonLinearEstimation()
        {
            if (this.Rotation == null)
                this.Rotation = new Rotation3D();
            this.StartingSolution = this.CurrentSolution;
            this.LastSolution = this.StartingSolution;
            this.InvalidateResiduals();
            NonLinearLSSolverBase solver = new NonLinearLSSolverBase(this);
            solver.StopCriterion = StopEvent.DeltaSolution;
            solver.RunEstimation();
            this.CurrentSolution = this.LastSolution;
            this.ComputeResiduals();
        }

        /// <summary>
        /// Fills J (derivatives of R·p2 by the entries of R), the normal matrix N (damped for
        /// Levenberg-Marquardt) and JF, from Jt·J and Jt·(p1 - R·p2) at the current rotation.
        /// </summary>
        private void CompileKernelMatrices()
        {
            int n = this.Points1.Length;
            Algebra.Matrix R = this.Rotation.RotationMatrix;
            J = new Algebra.Matrix(3 * n, 9);
            double[] r = new double[3 * n];
            for (int i = 0; i < n; i++)
            {
                double[] p1 = { Points1[i].X, Points1[i].Y, Points1[i].Z };
                double[] p2 = { Points2[i].X, Points2[i].Y, Points2[i].Z };
                for (int k = 0; k < 3; k++)
                {
                    r[3 * i + k] = p1[k];
                    for (int j = 0; j < 3; j++)
                    {
                        J[3 * i + k, 3 * k + j] = p2[j];
                        r[3 * i + k] -= R[k, j] * p2[j];
                    }
                }
            }
            // The steps that keep R a rotation to first order are the entries of [w]x·R. For the
            // three axes w these are orthogonal with norm sqrt(2), so P = G·Gt/2 projects a step on
            // them: N = P·Jt·J·P + (I - P) and JF = P·Jt·r give a step with no other component.
            Algebra.Matrix G = new Algebra.Matrix(9, 3);
            for (int a = 0; a < 3; a++)
            {
                Algebra.Matrix S = new Algebra.Matrix(3, 3);
                S[(a + 2) % 3, (a + 1) % 3] = 1;
                S[(a + 1) % 3, (a + 2) % 3] = -1;
                Algebra.Matrix SR = S * R;
                for (int k = 0; k < 3; k++)
                    for (int j = 0; j < 3; j++)
                        G[3 * k + j, a] = SR[k, j];
            }
            Algebra.Matrix P = 0.5 * G * G.Trans();
            Algebra.Matrix Jt = J.Trans();
            N = P * Jt * J * P;
            if (damping > 0)
            {
                double trace = 0;
                for (int d = 0; d < 9; d++) trace += N[d, d];
                for (int d = 0; d < 9; d++) N[d, d] += damping * trace / 9;
                damping /= 10;
            }
            N = N + new Algebra.Matrix(9, 9, Algebra.MatrixType.Eye) - P;
            JF = P * (Jt * r);
            updateSolution = false;
        }

        public void RansacMinParamMultiSolutions(int[] Indices, out double[][] Param)
        {
            double[] p = null;
            RansacMinParam(Indices, ref p);
            Param = new double[][] { p };
        }
    }
}
