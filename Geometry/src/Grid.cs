#region Using directives

using System;
using Algebra;

#endregion

namespace Geometry
{
	/// <summary>
	/// N-dimension grid class
	/// </summary>
	public class Grid
	{
		/// <summary>
		/// Vector of node mesh
		/// </summary>
		public FunctionValue[] nodes;
		/// <summary>
		/// Upper right origin of the grid
		/// </summary>
		private double[] urOr;
		/// <summary>
		/// Lower left origin of the grid
		/// </summary>
		private double[] llOr;
		/// <summary>
		/// Number of nodes along the each grid dimension
		/// </summary>
		private int[] nX;
		/// <summary>
		/// Number of nodes along the each grid dimension before the current one
		/// </summary>
		private int[] nXX;
		/// <summary>
		/// Grid dimension
		/// </summary>
		private int Ndim;
		/// <summary>
		/// Total number of points in the grid
		/// </summary>
		private int nPt;
		/// <summary>
		/// Grid interval
		/// </summary>
		private double gridStep;
		/// <summary>
		/// Matrix grid mask
		/// </summary>
		private Matrix mask;
		/// <summary>
		/// If the grid is masked
		/// </summary>
		private bool isMasked;

		/// <summary>
		/// Indicates if the nodes will be interpolated as if they were in a mask
		/// </summary>
		public bool Masked
		{
			get { return isMasked; }
			set{ isMasked = value; }
		}
		/// <summary>
		/// Spacing betwen grid nodes
		/// </summary>
		public double GridStep{ get{return gridStep;}set{gridStep = value;} }
		/// <summary>
		/// N-dimension vector defining grid origin
		/// </summary>
		public double[] LLOrigin
		{
			get{return llOr;}
			set
			{
				if(value.Length != Ndim)
					throw new InvalidOperationException("Origin and point dimension don't agree");
				llOr = value;
			}
		}
		/// <summary>
		/// N-dimension vector defining upper right grid origin
		/// </summary>
		public double[] UROrigin
		{
			get{return urOr;}
			set
			{
				if(value.Length != Ndim)
					throw new InvalidOperationException("Origin and point dimension don't agree");
				urOr = value;
			}
		}
		/// <summary>
		/// Matrix mask of the grid
		/// </summary>
		public Matrix Mask
		{
			get
			{
				return mask;
			}
			set
			{
				mask = value;
				isMasked = true;
			}
		}
		/// <summary>
		/// Dimension of the n-dimensional grid
		/// </summary>
		public int NDim{ get {return Ndim;} }
		/// <summary>
		/// Number of nodes along each grid direction
		/// </summary>
		public int[] NX
		{
			get{return nX;}
		}
		/// <summary>
		/// Number of nodes along the grid directions before each one
		/// </summary>
		public int[] NXX
		{
			get{return nXX;}
		}
		/// <summary>
		/// Total number of grid nodes
		/// </summary>
		public int NPt
		{
			get{return nPt;}
		}

		/// <summary>
		/// Define a grid starting from lower left and upper right point defined as n-array origin
		/// and grid interval
		/// </summary>
		/// <param name="LowerLeftCorner">Grid defined lower left corner</param>
		/// <param name="UpperRightCorner">Grid defined upper right corner</param>
		/// <param name="StepGrid">Grid interval</param>
		public Grid(double[] LowerLeftCorner, double[] UpperRightCorner, double StepGrid)
		{
			isMasked = false;
			Ndim = UpperRightCorner.Length;
			for(int i = 0; i != Ndim; ++i)
				if(UpperRightCorner[i] < LowerLeftCorner[i]) 
					throw new FormatException("UpperRightCorner not properly defined");
			urOr = UpperRightCorner;
			llOr = LowerLeftCorner;
			GridStep = StepGrid;
			UpdateDimension();
			DefineGrid();
		}

		/// <summary>
		/// Define the number of points and some additional cardinality parameter
		/// </summary>
		private void UpdateDimension()
		{
			nX = new int[Ndim];
			nXX = new int[Ndim];
			nXX[0] = 1;
			nPt = 1;
			for(int i = 0; i < Ndim; i++)
			{
				nX[i] = ((int)((urOr[i] - llOr[i])/gridStep)) + 1;
				if(i < Ndim - 1)
					nXX[i + 1] = nXX[i] * nX[i];
				nPt *= nX[i];
			}
		}

		/// <summary>
		/// Define all the n-dimensional grid nodes
		/// </summary>
		private void DefineGrid()
		{
			nodes = new FunctionValue[nPt];
			int k = 0;//Nodes counter
			int[] mult = new int[Ndim];//Multiplicative factors defined by ndim for-looping
			while(true)
			{
				double[] temp = new double[Ndim];
				for(int i = 0; i != Ndim; ++i)
				{
					temp[i] = llOr[i] + mult[i] * gridStep;
				}
				nodes[k] = new FunctionValue(temp);
				//For loop 
				mult[0]++;//Incrimino di un passo il primo
				for(int i = 0; i != Ndim; ++i)
				{
					if(mult[i] < nX[i])
					{
						break;
					}
					mult[i] = 0;
					if(i + 1 == Ndim)
					{
						break;
					}
					mult[i + 1]++;
					
				}
				k++;
				if(k > nPt - 1) break;
			}
		}

		/// <summary>
		/// Return grid value
		/// </summary>
		/// <returns>Values of all the grid nodes</returns>
		public double[] GridValues()
		{
			double[] temp = new double[nPt];
			for(int i = 0; i != nPt; ++i)
				temp[i] = nodes[i] == null ? double.NaN : nodes[i].Value;
			return temp;
		}

		/// <summary>
		/// Function to rescale a grid and create a new one
		/// </summary>
		/// <param name="grd">Grid to be rescaled</param>
		/// <param name="scaleFactor">Scale factor</param>
		/// <param name="newStepGrid">New resolution grid</param>
		/// <returns>Rescaled grid</returns>
		public static Grid Resize(Grid grd, double scaleFactor, double newStepGrid)
		{
			double[] ll = new double[grd.Ndim];		
			double[] ur = new double[grd.Ndim];
			for(int i = 0; i != grd.Ndim; ++i)
			{
				ll[i] = grd.llOr[i] * scaleFactor;
				ur[i] = grd.urOr[i] * scaleFactor;
			}
			
			return new Grid(ll, ur, newStepGrid);

		}
	}
}
