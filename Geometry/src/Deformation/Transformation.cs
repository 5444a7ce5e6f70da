/*
 * Base class for displacement generators that keeps one displacement field and rebuilds it only
 * when it is asked for a different grid.
 */
using MathNet.Numerics.LinearAlgebra.Double;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace Geometry.Deformation
{
    public abstract class Transformation : ITransformation
    {
        protected Displacement displField;

        /// <summary>
        /// Returns the kept field when the grids match; otherwise it clones the requested grid and
        /// refills it through the subclass's CalculateDisplField override.
        /// </summary>
        public Displacement GetDisplacement(Displacement DisplacementGrid)
        {
            if(DisplacementGrid.EqualsGrid(this.displField))
                return displField;

            displField = DisplacementGrid.CloneGrid ();
            displField.GenerateDisplField += new DisplacementGenerator(CalculateDisplField);
            CalculateDisplField ();   

            return this.displField;
        }

        protected virtual void CalculateDisplField()
        {
            throw new Exception("No idea how to calculate displacement field");
        }

    }
}
