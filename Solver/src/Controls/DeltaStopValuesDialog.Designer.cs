namespace Solver.Controls
{
    partial class DeltaStopValuesDialog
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
            this.components = new System.ComponentModel.Container();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.setAllTrue = new System.Windows.Forms.Button();
            this.setAllFalse = new System.Windows.Forms.Button();
            this.Okay = new System.Windows.Forms.Button();
            this.Cancel = new System.Windows.Forms.Button();
            this.UniqueVal = new System.Windows.Forms.Button();
            this.idDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.parameterNameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.useDataGridViewCheckBoxColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.minValueDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.paramObjectBindingSource = new System.Windows.Forms.BindingSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.paramObjectBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToOrderColumns = true;
            this.dataGridView1.AutoGenerateColumns = false;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.idDataGridViewTextBoxColumn,
            this.parameterNameDataGridViewTextBoxColumn,
            this.useDataGridViewCheckBoxColumn,
            this.minValueDataGridViewTextBoxColumn});
            this.dataGridView1.DataSource = this.paramObjectBindingSource;
            this.dataGridView1.Location = new System.Drawing.Point(0, -2);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.Size = new System.Drawing.Size(239, 264);
            this.dataGridView1.TabIndex = 0;
            // 
            // setAllTrue
            // 
            this.setAllTrue.Location = new System.Drawing.Point(245, 12);
            this.setAllTrue.Name = "setAllTrue";
            this.setAllTrue.Size = new System.Drawing.Size(75, 23);
            this.setAllTrue.TabIndex = 1;
            this.setAllTrue.Text = "Use All";
            this.setAllTrue.UseVisualStyleBackColor = true;
            this.setAllTrue.Click += new System.EventHandler(this.setAllTrue_Click);
            // 
            // setAllFalse
            // 
            this.setAllFalse.Location = new System.Drawing.Point(245, 41);
            this.setAllFalse.Name = "setAllFalse";
            this.setAllFalse.Size = new System.Drawing.Size(75, 23);
            this.setAllFalse.TabIndex = 2;
            this.setAllFalse.Text = "Use None";
            this.setAllFalse.UseVisualStyleBackColor = true;
            this.setAllFalse.Click += new System.EventHandler(this.setAllFalse_Click);
            // 
            // Okay
            // 
            this.Okay.Location = new System.Drawing.Point(164, 268);
            this.Okay.Name = "Okay";
            this.Okay.Size = new System.Drawing.Size(75, 23);
            this.Okay.TabIndex = 3;
            this.Okay.Text = "OK";
            this.Okay.UseVisualStyleBackColor = true;
            this.Okay.Click += new System.EventHandler(this.Okay_Click);
            // 
            // Cancel
            // 
            this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Cancel.Location = new System.Drawing.Point(245, 268);
            this.Cancel.Name = "Cancel";
            this.Cancel.Size = new System.Drawing.Size(75, 23);
            this.Cancel.TabIndex = 4;
            this.Cancel.Text = "Cancel";
            this.Cancel.UseVisualStyleBackColor = true;
            this.Cancel.Click += new System.EventHandler(this.Cancel_Click);
            // 
            // UniqueVal
            // 
            this.UniqueVal.Location = new System.Drawing.Point(245, 70);
            this.UniqueVal.Name = "UniqueVal";
            this.UniqueVal.Size = new System.Drawing.Size(75, 23);
            this.UniqueVal.TabIndex = 5;
            this.UniqueVal.Text = "Unique ...";
            this.UniqueVal.UseVisualStyleBackColor = true;
            this.UniqueVal.Click += new System.EventHandler(this.UniqueVal_Click);
            // 
            // idDataGridViewTextBoxColumn
            // 
            this.idDataGridViewTextBoxColumn.DataPropertyName = "Id";
            this.idDataGridViewTextBoxColumn.HeaderText = "Id";
            this.idDataGridViewTextBoxColumn.Name = "idDataGridViewTextBoxColumn";
            this.idDataGridViewTextBoxColumn.ReadOnly = true;
            this.idDataGridViewTextBoxColumn.Visible = false;
            // 
            // parameterNameDataGridViewTextBoxColumn
            // 
            this.parameterNameDataGridViewTextBoxColumn.DataPropertyName = "ParameterName";
            this.parameterNameDataGridViewTextBoxColumn.HeaderText = "Parameter";
            this.parameterNameDataGridViewTextBoxColumn.Name = "parameterNameDataGridViewTextBoxColumn";
            this.parameterNameDataGridViewTextBoxColumn.ReadOnly = true;
            this.parameterNameDataGridViewTextBoxColumn.ToolTipText = "The parameter for which delta check is perfomed";
            // 
            // useDataGridViewCheckBoxColumn
            // 
            this.useDataGridViewCheckBoxColumn.DataPropertyName = "Use";
            this.useDataGridViewCheckBoxColumn.HeaderText = "Use";
            this.useDataGridViewCheckBoxColumn.Name = "useDataGridViewCheckBoxColumn";
            this.useDataGridViewCheckBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.useDataGridViewCheckBoxColumn.ToolTipText = "Decide if the parameter has to be used in parameter change check";
            this.useDataGridViewCheckBoxColumn.Width = 35;
            // 
            // minValueDataGridViewTextBoxColumn
            // 
            this.minValueDataGridViewTextBoxColumn.DataPropertyName = "MinValue";
            this.minValueDataGridViewTextBoxColumn.HeaderText = "Max Delta";
            this.minValueDataGridViewTextBoxColumn.Name = "minValueDataGridViewTextBoxColumn";
            this.minValueDataGridViewTextBoxColumn.ToolTipText = "The max value for parameter change for which iterations continue";
            // 
            // paramObjectBindingSource
            // 
            this.paramObjectBindingSource.DataSource = typeof(Solver.Controls.DeltaStopValuesDialog.ParamObject);
            // 
            // DeltaStopValuesDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(322, 296);
            this.Controls.Add(this.UniqueVal);
            this.Controls.Add(this.Cancel);
            this.Controls.Add(this.Okay);
            this.Controls.Add(this.setAllFalse);
            this.Controls.Add(this.setAllTrue);
            this.Controls.Add(this.dataGridView1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DeltaStopValuesDialog";
            this.ShowInTaskbar = false;
            this.Text = "Set Delta Stop Values";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.paramObjectBindingSource)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.Button setAllTrue;
        private System.Windows.Forms.Button setAllFalse;
        private System.Windows.Forms.Button Okay;
        private System.Windows.Forms.Button Cancel;
        private System.Windows.Forms.Button UniqueVal;
        private System.Windows.Forms.BindingSource paramObjectBindingSource;
        private System.Windows.Forms.DataGridViewTextBoxColumn idDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn parameterNameDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewCheckBoxColumn useDataGridViewCheckBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn minValueDataGridViewTextBoxColumn;
    }
}
