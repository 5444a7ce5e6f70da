/*
 * Computes the cross product of two three-component vectors, accepting any mix of Math.NET
 * DenseVector and double arrays. Every overload converts its DenseVector arguments to arrays and
 * forwards to the array-array overload. That overload alone checks the length and does the
 * arithmetic, so any change to the formula or the validation belongs there only.
 */
using System;
using System.Linq;
using MathNet.Numerics.LinearAlgebra.Double;

namespace MathNet.Numerics.LinearAlgebra
{
    public class VectorMath
    {
        #region PRODOTTO VETTORIALE
        /// <summary>
        /// Calcola il prodotto vettoriale di due vettori tridimensionali. Usa i vettori della libreria Math.Net Numerics.
        /// </summary>
        /// <param name="v1">Primo vettore</param>
        /// <param name="v2">Secondo vettore</param>
        /// <returns>Il prodotto vettoriale</returns>
        public static DenseVector CrossProduct(DenseVector v1, DenseVector v2)
        {
            // ToArray yields plain arrays, so the single array-based implementation does all the
            // work.
            return CrossProduct(v1.ToArray(), v2.ToArray());
        }
        /// <summary>
        /// Calcola il prodotto vettoriale di due vettori tridimensionali.
        /// </summary>
        /// <param name="v1">Primo vettore</param>
        /// <param name="v2">Secondo vettore</param>
        /// <returns>Il prodotto vettoriale</returns>
        public static DenseVector CrossProduct(double[] v1, double[] v2)
        {
            // Any length other than exactly three on either side throws, including empty arrays. A
            // null array throws a NullReferenceException when Length is read, before this check
            // can run.
            if (v1.Length != 3 || v2.Length != 3)
                throw new ArgumentOutOfRangeException("Richiede vettore tridimensionale");
            // Component-wise determinant expansion: for example (1,0,0) × (0,1,0) gives (0·0−0·1,
            // −1·0+0·0, 1·1−0·0) = (0,0,1). Swapping the arguments negates the result.
            return new DenseVector(new double[3]
            {
                v1[1]*v2[2] - v1[2]*v2[1],       //i(j1*k2 - j2*k1)
                -v1[0]*v2[2] + v1[2]*v2[0],      //-j(i1*k2 - i2*k1)
                v1[0]*v2[1] - v1[1]*v2[0]        //k(i1*j2 - i2*j1)
            });
        }

        /// <summary>
        /// Calcola il prodotto vettoriale di un vettore definito come array e un vettore della libreria Math.Net Numerics.
        /// </summary>
        /// <param name="v1">Primo vettore come array double</param>
        /// <param name="v2">Secondo vettore</param>
        /// <returns>Prodotto vettoriale</returns>
        public static DenseVector CrossProduct(double[] v1, DenseVector v2)
        {
            return CrossProduct(v1, v2.ToArray());
        }

        /// <summary>
        /// Calcola il prodotto vettoriale di un vettore definito come array double e un vettore della libreria Math.Net Numerics.
        /// </summary>
        /// <param name="v1">Primo vettore</param>
        /// <param name="v2">Secondo vettore come array double</param>
        /// <returns>Prodotto vettoriale</returns>
        public static DenseVector CrossProduct(DenseVector v1, double[] v2)
        {
            return CrossProduct(v1.ToArray(), v2);
        }
        #endregion
    }
}
