using System;

namespace Geometry
{
	/// <summary>
	/// 2D unit vector (direction), the planar twin of Versor3D
	/// </summary>
	public struct Versor2D
	{
		private double[] component;//the vector component

		public Versor2D(double v1, double v2)
		{
			//transform from a 'not versor' vector to a versor one
			double Norm = Math.Sqrt(v1 * v1 + v2 * v2);
			if (Norm == 0) Norm = 1;//a null vector stays null

			component = new double[2] { v1 / Norm, v2 / Norm };
		}

		public double this[int i]
		{
			get { return component[i]; }
			set { component[i] = value; }
		}

		public bool isNull
		{
			get { return component == null || Math.Sqrt(component[0] * component[0] + component[1] * component[1]) == 0; }
		}

		/// <summary>
		/// True when the two versors point to the same half plane (positive dot product)
		/// </summary>
		public bool hasSameVersus(Versor2D v)
		{
			return component[0] * v.component[0] + component[1] * v.component[1] > 0;
		}

		public static implicit operator double[](Versor2D v)
		{
			return new double[2] { v.component[0], v.component[1] };
		}
	}
}
