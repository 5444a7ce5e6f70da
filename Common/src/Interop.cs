/*
 * Moves numeric arrays between .NET and MATLAB .mat files through csmatio. FromMatFile loads every
 * variable as a float matrix. The ToMatfile overloads wrap arrays in MLDouble or MLCell objects
 * through the ConvertToMatrix overloads and pass the list to MatFileWriter, whose construction
 * writes the file uncompressed. Spaces in variable names are replaced by underscores, because
 * MATLAB names cannot contain spaces.
 */
using csmatio.io;
using csmatio.types;
using System;
using System.Collections.Generic;
using System.Windows;

namespace Common;

public class Interop
{
    public class Matlab
    {
        public static Dictionary<string, float[,]> FromMatFile(string filename)
        {
            Dictionary<string, float[,]> outputDict = new Dictionary<string, float[,]>();

            // The reader parses the whole file when it is constructed; Content maps each variable
            // name to its array.
            MatFileReader mfr = new MatFileReader(filename);

            var content = mfr.Content;

            foreach (string key in content.Keys)
            {
                // Variable names become the dictionary keys unchanged.
                outputDict.Add(key, ConvertToFloat(content[key]));
            }

            return outputDict;
        }

        private static float[,] ConvertToFloat(MLArray mLArray)
        {
            // The result has M rows and N columns, with each value narrowed from double to float.
            int M = mLArray.M;
            int N = mLArray.N;
            float[,] A = new float[M, N];

            // Every variable must be a double array: any other MLArray type makes the as-cast
            // return null, and this line then throws. GetArray returns rows first, so array[j][i]
            // is row j, column i.
            double[][] array = (mLArray as MLDouble).GetArray();

            for (int j = 0; j < M; j++)
            {
                for (int i = 0; i < N; i++)
                    A[j, i] = (float)array[j][i];
            }

            return A;
        }

        public static void ToMatfile(Dictionary<string, object> dict, string matFile)
        {
            List<MLArray> list = new List<MLArray>();

            foreach (string key in dict.Keys)
            {
                object value = dict[key];

                // Each value is tested against five array types in turn; a value of any other type
                // adds nothing to the file.
                if (value is float[])
                    list.Add(ConvertToMatrix((float[])value, key));

                if (value is float[,])
                    list.Add(ConvertToMatrix((float[,])value, key));

                if (value is float[,][])
                    list.Add(ConvertToMatrix((float[,][])value, key));

                if (value is double[])
                    list.Add(ConvertToMatrix((double[])value, key));

                if (value is double[,])
                    list.Add(ConvertToMatrix((double[,])value, key));
            }

            new MatFileWriter(matFile, list, false);
        }

        public static void ToMatfile(float[,] mat, string matFile, string matName = "Untitled")
        {
            List<MLArray> list = new List<MLArray> { ConvertToMatrix(mat,matName) };

            new MatFileWriter(matFile, list, false);
        }

        public static void ToMatfile(double[,] mat, string matFile, string matName = "Untitled")
        {
            List<MLArray> list = new List<MLArray> { ConvertToMatrix(mat, matName) };

            new MatFileWriter(matFile, list, false);
        }

        public static void ToMatfile(double[] mat, string matFile, string matName = "Untitled")
        {
            List<MLArray> list = new List<MLArray> { ConvertToMatrix(mat, matName) };

            new MatFileWriter(matFile, list, false);
        }

        private static MLDouble ConvertToMatrix(float[,] mat, string matName = "Untitled")
        {
            int nrow = mat.GetLength(0);
            int ncol = mat.GetLength(1);

            var rows = new double[nrow][];

            for (int i = 0; i < nrow; i++)
            {
                rows[i] = new double[ncol];
                for (int j = 0; j < ncol; j++)
                    rows[i][j] = mat[i,j];
            }

            // The data is copied row by row into a jagged array, because MLDouble takes a
            // double[][] with one inner array per row.
            return new MLDouble(matName.Replace(" ","_"), rows);
        }

        private static MLDouble ConvertToMatrix(double[,] mat, string matName = "Untitled")
        {
            int nrow = mat.GetLength(0);
            int ncol = mat.GetLength(1);

            var rows = new double[nrow][];

            for (int i = 0; i < nrow; i++)
            {
                rows[i] = new double[ncol];
                for (int j = 0; j < ncol; j++)
                    rows[i][j] = mat[i, j];
            }

            return new MLDouble(matName.Replace(" ","_"), rows);
        }

        private static MLDouble ConvertToMatrix(float[] mat, string matName = "Untitled")
        {
            int nrow = mat.GetLength(0);

            var values = new double[nrow];

            for (int i = 0; i < nrow; i++)
            {
                values[i] = mat[i];
            }

            // Passing nrow as the row count packs the values into an nrow×1 column vector.
            return new MLDouble(matName.Replace(" ", "_"), values,nrow);
        }

        private static MLDouble ConvertToMatrix(double[] mat, string matName = "Untitled")
        {
            int nrow = mat.GetLength(0);

            var values = new double[nrow];

            for (int i = 0; i < nrow; i++)
            {
                values[i] = mat[i];
            }

            return new MLDouble(matName.Replace(" ", "_"), values, nrow);
        }

        private static MLCell ConvertToMatrix(float[,][] mat, string matName = "Untitled")
        {
            int nrow = mat.GetLength(0);
            int ncol = mat.GetLength(1);

            // Creates an nrow×ncol MATLAB cell array in which each cell holds one float[] stored
            // as a column vector.
            var cell = new MLCell(matName.Replace(" ", "_"), new int[] { nrow, ncol });

            for (int i = 0; i < nrow; i++)
            {
                for (int j = 0; j < ncol; j++)
                    cell.Cells[(j * nrow) + i] = ConvertToMatrix(mat[i, j], "Untitled");
            }

            return cell;
        }

    }
}
