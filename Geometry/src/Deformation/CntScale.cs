/*
 * Input control for a scale: the center (from CntCentered) and a Vert2DPicker for the X and Y
 * factors. Error is true when either picker had to repair a typed value.
 */
using Common.Controls;

namespace Geometry.Deformation
{
    public class CntScale : CntCentered
    {
        Vert2DPicker scale;

        public CntScale()
        {
            scale = new Vert2DPicker();
            scale.LabelX = "Scale X:";
            scale.LabelY = "Scale Y:";
            Controls.Add(Group("Scale", scale, 81));
        }

        public bool Error
        {
            get { return center.Error | scale.Error; }
        }

        public double ScaleX
        {
            get { return scale.XValue; }
            set { scale.XValue = value; }
        }

        public double ScaleY
        {
            get { return scale.YValue; }
            set { scale.YValue = value; }
        }
    }
}
