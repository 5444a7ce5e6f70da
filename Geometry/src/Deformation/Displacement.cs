/*
 * Displacement field on a regular grid: FieldX and FieldY hold the X and Y offsets of each grid
 * node (row = Y index, column = X index) and always have the same shape. The grid coordinate of
 * index i is i itself. A generator subscribes to GenerateDisplField, which the field raises when a
 * new grid is set, so the generator refills it.
 */
using Algebra;

namespace Geometry.Deformation
{
    public class Displacement
    {
        Matrix fieldX;
        Matrix fieldY;

        internal event DisplacementGenerator GenerateDisplField;

        public Displacement()
        {
            fieldX = Matrix.Null;
            fieldY = Matrix.Null;
        }

        public Matrix FieldX
        {
            get { return fieldX; }
            set { fieldX = value; OnGridChanged(); }
        }

        public Matrix FieldY
        {
            get { return fieldY; }
            set { fieldY = value; OnGridChanged(); }
        }

        /// <summary>
        /// X coordinate of the grid column col.
        /// </summary>
        public double GetX(int col)
        {
            return col;
        }

        /// <summary>
        /// Y coordinate of the grid row row.
        /// </summary>
        public double GetY(int row)
        {
            return row;
        }

        /// <summary>
        /// True when other is a field on the same grid (same number of rows and columns).
        /// </summary>
        public bool EqualsGrid(Displacement other)
        {
            if (other == null) return false;
            return fieldX.M == other.fieldX.M && fieldX.N == other.fieldX.N;
        }

        /// <summary>
        /// A new field on the same grid, with all offsets zero and no generator.
        /// </summary>
        public Displacement CloneGrid()
        {
            Displacement clone = new Displacement();
            clone.fieldX = new Matrix(fieldX.M, fieldX.N);
            clone.fieldY = new Matrix(fieldX.M, fieldX.N);
            return clone;
        }

        /// <summary>
        /// Asks the generator to refill once both components stand on the same grid.
        /// </summary>
        void OnGridChanged()
        {
            if (GenerateDisplField != null && fieldX.M == fieldY.M && fieldX.N == fieldY.N)
                GenerateDisplField();
        }
    }
}
