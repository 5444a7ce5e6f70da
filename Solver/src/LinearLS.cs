/*
 * Solves a linear least-squares problem in one step from the normal equations, with the normal
 * matrix and right-hand side supplied through events. DataPoint only pairs an observation with its
 * regressor values.
 */
using Algebra;

namespace Solver
{
    public class DataPoint
    {
        public double y;
        public double[] x;
        public DataPoint(double y, double[] x)
        {
            this.y = y;
            this.x = x;
        }
    }

	/// <summary>
	/// Solve linear system in the form of Ax = v.
	/// </summary>
	public class LinearLS
	{
		Matrix Sol;
        Matrix Res;

        bool CalcResiduals = true;

		public event NormMatrix EvalNormMatrix;
		public event NormCoef EvalCoefMatrix;
        public event ResMatrix EvalResiduals;

		public Matrix Solution { get { return Sol; } }
        public Matrix Residuals { get { return Res; } }

		public LinearLS() {}
        public void StartEstimation()
		{
			//=== normal equations
			Matrix N = EvalNormMatrix();
			Matrix JF = EvalCoefMatrix();
			// The solution is the inverse of N times JF. Both events must be subscribed, because
			// they are invoked without a null check.
			Sol = N.Inv() * JF;
            if( CalcResiduals && EvalResiduals != null )
                Res = EvalResiduals( Sol );
		}

        public delegate Matrix NormMatrix();
        public delegate Matrix NormCoef();
        public delegate Matrix ResMatrix(Matrix solution);
	}
}
