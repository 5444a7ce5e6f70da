/*
 * Dialog editing a camera's interior orientation: one text box per OiParam field (camera and
 * optics names, frame size in pixels, sensor size, focal length, principal point, shear and the
 * distortion coefficients), shown and read in the current culture. OK copies the values into a
 * clone of the given parameters and raises ParametersSaved; a box that does not parse, or a
 * handler that sets Handled, keeps the dialog open. Cancel leaves Parameters as they were given.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Geometry.Forms
{
    public class OiDialog : Form
    {
        private static readonly string[] fields = { "CameraName", "Optics", "W", "H", "SensorWidth", "SensorHeight",
            "Focal", "PPx", "PPy", "Shear", "K1", "K2", "K3", "P1", "P2" };
        private readonly TextBox[] boxes = new TextBox[fields.Length];
        private OiParam oi = new OiParam();

        /// <summary>
        /// Raised by OK with the edited parameters; Handled suppresses the dialog close.
        /// </summary>
        public event EventHandler<OiParametersEventArgs> ParametersSaved;

        public OiParam Parameters
        {
            get { return oi; }
            set
            {
                oi = value;
                for (int i = 0; i < fields.Length; i++)
                    boxes[i].Text = Convert.ToString(typeof(OiParam).GetProperty(fields[i]).GetValue(oi));
            }
        }

        public OiDialog()
        {
            Text = "Interior Orientation";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            for (int i = 0; i < fields.Length; i++)
            {
                Controls.Add(new Label { Text = fields[i] + ":", Location = new Point(12, 15 + 26 * i), AutoSize = true });
                boxes[i] = new TextBox { Name = fields[i] + "TextBox", Location = new Point(110, 12 + 26 * i), Width = 150 };
                Controls.Add(boxes[i]);
            }
            int y = 12 + 26 * fields.Length + 8;
            Button okButton = new Button { Name = "OkButton", Text = "OK", Location = new Point(104, y) };
            Button cancelButton = new Button { Name = "CancelButton", Text = "Cancel", Location = new Point(185, y), DialogResult = DialogResult.Cancel };
            okButton.Click += OkButton_Click;
            Controls.Add(okButton);
            Controls.Add(cancelButton);
            AcceptButton = okButton;
            CancelButton = cancelButton;
            ClientSize = new Size(272, y + 35);
            Parameters = oi;
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            OiParam edited = oi.Clone();
            for (int i = 0; i < fields.Length; i++)
            {
                PropertyInfo field = typeof(OiParam).GetProperty(fields[i]);
                try
                {
                    field.SetValue(edited, Convert.ChangeType(boxes[i].Text, field.PropertyType));
                }
                catch (Exception ex) when (ex is FormatException || ex is OverflowException)
                {
                    boxes[i].Focus();
                    boxes[i].SelectAll();
                    return;
                }
            }
            OiParametersEventArgs args = new OiParametersEventArgs(edited);
            ParametersSaved?.Invoke(this, args);
            if (args.Handled)
                return;
            oi = edited;
            DialogResult = DialogResult.OK;
        }
    }
}
