/*
 * Reads and writes ASCII elevation grids and turns a grid into an XYZ point cloud. ReadASC takes
 * six header lines in a fixed order (columns, rows, lower-left X, lower-left Y, cell size, no-data
 * value) and reads the second space-separated token of each. It then fills a rows-by-columns array
 * and maps no-data cells to NaN. The writers emit the same header with -32767 as the no-data
 * value, so NaN or null cells come back as NaN through ReadASC. ASCtoPointCloud chains ReadASC
 * with a conversion from row and column to map coordinates.
 */
using System;
using System.IO;

namespace Geometry
{
	public class ASCGridInterop
	{
		#region Static

		#region IO
		
		public static float[,] ReadASC(string filename, out PointD2D lowerleft, out double cellsize)
		{
			using (StreamReader sr = new StreamReader(filename))
			{
				string line;

				line = sr.ReadLine();
				// Header keywords are not checked, only the position of each line; numbers parse
				// with the current culture.
				int cols = int.Parse(line.Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)[1]);

				line = sr.ReadLine();
				int rows = int.Parse(line.Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)[1]);

				line = sr.ReadLine();
				double x = Double.Parse(line.Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)[1]);

				line = sr.ReadLine();
				double y = Double.Parse(line.Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)[1]);

				lowerleft = new PointD2D(x, y);

				line = sr.ReadLine();
				cellsize = Double.Parse(line.Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)[1]);

				line = sr.ReadLine();
				float NODATA = Single.Parse(line.Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries)[1]);

				float[,] output = new float[rows, cols];

				int i = 0;
				// Data lines fill rows from the top down. More lines than nrows overrun the array
				// and throw, fewer leave the remaining rows at 0, and a blank line throws because
				// it has zero tokens.
				while ((line = sr.ReadLine()) != null)
				{
					string[] tokens = line.Split(" ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

					if (tokens.Length != cols) throw new Exception();

					for (int j = 0; j < cols; j++)
					{
						float height = Single.Parse(tokens[j]);

						if (height == NODATA) output[i, j] = Single.NaN;
						else output[i, j] = height;
					}
					i++;

				}

				return output;
			}
		}

		public static void WriteASC(DemGridBase dem, string filename)
		{
			WriteASC(dem.DEM, dem.LowerLeftCorner, dem.CellSize, filename);
		}

		public static void WriteASC(float?[,] data, PointD2D lowerleft, double cellSize, string filename)
		{
			using (StreamWriter sw = new StreamWriter(filename))
			{
				int rows = data.GetLength(0);
				int cols = data.GetLength(1);

				sw.WriteLine("ncols     {0}", cols);
				sw.WriteLine("nrows     {0}", rows);
				sw.WriteLine("xllcorner  {0}", lowerleft.X);
				sw.WriteLine("yllcorner  {0}", lowerleft.Y);
				sw.WriteLine("cellsize     {0}", cellSize);
				sw.WriteLine("NODATA_value  -32767");

				for (int i = 0; i < rows; i++)
				{
					for (int j = 0; j < cols; j++)
					{
						// Null cells are written as the -32767 sentinel declared in the header;
						// each row ends with a trailing space before the newline.
						sw.Write("{0} ", data[i, j] == null ? -32767f : (float)data[i, j]);
					}

					sw.Write("\n");
				}
			}
		}

		public static void WriteASC(float[,] data, PointD2D lowerleft, double cellSize, string filename)
		{
			using (StreamWriter sw = new StreamWriter(filename))
			{
				int rows = data.GetLength(0);
				int cols = data.GetLength(1);

				sw.WriteLine("ncols     {0}", cols);
				sw.WriteLine("nrows     {0}", rows);
				sw.WriteLine("xllcorner  {0}", lowerleft.X);
				sw.WriteLine("yllcorner  {0}", lowerleft.Y);
				sw.WriteLine("cellsize     {0}", cellSize);
				sw.WriteLine("NODATA_value  -32767");

				for (int i = 0; i < rows; i++)
				{
					for (int j = 0; j < cols; j++)
					{
						// NaN marks no-data in the float grid, matching what ReadASC produces.
						if (float.IsNaN(data[i, j])) sw.Write("-32767 ");
						else sw.Write("{0} ", data[i, j]);
					}

					sw.Write("\n");
				}
			}
		}
		#endregion

		#region Manipulation

		public static void ASCtoPointCloud(string gridFilename, string pointcloudFilename)
		{
			PointD2D lowerleft;
			double cellsize;
			float[,] data = ReadASC(gridFilename, out lowerleft, out cellsize);
			int rows = data.GetLength(0);
			int cols = data.GetLength(1);

			using (StreamWriter sw = new StreamWriter(pointcloudFilename))
			{
				float X, Y;
				float cell = (float)cellsize;
				float mapX = (float)lowerleft.X;
				float mapY = (float)lowerleft.Y;

				for (int row = 0; row < rows; row++)
				{
					// Row 0 is the top of the grid, so Y counts down: with 3 rows, cell 2 and
					// lower-left Y 100, row 0 gives 106 and row 2 gives 102.
					Y = mapY + cell * (rows - row);
					for (int col = 0; col < cols; col++)
					{
						// No-data cells produce no point, so the output can have fewer lines than
						// rows times columns.
						if (Single.IsNaN(data[row, col])) continue;
						X = mapX + cell * col;
						sw.WriteLine("{0:F4} {1:F4} {2:F4}", X, Y, data[row, col]);


					}
				}
			}
		}
		#endregion
		#endregion
	}
}
