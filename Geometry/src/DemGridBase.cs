using System;

namespace Geometry
{
    /// <summary>
    /// Class that define the basic information of a Digital Elevation Model.
    /// Is not defined a file reading class, this must be defined in caller classes.
    /// </summary>
    public class DemGridBase
    {
        /// <summary>
        /// Data vector. 
        /// </summary>
        public float?[,] DEM
        {
            get;
            protected set;
        }

        /// <summary>
        /// PointD2D defining the lower left corner.
        /// </summary>
        public PointD2D LowerLeftCorner
        {
            get; 
            set; 
        }

        /// <summary>
        /// PointD2D defining the upper left corner.
        /// </summary>
        public PointD2D UpperLeftCorner
        { 
            get;
            set;
        }

        /// <summary>
        /// Return the PointD2D defining the upper right corner.
        /// </summary>
        public PointD2D UpperRightCorner
        {
            get { return new PointD2D(UpperLeftCorner.X + Ncolumns * CellSize, UpperLeftCorner.Y); }
        }

        /// <summary>
        /// Number of rows.
        /// Nrows = Height / CellSize
        /// </summary>
        public int Nrows
        {
            get;
            protected set;
        }

        /// <summary>
        /// Number of columns.
        /// Ncolumns = Width / CellSize;
        /// </summary>
        public int Ncolumns
        {
            get;
            protected set;
        }

        /// <summary>
        /// Value of grid size
        /// </summary>
        public double CellSize
        {
            get;
            set;
        }

        /// <summary>
        /// Value of grid width.
        /// </summary>
        public double Width
        {
            get { return Ncolumns * CellSize; }
        }

        /// <summary>
        /// Value of grid height.
        /// </summary>
        public double Height
        {
            get { return Nrows * CellSize; }
        }

        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="data">Height values, indexed by row and column</param>
        /// <param name="cellSize">Value of grid size</param>
        /// <param name="lowerleftCorner">PointD2D defining the lower left corner</param> 
        public DemGridBase(float?[,] data, double cellSize, PointD2D lowerleftCorner = null)
        {
            LowerLeftCorner = lowerleftCorner ?? new PointD2D();
            CellSize = cellSize;
            DEM = data;
            Nrows = DEM.GetLength(0);
            Ncolumns = DEM.GetLength(1);
            UpperLeftCorner = new PointD2D(LowerLeftCorner.X, LowerLeftCorner.Y + Nrows * CellSize);
        }

        /// <summary>
        /// Return the height value of X and Y coordinates by bilinear interpolation.
        /// </summary>
        /// <param name="x">X ground coordinate</param>
        /// <param name="y">Y ground coordinate</param>
        /// <returns>Height value of X,Y ground points</returns>
        public float? GetHeight(double x, double y)
        {
            // Positions respect to upper left corner
            float vert = (float)((UpperLeftCorner.Y - y) / CellSize);
            float horiz = (float)((x - UpperLeftCorner.X) / CellSize);

            // Indices
            int i_vert = (int)Math.Floor(vert);
            int j_horiz = (int)Math.Floor(horiz);

            // Check if out of range
            if (i_vert > (Nrows - 2) || i_vert < 0 || j_horiz > (Ncolumns - 2) || j_horiz < 0)
                return null;

            // Calculate the weigth
            vert = vert - i_vert;
            horiz = horiz - j_horiz;

            // Check values
            if (!DEM[i_vert, j_horiz].HasValue || !DEM[i_vert + 1, j_horiz].HasValue ||
                !DEM[i_vert, j_horiz + 1].HasValue || !DEM[i_vert + 1, j_horiz +1].HasValue)
                return null;

            return DEM[i_vert, j_horiz] * (1 - horiz) * (1 - vert)
                + DEM[i_vert + 1, j_horiz] * vert * (1 - horiz)
                + DEM[i_vert, j_horiz + 1] * (1 - vert) * horiz
                + DEM[i_vert + 1, j_horiz + 1] * vert * horiz;
        }

        /// <summary>
        /// Return the lowest and the highest z value of the grid.
        /// </summary>
        /// <param name="min">Lower z height value</param>
        /// <param name="max">Higher z height value</param>
        public void GetHeightsExtension(out float min, out float max)
        {
            min = float.MaxValue;
            max = float.MinValue;

            for (int i = 0; i < Nrows; i++)
            {
                for (int j = 0; j < Ncolumns; j++)
                {
                    if (!DEM[i, j].HasValue)
                        continue;

                    if (DEM[i, j] < min)
                        min = DEM[i, j].Value;

                    if (DEM[i, j] > max)
                        max = DEM[i, j].Value;
                }
            }

            if(min == float.MaxValue)
                throw new Exception("Il DEM non contiene dati");
        }

    }
}
