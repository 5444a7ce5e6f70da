/*
 * Input control for one quadric a·x² + b·xy + c·y² + d·x + e·y + f: a caption (Label, e.g.
 * "Sx(x,y) = ") followed by the formula, and one Vert1DPicker per coefficient a to f. Parameters
 * reads them into a new QuadricParam and writes a QuadricParam into them. Error is true when any
 * picker had to repair a typed value.
 */
using System.Drawing;
using System.Windows.Forms;
using Common.Controls;

namespace Geometry.Deformation
{
    public class CntQuadric : UserControl
    {
        const string formula = "a·x² + b·xy + c·y² + d·x + e·y + f";
        string label;
        System.Windows.Forms.Label caption;
        Vert1DPicker a, b, c, d, e, f;

        public CntQuadric()
        {
            caption = new System.Windows.Forms.Label();
            caption.Size = new Size(191, 32);
            Controls.Add(caption);
            Label = "";
            a = NewPicker("a (x²):");
            b = NewPicker("b (xy):");
            c = NewPicker("c (y²):");
            d = NewPicker("d (x):");
            e = NewPicker("e (y):");
            f = NewPicker("f:");
            Size = new Size(191, 213);
        }

        public bool Error
        {
            get { return a.Error | b.Error | c.Error | d.Error | e.Error | f.Error; }
        }

        public string Label
        {
            get { return label; }
            set
            {
                label = value;
                caption.Text = label + formula;
            }
        }

        public QuadricParam Parameters
        {
            get { return new QuadricParam(a.Value, b.Value, c.Value, d.Value, e.Value, f.Value); }
            set
            {
                a.Value = value.X2;
                b.Value = value.XY;
                c.Value = value.Y2;
                d.Value = value.X;
                e.Value = value.Y;
                f.Value = value.C;
            }
        }

        /// <summary>
        /// Adds a coefficient picker below the caption and the pickers already added.
        /// </summary>
        Vert1DPicker NewPicker(string text)
        {
            Vert1DPicker picker = new Vert1DPicker();
            picker.Label = text;
            picker.Value = 0D;
            picker.Location = new Point(0, 36 + 26 * (Controls.Count - 1));
            picker.TabIndex = Controls.Count - 1;
            Controls.Add(picker);
            return picker;
        }
    }
}
