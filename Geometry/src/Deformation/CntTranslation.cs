/*
 * Input control for a translation: one Vert2DPicker holding the X and Y shifts. Error is true when
 * the picker had to repair a value the user typed.
 */
using System.Drawing;
using System.Windows.Forms;
using Common.Controls;

namespace Geometry.Deformation
{
    public class CntTranslation : UserControl
    {
        Vert2DPicker translation;

        public CntTranslation()
        {
            translation = new Vert2DPicker();
            translation.LabelX = "Translation X:";
            translation.LabelY = "Translation Y:";
            Controls.Add(CntCentered.Group("Translation", translation, 0));
            Size = new Size(207, 78);
        }

        public bool Error
        {
            get { return translation.Error; }
        }

        public double TranslationX
        {
            get { return translation.XValue; }
            set { translation.XValue = value; }
        }

        public double TranslationY
        {
            get { return translation.YValue; }
            set { translation.YValue = value; }
        }
    }
}
