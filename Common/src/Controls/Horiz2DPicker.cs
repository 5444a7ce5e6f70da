/*
 * Places two Horiz1DPicker controls side by side to enter an X and a Y value. Setters forward to
 * one or both inner pickers and then call UpdateSize, which sizes this control to fit both with a
 * 6-pixel gap and moves Y beside X.
 */
using System;
using System.Windows.Forms;

namespace Common.Controls
{
    public class Horiz2DPicker : UserControl
    {
        private Horiz1DPicker X;
        private Horiz1DPicker Y;
        #region properties
        /// <summary>
        /// Uses the non-short-circuit | so both pickers are read. The result is true if either box
        /// needed repair at its last validation.
        /// </summary>
        public bool Error { get { return X.Error | Y.Error; } }
        public bool ReadOnly
        {
            // Reports X only; the setter keeps both pickers in step.
            get { return X.ReadOnly; }
            set { X.ReadOnly = value; Y.ReadOnly = value; }
        }
        public string LabelX
        {
            get { return X.Label; }
            set
            {
                X.Label = value;
                UpdateSize();
            }
        }
        public string LabelY
        {
            get { return Y.Label; }
            set
            {
                Y.Label = value;
                UpdateSize();
            }
        }
        public double XValue
        {
            get { return X.Value; }
            set
            {
                X.Value = value;
                UpdateSize();
            }
        }
        public double YValue
        {
            get { return Y.Value; }
            set
            {
                Y.Value = value;
                UpdateSize();
            }
        }
        public System.Drawing.Size TextBoxSize
        {
            get { return X.TextBoxSize; }
            set
            {
                X.TextBoxSize = value;
                // Both boxes get the same size, so the two pickers stay equally wide and tall.
                Y.TextBoxSize = value;
                UpdateSize();
            }
        }
        #endregion


        private System.ComponentModel.IContainer components = null;
        #region constructors

        private void UpdateSize()
        {
            // Example: two pickers 100 wide and 36 high give a 206 by 36 control with Y at x 106,
            // which matches the designer layout.
            this.Width = X.Width + Y.Width + 6;
            this.Height = Math.Max(X.Height, Y.Height);
            Y.Left = X.Width + 6;
        }

        public Horiz2DPicker()
        {
            InitializeComponent();
            UpdateSize();
        }
        #endregion
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Y = new Horiz1DPicker();
            this.X = new Horiz1DPicker();
            this.SuspendLayout();
            // 
            // Y
            // 
            this.Y.Label = "Y:";
            this.Y.Location = new System.Drawing.Point(106, 0);
            this.Y.Name = "Y";
            this.Y.ReadOnly = false;
            this.Y.Size = new System.Drawing.Size(100, 36);
            this.Y.TabIndex = 1;
            this.Y.TextBoxSize = new System.Drawing.Size(100, 20);
            this.Y.Value = 0;
            // 
            // X
            // 
            this.X.Label = "X:";
            this.X.Location = new System.Drawing.Point(0, 0);
            this.X.Name = "X";
            this.X.ReadOnly = false;
            this.X.Size = new System.Drawing.Size(100, 36);
            this.X.TabIndex = 0;
            this.X.TextBoxSize = new System.Drawing.Size(100, 20);
            this.X.Value = 0;
            // 
            // Vert2DPicker
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.Y);
            this.Controls.Add(this.X);
            this.Name = "Vert2DPicker";
            this.Size = new System.Drawing.Size(206, 36);
            this.ResumeLayout(false);

        }
    }
}
