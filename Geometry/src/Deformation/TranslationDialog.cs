/*
 * Modal form around one translation input control, exposing TranslationX and TranslationY as
 * pass-through properties. Callers preload them before ShowDialog and read them back after OK. OK
 * closes the form with OK only when the control reports no error, and Cancel closes it with
 * Cancel.
 */
using System;
using System.Windows.Forms;

namespace Geometry.Deformation
{
    public class TranslationDialog : Form
    {
        Button Okay;
        Button Cancel;
        CntTranslation cntTranslation1;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public double TranslationX
        {
            get { return this.cntTranslation1.TranslationX; }
            set { this.cntTranslation1.TranslationX = value; }
        }

        public double TranslationY
        {
            get { return this.cntTranslation1.TranslationY; }
            set { this.cntTranslation1.TranslationY = value; }
        }
        public TranslationDialog()
        {
            InitializeComponent();
        }

        private void Okay_Click(object sender, EventArgs e)
        {
            // On an input error DialogResult stays unset, so the form remains open for correction;
            // no AcceptButton is set, so pressing Enter does not run this check.
            if (this.cntTranslation1.Error)
                return;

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
            this.Okay = new System.Windows.Forms.Button();
            this.Cancel = new System.Windows.Forms.Button();
            this.cntTranslation1 = new CntTranslation();
            this.SuspendLayout();
            // 
            // Okay
            // 
            this.Okay.Location = new System.Drawing.Point(63, 96);
            this.Okay.Name = "Okay";
            this.Okay.Size = new System.Drawing.Size(75, 23);
            this.Okay.TabIndex = 1;
            this.Okay.Text = "OK";
            this.Okay.UseVisualStyleBackColor = true;
            this.Okay.Click += new System.EventHandler(this.Okay_Click);
            // 
            // Cancel
            // 
            this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Cancel.Location = new System.Drawing.Point(144, 96);
            this.Cancel.Name = "Cancel";
            this.Cancel.Size = new System.Drawing.Size(75, 23);
            this.Cancel.TabIndex = 2;
            this.Cancel.Text = "Cancel";
            this.Cancel.UseVisualStyleBackColor = true;
            this.Cancel.Click += new System.EventHandler(this.Cancel_Click);
            // 
            // cntTranslation1
            // 
            this.cntTranslation1.Location = new System.Drawing.Point(12, 12);
            this.cntTranslation1.Name = "cntTranslation1";
            this.cntTranslation1.Size = new System.Drawing.Size(207, 78);
            this.cntTranslation1.TabIndex = 0;
            this.cntTranslation1.TranslationX = 0D;
            this.cntTranslation1.TranslationY = 0D;
            // 
            // TranslationDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(231, 127);
            this.Controls.Add(this.Cancel);
            this.Controls.Add(this.Okay);
            this.Controls.Add(this.cntTranslation1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TranslationDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Translation Parameters";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
