/*
 * Stacks two Vert1DPicker children, X above Y, so a user can enter a pair of values in a column.
 * The properties pass through to the children. The label, value and text box size setters call
 * UpdateSize, which makes this control as wide as the widest child and as tall as both children
 * together. ReadOnly and TextBoxSize are applied to both children but read from X. Error is true
 * if either child had to repair its entry. UpdateSize reads child sizes, so it runs only after
 * InitializeComponent.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Common.Controls
{
    /// <summary>
    /// Summary description for Vert2DPicker.
    /// </summary>
    public class Vert2DPicker : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// X sits at the top at (0, 0). Y is placed at (0, 26) in InitializeComponent, and
        /// UpdateSize never moves it.
        /// </summary>
        private Common.Controls.Vert1DPicker X;
        private Common.Controls.Vert1DPicker Y;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Constructor and Destructor
        public Vert2DPicker()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Each child resizes itself to 26 high when its TextBoxSize is set, which overrides
            // the designer's height of 20. This call then fits this control to the children's
            // final sizes.
            UpdateSize();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets whether this control contains an error (containing an invalid number) or not
        /// </summary>
        public bool Error
        { get { return X.Error | Y.Error; } }

        public bool ReadOnly
        {
            // Reading from X alone is enough, because the setter always writes the same value to
            // both children.
            get { return X.ReadOnly; }
            set 
            { 
                X.ReadOnly = value;
                Y.ReadOnly = value;
            }
        }

        /// <summary>
        /// Gets or sets the value of the label of the upper control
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
        /// Gets or sets the value of the label of the lower control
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
        /// Gets or sets the value displayed in the upper control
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
        ///  Gets or sets the value displayed in the lower control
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
        /// Gets or sets the size of the text box
        /// </summary>
        public Size TextBoxSize
        {
            get { return X.TextBoxSize; }
            set
            {
                // Both boxes get the same size so the column stays aligned. Each child resizes
                // itself, and UpdateSize then refits this control.
                X.TextBoxSize = value;
                Y.TextBoxSize = value;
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
            Width = Math.Max(X.Width, Y.Width);
            // The children are stacked, so their heights add up. For two 127 by 26 children the
            // control becomes 127 by 52, which matches Y's fixed top at 26.
            Height = X.Height + Y.Height;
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
			this.Y = new Vert1DPicker();
			this.X = new Vert1DPicker();
			this.SuspendLayout();

			// Y
			this.Y.Label = "Y:";
			this.Y.Location = new System.Drawing.Point(0, 26);
			this.Y.Name = "Y";
			this.Y.Size = new System.Drawing.Size(127, 20);
			this.Y.TabIndex = 1;
			this.Y.TextBoxSize = new System.Drawing.Size(100, 20);
			this.Y.Value = 0D;

			// X
			this.X.Label = "X:";
			this.X.Location = new System.Drawing.Point(0, 0);
			this.X.Name = "X";
			this.X.Size = new System.Drawing.Size(127, 20);
			this.X.TabIndex = 0;
			this.X.TextBoxSize = new System.Drawing.Size(100, 20);
			this.X.Value = 0D;

			// Vert2DPicker
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.Y);
			this.Controls.Add(this.X);
			this.Name = "Cnt2DPicker";
			this.Size = new System.Drawing.Size(193, 52);
			this.ResumeLayout(false);
		}
		#endregion
		#endregion
	}
}
