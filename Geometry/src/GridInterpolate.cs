#region Using directives
using System;
using System.Collections;

using Algebra;
#endregion

namespace Geometry
{
	/// <summary>
	/// Class to grid a non uniform spatially distribuite data set
	/// </summary>
	public class GridInterpolate
	{
		/// <summary>
		/// Function value to interpolate
		/// </summary>
		private FunctionValue[] unGrid;
		/// <summary>
		/// Grid
		/// </summary>
		private Grid grd;
		/// <summary>
		/// Power of distance weigth
		/// </summary>
		private double power;
		/// <summary>
		/// Organized pointers of ungridded points
		/// </summary>
		private int[] OrganizedPtr;
		/// <summary>
		/// Next ungridded point at the same grid node (-1 ends the chain)
		/// </summary>
		private int[] nextPtr;
		/// <summary>
		/// No. ofdimensions of the grid
		/// </summary>
		private int Ndim;
		/// <summary>
		/// Total number of points along the grid
		/// </summary>
		private int nPt;
		/// <summary>
		/// Search points delta around a grid nodes
		/// </summary>
		private int DeltaSearch;
		/// <summary>
		/// Maximum distance of influence of ungridded points
		/// </summary>
		private double radius;
		/// <summary>
		/// Weight of extern values
		/// </summary>
		private double[] wgt;
		/// <summary>
		/// How the weights are applied 
		/// </summary>
		private bool isWeigthed;

		/// <summary>
		/// Ungridded points vector
		/// </summary>
		public FunctionValue[] UnGrid
		{
			get{return unGrid;}
			set
			{
				if(value[0] == null)
					throw new InvalidOperationException("No available ungridded data");
				//Check unGrid data dimension
				if(value[0].Dimension != Ndim)
					throw new InvalidOperationException("Ungridded data dimension doesn't agree");
				unGrid = value;
			}
		}
		/// <summary>
		/// Maximum distance of influence of ungridded points
		/// </summary>
		public double SearchRadius
		{
			get{return radius;}
			set
			{
				radius = value;
				DeltaSearch = (int)(radius/(grd.GridStep)) + 1;
			}
		}
		/// <summary>
		/// Power of distance weigth
		/// </summary>
		public double Power
		{
			get{return power;}
			set{power = value;}
		}
		/// <summary>
		/// Weight of extern values
		/// </summary>
		public double[] Weigth
		{ 
			get{return wgt;}
			set
			{
				if(value.Length != UnGrid.Length)
					throw new ArgumentException("Weigths and Ungridded data have different number of elements");
				wgt = value;
				isWeigthed = true;
			}
		}

		/// <summary>
		/// Define the grid and the ungridded data for interpolation
		/// </summary>
		/// <param name="Grd">grid</param>
		/// <param name="UngridData">ungridded data</param>
		/// <param name="Radius">search radius</param>
		public GridInterpolate(Grid Grd, FunctionValue[] UngridData, double Radius)//Metodo Costruttore
		{
			grd = Grd;
			power = 1.0;//To underline the reiforcement it is better use direct weigth calculation and change here the weigth
			Ndim = grd.NDim;
			nPt = grd.NPt;
			UnGrid = UngridData;
			SearchRadius = Radius;
			Organize();
		}

		/// <summary>
		/// Define the value to start the grid interpolation
		/// </summary>
		/// <param name="Grd">Regular grid</param>
		/// <param name="UngridData">Ungridded data to be interpolated</param>
		/// <param name="Radius">search radius</param>
		/// <param name="weigth">Weigth to be applied toungridded samples</param>
		public GridInterpolate(Grid Grd, FunctionValue[] UngridData, double Radius, double[] weigth)//Metodo Costruttore
		{
			grd = Grd;
			power = 1.0;//To underline the reiforcement it is better use direct weigth calculation and change here the weigth
			Ndim = grd.NDim;
			nPt = grd.NPt;
			UnGrid = UngridData;
			SearchRadius = Radius;
			Weigth = weigth;
			Organize();
		}

		/// <summary>
		/// Start grid interpolation
		/// </summary>
		public void Start()
		{
			for(int gridInd = 0; gridInd != nPt; ++gridInd)//Calcolo per ogni nodo della griglia
			{
				int[] index = GetNeighbour(gridInd);
				if(index.Length == 0)
				{
					grd.nodes[gridInd].Value = double.NaN;
					continue;
				}
				else
				{
					InverseDistance(gridInd, index);
				}
			}
		}

		/// <summary>
		/// Maps each ungridded point to the pointer array at its nearest grid node
		/// </summary>
		private void Organize()
		{
			OrganizedPtr = new int[nPt];
			nextPtr = new int[unGrid.Length];
			int fit;
			for(int i = 0; i != nPt; ++i)
				OrganizedPtr[i] = -1;
			for(int elemento = 0; elemento != unGrid.Length; ++elemento)
			{
				int fitGlobal = 0;
				for(int dimension = 0; dimension != Ndim; ++dimension)
				{
					fit = (int)Math.Round((unGrid[elemento].Coord[dimension] - grd.LLOrigin[dimension]) / grd.GridStep);
					if(fit < 0)	fit = 0;
					if(fit >= grd.NX[dimension])	fit = grd.NX[dimension] - 1;
					fit = fit * grd.NXX[dimension];
					fitGlobal += fit;
				}
				nextPtr[elemento] = OrganizedPtr[fitGlobal];
				OrganizedPtr[fitGlobal] = elemento;
			}
		}

