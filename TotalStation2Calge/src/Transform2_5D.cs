using Algebra;
using Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using TotalStation2Calge;

namespace CompensaMisure
{
    /// <summary>
    /// 2.5D registration: a planar similarity (Helmert2D) plus a height shift, estimated by least squares
    /// from the pairs of points that have the same name in the source and in the target set
    /// </summary>
    public class Transform2_5D
    {
        /// <summary>
        /// Residuals (target minus transformed source) of each pair, keyed by point name
        /// </summary>
        public Dictionary<string, RegistrationResidual> Residuals { get; private set; }

        public Transform2_5D(IEnumerable<GroundPoint> source, IEnumerable<GroundPoint> target)
        {
            var pairs = source.Join(target, p => p.Name, p => p.Name, (s, t) => new { S = s, T = t }).ToList();
            double cx = pairs.Sum(p => p.S.X) / pairs.Count, cy = pairs.Sum(p => p.S.Y) / pairs.Count;
            double cX = pairs.Sum(p => p.T.X) / pairs.Count, cY = pairs.Sum(p => p.T.Y) / pairs.Count;
            double n = 0, a = 0, b = 0;
            foreach (var p in pairs)
            {
                double dx = p.S.X - cx, dy = p.S.Y - cy, dX = p.T.X - cX, dY = p.T.Y - cY;
                n += dx * dx + dy * dy;
                a += dx * dX + dy * dY;
                b += dx * dY - dy * dX;
            }
            if (n == 0) throw new ArgumentException("At least two distinct points must have the same name in both sets");
            a /= n;
            b /= n;
            var planar = new Helmert2D(new Matrix(new double[,] { { a, -b, cX - a * cx + b * cy }, { b, a, cY - b * cx - a * cy }, { 0, 0, 1 } }));
            double deltaZ = pairs.Average(p => p.T.Z - p.S.Z);

            Residuals = new Dictionary<string, RegistrationResidual>();
            foreach (var p in pairs)
            {
                double[] xy = planar.Apply(p.S.X, p.S.Y);
                Residuals[p.S.Name] = new RegistrationResidual { Name = p.S.Name, X_mm = (p.T.X - xy[0]) * 1000, Y_mm = (p.T.Y - xy[1]) * 1000, Z_mm = (p.T.Z - p.S.Z - deltaZ) * 1000 };
            }
        }
    }

    /// <summary>
    /// Residuals in mm of one pair of a 2.5D registration
    /// </summary>
    [Serializable]
    public class RegistrationResidual : Residual
    {
        public string Name { get; set; }
        public double X_mm { get; set; }
        public double Y_mm { get; set; }
        public double Z_mm { get; set; }
    }
}
