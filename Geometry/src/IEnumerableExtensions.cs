/*
 * Adds per-axis statistics over sequences of 3D points and ground points, plus a mean rotation.
 * Each method runs one aggregate three times, once per coordinate or angle, and builds a new point
 * or rotation from the results. StdDev, RMSE and Median come from the Common namespace, while
 * Average is LINQ's.
 */
using System.Collections.Generic;
using System.Linq;
using Common;

namespace Geometry
{
	public static class IEnumerableExtensions
	{
		/// <summary>
		/// The source is enumerated once per axis, so a lazy sequence is evaluated three times and
		/// must yield the same items each time.
		/// </summary>
		public static PointFloat3D CoordinatesStdDev(this IEnumerable<PointFloat3D> source)
		{
			return new PointFloat3D(
				source.StdDev(pt => pt.X),
				source.StdDev(pt => pt.Y),
				source.StdDev(pt => pt.Z)
			);
		}

		public static PointFloat3D CoordinatesAverage(this IEnumerable<PointFloat3D> source)
		{
			// LINQ Average throws on an empty sequence.
			return new PointFloat3D(
				source.Average(pt => pt.X),
				source.Average(pt => pt.Y),
				source.Average(pt => pt.Z)
			);
		}

		public static PointFloat3D CoordinatesRMSE(this IEnumerable<PointFloat3D> source)
		{
			return new PointFloat3D(
				source.RMSE(pt => pt.X),
				source.RMSE(pt => pt.Y),
				source.RMSE(pt => pt.Z)
			);
		}

		public static PointFloat3D CoordinatesMedian(this IEnumerable<PointFloat3D> source)
		{
			return new PointFloat3D(
				source.Median(pt => pt.X),
				source.Median(pt => pt.Y),
				source.Median(pt => pt.Z)
			);
		}

		public static GroundPoint CoordinatesStdDev(this IEnumerable<GroundPoint> source)
		{
			return new GroundPoint(
				source.StdDev(pt => pt.X),
				source.StdDev(pt => pt.Y),
				source.StdDev(pt => pt.Z)
			);
		}

		public static GroundPoint CoordinatesAverage(this IEnumerable<GroundPoint> source)
		{
			return new GroundPoint(
				source.Average(pt => pt.X),
				source.Average(pt => pt.Y),
				source.Average(pt => pt.Z)
			);
		}

		public static GroundPoint CoordinatesRMSE(this IEnumerable<GroundPoint> source)
		{
			return new GroundPoint(
				source.RMSE(pt => pt.X),
				source.RMSE(pt => pt.Y),
				source.RMSE(pt => pt.Z)
			);
		}

		public static GroundPoint CoordinatesMedian(this IEnumerable<GroundPoint> source)
		{
			return new GroundPoint(
				source.Median(pt => pt.X),
				source.Median(pt => pt.Y),
				source.Median(pt => pt.Z)
			);
		}

		public static Rotation3D AverageRotation(this IEnumerable<Rotation3D> source)
		{
			// Omega, Fi and Kappa are each averaged separately as plain numbers.
			return new Rotation3D(
				source.Average(pt => pt.Omega),
				source.Average(pt => pt.Fi),
				source.Average(pt => pt.Kappa)
			);
		}
	}
}
