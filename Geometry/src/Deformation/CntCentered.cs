/*
 * Base of the deformation input controls that act about a center point (CntRotation, CntScale): a
 * "Center" group with a Vert2DPicker on top, under which the subclass adds the group of its own
 * parameters. Group builds the framed groups that all the deformation controls use.
 */
using System.Drawing;
using System.Windows.Forms;
using Common.Controls;

namespace Geometry.Deformation
{
    public abstract class CntCentered : UserControl
    {
        protected Vert2DPicker center;

        protected CntCentered()
        {
            center = new Vert2DPicker();
            center.LabelX = "Center X:";
            center.LabelY = "Center Y:";
            Controls.Add(Group("Center", center, 0));
            Size = new Size(207, 159);
        }

        public double CenterX
        {
            get { return center.XValue; }
            set { center.XValue = value; }
        }

        public double CenterY
        {
            get { return center.YValue; }
            set { center.YValue = value; }
        }

        /// <summary>
        /// A 207 × 78 group box titled text, at the given top, holding inner.
        /// </summary>
        internal static GroupBox Group(string text, Control inner, int top)
        {
            GroupBox box = new GroupBox();
            box.Text = text;
            box.Location = new Point(0, top);
            box.Size = new Size(207, 78);
            box.TabIndex = top;
            inner.Location = new Point(7, 19);
            box.Controls.Add(inner);
            return box;
        }
    }
}
