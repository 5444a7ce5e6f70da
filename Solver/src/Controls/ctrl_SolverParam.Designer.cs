namespace Solver.Controls
{
    partial class ctrl_SolverParam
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
            this.SolveMethodList = new System.Windows.Forms.ListBox();
            this.Criteria2use = new System.Windows.Forms.ListBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.UseLineSearchCheck = new System.Windows.Forms.CheckBox();
            this.JacobFixedCheck = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.MaxIterNum = new System.Windows.Forms.NumericUpDown();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.MaxIterCrit = new System.Windows.Forms.NumericUpDown();
            this.MaxIterLabel = new System.Windows.Forms.Label();
            this.DeltaStopValButton = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.stopEps = new System.Windows.Forms.MaskedTextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.minAlpha = new System.Windows.Forms.MaskedTextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.Mu = new System.Windows.Forms.MaskedTextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.MaxIterNum)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.MaxIterCrit)).BeginInit();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // SolveMethodList
            // 
            this.SolveMethodList.FormattingEnabled = true;
            this.SolveMethodList.Items.AddRange(new object[] {
            "Gauss Markov",
            "Levenberg Marquadt"});
            this.SolveMethodList.Location = new System.Drawing.Point(130, 3);
            this.SolveMethodList.Name = "SolveMethodList";
            this.SolveMethodList.Size = new System.Drawing.Size(119, 17);
            this.SolveMethodList.TabIndex = 0;
            this.SolveMethodList.SelectedIndexChanged += new System.EventHandler(this.SolveMethodList_SelectedIndexChanged);
            // 
            // Criteria2use
            // 
            this.Criteria2use.FormattingEnabled = true;
            this.Criteria2use.Items.AddRange(new object[] {
            "Gradient",
            "Min Delta",
            "Max Iteration"});
            this.Criteria2use.Location = new System.Drawing.Point(6, 19);
            this.Criteria2use.Name = "Criteria2use";
            this.Criteria2use.Size = new System.Drawing.Size(119, 17);
            this.Criteria2use.TabIndex = 1;
            this.Criteria2use.SelectedIndexChanged += new System.EventHandler(this.Criteria2use_SelectedIndexChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.UseLineSearchCheck);
            this.groupBox1.Controls.Add(this.JacobFixedCheck);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.MaxIterNum);
            this.groupBox1.Location = new System.Drawing.Point(0, 21);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(257, 133);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Standard";
            // 
            // UseLineSearchCheck
            // 
            this.UseLineSearchCheck.AutoSize = true;
            this.UseLineSearchCheck.Location = new System.Drawing.Point(146, 43);
            this.UseLineSearchCheck.Name = "UseLineSearchCheck";
            this.UseLineSearchCheck.Size = new System.Drawing.Size(105, 17);
            this.UseLineSearchCheck.TabIndex = 3;
            this.UseLineSearchCheck.Text = "Use Line Search";
            this.UseLineSearchCheck.UseVisualStyleBackColor = true;
            this.UseLineSearchCheck.CheckedChanged += new System.EventHandler(this.UseLineSearchCheck_CheckedChanged);
            // 
            // JacobFixedCheck
            // 
            this.JacobFixedCheck.AutoSize = true;
            this.JacobFixedCheck.Location = new System.Drawing.Point(146, 20);
            this.JacobFixedCheck.Name = "JacobFixedCheck";
            this.JacobFixedCheck.Size = new System.Drawing.Size(85, 17);
            this.JacobFixedCheck.TabIndex = 2;
            this.JacobFixedCheck.Text = "Fix Jacobian";
            this.JacobFixedCheck.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 21);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(68, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Max Iteration";
            // 
            // MaxIterNum
            // 
            this.MaxIterNum.Location = new System.Drawing.Point(80, 19);
            this.MaxIterNum.Minimum = new decimal(new int[] {
            3,
            0,
            0,
            0});
            this.MaxIterNum.Name = "MaxIterNum";
            this.MaxIterNum.Size = new System.Drawing.Size(42, 20);
            this.MaxIterNum.TabIndex = 0;
            this.MaxIterNum.Value = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.MaxIterNum.ValueChanged += new System.EventHandler(this.MaxIterNum_ValueChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.MaxIterCrit);
            this.groupBox2.Controls.Add(this.MaxIterLabel);
            this.groupBox2.Controls.Add(this.DeltaStopValButton);
            this.groupBox2.Controls.Add(this.Criteria2use);
            this.groupBox2.Location = new System.Drawing.Point(0, 160);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(130, 96);
            this.groupBox2.TabIndex = 3;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Stop Criteria";
            // 
            // MaxIterCrit
            // 
            this.MaxIterCrit.Location = new System.Drawing.Point(83, 42);
            this.MaxIterCrit.Minimum = new decimal(new int[] {
            3,
            0,
            0,
            0});
            this.MaxIterCrit.Name = "MaxIterCrit";
            this.MaxIterCrit.Size = new System.Drawing.Size(42, 20);
            this.MaxIterCrit.TabIndex = 4;
            this.MaxIterCrit.Value = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.MaxIterCrit.ValueChanged += new System.EventHandler(this.MaxIterCrit_ValueChanged);
            // 
            // MaxIterLabel
            // 
            this.MaxIterLabel.AutoSize = true;
            this.MaxIterLabel.Location = new System.Drawing.Point(3, 44);
            this.MaxIterLabel.Name = "MaxIterLabel";
            this.MaxIterLabel.Size = new System.Drawing.Size(68, 13);
            this.MaxIterLabel.TabIndex = 7;
            this.MaxIterLabel.Text = "Max Iteration";
            // 
            // DeltaStopValButton
            // 
            this.DeltaStopValButton.Location = new System.Drawing.Point(21, 65);
            this.DeltaStopValButton.Name = "DeltaStopValButton";
            this.DeltaStopValButton.Size = new System.Drawing.Size(100, 23);
            this.DeltaStopValButton.TabIndex = 2;
            this.DeltaStopValButton.Text = "Modify Values...";
            this.DeltaStopValButton.UseVisualStyleBackColor = true;
            this.DeltaStopValButton.Click += new System.EventHandler(this.DeltaStopValButton_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.label4);
            this.groupBox3.Controls.Add(this.stopEps);
            this.groupBox3.Controls.Add(this.label3);
            this.groupBox3.Controls.Add(this.minAlpha);
            this.groupBox3.Controls.Add(this.label2);
            this.groupBox3.Controls.Add(this.Mu);
            this.groupBox3.Location = new System.Drawing.Point(137, 160);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(119, 96);
            this.groupBox3.TabIndex = 4;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Advanced";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(9, 71);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(50, 13);
            this.label4.TabIndex = 5;
            this.label4.Text = "Stop Eps";
            // 
            // stopEps
            // 
            this.stopEps.Location = new System.Drawing.Point(69, 68);
            this.stopEps.Name = "stopEps";
            this.stopEps.Size = new System.Drawing.Size(43, 20);
            this.stopEps.TabIndex = 4;
            this.stopEps.Text = "0.001";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(9, 45);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(54, 13);
            this.label3.TabIndex = 3;
            this.label3.Text = "Min Alpha";
            // 
            // minAlpha
            // 
            this.minAlpha.Enabled = false;
            this.minAlpha.Location = new System.Drawing.Point(69, 42);
            this.minAlpha.Name = "minAlpha";
            this.minAlpha.Size = new System.Drawing.Size(43, 20);
            this.minAlpha.TabIndex = 2;
            this.minAlpha.Text = "0.001";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(9, 19);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(22, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Mu";
            // 
            // Mu
            // 
            this.Mu.Enabled = false;
            this.Mu.Location = new System.Drawing.Point(69, 16);
            this.Mu.Name = "Mu";
            this.Mu.Size = new System.Drawing.Size(43, 20);
            this.Mu.TabIndex = 0;
            this.Mu.Text = "0.25";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(43, 5);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(79, 13);
            this.label5.TabIndex = 5;
            this.label5.Text = "Solver Method:";
            // 
            // ctrl_SolverParam
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label5);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.SolveMethodList);
            this.Name = "ctrl_SolverParam";
            this.Size = new System.Drawing.Size(258, 259);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.MaxIterNum)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.MaxIterCrit)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ListBox SolveMethodList;
        private System.Windows.Forms.ListBox Criteria2use;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown MaxIterNum;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.CheckBox JacobFixedCheck;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.MaskedTextBox Mu;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.MaskedTextBox stopEps;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.MaskedTextBox minAlpha;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox UseLineSearchCheck;
        private System.Windows.Forms.Button DeltaStopValButton;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.NumericUpDown MaxIterCrit;
        private System.Windows.Forms.Label MaxIterLabel;
    }
}
