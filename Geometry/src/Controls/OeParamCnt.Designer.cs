namespace Geometry.Controls
{
    partial class OeParamCnt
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
            this.label1 = new System.Windows.Forms.Label();
            this.XTextBox = new System.Windows.Forms.MaskedTextBox();
            this.YTextBox = new System.Windows.Forms.MaskedTextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.ZTextBox = new System.Windows.Forms.MaskedTextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.OmegaTextBox = new System.Windows.Forms.MaskedTextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.FiTextBox = new System.Windows.Forms.MaskedTextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.KappaTextBox = new System.Windows.Forms.MaskedTextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.ImageName = new System.Windows.Forms.Label();
            this.AnglecomboBox = new System.Windows.Forms.ComboBox();
            this.LoadTextButton = new System.Windows.Forms.Button();
            this.SaveTextButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 67);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(14, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "X";
            // 
            // XTextBox
            // 
            this.XTextBox.Location = new System.Drawing.Point(26, 64);
            this.XTextBox.Name = "XTextBox";
            this.XTextBox.Size = new System.Drawing.Size(100, 20);
            this.XTextBox.TabIndex = 1;
            this.XTextBox.Text = "0";
            this.XTextBox.TextChanged += new System.EventHandler(this.XTextBox_TextChanged);
            // 
            // YTextBox
            // 
            this.YTextBox.Location = new System.Drawing.Point(26, 90);
            this.YTextBox.Name = "YTextBox";
            this.YTextBox.Size = new System.Drawing.Size(100, 20);
            this.YTextBox.TabIndex = 3;
            this.YTextBox.Text = "0";
            this.YTextBox.TextChanged += new System.EventHandler(this.YTextBox_TextChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 93);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(14, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Y";
            // 
            // ZTextBox
            // 
            this.ZTextBox.Location = new System.Drawing.Point(26, 116);
            this.ZTextBox.Name = "ZTextBox";
            this.ZTextBox.Size = new System.Drawing.Size(100, 20);
            this.ZTextBox.TabIndex = 5;
            this.ZTextBox.Text = "0";
            this.ZTextBox.TextChanged += new System.EventHandler(this.ZTextBox_TextChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 119);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(14, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Z";
            // 
            // OmegaTextBox
            // 
            this.OmegaTextBox.Location = new System.Drawing.Point(186, 64);
            this.OmegaTextBox.Name = "OmegaTextBox";
            this.OmegaTextBox.Size = new System.Drawing.Size(100, 20);
            this.OmegaTextBox.TabIndex = 7;
            this.OmegaTextBox.Text = "0";
            this.OmegaTextBox.TextChanged += new System.EventHandler(this.OmegaTextBox_TextChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(139, 67);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(41, 13);
            this.label4.TabIndex = 6;
            this.label4.Text = "Omega";
            // 
            // FiTextBox
            // 
            this.FiTextBox.Location = new System.Drawing.Point(186, 90);
            this.FiTextBox.Name = "FiTextBox";
            this.FiTextBox.Size = new System.Drawing.Size(100, 20);
            this.FiTextBox.TabIndex = 9;
            this.FiTextBox.Text = "0";
            this.FiTextBox.TextChanged += new System.EventHandler(this.FiTextBox_TextChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(139, 93);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(15, 13);
            this.label5.TabIndex = 8;
            this.label5.Text = "Fi";
            // 
            // KappaTextBox
            // 
            this.KappaTextBox.Location = new System.Drawing.Point(186, 116);
            this.KappaTextBox.Name = "KappaTextBox";
            this.KappaTextBox.Size = new System.Drawing.Size(100, 20);
            this.KappaTextBox.TabIndex = 11;
            this.KappaTextBox.Text = "0";
            this.KappaTextBox.TextChanged += new System.EventHandler(this.KappaTextBox_TextChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(139, 119);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(38, 13);
            this.label6.TabIndex = 10;
            this.label6.Text = "Kappa";
            // 
            // ImageName
            // 
            this.ImageName.AutoSize = true;
            this.ImageName.Location = new System.Drawing.Point(6, 6);
            this.ImageName.Name = "ImageName";
            this.ImageName.Size = new System.Drawing.Size(64, 13);
            this.ImageName.TabIndex = 12;
            this.ImageName.Text = "ImageName";
            // 
            // AnglecomboBox
            // 
            this.AnglecomboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.AnglecomboBox.FormattingEnabled = true;
            this.AnglecomboBox.Items.AddRange(new object[] {
            "Radians",
            "Degrees",
            "Gradians"});
            this.AnglecomboBox.Location = new System.Drawing.Point(165, 26);
            this.AnglecomboBox.Name = "AnglecomboBox";
            this.AnglecomboBox.Size = new System.Drawing.Size(121, 21);
            this.AnglecomboBox.TabIndex = 13;
            this.AnglecomboBox.SelectedIndexChanged += new System.EventHandler(this.AnglecomboBox_SelectedIndexChanged);
            // 
            // LoadTextButton
            // 
            this.LoadTextButton.Location = new System.Drawing.Point(165, 158);
            this.LoadTextButton.Name = "LoadTextButton";
            this.LoadTextButton.Size = new System.Drawing.Size(121, 23);
            this.LoadTextButton.TabIndex = 14;
            this.LoadTextButton.Text = "Load From Text File...";
            this.LoadTextButton.UseVisualStyleBackColor = true;
            this.LoadTextButton.Click += new System.EventHandler(this.LoadTextButton_Click);
            // 
            // SaveTextButton
            // 
            this.SaveTextButton.Location = new System.Drawing.Point(9, 158);
            this.SaveTextButton.Name = "SaveTextButton";
            this.SaveTextButton.Size = new System.Drawing.Size(99, 23);
            this.SaveTextButton.TabIndex = 14;
            this.SaveTextButton.Text = "Save Text File...";
            this.SaveTextButton.UseVisualStyleBackColor = true;
            this.SaveTextButton.Click += new System.EventHandler(this.SaveTextButton_Click);
            // 
            // OeParamCnt
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.SaveTextButton);
            this.Controls.Add(this.LoadTextButton);
            this.Controls.Add(this.AnglecomboBox);
            this.Controls.Add(this.ImageName);
            this.Controls.Add(this.KappaTextBox);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.FiTextBox);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.OmegaTextBox);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.ZTextBox);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.YTextBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.XTextBox);
            this.Controls.Add(this.label1);
            this.Name = "OeParamCnt";
            this.Size = new System.Drawing.Size(295, 184);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.MaskedTextBox XTextBox;
        private System.Windows.Forms.MaskedTextBox YTextBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.MaskedTextBox ZTextBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.MaskedTextBox OmegaTextBox;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.MaskedTextBox FiTextBox;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.MaskedTextBox KappaTextBox;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label ImageName;
        private System.Windows.Forms.ComboBox AnglecomboBox;
        private System.Windows.Forms.Button LoadTextButton;
        private System.Windows.Forms.Button SaveTextButton;
    }
}
