/*
 * Modal form wrapping one rotation input control, whose CenterX, CenterY and Angle properties pass
 * straight through to that control. Callers preload these values, call ShowDialog, and read them
 * back only on OK. The OK button sets DialogResult only when the control reports no error, leaving
 * the form open otherwise. Cancel is also the form's CancelButton, so Escape closes it with
 * Cancel.
 */
using System;
using System.Windows.Forms;

namespace Geometry.Deformation
{
    public class RotationDialog : Form
    {
        CntRotation cntRotation1;
        Button Cancel;
        Button Okay;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public double CenterX
        {
            get { return this.cntRotation1.CenterX; }
            set { this.cntRotation1.CenterX = value; }
        }

        public double CenterY
        {
            get { return this.cntRotation1.CenterY; }
            set { this.cntRotation1.CenterY = value; }
        }

        public double Angle
        {
            get { return this.cntRotation1.Angle; }
            set { this.cntRotation1.Angle = value; }
        }

        public RotationDialog()
        {
            InitializeComponent();
        }

        private void Okay_Click(object sender, EventArgs e)
        {
            // Returning without setting DialogResult keeps the dialog open, so the user can
            // correct the input.
            if (this.cntRotation1.Error) return;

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
            this.cntRotation1 = new CntRotation();
            this.Cancel = new System.Windows.Forms.Button();
            this.Okay = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // cntRotation1
            // 
            this.cntRotation1.Angle = 0D;
            this.cntRotation1.CenterX = 0D;
            this.cntRotation1.CenterY = 0D;
            this.cntRotation1.Location = new System.Drawing.Point(12, 12);
            this.cntRotation1.Name = "cntRotation1";
            this.cntRotation1.Size = new System.Drawing.Size(207, 159);
            this.cntRotation1.TabIndex = 0;
            // 
            // Cancel
            // 
            this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Cancel.Location = new System.Drawing.Point(145, 177);
            this.Cancel.Name = "Cancel";
            this.Cancel.Size = new System.Drawing.Size(75, 23);
            this.Cancel.TabIndex = 4;
            this.Cancel.Text = "Cancel";
            this.Cancel.UseVisualStyleBackColor = true;
            this.Cancel.Click += new System.EventHandler(this.Cancel_Click);
            // 
            // Okay
            // 
            this.Okay.Location = new System.Drawing.Point(64, 177);
            this.Okay.Name = "Okay";
            this.Okay.Size = new System.Drawing.Size(75, 23);
            this.Okay.TabIndex = 3;
            this.Okay.Text = "OK";
            this.Okay.UseVisualStyleBackColor = true;
            this.Okay.Click += new System.EventHandler(this.Okay_Click);
            // 
            // RotationDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.Cancel;
            this.ClientSize = new System.Drawing.Size(232, 212);
            this.Controls.Add(this.Cancel);
            this.Controls.Add(this.Okay);
            this.Controls.Add(this.cntRotation1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RotationDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Rotation Parameter";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
