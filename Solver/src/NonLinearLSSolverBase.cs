/*
 * The solver's own half of NonLinearLSSolverBase: the fallbacks used when the problem object
 * returns no normal matrix or normalized residual, and the condition and mixed runs. All equation
 * types share the iteration of RunEstimation_Observation; they differ in the normal system
 * N = Jt·P·J, n = Jt·P·r built here, with r = observations - known vector:
 *  Observation: J is the kernel matrix and P the diagonal weights (identity if none);
 *  Condition:   J is the condition kernel matrix and P as above;
 *  Mixed (Gauss-Helmert): J is the kernel matrix A and P = (B·W^-1·Bt)^-1, B the condition kernel.
 */
using Algebra;

namespace Solver
{
    public partial class NonLinearLSSolverBase
    {
        private Codes RunEstimation_Condition()
        {
            return RunEstimation_Observation();
        }

        private Codes RunEstimation_Mixed()
        {
            return RunEstimation_Observation();
        }

        /// <summary>
        /// Normal matrix Jt·P·J at the problem's current solution.
        /// </summary>
        private ILinearSolver GetNormalMatrix(out Matrix jacobian)
        {
            jacobian = GetJacobian();
            return jacobian.Trans() * GetEquationWeight(jacobian.M) * jacobian;
        }

        /// <summary>
        /// Right-hand side Jt·P·r at the problem's current solution.
        /// </summary>
        private double[] GetNormalizedResidual()
        {
            Matrix jacobian = GetJacobian();
            GetResiduals(out double[] residual);
            return jacobian.Trans() * GetEquationWeight(jacobian.M) * residual;
        }

        private Matrix GetJacobian()
        {
            if (estimationClass.EquationType == LSEquationType.Condition)
                return estimationClass.GetConditionKernelMatrix().Value;
            return estimationClass.GetKernelMatrix();
        }

        /// <summary>
        /// Weight matrix P of the equations (m x m).
        /// </summary>
        private Matrix GetEquationWeight(int m)
        {
            Matrix B = estimationClass.EquationType == LSEquationType.Mixed ? estimationClass.GetConditionKernelMatrix() ?? default(Matrix) : default(Matrix);
            double[] w;
            if (!estimationClass.GetWeightMatrix(out w) || w == null)
            {
                w = new double[B.isNull ? m : B.N];
                for (int i = 0; i < w.Length; i++) w[i] = 1;
            }
            if (B.isNull)
            {
                Matrix P = new Matrix(m, m);
                for (int i = 0; i < m; i++)
                    P.matrix[i, i] = w[i];
                return P;
            }
            // Cofactor matrix of the misclosures: B·W^-1·Bt.
            Matrix Q = new Matrix(B.M, B.M);
            for (int i = 0; i < B.M; i++)
                for (int j = 0; j < B.M; j++)
                    for (int k = 0; k < B.N; k++)
                        Q.matrix[i, j] += B.matrix[i, k] * B.matrix[j, k] / w[k];
            return Q.Inv();
        }

        /// <summary>
        /// The DeltaSolution criterion: the norm of the last step is below StopEps.
        /// </summary>
        private bool CheckDeltaSolutionCriterion()
        {
            return solution.Norm() <= StopEps;
        }
    }
}
