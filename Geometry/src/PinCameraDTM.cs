/*
 * PinCamera's footprint on a terrain model given as scattered ground points: each frame corner is
 * projected on a horizontal plane, the plane is moved to the terrain height found under the
 * projected corner (the height of the nearest model point in plan), and this is repeated until the
 * height no longer changes. On a flat model the result equals ProjectFrameOnZPlane.
 */
using System;
using System.Linq;
using MoreLinq;

namespace Geometry
{
    public partial class PinCamera
    {
        /// <summary>
        /// Project the frame corners on a digital terrain model
        /// </summary>
        /// <param name="dtm">terrain points</param>
        /// <returns>corner 3D coordinates, in the order of FrameVertexPixel</returns>
        public GroundPoint[] ProjectFrameOnDTM(GroundPoint[] dtm)
        {
            const int maxIterations = 50;
            double z0 = dtm.Average(p => p.Z);
            GroundPoint[] X = new GroundPoint[4];
            for (int i = 0; i < 4; i++)
            {
                double z = z0;
                for (int it = 0; it < maxIterations; it++)
                {
                    X[i] = ProjectFrameOnZPlane(z)[i];
                    GroundPoint corner = X[i];
                    double zTerrain = dtm.MinBy(p => (p.X - corner.X) * (p.X - corner.X) + (p.Y - corner.Y) * (p.Y - corner.Y)).First().Z;
                    if (Math.Abs(zTerrain - z) <= 1e-9 * (1 + Math.Abs(z)))
                        break;
                    z = zTerrain;
                }
            }
            return X;
        }
    }
}
