/*
 * Holds the state shared by the nonlinear solvers derived from it: the current parameters Par0,
 * the objective f and its trial value, the step Sol and its full-length form fullSol, and the
 * active-parameter flags. StartEstimation must run before any iteration, because it loads the
 * settings, initial guess and flags from the problem object and sizes fullSol to one row per flag.
 */
namespace Solver
{
	public abstract class CommonNLSolver
	{
	#region Protected Fields
		protected SolverParam solverParam;
		protected INLLeastSquares LSclass;
		protected int iter;
		protected Codes code;
		protected double f;
		protected double newf;
		protected double projF;
		protected double Red;
		protected double reqRed;
		protected bool[] paramFlag;
		protected Algebra.Matrix[] histValue;
		protected Algebra.Matrix Par0;
		protected Algebra.Matrix Res;
		protected Algebra.Matrix N;
		protected Algebra.Matrix JF;
		protected Algebra.Matrix Sol;
		protected Algebra.Matrix fullSol;
		protected Algebra.Matrix newRes;
		protected Algebra.Matrix newPar;
		protected Algebra.Matrix P;
		protected int activePar;
	#endregion
	
	#region Public Properties
		public SolverParam SolverParameter
		{
			get { return this.solverParam; }
			set { this.solverParam = value; }
		}
		
		protected int lengthPar
		{
			get { return paramFlag.Length; }
		}
		
		/// <summary>
		/// A null array is stored and the recount is skipped; a non-null array recounts activePar
		/// at once.
		/// </summary>
		public bool[] ParamFlag
		{
			get { return paramFlag; }
			set
			{
				paramFlag = value;
				if (value == null)
					return;
				
				GetNpar();
			}
		}
		
		        void GetNpar()
        {
            activePar = 0;
            for (int i = 0; i < lengthPar; i++)
                if (paramFlag[i])
                    activePar++;
        }
		
		public Codes Code
		{
			get { return code; }
		}
		
		public Algebra.Matrix Solution
		{
			get { return Par0; }
		}
		
		public int Iter
		{
			get { return iter; }
		}
	#endregion
	
	#region Constructors
		/// <summary>
		/// Create a CommonSolver
		/// </summary>
		/// <param name="LSclass">Class containing the definition of the non-linear least squares problem</param>
		public CommonNLSolver(INLLeastSquares LSclass)
		{
			// Only the problem object is stored here; nothing is read from it until
			// StartEstimation, so code starts as NotEstimated and iter starts at 0.
			this.LSclass = LSclass;
			Initialize();
		}
	#endregion
	
	#region Protected Method
		void Initialize()
		{
			code = Codes.NotEstimated;
			iter = 0;
		}
		
		/// <summary>
		/// A value set here is replaced when StartEstimation reloads Par0 from InitialGuess.
		/// </summary>
		public void SetParamInit(Algebra.Matrix parInit)
		{
			Par0 = parInit;
		}
		
		protected void StartEstimation()
		{
			solverParam = LSclass.SolverParameters;
			Par0 = LSclass.InitialGuess;
			paramFlag = LSclass.LSActiveParameters;
			fullSol = new Algebra.Matrix(paramFlag.Length, 1);
		}
	#endregion
	}
}
