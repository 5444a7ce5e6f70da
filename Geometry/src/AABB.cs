/*
 * Tests whether a ray hits an axis-aligned box with the slab method. AABB keeps the box as two
 * corners. RayIntersectAABB uses the ray's precomputed inverse direction and sign indices to clip
 * the ray's parameter range against the X, Y and Z slabs in turn, and reports a hit only if the
 * surviving range overlaps [t0, t1].
 */
namespace Geometry
{
	public class AABB
	{
		/// <summary>
		/// Index 0 is the Location corner and index 1 is Location plus sizes; the sign lookup needs
		/// index 0 to be the smaller corner on each axis, so sizes must not be negative.
		/// </summary>
		internal Vector3D[] parameters = new Vector3D[2];
		
		public AABB(BoundingBox box)
		{			
			parameters = new [] 
			{ 
				new Vector3D(box.Location.X, box.Location.Y, box.Location.Z), 
				new Vector3D(box.Location.X + box.SizeX, box.Location.Y + box.SizeY, box.Location.Z + box.SizeZ) 
			};
		}
	}
	
	public static class Intersections
	{
		public static bool RayIntersectAABB(Ray r, BoundingBox box, double t0 = double.NegativeInfinity, double t1 = double.PositiveInfinity)
		{
			return RayIntersectAABB(r, new AABB(box), t0, t1);
		}
		
		public static bool RayIntersectAABB(Ray r, AABB box, double t0 = double.NegativeInfinity, double t1 = double.PositiveInfinity)
		{
			// A negative direction gives sign 1, so the near plane comes from the max corner; e.g.
			// origin X 5, direction -1, box X 0..2 gives tmin = (2 - 5) * -1 = 3 and tmax = 5.
			double tmin = (box.parameters[r.sign[0]].X - r.Origin.X) * r.InverseDirection.X;
			double tmax = (box.parameters[1 - r.sign[0]].X - r.Origin.X) * r.InverseDirection.X;
			double tymin = (box.parameters[r.sign[1]].Y - r.Origin.Y) * r.InverseDirection.Y;
			double tymax = (box.parameters[1 - r.sign[1]].Y - r.Origin.Y) * r.InverseDirection.Y;

			// The X and Y entry/exit intervals are disjoint, so no point of the ray is inside both
			// slabs.
			if ((tmin > tymax) || (tymin > tmax))
				return false;

			if (tymin > tmin)
				tmin = tymin;
			
			if (tymax < tmax)
				tmax = tymax;

			double tzmin = (box.parameters[r.sign[2]].Z - r.Origin.Z) * r.InverseDirection.Z;
			double tzmax = (box.parameters[1 - r.sign[2]].Z - r.Origin.Z) * r.InverseDirection.Z;

			if ((tmin > tzmax) || (tzmin > tmax))
				return false;
			
			if (tzmin > tmin)
				tmin = tzmin;
			
			if (tzmax < tmax)
				tmax = tzmax;

			// The ray's range inside the box must overlap the caller's range (t0, t1), which is
			// unbounded by default.
			return (tmin < t1 && tmax > t0);
		}
	}
}
