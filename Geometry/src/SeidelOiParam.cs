using Common;
using System;

namespace Geometry
{
    /// <summary>
    /// Seidel Optical/Instrumental Parameters
    /// </summary>
    public class SeidelOiParam : MetashapeOiParam, IResamplingFunction2D<float>
    {
        /// <summary>
        /// Gets or sets the o1.
        /// </summary>
        /// <value>The o1.</value>
        public double O1 { get; set; }

        /// <summary>
        /// Gets or sets the o2.
        /// </summary>
        /// <value>The o2.</value>
        public double O2 { get; set; }

        /// <summary>
        /// Gets or sets the o3.
        /// </summary>
        /// <value>The o3.</value>
        public double O3 { get; set; }

        /// <summary>
        /// Gets or sets the o4.
        /// </summary>
        /// <value>The o4.</value>
        public double O4 { get; set; }

        /// <summary>
        /// Copies the parameters to the destination
        /// </summary>
        /// <param name="destination"></param>
        public new void CopyParameters(SeidelOiParam destination)
        {
            base.CopyParameters(destination);
            destination.O1 = O1;
            destination.O2 = O2;
            destination.O3 = O3;
            destination.O4 = O4;
        }

        /// <summary>
        /// Set distortion components to 0
        /// </summary>
        public override void ResetDistortion()
        {
            base.ResetDistortion();
            O1 = 0;
            O2 = 0;
            O3 = 0;
            O4 = 0;
        }

        /// <summary>
        /// Gets the sampled coordinates of a point X,Y (in Image Reference System)
        /// </summary>
        /// <param name="x_pix">The x_pix.</param>
        /// <param name="y_pix">The y_pix.</param>
        /// <param name="u">The u.</param>
        /// <param name="v">The v.</param>
        public override void GetSampledCoordinates(float x_pix, float y_pix, out float u, out float v)
        {
            double dx = (x_pix - W * 0.5) / F;
            double dy = (y_pix - H * 0.5) / F;
            double roSquare = (dx * dx + dy * dy);
            double ro = Math.Sqrt(roSquare);
            double m = 1 + O1 * ro + K1 * roSquare + O2 * ro * roSquare + K2 * roSquare * roSquare + O3 * ro * roSquare * roSquare + K3 * roSquare * roSquare * roSquare + O4 * ro * roSquare * roSquare * roSquare + K4 * roSquare * roSquare * roSquare * roSquare;
            double L1 = dx * m + P1 * (roSquare + 2 * dx * dx) + 2 * P2 * dx * dy;
            double L2 = dy * m + P2 * (roSquare + 2 * dy * dy) + 2 * P1 * dx * dy;
            u = (float)(W * 0.5 + Cx + L1 * F + L1 * B1 + L2 * B2);
            v = (float)(H * 0.5 + Cy + L2 * F);
            return;
        }
    }
}
