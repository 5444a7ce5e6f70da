/*
 * Holds a 3x3 camera calibration matrix K and converts 2D points between pixel and normalized
 * coordinates. Points are lifted to homogeneous form, multiplied by K or its inverse, and divided
 * by the third component. The inverse is computed on the first normalize call and then reused. The
 * array overloads apply the single-point versions to each element.
 */
using System;

namespace Geometry
{
	public class CameraMatrix
	{
		/// <summary>
		/// Filled from K.Inv() on the first NormalizePoint call and reused afterwards.
		/// </summary>
		protected Algebra.Matrix inverseK;

		public Algebra.Matrix K { get; private set; }

		public CameraMatrix()
		{
			K = new Algebra.Matrix(3, 3);
		}

		public CameraMatrix(Algebra.Matrix K)
		{
			// Only a 3x3 matrix with zeros below the diagonal is accepted.
			if (K.M != 3 || K.N != 3 || K[1, 0] != 0 || K[2, 0] != 0 || K[2, 1] != 0) throw new Exception("Invalid Camera Matrix!");
			this.K = K;
		}

		public CameraMatrix(OiParam oi) : this()
		{
			// Focal length and principal point are divided by pixel size to get pixel units; K is
			// then right-multiplied by the im2pix rotation.
			K.matrix[0, 0] = oi.Focal / oi.PixelSizeX;
			K.matrix[0, 1] = oi.Shear;
			K.matrix[0, 2] = oi.PPx / oi.PixelSizeX;

			K.matrix[1, 1] = oi.Focal / oi.PixelSizeY;
			K.matrix[1, 2] = oi.PPy / oi.PixelSizeY;

			K.matrix[2, 2] = 1;

			K *= Rotation3D.im2pix.RotationMatrix;
		}

		public PointFloat2D NormalizePoint(PointFloat2D x)
		{
			if (inverseK.matrix == null)
				inverseK = K.Inv();

			// With K holding focal 1000 and principal point 500 on X and no shear, pixel X 1500
			// normalizes to (1500 - 500) / 1000 = 1.
			Algebra.Matrix res = inverseK * x.ToHomogeneousCoordinates();

			return new PointFloat2D((float)(res.matrix[0, 0] / res.matrix[2, 0]), (float)(res.matrix[1, 0] / res.matrix[2, 0]));
		}

		public PointD2D NormalizePoint(PointD2D x)
		{
			if (inverseK.matrix == null)
				inverseK = K.Inv();

			Algebra.Matrix res = inverseK * x.HPt;

			return new PointD2D(res.matrix[0, 0] / res.matrix[2, 0], res.matrix[1, 0] / res.matrix[2, 0]);
		}

		public PointFloat2D UnNormalizePoint(PointFloat2D x)
		{
			Algebra.Matrix res = K * x.ToHomogeneousCoordinates();

			return new PointFloat2D((float)(res.matrix[0, 0] / res.matrix[2, 0]), (float)(res.matrix[1, 0] / res.matrix[2, 0]));
		}

		public PointD2D UnNormalizePoint(PointD2D x)
		{
			// The inverse of NormalizePoint needs no cached matrix because it uses K directly.
			Algebra.Matrix res = K * x.HPt;

			return new PointD2D(res.matrix[0, 0] / res.matrix[2, 0], res.matrix[1, 0] / res.matrix[2, 0]);
		}

		public PointFloat2D[] NormalizePoint(PointFloat2D[] pts)
		{
			int n = pts.Length;
			PointFloat2D[] res = new PointFloat2D[n];

			for (int i = 0; i < n; i++)
				res[i] = NormalizePoint(pts[i]);

			return res;
		}

		public PointD2D[] NormalizePoint(PointD2D[] pts)
		{
			int n = pts.Length;
			PointD2D[] res = new PointD2D[n];

			for (int i = 0; i < n; i++)
				res[i] = NormalizePoint(pts[i]);

			return res;
		}

		public PointFloat2D[] UnNormalizePoint(PointFloat2D[] pts)
		{
			int n = pts.Length;
			PointFloat2D[] res = new PointFloat2D[n];

			for (int i = 0; i < n; i++)
				res[i] = UnNormalizePoint(pts[i]);

			return res;
		}

		public PointD2D[] UnNormalizePoint(PointD2D[] pts)
		{
			int n = pts.Length;
			PointD2D[] res = new PointD2D[n];

			for (int i = 0; i < n; i++)
				res[i] = UnNormalizePoint(pts[i]);

			return res;
		}
	}
}
