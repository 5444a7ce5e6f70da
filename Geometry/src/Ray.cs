/*
 * Defines a plain 3D vector and a ray that precomputes its inverse direction and per-axis sign for
 * the slab test in Intersections.
 */
namespace Geometry
{
	public struct Vector3D
	{
		public Vector3D(double x, double y, double z)
		{
			X = x;
			Y = y;
			Z = z;
		}
		
		public double X;
		public double Y;
		public double Z;
	}

	public class Ray
	{
		public Vector3D Origin { get; private set; }
		public Vector3D Direction { get; private set; }
		public Vector3D InverseDirection { get; private set; }

		internal int[] sign = new int[3];

		public Ray() { }

		public Ray(Vector3D origin, Vector3D direction)
		{
			Origin = origin;
			Direction = direction;
			// A zero direction component gives an infinite inverse, which the slab test can use;
			// sign is 1 on axes where that inverse is negative.
			InverseDirection = new Vector3D(1.0 / Direction.X, 1.0 / Direction.Y, 1.0 / Direction.Z);
			sign[0] = (InverseDirection.X < 0) ? 1 : 0;
			sign[1] = (InverseDirection.Y < 0) ? 1 : 0; 
			sign[2] = (InverseDirection.Z < 0) ? 1 : 0;
		}
	}
}
