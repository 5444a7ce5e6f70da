/*
 * Lets the user pick a mesh element type and an element count along X and Y. The caller reads
 * these back through the public properties after the dialog closes with OK.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Geometry.Forms
{
    public class MeshDialog : Form
    {
        
        /// <summary>
        /// Both counts range from the designer minimum of 1 to the NumericUpDown default maximum of
        /// 100, and start at 10.
        /// </summary>
        public int Xelements => (int)XnumericUpDown.Value;

        public int Yelements => (int)YnumericUpDown.Value;

        /// <summary>
        /// Maps the combo box position to the enum: index 0 is Triangular and 1 is Quadrilateral.
        /// Anything else, such as -1 with no selection, is Unknown, so the item order in
        /// InitializeComponent must match this switch.
        /// </summary>
        public ElementType ElementType
        {
            get
            {
                switch (ElTypeComboBox.SelectedIndex)
                {
                    case 0: return ElementType.Triangular;
                    case 1: return ElementType.Quadrilateral;
                    default: return ElementType.Unknown;
                }
            }
        }

        private ComboBox ElTypeComboBox;
        private Label label1;
        private GroupBox groupBox1;
        private Label label2;
        private NumericUpDown XnumericUpDown;
        private Label label3;
        private NumericUpDown YnumericUpDown;
        private Button Cancel;
        private Button Okay;
        private System.ComponentModel.IContainer components = null;

        public MeshDialog()
        {
            InitializeComponent();
            Initialize();
        }

        private void Initialize()
        {          
            // Makes Quadrilateral the preselected element type.
            ElTypeComboBox.SelectedIndex = 1;
        }

        private void Okay_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        private void Cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.ElTypeComboBox = new ComboBox();
            this.label1 = new Label();
            this.groupBox1 = new GroupBox();
            this.XnumericUpDown = new NumericUpDown();
            this.label2 = new Label();
            this.label3 = new Label();
            this.YnumericUpDown = new NumericUpDown();
            this.Cancel = new Button();
            this.Okay = new Button();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.XnumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.YnumericUpDown)).BeginInit();
            this.SuspendLayout();
            // 
            // ElTypeComboBox
            // 
            this.ElTypeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ElTypeComboBox.FormattingEnabled = true;
            this.ElTypeComboBox.Items.AddRange(new object[] { "Triangular", "Quadrilateral" });
            this.ElTypeComboBox.Location = new System.Drawing.Point(90, 6);
            this.ElTypeComboBox.Name = "ElTypeComboBox";
            this.ElTypeComboBox.Size = new System.Drawing.Size(121, 21);
            this.ElTypeComboBox.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(75, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Element Type:";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.YnumericUpDown);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.XnumericUpDown);
            this.groupBox1.Location = new System.Drawing.Point(12, 33);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(139, 71);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Grid Info";
            // 
            // XnumericUpDown
            // 
            this.XnumericUpDown.Location = new System.Drawing.Point(86, 19);
            this.XnumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.XnumericUpDown.Name = "XnumericUpDown";
            this.XnumericUpDown.Size = new System.Drawing.Size(42, 20);
            this.XnumericUpDown.TabIndex = 0;
            this.XnumericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.XnumericUpDown.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 21);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(74, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Elements in X:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 47);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(74, 13);
            this.label3.TabIndex = 3;
            this.label3.Text = "Elements in Y:";
            // 
            // YnumericUpDown
            // 
            this.YnumericUpDown.Location = new System.Drawing.Point(86, 45);
            this.YnumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.YnumericUpDown.Name = "YnumericUpDown";
            this.YnumericUpDown.Size = new System.Drawing.Size(42, 20);
            this.YnumericUpDown.TabIndex = 2;
            this.YnumericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.YnumericUpDown.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // Cancel
            // 
            this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Cancel.Location = new System.Drawing.Point(131, 128);
            this.Cancel.Name = "Cancel";
            this.Cancel.Size = new System.Drawing.Size(75, 23);
            this.Cancel.TabIndex = 3;
            this.Cancel.Text = "Cancel";
            this.Cancel.UseVisualStyleBackColor = true;
            this.Cancel.Click += new System.EventHandler(this.Cancel_Click);
            // 
            // Okay
            // 
            this.Okay.Location = new System.Drawing.Point(50, 128);
            this.Okay.Name = "Okay";
            this.Okay.Size = new System.Drawing.Size(75, 23);
            this.Okay.TabIndex = 3;
            this.Okay.Text = "OK";
            this.Okay.UseVisualStyleBackColor = true;
            this.Okay.Click += new System.EventHandler(this.Okay_Click);
            // 
            // MeshDialog
            // 
            this.AcceptButton = this.Okay;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.Cancel;
            this.ClientSize = new System.Drawing.Size(218, 163);
            this.Controls.Add(this.Okay);
            this.Controls.Add(this.Cancel);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.ElTypeComboBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MeshDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "MeshDialog";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.XnumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.YnumericUpDown)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
