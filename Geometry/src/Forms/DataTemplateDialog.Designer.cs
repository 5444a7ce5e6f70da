namespace Geometry.Forms
{
	partial class DataTemplateDialog
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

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

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataTemplateDialog));
			this.SaveTemplate = new System.Windows.Forms.Button();
			this.DeleteTemplate = new System.Windows.Forms.Button();
			this.templateCollectionBox = new System.Windows.Forms.ComboBox();
			this.Cancel = new System.Windows.Forms.Button();
			this.OK = new System.Windows.Forms.Button();
			this.ListPicker = new Common.Controls.StringListPicker();
			this.AddTemplate = new System.Windows.Forms.Button();
			this.templateNameBox = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// SaveTemplate
			// 
			this.SaveTemplate.Location = new System.Drawing.Point(139, 266);
			this.SaveTemplate.Name = "SaveTemplate";
			this.SaveTemplate.Size = new System.Drawing.Size(75, 23);
			this.SaveTemplate.TabIndex = 1;
			this.SaveTemplate.Text = "Save";
			this.SaveTemplate.UseVisualStyleBackColor = true;
			this.SaveTemplate.Click += new System.EventHandler(this.SaveTemplate_Click);
			// 
			// DeleteTemplate
			// 
			this.DeleteTemplate.Location = new System.Drawing.Point(220, 268);
			this.DeleteTemplate.Name = "DeleteTemplate";
			this.DeleteTemplate.Size = new System.Drawing.Size(75, 23);
			this.DeleteTemplate.TabIndex = 1;
			this.DeleteTemplate.Text = "Delete";
			this.DeleteTemplate.UseVisualStyleBackColor = true;
			this.DeleteTemplate.Click += new System.EventHandler(this.DeleteTemplate_Click);
			// 
			// templateCollectionBox
			// 
			this.templateCollectionBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.templateCollectionBox.FormattingEnabled = true;
			this.templateCollectionBox.Location = new System.Drawing.Point(12, 268);
			this.templateCollectionBox.Name = "templateCollectionBox";
			this.templateCollectionBox.Size = new System.Drawing.Size(121, 21);
			this.templateCollectionBox.TabIndex = 2;
			this.templateCollectionBox.SelectedIndexChanged += new System.EventHandler(this.templateCollectionBox_SelectedIndexChanged);
			// 
			// Cancel
			// 
			this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Cancel.Location = new System.Drawing.Point(319, 309);
			this.Cancel.Name = "Cancel";
			this.Cancel.Size = new System.Drawing.Size(75, 23);
			this.Cancel.TabIndex = 3;
			this.Cancel.Text = "Cancel";
			this.Cancel.UseVisualStyleBackColor = true;
			this.Cancel.Click += new System.EventHandler(this.Cancel_Click);
			// 
			// OK
			// 
			this.OK.Location = new System.Drawing.Point(238, 309);
			this.OK.Name = "OK";
			this.OK.Size = new System.Drawing.Size(75, 23);
			this.OK.TabIndex = 3;
			this.OK.Text = "OK";
			this.OK.UseVisualStyleBackColor = true;
			this.OK.Click += new System.EventHandler(this.OK_Click);
			// 
			// ListPicker
			// 
			this.ListPicker.Location = new System.Drawing.Point(12, 12);
			this.ListPicker.Name = "ListPicker";
			this.ListPicker.Size = new System.Drawing.Size(383, 250);
			this.ListPicker.TabIndex = 0;
			// 
			// AddTemplate
			// 
			this.AddTemplate.Location = new System.Drawing.Point(220, 239);
			this.AddTemplate.Name = "AddTemplate";
			this.AddTemplate.Size = new System.Drawing.Size(75, 23);
			this.AddTemplate.TabIndex = 1;
			this.AddTemplate.Text = "Add";
			this.AddTemplate.UseVisualStyleBackColor = true;
			this.AddTemplate.Click += new System.EventHandler(this.AddTemplate_Click);
			// 
			// templateNameBox
			// 
			this.templateNameBox.Location = new System.Drawing.Point(139, 241);
			this.templateNameBox.Name = "templateNameBox";
			this.templateNameBox.Size = new System.Drawing.Size(75, 20);
			this.templateNameBox.TabIndex = 1;
			// 
			// DataTemplateDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(406, 344);
			this.Controls.Add(this.OK);
			this.Controls.Add(this.Cancel);
			this.Controls.Add(this.templateCollectionBox);
			this.Controls.Add(this.DeleteTemplate);
			this.Controls.Add(this.AddTemplate);
			this.Controls.Add(this.templateNameBox);
			this.Controls.Add(this.SaveTemplate);
			this.Controls.Add(this.ListPicker);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.HelpButton = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DataTemplateDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "DataTemplateDialog";
			this.ResumeLayout(false);

		}

		#endregion

		private Common.Controls.StringListPicker ListPicker;
		private System.Windows.Forms.Button SaveTemplate;
		private System.Windows.Forms.Button DeleteTemplate;
		private System.Windows.Forms.ComboBox templateCollectionBox;
		private System.Windows.Forms.Button Cancel;
		private System.Windows.Forms.Button OK;
		private System.Windows.Forms.TextBox templateNameBox;
		private System.Windows.Forms.Button AddTemplate;
	}
}
