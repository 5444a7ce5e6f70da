/*
 * Input control for a rotation: the center (from CntCentered) and a CntAnglePicker for the angle,
 * which it returns in degrees. Error is true when either input had to repair a typed value.
 */
using System.Drawing;
using Geometry.Controls;

namespace Geometry.Deformation
{
    public class CntRotation : CntCentered
    {
        CntAnglePicker angle;

        public CntRotation()
        {
            angle = new CntAnglePicker();
            angle.Size = new Size(193, 54);
            Controls.Add(Group("Angle", angle, 81));
        }

        public bool Error
        {
            get { return center.Error | angle.Error; }
        }

        /// <summary>
        /// Rotation angle in degrees.
        /// </summary>
        public double Angle
        {
            get { return angle.Angle; }
            set { angle.Angle = value; }
        }
    }
}
