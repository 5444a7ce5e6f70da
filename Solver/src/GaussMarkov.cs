/*
 * Runs an iterative Gauss–Markov least-squares fit whose problem-specific parts come from events:
 * EvalSigma0 gives the objective, EvalNormMatrix and EvalCoefMatrix give the normal system, and
 * EvalProjF and EvalGrad give the projected gradient. Each pass solves N·Sol = JF, scatters Sol into
 * fullSol, tests the stop criterion on fullSol and then lets EvalRed step Par0 along it while the
 * objective drops enough. Every event must be subscribed before StartEstimation, because each one
 * is invoked without a null check.
 */
using System;
using Algebra;

namespace Solver
{
	public class GaussMarkov : CommonNLSolver
	{
	#region Private Fields
		double alpha;

	#endregion //Private Fields
	
	#region Events
        public event GetSigma0 EvalSigma0;
        public event NormMatrix EvalNormMatrix;
        public event NormCoef EvalCoefMatrix;
        public event ObjFunction EvalProjF;
        public event EvalPtGrad EvalGrad;
    #endregion		
	
	#region Constructors
		/// <summary>
		/// Create a GaussMarkov solver
		/// </summary>
		public GaussMarkov(INLLeastSquares LSclass) : base(LSclass)
		{
		}
        #endregion
        
    #region Private Methods
        /// <summary>
        /// Scatters the packed step into fullSol at the positions whose flag is true: with flags
        /// {true,false,true} and Sol {a,b}, row 0 gets a, row 2 gets b and row 1 is left untouched.
        /// </summary>
        void UpdatePar(Matrix Sol)
        {
            int k = 0;
            int Npar = paramFlag.Length;
            for (int i = 0; i < Npar; i++)
                if (paramFlag[i])
                {
					fullSol.matrix[i, 0] = Sol.matrix[k, 0];
					k++;
                }
        }
        
        void EvalRed()
        {
            if (solverParam.LineSearch)
			{
				double gradF = EvalGrad(Sol);
				reqRed = solverParam.Mu * (-gradF);
			}
            alpha = 1;
            double maxRed = double.MinValue;
            Algebra.Matrix fulBestPar = default(Algebra.Matrix);
            // With MinAlpha 0.01, the step lengths tried are 1, 0.5, ..., 0.015625, which makes
            // seven trials. Without line search the loop runs once, at alpha 1.
            while (alpha > solverParam.MinAlpha)
			{
				newPar = Par0 + alpha * fullSol;
				
				newf = 0.5 * EvalSigma0(newPar);
                Red = f - newf;
                if (Red > maxRed)
                {
                    maxRed = Red;
                    fulBestPar = newPar;
                }

				// The required drop shrinks with alpha. For example, Mu 0.25 and gradient -4 give
				// reqRed 1, so alpha 1 needs a drop of 1 and alpha 0.5 needs a drop of 0.5.
				if (Red >= reqRed * (alpha)) // found a reduction
				{
					Par0 = newPar;
					f = newf;
					return;
				}
				else if (solverParam.LineSearch)
					alpha /= 2;
				else
					break;
			}
			
			// If no trial met the test, the best positive drop is still accepted. The run stops
			// with ReductionNotReached only when every trial raised the objective.
			if (maxRed > 0)
					Par0 = fulBestPar;
			else
				code = Codes.ReductionNotReached;
			
			f = 0.5 * EvalSigma0(Par0);
        }
    #endregion //Private Methods
	
		/// <summary>
		/// Startimation of the least squares estimation
		/// </summary>
		public void StartEstimation()
		{
			base.StartEstimation();
			iter = 0;
			code = Codes.NotEstimated;

			//---- estimate solution
			f = 0.5 * EvalSigma0(Par0);
			if (SolverParameter.JacobFixed)
                N = EvalNormMatrix(Par0);
			
			while (true)
			{
				// estimate solution
				iter++;

                // Only N is skipped when the Jacobian is fixed; JF is evaluated on every pass.
                if (!SolverParameter.JacobFixed)
					N = EvalNormMatrix(Par0);
                    JF = EvalCoefMatrix();
				Sol = N.Inv() * JF;
				projF = EvalProjF(Sol);
				UpdatePar(Sol);
				switch (SolverParameter.StopCriteria)
				{
					case StopEvent.DeltaSolution: // Norm(Sol)
						bool covergeOK = true;
						for (int i = 0; i < SolverParameter.Index2Track.Length; i++)
						{
							if (SolverParameter.MultiDelta)
							{
								if (Math.Abs(fullSol[SolverParameter.Index2Track[i] - 1, 0]) > SolverParameter.MultiDeltaStopVal[i])
									covergeOK = false;
							}
							else
							{
								if (Math.Abs(fullSol[SolverParameter.Index2Track[i] - 1, 0]) > SolverParameter.DeltaStopVal)
									covergeOK = false;
							}
							
							
						}
						if (covergeOK)
							code = Codes.CriteriaReached;
 
						break;
					case StopEvent.Iteration: // Iter
						if (iter == SolverParameter.IterMax)
							code = Codes.CriteriaReached;

						break;
					case StopEvent.NormGradient: // Gradient
						if (projF <= SolverParameter.StopEps * (1.0 + Math.Sqrt(2 * f)))
							code = Codes.CriteriaReached;

						break;
					default:
						break;
				}
				// The stop test runs on the new step before it is applied, so a reached criterion
				// leaves Par0 at the previous iterate.
				if (code == Codes.CriteriaReached)
					return;


				// estimate reduction
				EvalRed();
				if (code == Codes.ReductionNotReached)
					return;
				
				//Check for the max. iterations
				if (iter > SolverParameter.IterMax)
				{
					code = Codes.MaxIterationReached;
					return;
				}
			}
			
		}
		public void UpdateSolveParam(SolverParam newPar)
		{
			LSclass.SolverParameters = SolverParameter = newPar;
		}
	}
}
