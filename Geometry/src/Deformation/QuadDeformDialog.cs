/*
 * Modal form that collects a center point and two sets of six quadric coefficients: one set for
 * the X displacement and one for the Y displacement. The public properties read and write straight
 * through to the embedded picker and quadric controls. Callers set them before ShowDialog and read
 * them back only after it returns OK. OK closes the dialog only when none of the three controls
 * reports an input error, and Cancel closes it with Cancel.
 */
using System;
using System.Windows.Forms;

namespace Geometry.Deformation
{
    public class QuadDeformDialog : Form
    {
        private System.Windows.Forms.GroupBox groupBox1;
        private Common.Controls.Vert2DPicker Center;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Button Cancel;
        private System.Windows.Forms.Button OK;
        private CntQuadric QuadDx;
        private CntQuadric QuadDy;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public double CenterX
        {
            get { return this.Center.XValue; }
            set { this.Center.XValue = value; }
        }

        public double CenterY
        {
            get { return this.Center.YValue; }
            set { this.Center.YValue = value; }
        }

        public QuadricParam XParameters
        {
            get { return this.QuadDx.Parameters; }
            set { this.QuadDx.Parameters = value; }
        }

        public QuadricParam YParameters
        {
            get { return this.QuadDy.Parameters; }
            set { this.QuadDy.Parameters = value; }
        }

        public QuadDeformDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// True when any of the center picker or the two coefficient controls flags an input error;
        /// the non-short-circuit | evaluates all three.
        /// </summary>
        bool Error
        {
            get { return Center.Error | QuadDx.Error | QuadDy.Error; }
        }
        private void OK_Click(object sender, EventArgs e)
        {
            // Returning without setting DialogResult keeps the form open, so the user can correct
            // the bad entry; the OK button has no DialogResult of its own, so this line is the
            // only way it closes the form.
            if (Error) return;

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
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.Cancel = new System.Windows.Forms.Button();
            this.OK = new System.Windows.Forms.Button();
            this.QuadDy = new CntQuadric();
            this.QuadDx = new CntQuadric();
            this.Center = new Common.Controls.Vert2DPicker();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.Center);
            this.groupBox1.Location = new System.Drawing.Point(7, 9);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(202, 75);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Center Coordinates";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.QuadDx);
            this.groupBox2.Location = new System.Drawing.Point(7, 90);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(202, 245);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "X Displacement";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.QuadDy);
            this.groupBox3.Location = new System.Drawing.Point(215, 90);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(202, 245);
            this.groupBox3.TabIndex = 6;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Y Displacement";
            // 
            // Cancel
            // 
            this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Cancel.Location = new System.Drawing.Point(336, 341);
            this.Cancel.Name = "Cancel";
            this.Cancel.Size = new System.Drawing.Size(75, 23);
            this.Cancel.TabIndex = 7;
            this.Cancel.Text = "Cancel";
            this.Cancel.UseVisualStyleBackColor = true;
            this.Cancel.Click += new System.EventHandler(this.Cancel_Click);
            // 
            // OK
            // 
            this.OK.Location = new System.Drawing.Point(255, 341);
            this.OK.Name = "OK";
            this.OK.Size = new System.Drawing.Size(75, 23);
            this.OK.TabIndex = 8;
            this.OK.Text = "OK";
            this.OK.UseVisualStyleBackColor = true;
            this.OK.Click += new System.EventHandler(this.OK_Click);
            // 
            // QuadDy
            // 
            this.QuadDy.Label = "Sy(x,y) = ";
            this.QuadDy.Location = new System.Drawing.Point(7, 20);
            this.QuadDy.Name = "QuadDy";
            this.QuadDy.Size = new System.Drawing.Size(191, 213);
            this.QuadDy.TabIndex = 0;
            // 
            // QuadDx
            // 
            this.QuadDx.Label = "Sx(x,y) = ";
            this.QuadDx.Location = new System.Drawing.Point(7, 20);
            this.QuadDx.Name = "QuadDx";
            this.QuadDx.Size = new System.Drawing.Size(191, 213);
            this.QuadDx.TabIndex = 0;
            // 
            // Center
            // 
            this.Center.LabelX = "Center X:";
            this.Center.LabelY = "Center Y:";
            this.Center.Location = new System.Drawing.Point(7, 20);
            this.Center.Name = "Center";
            this.Center.Size = new System.Drawing.Size(193, 52);
            this.Center.TabIndex = 0;
            this.Center.XValue = 0;
            this.Center.YValue = 0;
            // 
            // QuadDeformDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(423, 376);
            this.Controls.Add(this.OK);
            this.Controls.Add(this.Cancel);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "QuadDeformDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Quadric Displacement Parameters";
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
