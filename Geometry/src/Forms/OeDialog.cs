/*
 * Dialog editing a camera's exterior orientation (projection centre and omega, fi, kappa) through
 * an OeParamCnt. OK raises ParametersSaved with the control's parameters; a handler that sets
 * Handled keeps the dialog open. Cancel closes it and the caller keeps its own parameters.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Geometry.Controls;

namespace Geometry.Forms
{
    public class OeDialog : Form
    {
        private readonly OeParamCnt oeParamCnt = new OeParamCnt { Name = "OeParamCnt", Location = new Point(0, 0) };

        /// <summary>
        /// Raised by OK with the edited parameters; Handled suppresses the dialog close.
        /// </summary>
        public event EventHandler<OeParametersEventArgs> ParametersSaved;

        public OeParam Parameters
        {
            get { return oeParamCnt.Parameters; }
            set { oeParamCnt.Parameters = value; }
        }

        public OeDialog()
        {
            Text = "Exterior Orientation";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            int y = oeParamCnt.Height + 8;
            Button okButton = new Button { Name = "OkButton", Text = "OK", Location = new Point(oeParamCnt.Width - 166, y) };
            Button cancelButton = new Button { Name = "CancelButton", Text = "Cancel", Location = new Point(oeParamCnt.Width - 85, y), DialogResult = DialogResult.Cancel };
            okButton.Click += OkButton_Click;
            Controls.Add(oeParamCnt);
            Controls.Add(okButton);
            Controls.Add(cancelButton);
            AcceptButton = okButton;
            CancelButton = cancelButton;
            ClientSize = new Size(oeParamCnt.Width, y + 35);
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            OeParametersEventArgs args = new OeParametersEventArgs(Parameters);
            ParametersSaved?.Invoke(this, args);
            if (!args.Handled)
                DialogResult = DialogResult.OK;
        }
    }
}
