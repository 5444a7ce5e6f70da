using System;
using System.Linq;

namespace Solver
{
    /// <summary>
    /// Variety of static statistics function
    /// </summary>
    public class Statistics
    {
        /// <summary>
        /// Compute Sigma0 from residuals and equation-related DoF, w = I
        /// </summary>
        /// <param name="Residuals">Vector of residuals</param>
        /// <returns>Returns Sigma0</returns>
        public static double Sigma0(Algebra.Matrix Residuals)
        {
            return Math.Sqrt(Residuals.ProdTrans());
        }
        /// <summary>
        /// Compute Sigma0 from residuals and equation-related DoF lng w != I
        /// </summary>
        /// <param name="Residuals">Vector of residuals</param>
        /// <param name="Weight">Weight associated to each observation</param>
        /// <returns>Returns Sigma0</returns>
        public static double Sigma0(Algebra.Matrix Residuals, Algebra.Matrix Weight)
        {
            return Math.Sqrt(Residuals.ProdTrans(Weight));
        }
        /// <summary>
        /// Compute Sigma0 from residuals and equation-related DoF, w = I
        /// </summary>
        /// <param name="Residuals">Vector of residuals</param>
        /// <param name="Equation">Number of equations</param>
        /// <param name="Parameters">Number of parameters</param>
        /// <returns>Returns Sigma0</returns>
        public static double Sigma0(Algebra.Matrix Residuals, int Equation, int Parameters)
        {
            return Math.Sqrt(Residuals.ProdTrans() / (double)(Equation - Parameters));
        }
        /// <summary>
        /// Compute Sigma0 from residuals and equation-related DoF, w != I
        /// </summary>
        /// <param name="Residuals">Vector of residuals</param>
        /// <param name="Weight">Weight associated to each observation</param>
        /// <param name="Equation">Number of equations</param>
        /// <param name="Parameters">Number of parameters</param>
        /// <returns>Returns Sigma0</returns>
        public static double Sigma0(Algebra.Matrix Residuals, Algebra.Matrix Weight, int Equation, int Parameters)
        {
            return Math.Sqrt(Residuals.ProdTrans(Weight) / (double)(Equation - Parameters));
        }
    }
}
