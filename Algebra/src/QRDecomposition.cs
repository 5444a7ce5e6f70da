/*
 * Householder QR factorisation, done once in the constructor on a clone of A. QR keeps the
 * Householder vectors on and below the diagonal and R's strict upper part above it, with R's
 * diagonal held apart in Rdiag. H, R and Q each build a new Matrix on every access, and R and Q
 * need m ≥ n.
 */
namespace Algebra
{
	public class QRDecomposition
	{
		private double[,] QR { get; set; } 
		private int m { get; set; } 
		private int n { get; set; } 
		private double[] Rdiag { get; set; } 

		public QRDecomposition (Matrix A) 
		{
			QR = ((Matrix)A.Clone ()).matrix;
			m = A.M;
			n = A.N;
			Rdiag = new double[n]; 

			for (int k = 0; k < n; k++) 
			{
				double nrm = 0;

				for (int i = k; i < m; i++) 
					nrm = Algebra.pythag (nrm, QR [i, k]);
				if (nrm != 0.0) 
				{
					// Giving nrm the sign of the diagonal makes the +1 add rather than cancel,
					// leaving QR[k,k] in [1, 2]; a zero column is skipped and leaves Rdiag[k] = 0,
					// which FullRank reports.
					if (QR [k, k] < 0)
						nrm = -nrm;
					for (int i = k; i < m; i++) 
						QR [i, k] /= nrm;
					QR [k, k]++;
					for (int j = k + 1; j < n; j++) 
					{
						double tmp = 0;
						for (int i = k; i < m; i++) 
							tmp += QR [i, k] * QR [i, j];
						// With v scaled this way, |v|² = 2·v[k], so dividing by QR[k,k] applies I
						// − 2vvᵀ/|v|² to column j.
						tmp = -tmp / QR [k, k];
						for (int i = k; i < m; i++) 
							QR [i, j] += tmp * QR [i, k];
					}
				}
				Rdiag [k] = -nrm;
			}
		}
		public virtual bool FullRank 
		{ 
			get 
			{
				for (int j = 0; j < n; j++) 
				{
					if (Rdiag[j] == 0) 
						return false;
				}
				return true;
			}
		} 

		public virtual Matrix H 
		{ 
			get 
			{
				Matrix X = new Matrix(m,n);
				double[,] H = X.matrix;
				for (int i = 0; i < m; i++) 
				{
					for (int j = 0; j < n; j++) 
					{
						if (i >= j) 
							H [i, j] = QR [i, j];
						else 
							H [i, j] = 0.0;
					}
				}
				return X;
			}
		} 

		public virtual Matrix R 
		{
			get 
			{
				var r = new Matrix(n,n);
				for (var i = 0; i < n; i++) 
				{
					for (var j = 0; j < n; j++) 
					{
						if (i < j) 
							r.matrix [i, j] = QR [i, j];
						else if (i == j) 
							r.matrix [i, j] = Rdiag [i];
						else 
							r.matrix [i, j] = 0.0;
					}
				}
				return r;
			}
		} 

		public virtual Matrix Q 
		{ 
			get 
			{
				var q = new Matrix(m,n);
				// Starts from the first n identity columns and applies the reflections from last
				// to first, so columns past k already carry the later reflections.
				for (var k = n - 1; k >= 0; k--) 
				{
					for (var i = 0; i < m; i++) 
						q.matrix[i,k] = 0.0;
					q.matrix [k, k] = 1.0;
					for (var j = k; j < n; j++) 
					{
						if (QR [k, k] != 0) 
						{
							var tmp = 0.0;
							for (var i = k; i < m; i++) 
								tmp += QR [i, k] * q.matrix [i, j];
							tmp = -tmp / QR [k, k];
							for (var i = k; i < m; i++) 
								q.matrix [i, j] += tmp * QR [i, k];
						}
					}
				}
				return q;
			}
		} 
	}
}
