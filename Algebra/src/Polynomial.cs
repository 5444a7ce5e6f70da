/*
 * Finds the roots of a polynomial whose coefficients run from the highest power down. Degrees 1
 * and 2 are solved directly; higher degrees use a companion matrix's eigenvalues when
 * RootFindingMethod is CharacteristicPolynomial. Each Roots entry is {re} or {re, im}. Setting
 * Coefficients updates degree but not Roots, so CalculateRoots must run again.
 */
using System;

namespace Algebra
{
	public class Polynomial
	{
		protected double[] coefficients;
		protected int degree;
		public PolynomialRootFindingMethod RootFindingMethod{get;set;}
		//Roots[i] has either one element if it is real or two elements if it is complex
		public double[][] Roots {get;protected set;}

		public double[] Coefficients
		{
			get{return coefficients;}
			set
			{
				coefficients=value;
				degree=coefficients.Length-1;
			}
		}

		public Polynomial (double[] coefficients)
		{
			Coefficients = coefficients;
		}
		public void CalculateRoots()
		{
			// One slot per root; for degree 3 or more with another RootFindingMethod the slots
			// stay null.
			Roots = new double[degree][];
			switch(degree){
			case 1:
				linearRoot();
				break;
			case 2:
				quadraticRoot();
				break;
			default:
				switch(RootFindingMethod)
				{
				case PolynomialRootFindingMethod.CharacteristicPolynomial:
					CharacteristicPolynomialRoot();
					break;
				}
				break;
			}
		}


		private void CharacteristicPolynomialRoot()
		{
			var n=degree;
			// First row holds −c[k]/c[0] for k = 1..n, with ones just below the diagonal; its
			// eigenvalues are the roots.
			var companion=new double[n,n];
			for (var i = 0; i < n; i++) 
			{
				companion[0, i]=-coefficients[i + 1] / coefficients[0];
				if (i != n - 1)
					companion[i + 1, i] = 1;
			}
			var eig = new EigenvalueDecomposition(new Matrix(companion));
			for (var i = 0; i < n; i++)
			{
				// Only imaginary parts below this tiny magnitude count as real, so rounding noise
				// leaves a root stored as complex.
				if(Math.Abs(eig.ImagEigenvalues[i])<1.5e-323)
				{
					Roots [i]= new double[1];
					Roots [i] [0] = eig.RealEigenvalues [i];
				}
				else
				{
					Roots [i] = new double[2];
					Roots [i] [0] = eig.RealEigenvalues [i];
					Roots [i] [1] = eig.ImagEigenvalues [i];
				}
					
			}
		}

		private void quadraticRoot()
		{
			double a = coefficients [0], b = coefficients [1], c = coefficients [2];
			var disc = b * b - 4 * a * c;
			// For {1, −3, 2}, disc = 1 and the roots are 2 and 1; for {1, 0, 1}, disc = −4 and the
			// roots are {0, 1} and {0, −1}.
			if (disc >= 0)
			{
				Roots [0] = new double[]{ (-b + Math.Sqrt (disc)) / (2 * a) };
				Roots [1] = new double[]{ (-b - Math.Sqrt (disc)) / (2 * a) };
			}
			else
			{
				Roots [0] = new double[]{ -b / (2 * a), Math.Sqrt (-disc) / (2 * a) };
				Roots [1] = new double[]{ -b / (2 * a), -Math.Sqrt (-disc) / (2 * a) };
			}
		}

		private void linearRoot()
		{
			Roots [0] = new double[]{ -coefficients [1] / coefficients [0] };
		}

		public static double[][] GetRoots(double[] coefficients)
		{
			var p = new Polynomial (coefficients);
			p.CalculateRoots ();
			return p.Roots;
		}
	}
}