		/// <summary>
		/// Gets neighbors of a sampled node. Dimension independent
		/// </summary>
		/// <param name="i">Grid node index</param>
		/// <returns>Indices of the ungridded points around the node</returns>
		private int[] GetNeighbour(int i)
		{
			int offset,neighbour;
			ArrayList risCerca = new ArrayList();
			int[] numGlobal = new int[Ndim];//ciclo n-open, stesso metodo del counter decimale, ma 2 or 3 indici
			for(int dimensione = 0; dimensione != Ndim; ++dimensione)
				numGlobal[dimensione] = -DeltaSearch;
			
			bool finished = false;
			while(true)
			{
				neighbour = i;//Parti dall'indicizzo della griglia
				bool flagBound = true;
				for(int dimensione = 0; dimensione != Ndim; ++dimensione)
				{
					offset = numGlobal[dimensione];
					int pos = i / grd.NXX[dimensione] % grd.NX[dimensione] + offset;//Indice del nodo lungo questa dimensione
					offset *= grd.NXX[dimensione];
					neighbour += offset;
					if(pos < 0 | pos >= grd.NX[dimensione])//Devo controlla che non sia dai lati opposti
					{
						flagBound = false;
						break;
					}
				}
				if(flagBound)
					for(int p = OrganizedPtr[neighbour]; p != -1; p = nextPtr[p])
						risCerca.Add(p);
				numGlobal[0]++;//Incrimino di un passo il primo
				for(int dimensione = 0; dimensione != Ndim; ++dimensione)
				{
					if(numGlobal[dimensione] <= DeltaSearch)//Guardo sempre se sono arrivato a fine giro contando partendo da in fondo
					{
						break;//Se non sono a fine giro usa i valori di numerazione attuali
					}
					numGlobal[dimensione] = -DeltaSearch;//Se sono a fine giro riparte dall'inizio della numerazione
					if(dimensione + 1 == Ndim)//Guardo se sono arrivato a fine giro delle coordinate
						finished = true;//Se dimensione è uguale a 1 e sono a fine giro del secondo sono finiti i giri
					else
						numGlobal[dimensione+1]++;
				}
				if(finished) break;
			}

			//Return value
			int[] intArray = new int[risCerca.Count];
			for(int iArray = 0; iArray != risCerca.Count; ++iArray)
				intArray[iArray] = (int)risCerca[iArray];
			return intArray;
		}

		/// <summary>
		/// Performs IDW weighting to calculate sensed values of the grid points
		/// </summary>
		/// <param name="grdInd">Grid index value</param>
		/// <param name="index">Index array where to search</param>
		private void InverseDistance(int grdInd, int[] index)
		{
			double valNum = 0.0;
			double valDen = 0.0;
			for(int i = 0; i != index.Length; ++i)
			{
				double dist = 0.0;
				for(int j = 0; j != Ndim; j++)
					dist += Math.Pow(unGrid[index[i]].Coord[j] - grd.nodes[grdInd].Coord[j], 2.0);
				dist = Math.Sqrt(dist);
				if(dist < radius)
				{
					if(dist == 0.0)
					{
						grd.nodes[grdInd].Value = unGrid[index[i]].Value;
						return;
					}
					dist = 1/(Math.Pow(dist, power));
					if(isWeigthed)
					{
						valNum += unGrid[index[i]].Value * dist * wgt[index[i]];
						valDen += dist * wgt[index[i]];
					}
					else
					{
						valNum += unGrid[index[i]].Value * dist;
						valDen += dist;
					}
				}
				
			}
			if(valDen == 0.0)
				grd.nodes[grdInd].Value = double.NaN;
			else
				grd.nodes[grdInd].Value = valNum/valDen;
		}

		/// <summary>
		/// Interpolate ungridded data over a grid
		/// </summary>
		/// <param name="Grd">Grid</param>
		/// <param name="UngridData">Ungridded data</param>
		/// <param name="Radius">Radius of search</param>
		/// <returns>New grid</returns>
		public static Grid Interpolate(Grid Grd, FunctionValue[] UngridData, double Radius)
		{
			//Define the grid object
			GridInterpolate interpolation = new GridInterpolate(Grd, UngridData, Radius);
			interpolation.Start();
			return interpolation.grd;
		}
		/// <summary>
		/// Interpolate ungridded data over a grid
		/// </summary>
		/// <param name="Grd">Grid</param>
		/// <param name="UngridData">Ungridded data</param>
		/// <param name="Radius">Radius of search</param>
		/// <param name="weigth">Weigth of each ungridded point</param>
		/// <returns>New grid</returns>
		public static Grid Interpolate(Grid Grd, FunctionValue[] UngridData, double Radius, double[] weigth)
		{
			//Define the grid object
			GridInterpolate interpolation = new GridInterpolate(Grd, UngridData, Radius, weigth);
			interpolation.Start();
			return interpolation.grd;
		}
	}
}
