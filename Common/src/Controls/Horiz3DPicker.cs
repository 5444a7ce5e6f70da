/*
 * Places three Horiz1DPicker children side by side in one row so a user can enter X, Y and Z
 * values. Each property passes through to the children. The label, value and text box size setters
 * then call UpdateSize, which sizes this control around the children and moves Y and Z to sit just
 * right of their neighbours. Error is true if any child reports one. ReadOnly and TextBoxSize are
 * written to all three children but read back from X only. UpdateSize reads child widths, so it
 * can only run after InitializeComponent has created the children.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Common.Controls
{
    /// <summary>
    /// Summary description for Horiz3DPicker.
    /// </summary>
    public class Horiz3DPicker : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// The children are created in InitializeComponent. Their order X, Y, Z is both their
        /// left-to-right order and their tab order (TabIndex 0, 1, 2).
        /// </summary>
        private Common.Controls.Horiz1DPicker X;
        private Common.Controls.Horiz1DPicker Y;
        private Common.Controls.Horiz1DPicker Z;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Constructor and Destructor
        public Horiz3DPicker()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // The fixed locations from the designer are replaced by positions computed from the
            // actual child widths.
            UpdateSize();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets whether this control contains an error (containing an invalid number) or not
        /// </summary>
        public bool Error
        { get { return X.Error | Y.Error | Z.Error; } }

        /// <summary>
        /// Reading from X alone is enough, because the setter always writes the same value to all
        /// three children.
        /// </summary>
        public bool ReadOnly
        {
            get { return X.ReadOnly; }
            set 
            { 
                X.ReadOnly = value;
                Y.ReadOnly = value;
                Z.ReadOnly = value;
            }
        }

        /// <summary>
        /// Gets or sets the value of the label of the X control
        /// </summary>
        public string LabelX
        {
            get { return X.Label; }
            set 
            {
                X.Label = value;
                UpdateSize();
            }
        }

        /// <summary>
        /// Gets or sets the value of the label of the Y control
        /// </summary>
        public string LabelY
        {
            get { return Y.Label; }
            set 
            {
                Y.Label = value;
                UpdateSize();
            }
        }

        /// <summary>
        /// Gets or sets the value of the label of the Z control
        /// </summary>
        public string LabelZ
        {
            get { return Z.Label; }
            set 
            {
                Z.Label = value;
                UpdateSize();
            }
        }

        /// <summary>
        /// Gets or sets the value displayed in the X control
        /// </summary>
        public double XValue
        {
            get { return X.Value; }
            set
            {
                X.Value = value;
                UpdateSize();
            }
        }

        /// <summary>
        ///  Gets or sets the value displayed in the Y control
        /// </summary>
        public double YValue
        {
            get { return Y.Value; }
            set
            {
                Y.Value = value;
                UpdateSize();
            }
        }

        /// <summary>
        /// Gets or sets the value displayed in the Z control
        /// </summary>
        public double ZValue
        {
            get { return Z.Value; }
            set
            {
                Z.Value = value;
                UpdateSize();
            }
        }

        /// <summary>
        /// Gets or sets the size of the text box
        /// </summary>
        public Size TextBoxSize
        {
            get { return X.TextBoxSize; }
            set
            {
                // All three text boxes get the same size so the row stays uniform. UpdateSize then
                // shifts Y and Z, because a wider box widens each child.
                X.TextBoxSize = value;
                Y.TextBoxSize = value;
                Z.TextBoxSize = value;
                UpdateSize();
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Updates the size of the control so that it's the correct size to hold all the controls
        /// </summary>
        private void UpdateSize()
        {
            // Get our Height and Width from the individual controls
            Width = X.Width + Y.Width + Z.Width + 12;
            // The children sit side by side, so the row is as tall as the tallest child.
            Height = Math.Max(Math.Max(X.Height, Y.Height), Z.Height);

            // Then update the left side of the controls
            this.Y.Left = X.Width + 6;
            // Each gap between children is 6 pixels, and the total Width above adds 12 for the two
            // gaps. For the designer's three 100-wide children, Y starts at 106, Z starts at 212
            // and Width is 312, which matches the designer layout.
            this.Z.Left = X.Width + Y.Width + 12;
        }
        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The children live in Controls rather than in components, and base.Dispose disposes
            // them.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

		#region Windows Forms Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.X = new Common.Controls.Horiz1DPicker();
            this.Y = new Common.Controls.Horiz1DPicker();
            this.Z = new Common.Controls.Horiz1DPicker();
            this.SuspendLayout();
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
            this.X.Value = 0D;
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
            this.Y.Value = 0D;
            // 
            // Z
            // 
            this.Z.Label = "Z:";
            this.Z.Location = new System.Drawing.Point(212, 0);
            this.Z.Name = "Z";
            this.Z.ReadOnly = false;
            this.Z.Size = new System.Drawing.Size(100, 36);
            this.Z.TabIndex = 2;
            this.Z.TextBoxSize = new System.Drawing.Size(100, 20);
            this.Z.Value = 0D;
            // 
            // Vert3DPicker
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.Z);
            this.Controls.Add(this.Y);
            this.Controls.Add(this.X);
            this.Name = "Vert3DPicker";
            this.Size = new System.Drawing.Size(312, 36);
            this.ResumeLayout(false);
        }
		#endregion
		#endregion
	}
}
