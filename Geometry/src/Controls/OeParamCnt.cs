/*
 * Edits a camera's exterior orientation: position X, Y, Z and rotation angles omega, fi and kappa,
 * all held in one OeParam. Every text change rebuilds the OeParam from all six boxes and reads the
 * angles in the unit picked in AnglecomboBox. Changing the unit or assigning Parameters works the
 * other way and rewrites the boxes from the OeParam. The save and load buttons hand the current
 * object to OeParam's own Save and Load.
 */
using System;
using System.Windows.Forms;
using Common;
using Algebra;


namespace Geometry.Controls
{
    public partial class OeParamCnt : UserControl
    {
        /// <summary>
        /// The combo order here is Radians, Degrees, Gradians, unlike CntAnglePicker. Any other
        /// enum value, and no selection, map to degrees.
        /// </summary>
        public AngleUnit Angle2Use
        {
            set 
            {
                switch (value)
                {
                    case AngleUnit.Radians:
                        AnglecomboBox.SelectedIndex = 0;
                        break;
                    case AngleUnit.Degrees:
                        AnglecomboBox.SelectedIndex = 1;
                        break;
                    case AngleUnit.Gradians:
                        AnglecomboBox.SelectedIndex = 2;
                        break;
                    default:
                        AnglecomboBox.SelectedIndex = 1;
                        break;
                }
            }
            get 
            {
                switch(AnglecomboBox.SelectedIndex)
                {
                    case 0:
                        return AngleUnit.Radians;
                    case 1:
                        return AngleUnit.Degrees;                   
                    case 2:
                        return AngleUnit.Gradians;
                    default:
                        return AngleUnit.Degrees;
                }
            }
        }
        private OeParam oe = new OeParam();
       
        public OeParamCnt()
        {
            oe = new OeParam();
            InitializeComponent();
        }

        void UpdateParam()
        {
            double x, y, z, omega, fi, kappa;
            // If any box fails to parse with the current culture (for example when it is empty or
            // holds just "-"), oe is left as it was until all six boxes are valid again.
            if (!double.TryParse(XTextBox.Text, out x) || !double.TryParse(YTextBox.Text, out y) || !double.TryParse(ZTextBox.Text, out z)
                || !double.TryParse(OmegaTextBox.Text, out omega) || !double.TryParse(FiTextBox.Text, out fi) || !double.TryParse(KappaTextBox.Text, out kappa))
                return;
            GroundPoint cam = new GroundPoint(x, y, z);
            // Angles are read in the unit shown right now, so a unit change must rewrite the boxes
            // before they are parsed again.
            Rotation3D rot = new Rotation3D(omega, fi, kappa, Angle2Use);
            oe = new OeParam(cam, rot);
        }

        void UpdateTextBoxes()
        {
            if (oe == null) return;
            // Gives the object the combo's unit before its angles are read out, matching the unit
            // UpdateParam uses when it parses them back.
            oe.UnitAngle = Angle2Use;
            // Each Text assignment below fires TextChanged, and UpdateParam then replaces oe with
            // an object built from partly updated boxes. The local o keeps all six reads on the
            // original object.
            OeParam o = oe;
            XTextBox.Text = o.CameraCenter.X.ToString();
            YTextBox.Text = o.CameraCenter.Y.ToString();
            ZTextBox.Text = o.CameraCenter.Z.ToString();
            OmegaTextBox.Text = o.Rotation.Omega.ToString();
            FiTextBox.Text = o.Rotation.Fi.ToString();
            KappaTextBox.Text = o.Rotation.Kappa.ToString();
        }

        public OeParam Parameters
        {
            get 
            {
                return oe;
            }
            set 
            {
                // A null value is stored and returned, but UpdateTextBoxes then leaves the boxes
                // unchanged.
                oe = value;
                UpdateTextBoxes();
            }
        }

        private void AnglecomboBox_SelectedIndexChanged(object sender, EventArgs e)
        {

            // Rewrites the stored values in the new unit; the TextChanged events this raises
            // rebuild oe in that unit.
            UpdateTextBoxes();
        }

        private void XTextBox_TextChanged(object sender, EventArgs e)
        {
            UpdateParam();
        }

        private void YTextBox_TextChanged(object sender, EventArgs e)
        {
            UpdateParam();
        }

        private void ZTextBox_TextChanged(object sender, EventArgs e)
        {
            UpdateParam();
        }

        private void OmegaTextBox_TextChanged(object sender, EventArgs e)
        {
            UpdateParam();
        }

        private void FiTextBox_TextChanged(object sender, EventArgs e)
        {
            UpdateParam();
        }

        private void KappaTextBox_TextChanged(object sender, EventArgs e)
        {
            UpdateParam();
        }

        /// <summary>
        /// Only the caption label. It is not part of oe, so the save button does not write it.
        /// </summary>
        public string ImageString
        {
            get 
            {
                return ImageName.Text;
            }
            set 
            {
                ImageName.Text = value;
            }
        }

        private void SaveTextButton_Click(object sender, EventArgs e)
        {
            oe.Save();
        }

        private void LoadTextButton_Click(object sender, EventArgs e)
        {
            // The loaded object replaces oe as a whole and is then shown in the current combo
            // unit; a cancelled dialog leaves oe as it was.
            OeParam loaded = OeParam.Load();
            if (loaded == null) return;
            oe = loaded;
            UpdateTextBoxes();
        }
    }
}
