namespace Geometry.Controls
{
    partial class CntAnglePicker
    {
        private System.ComponentModel.IContainer components = null;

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
            this.angleTypeSel = new System.Windows.Forms.ComboBox();
            this.AngleBox = new Common.Controls.Vert1DPicker();
            this.SuspendLayout();
            // 
            // angleTypeSel
            // 
            this.angleTypeSel.FormattingEnabled = true;
            this.angleTypeSel.Items.AddRange(new object[] {
            "Degrees",
            "Radians",
            "Gradians"});
            this.angleTypeSel.Location = new System.Drawing.Point(67, 29);
            this.angleTypeSel.Name = "angleTypeSel";
            this.angleTypeSel.Size = new System.Drawing.Size(121, 21);
            this.angleTypeSel.TabIndex = 9;
            this.angleTypeSel.SelectedIndexChanged += new System.EventHandler(this.angleTypeSel_SelectedIndexChanged);
            // 
            // AngleBox
            // 
            this.AngleBox.Label = "Angle (deg):";
            this.AngleBox.Location = new System.Drawing.Point(0, 0);
            this.AngleBox.Name = "AngleBox";
            this.AngleBox.Size = new System.Drawing.Size(193, 26);
            this.AngleBox.TabIndex = 10;
            this.AngleBox.Value = 0D;
            this.AngleBox.Leave += new System.EventHandler(this.AngleTextBox_Leave);
            // 
            // CntAnglePicker
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.AngleBox);
            this.Controls.Add(this.angleTypeSel);
            this.Name = "CntAnglePicker";
            this.Size = new System.Drawing.Size(193, 54);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.ComboBox angleTypeSel;
        private Common.Controls.Vert1DPicker AngleBox;
    }
}
