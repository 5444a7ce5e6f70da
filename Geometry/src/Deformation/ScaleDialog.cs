/*
 * Modal form around one scale input control, passing CenterX, CenterY, ScaleX and ScaleY straight
 * through to it. Callers preload the values, call ShowDialog, and use them only after OK. Okay is
 * the AcceptButton and Cancel is the CancelButton. Enter therefore runs the same error check as
 * clicking OK, and Escape closes the form with Cancel.
 */
using System;
using System.Windows.Forms;

namespace Geometry.Deformation
{
    public class ScaleDialog : Form
    {
        Button Cancel;
        Button Okay;
        CntScale cntScale1;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public double CenterX
        {
            get { return this.cntScale1.CenterX; }
            set { this.cntScale1.CenterX = value; }
        }

        public double CenterY
        {
            get { return this.cntScale1.CenterY; }
            set { this.cntScale1.CenterY = value; }
        }

        public double ScaleX
        {
            get { return this.cntScale1.ScaleX; }
            set { this.cntScale1.ScaleX = value; }
        }

        public double ScaleY
        {
            get { return this.cntScale1.ScaleY; }
            set { this.cntScale1.ScaleY = value; }
        }

        public ScaleDialog()
        {
            InitializeComponent();
        }

        private void Okay_Click(object sender, EventArgs e)
        {
            // With an input error the dialog stays open; the designer preloads both factors as 0,
            // so a dialog whose values the caller did not set starts from a zero scale.
            if (this.cntScale1.Error) return;

            DialogResult = DialogResult.OK;
        }

        private void Cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Cancel = new System.Windows.Forms.Button();
            this.Okay = new System.Windows.Forms.Button();
            this.cntScale1 = new CntScale();
            this.SuspendLayout();
            // 
            // Cancel
            // 
            this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Cancel.Location = new System.Drawing.Point(143, 177);
            this.Cancel.Name = "Cancel";
            this.Cancel.Size = new System.Drawing.Size(75, 23);
            this.Cancel.TabIndex = 6;
            this.Cancel.Text = "Cancel";
            this.Cancel.UseVisualStyleBackColor = true;
            this.Cancel.Click += new System.EventHandler(this.Cancel_Click);
            // 
            // Okay
            // 
            this.Okay.Location = new System.Drawing.Point(62, 177);
            this.Okay.Name = "Okay";
            this.Okay.Size = new System.Drawing.Size(75, 23);
            this.Okay.TabIndex = 5;
            this.Okay.Text = "OK";
            this.Okay.UseVisualStyleBackColor = true;
            this.Okay.Click += new System.EventHandler(this.Okay_Click);
            // 
            // cntScale1
            // 
            this.cntScale1.CenterX = 0D;
            this.cntScale1.CenterY = 0D;
            this.cntScale1.Location = new System.Drawing.Point(12, 12);
            this.cntScale1.Name = "cntScale1";
            this.cntScale1.ScaleX = 0D;
            this.cntScale1.ScaleY = 0D;
            this.cntScale1.Size = new System.Drawing.Size(207, 159);
            this.cntScale1.TabIndex = 7;
            // 
            // ScaleDialog
            // 
            this.AcceptButton = this.Okay;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.Cancel;
            this.ClientSize = new System.Drawing.Size(230, 206);
            this.Controls.Add(this.cntScale1);
            this.Controls.Add(this.Cancel);
            this.Controls.Add(this.Okay);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ScaleDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Scale Parameter";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
