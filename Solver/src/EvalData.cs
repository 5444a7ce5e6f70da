/* 
 *  Class EvalData containing the observations and the initial parameter values
 *    The class is only the container
 */
 
namespace Solver
{
    public class EvalData
    {
    #region Private Fields
        Algebra.Matrix y;			// vector of observations
        Algebra.Matrix par0;		// given parameters
    #endregion
    
    #region Public Properties
        /// <summary>
        /// Both properties read and write the fields directly, with no validation.
        /// </summary>
        public Algebra.Matrix Y 
        {
			get{ return y;}
			set{ y = value;}
		}
		
		public Algebra.Matrix Par0 
		{ 
			get{ return par0;}
			set{ par0 = value;}
		}
    #endregion
    
    #region Constructors
        /// <summary>
        /// Stores the observations and initial values as given, with no size or null check, so Y
        /// and Par0 may be null.
        /// </summary>
        public EvalData(Algebra.Matrix Obs, Algebra.Matrix InitVal)
        {
            y = Obs;
            par0 = InitVal;
        }
    #endregion
    }
}
