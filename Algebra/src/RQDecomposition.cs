/*
 * Builds A = R·Q from a QRDecomposition of Aᵀ flipped left to right, then transposes and flips
 * that R and Q back; for a three-row R, CheckOrtho negates R[0,0] and Q's first row.
 */
namespace Algebra
{
	public class RQDecomposition
	{
		Matrix q;
		Matrix r;
		QRDecomposition qr;

		public RQDecomposition(Matrix A)
		{
			qr = new QRDecomposition(ColumnPermute(A.Trans()));
			r = FullPermute(qr.R.Trans());
			q = RowPermute(qr.Q.Trans());
			CheckOrtho();
		}

		Matrix FullPermute(Matrix A)
		{
			return A.FlipLeftRight().FlipUpDown();
		}

		Matrix ColumnPermute(Matrix A)
		{
			return A.FlipLeftRight();
		}
	
		Matrix RowPermute(Matrix A)
		{
			return A.FlipUpDown();
		}

		void CheckOrtho()
		{
			if(r.M!=3)
			{
				return;
			}
			// R[0,0] is the only non-zero in R's first column, so negating it together with Q's
			// first row keeps R·Q unchanged.
			r.matrix[0,0]=-r.matrix[0,0];
			for(var j=0;j!=3;j++)
			{
				q.matrix[0,j]=-q.matrix[0,j];
			}
		}

		public virtual bool FullRank
		{ 
			get 
			{
				return qr.FullRank;
			}
		}

		public virtual Matrix R
		{ 
			get 
			{
				return r;
			}
		} 

		public virtual Matrix Q
		{ 
			get 
			{
				return q;
			}
		} 
	}
}
