/*
 * Stacks three Vert1DPicker children, X, Y and Z from top to bottom, so a user can enter three
 * values in a column. Each property passes through to the children. The label, value and text box
 * size setters then call UpdateSize, which makes this control as wide as the widest child and as
 * tall as the three heights added together. ReadOnly and TextBoxSize are written to all three
 * children but read from X. Error is true if any child had to repair its text. UpdateSize reads
 * child sizes, so it must run after InitializeComponent.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Common.Controls
{
    /// <summary>
    /// Summary description for Vert3DPicker.
    /// </summary>
    public class Vert3DPicker : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// The tops are fixed at 0, 26 and 52 in InitializeComponent, and UpdateSize never changes
        /// them.
        /// </summary>
        private Common.Controls.Vert1DPicker X;
        private Common.Controls.Vert1DPicker Y;
        private Common.Controls.Vert1DPicker Z;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Constructor and Destructor
        public Vert3DPicker()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Fits this control to the children as sized by their own UpdateSize, replacing the
            // designer's fixed size.
            UpdateSize();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets whether this control contains an error (containing an invalid number) or not
        /// </summary>
        public bool Error
        { get { return X.Error | Y.Error | Z.Error; } }

        public bool ReadOnly
        {
            // Reading from X alone is enough, because the setter always writes the same value to
            // all three children.
            get { return X.ReadOnly; }
            set 
            { 
                X.ReadOnly = value;
                Y.ReadOnly = value;
                Z.ReadOnly = value;
            }
        }

        /// <summary>
        /// Gets or sets the value of the label of the top control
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
        /// Gets or sets the value of the label of the middle control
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
        /// Gets or sets the value of the label of the bottom control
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
        /// Gets or sets the value displayed in the top control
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
        ///  Gets or sets the value displayed in the middle control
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
        /// Gets or sets the value displayed in the bottom control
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
                // All three boxes share one size so the column stays aligned. Each child resizes
                // itself, and UpdateSize then refits this control.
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
            Width = Math.Max(Math.Max(
                X.Width, Y.Width), Z.Width);
            // Three 26-high children give 78, and with 127-wide children the control is 127 by 78.
            // This matches the fixed tops of 0, 26 and 52 and the designer size.
            Height = X.Height + Y.Height + Z.Height;
        }
        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The child pickers are held in Controls and are disposed by base.Dispose.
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
			this.X = new Vert1DPicker();
			this.Y = new Vert1DPicker();
			this.Z = new Vert1DPicker();
			this.SuspendLayout();
			// 
			// X
			// 
			this.X.Label = "X:";
			this.X.Location = new System.Drawing.Point(0, 0);
			this.X.Name = "X";
			this.X.Size = new System.Drawing.Size(127, 26);
			this.X.TabIndex = 0;
			this.X.TextBoxSize = new System.Drawing.Size(100, 20);
			this.X.Value = 0D;
			// 
			// Y
			// 
			this.Y.Label = "Y:";
			this.Y.Location = new System.Drawing.Point(0, 26);
			this.Y.Name = "Y";
			this.Y.Size = new System.Drawing.Size(127, 26);
			this.Y.TabIndex = 1;
			this.Y.TextBoxSize = new System.Drawing.Size(100, 20);
			this.Y.Value = 0D;
			// 
			// Z
			// 
			this.Z.Label = "Z:";
			this.Z.Location = new System.Drawing.Point(0, 52);
			this.Z.Name = "Z";
			this.Z.Size = new System.Drawing.Size(127, 26);
			this.Z.TabIndex = 2;
			this.Z.TextBoxSize = new System.Drawing.Size(100, 20);
			this.Z.Value = 0D;
			// 
			// Horiz3DPicker
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.Z);
			this.Controls.Add(this.Y);
			this.Controls.Add(this.X);
			this.Name = "Horiz3DPicker";
			this.Size = new System.Drawing.Size(127, 78);
			this.ResumeLayout(false);
		}
		#endregion
		#endregion
	}
}
