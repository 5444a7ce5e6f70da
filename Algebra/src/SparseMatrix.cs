/*
 * Row-wise sparse storage: Values[i] holds row i's non-zero entries and Indices[i] their columns,
 * in matching order. The dense constructor fills every row, while the size constructor leaves rows
 * null until SetRow stores them; ToDenseMatrix needs every row set.
 */
using System;
using System.Collections.Generic;

namespace Algebra
{
	public class SparseMatrix
	{
		protected double[][] _values;

		public double[][] Values {get{return _values;}}

		protected int[][] _indices;

		public int[][] Indices{get{ return _indices;}}

		public int M { get{ return _values.Length;}}

		public int N { get; protected set;}

		protected SparseMatrix()
		{
			
		}
		public SparseMatrix(double[,] matrix)
		{
			var rows=matrix.GetLength(0);
			var columns=matrix.GetLength(1);
			N=columns;
			_values=new double[rows][];
			_indices=new int[rows][];

			var initial = 4;
			for (var i=0; i != rows; i++)
			{
				var valueSubVector = new List<double> (initial);
				var indicesSubVector = new List<int>(initial);
				var counter=0;
				for(var j=0;j!=columns;j++)
				{
					if(matrix[i,j]!=0)
					{
						++counter;
						valueSubVector.Add(matrix[i,j]);
						indicesSubVector.Add(j);
					}
				}
				// initial only raises the list capacity hint for later rows and does not change
				// what is stored.
				if(counter>initial)
					initial=counter;
				_values[i]=valueSubVector.ToArray();
				_indices[i]=indicesSubVector.ToArray();
			}

		}

		public SparseMatrix(int nRows, int nColumns)
		{
			_values=new double[nRows][];
			_indices=new int[nRows][];
			N=nColumns;
		}
		
		public void SetRow(int RowIndex, double[] notNullValues, int[] notNullIndices)
		{
			if(RowIndex>=M)
				throw new Exception("Index is out of Bound");
			if(notNullIndices.Length!=notNullValues.Length)
				throw new Exception("Index and Values must have the same length");
			for(var i=0;i!=notNullIndices.Length;i++)
			{
				if(notNullIndices[i]>=N || notNullIndices[i]<0)
					throw new Exception("Column Index is out of Bound");
				
			}
			// Copies are stored, so later edits to the caller's arrays leave this matrix
			// unchanged; zero values and repeated indices are kept as given.
			_values[RowIndex]=(double[])notNullValues.Clone();
			_indices[RowIndex]=(int[])notNullIndices.Clone();
		}
		
		public Matrix ToDenseMatrix()
		{
			var res = new Matrix(M, N);
			for(var i=0;i!=M;i++)
			{
				for(int len=_values[i].Length, j=0; j!=len; j++)
				{
					// Repeated indices within a row overwrite in order, so the last value wins.
					res.matrix[i,_indices[i][j]]=_values[i][j];
				}
			}
			return res;
		}
	}
}
