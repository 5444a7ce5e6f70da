/*
 * Small dialog asking for one value, used by DeltaStopValuesDialog to set the same maximum delta
 * for every tracked parameter.
 */
using System;
using System.Windows.Forms;

namespace Solver.Controls
{
    public class UniqueValueDialog : Form
    {
        private readonly TextBox valueText = new TextBox { Text = "0.001", Left = 12, Top = 12, Width = 180 };

        /// <summary>
        /// The value typed in the dialog.
        /// </summary>
        public double Value
        {
            get { return Double.Parse(valueText.Text); }
            set { valueText.Text = value.ToString(); }
        }

        public UniqueValueDialog()
        {
            Text = "Unique Value";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ClientSize = new System.Drawing.Size(204, 76);
            Button okay = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 12, Top = 42 };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 117, Top = 42 };
            Controls.AddRange(new Control[] { valueText, okay, cancel });
            AcceptButton = okay;
            CancelButton = cancel;
        }
    }
}
