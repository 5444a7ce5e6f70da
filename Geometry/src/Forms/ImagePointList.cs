/*
 * A Windows Forms dialog that shows image points in an editable table of Id, Name, X and Y, and
 * writes the user's edits back. Each constructor copies the caller's points into a private list,
 * then builds one table row per point, with rows recording which list entry each row shows so that
 * sorting by name never reorders the list itself. Editing a Name, X or Y cell ticks that row's
 * Modified box, and only ticked rows are parsed back into the list. Apply copies the list into the
 * caller's collection, when one was passed, and closes the dialog.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using Tables.Models;
using Tables.Events;

namespace Geometry.Forms
{
    public class ImagePointList : Form
    {
        #region Private Fields
        /// <summary>
        /// Working copy of the points, kept in the caller's order; table edits land here before
        /// Apply copies them out.
        /// </summary>
        private List<ImPoint> list;
        /// <summary>
        /// The caller's points, which Apply updates when the list is an MDI child
        /// </summary>
        private IList<ImPoint> incoming;
        /// <summary>
        /// Row i of the table shows list[rows[i]]
        /// </summary>
        private int[] rows;
        private Table table1;
        private ColumnModel columnModel1;
        private TextColumn NameColumn;
        private TextColumn XColumn;
        private TextColumn YColumn;
        private RowModel rowModel1;
        private Button Cancel;
        private Button Apply;
        private CheckBoxColumn ModifiedColumn;
        private NumberColumn IdColumn;
        private CheckBox showIdCheckBox;
        private CheckBox ShowModified;
        private CheckBox ReadOnlyCheckBox;
        private Panel SettingPanel;
        private Button SettingButton;
        private CheckBox SortAlphaCheckBox;
        private Button ExportButton;
        private SaveFileDialog saveFileDialog;
        private System.ComponentModel.IContainer components = null;
        #endregion
        public ImagePointList()
        {
            InitializeComponent();
        }

        public bool SortNameAlphabetical
        {
            get { return SortAlphaCheckBox.Checked; }
            set { SortAlphaCheckBox.Checked = value; }
        }

        public bool ShowId
        {
            get { return showIdCheckBox.Checked; }
            set { showIdCheckBox.Checked = value; }
        }

        public bool ReadOnly
        {
            get { return ReadOnlyCheckBox.Checked; }
            set { ReadOnlyCheckBox.Checked = value; }
        }

        public ImPoint[] PointArray
        {
            get { return list.ToArray(); }
        }

        public List<ImPoint> PointList
        {
            get { return list; }
        }

        #region Initialization
        public ImagePointList(ImPoint[] points)
        {
            list = new List<ImPoint>(points.Length);
            InitializeList(points);
            InitializeComponent();
            InitializeTable();
        }
        public ImagePointList(List<ImPoint> pointCloud)
        {
            list = new List<ImPoint>(pointCloud.Count);
            InitializeComponent();
            InitializeList(pointCloud.ToArray());
            InitializeTable();
        }

        public ImagePointList(ImPoint[] points, Form ParentForm)
        {
            if (ParentForm != null)
                this.MdiParent = ParentForm;
            list = new List<ImPoint>(points.Length);
            incoming = points;
            InitializeList(points);
            InitializeComponent();
            InitializeTable();
            this.MdiParent = ParentForm;
        }
        public ImagePointList(List<ImPoint> pointCloud, Form ParentForm)
        {
            if (ParentForm != null)
                this.MdiParent = ParentForm;
            list = new List<ImPoint>(pointCloud.Count);
            incoming = pointCloud;
            InitializeList(pointCloud.ToArray());
            InitializeComponent();
            InitializeTable();
            this.MdiParent = ParentForm;
        }

        private void InitializeList(ImPoint[] points)
        {
            // If the user answers No or Cancel, the list stays empty, so the table shows no rows
            // and Apply copies nothing back.
            if (points.Length > 65536)
            {
                DialogResult Res = MessageBox.Show("The ground point list contains more than 65536 points.\n" +
                                                   "Displaying the list could require a long time.\n\nDo you want to continue?",
                                                   "Long Operation Pending", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                if (Res != DialogResult.Yes) return;
            };
            foreach (ImPoint p in points)
            {
                list.Add(p);
            }
        }

        /// <summary>
        /// Rebuilds every row from the list, so all Modified ticks are cleared; callers that need
        /// pending edits must call UpdateList first.
        /// </summary>
        private void InitializeTable()
        {
            table1.RowModel.Rows.Clear();
            table1.RowModel.Rows.Capacity = list.Count;
            IEnumerable<int> order = Enumerable.Range(0, list.Count);
            // OrderBy is stable, so equal names keep list order: for names B, A, C the order is 1,
            // 0, 2, and table row 0 shows list[1].
            rows = (SortNameAlphabetical ? order.OrderBy(k => list[k].Name) : order).ToArray();
            foreach (int k in rows)
            {
                ImPoint p = list[k];
                // Cell 0 is the Modified flag and starts unticked; X and Y are stored as text so
                // they can be edited, and UpdateList parses them back with double.Parse.
                Cell[] cells = new Cell[5] { new Cell(false), new Cell(p.Id), new Cell(p.Name), new Cell(p.X.ToString()), new Cell(p.Y.ToString())};
                // The Id cell has no change handler, so it never ticks Modified.
                cells[1].Editable = false;
                cells[2].PropertyChanged += ImagePointList_PropertyChanged;
                cells[3].PropertyChanged += ImagePointList_PropertyChanged;
                cells[4].PropertyChanged += ImagePointList_PropertyChanged;
                rowModel1.Rows.Add(new Row(cells));
            }
        }
        #endregion
        private void ImagePointList_PropertyChanged(object sender, CellEventArgs e)
        {
            Cell theCell = sender as Cell;
            // Any property change on a Name, X or Y cell ticks the row's Modified box, which is
            // what UpdateList reads to pick the rows to write back.
            theCell.Row.Cells[0].Checked = true;
        }

        /// <summary>
        /// Reads the table into the list; a coordinate that is not a number shows a message instead, and the table keeps every edit, for the user to mend
        /// </summary>
        private bool TryUpdateList(string caption)
        {
            // Rows before the one that fails have already been written into list when the
            // exception arrives.
            try { UpdateList(); return true; }
            catch (FormatException) { MessageBox.Show("Every coordinate must be a number.", caption, MessageBoxButtons.OK, MessageBoxIcon.Error); return false; }
        }

        private void UpdateList()
        {
            int nRow = table1.RowModel.Rows.Count;
            Row TheRow;
            for (int i = 0; i < nRow; i++)
            {
                TheRow = table1.RowModel.Rows[i];
                // Unticked rows are skipped, so their list entries keep the caller's original
                // ImPoint objects.
                if (TheRow.Cells[0].Checked)
                {
                    ImPoint P = new ImPoint( double.Parse(TheRow.Cells[3].Text), double.Parse (TheRow.Cells[4].Text));
                    P.Id = (int)TheRow.Cells[1].Data;
                    P.Name = TheRow.Cells[2].Text;
                    // rows[i] maps the table row back to its list index, so a sorted table still
                    // writes each point to its original position.
                    list[rows[i]] = P;
                }
            }
        }
        
        private void Apply_Click(object sender, EventArgs e)
        {
            if (!TryUpdateList("Apply")) return;
            // Copies by index over list.Count, which matches the caller's order because list is
            // never reordered; if list was left empty, nothing is copied.
            for (int i = 0; incoming != null && i < list.Count; i++)
                incoming[i] = list[i];
            DialogResult = DialogResult.OK;
            // A dialog shown with ShowDialog closes when DialogResult is set, while a modeless or
            // MDI child needs an explicit Close.
            if (!Modal) Close();
        }

        private void Cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            if (!Modal) Close();
        }

        private void SortAlphaCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Edits are saved into list first because InitializeTable discards every row and its
            // Modified tick; if a coordinate fails to parse, the table is left as it is.
            if (!TryUpdateList("Sort")) return;
            InitializeTable();
        }

        private void SettingPanel_MouseLeave(object sender, EventArgs e)
        {
            // MouseLeave also fires when the pointer moves onto one of the panel's own checkboxes,
            // so the panel hides only once the pointer is outside its client area.
            Point P = SettingPanel.PointToClient(Control.MousePosition);
            if (!SettingPanel.ClientRectangle.Contains(P))
                SettingPanel.Visible = false;
        }

        private void SettingButton_Click(object sender, EventArgs e)
        {
            // Syncs the checkboxes with the current visibility of columns 1 (Id) and 0 (Modified)
            // before the panel is shown.
            showIdCheckBox.Checked = table1.ColumnModel.Columns[1].Visible;
            ShowModified.Checked = table1.ColumnModel.Columns[0].Visible;
            SettingPanel.Visible = true;
        }

        private void showIdCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            table1.ColumnModel.Columns[1].Visible = showIdCheckBox.Checked;
        }

        private void ReadOnlyCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Read-only mode blocks both starting a cell edit and Apply, so the caller's points
            // cannot be changed.
            if (ReadOnly)
            {
                Apply.Enabled = false;
                table1.EditStartAction = Tables.Editors.EditStartAction.None;
            }
            else
            {
                Apply.Enabled = true;
                table1.EditStartAction = Tables.Editors.EditStartAction.SingleClick;
            }
        }

        private void ShowModified_CheckedChanged(object sender, EventArgs e)
        {
            table1.ColumnModel.Columns[0].Visible = ShowModified.Checked;
        }

        private void ExportButton_Click(object sender, EventArgs e)
        {
            DialogResult DlgRes = saveFileDialog.ShowDialog();
            if (DlgRes != DialogResult.OK) return;
            // The file is overwritten if it already exists.
            StreamWriter sw = new StreamWriter(saveFileDialog.FileName);
            int nRows = table1.RowModel.Rows.Count;
            Row TheRow;
            // Writes the displayed X and Y text, tab separated, one line per table row in table
            // order, so a sorted view exports sorted and edits not yet applied are included.
            for (int i=0;i<nRows;i++)
            {
                TheRow = table1.RowModel.Rows[i];
                sw.WriteLine(TheRow.Cells[3].Text + "\t" + TheRow.Cells[4].Text);
            }
            sw.Close();
        }
        #region Dispose
        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
            
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// The order in which the columns are added fixes the cell indices used throughout: 0
        /// Modified, 1 Id, 2 Name, 3 X, 4 Y.
        /// </summary>
        private void InitializeComponent()
        {
            this.table1 = new Tables.Models.Table();
            this.columnModel1 = new Tables.Models.ColumnModel();
            this.ModifiedColumn = new Tables.Models.CheckBoxColumn();
            this.IdColumn = new Tables.Models.NumberColumn();
            this.NameColumn = new Tables.Models.TextColumn();
            this.XColumn = new Tables.Models.TextColumn();
            this.YColumn = new Tables.Models.TextColumn();
            this.rowModel1 = new Tables.Models.RowModel();
            this.Cancel = new System.Windows.Forms.Button();
            this.Apply = new System.Windows.Forms.Button();
            this.showIdCheckBox = new System.Windows.Forms.CheckBox();
            this.ShowModified = new System.Windows.Forms.CheckBox();
            this.ReadOnlyCheckBox = new System.Windows.Forms.CheckBox();
            this.SettingPanel = new System.Windows.Forms.Panel();
            this.SortAlphaCheckBox = new System.Windows.Forms.CheckBox();
            this.SettingButton = new System.Windows.Forms.Button();
            this.ExportButton = new System.Windows.Forms.Button();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.table1)).BeginInit();
            this.SettingPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // table1
            // 
            this.table1.AlternatingRowColor = System.Drawing.Color.WhiteSmoke;
            this.table1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.table1.ColumnModel = this.columnModel1;
            this.table1.CustomEditKey = Keys.None;
            this.table1.GridLines = Tables.Models.GridLines.Both;
            this.table1.Location = new System.Drawing.Point(12, 12);
            this.table1.Name = "table1";
            this.table1.RowModel = this.rowModel1;
            this.table1.Size = new System.Drawing.Size(760, 505);
            this.table1.SortedColumnBackColor = System.Drawing.Color.Transparent;
            this.table1.TabIndex = 0;
            this.table1.Text = "table1";
            this.table1.ToolTipAutoPopDelay = 500;
            this.table1.ToolTipInitialDelay = 500;
            // 
            // columnModel1
            // 
            this.columnModel1.Columns.AddRange(new Tables.Models.Column[] {
            this.ModifiedColumn,
            this.IdColumn,
            this.NameColumn,
            this.XColumn,
            this.YColumn});
            // 
            // ModifiedColumn
            // 
            this.ModifiedColumn.Text = "Modified";
            this.ModifiedColumn.ToolTipText = "Modified";
            this.ModifiedColumn.Visible = false;
            this.ModifiedColumn.Width = 16;
            // 
            // IdColumn
            // 
            this.IdColumn.Text = "Id";
            this.IdColumn.ToolTipText = "Id";
            this.IdColumn.Width = 35;
            // 
            // NameColumn
            // 
            this.NameColumn.Text = "Name";
            this.NameColumn.ToolTipText = "Point name";
            // 
            // XColumn
            // 
            this.XColumn.Text = "X";
            this.XColumn.ToolTipText = "X coordinate";
            // 
            // YColumn
            // 
            this.YColumn.Text = "Y";
            this.YColumn.ToolTipText = "Y coordinate";
            // 
            // Cancel
            // 
            this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Cancel.Location = new System.Drawing.Point(697, 529);
            this.Cancel.Name = "Cancel";
            this.Cancel.Size = new System.Drawing.Size(75, 23);
            this.Cancel.TabIndex = 1;
            this.Cancel.Text = "Cancel";
            this.Cancel.UseVisualStyleBackColor = true;
            this.Cancel.Click += new System.EventHandler(this.Cancel_Click);
            // 
            // Apply
            // 
            this.Apply.Location = new System.Drawing.Point(616, 529);
            this.Apply.Name = "Apply";
            this.Apply.Size = new System.Drawing.Size(75, 23);
            this.Apply.TabIndex = 2;
            this.Apply.Text = "Apply";
            this.Apply.UseVisualStyleBackColor = true;
            this.Apply.Click += new System.EventHandler(this.Apply_Click);
            // 
            // showIdCheckBox
            // 
            this.showIdCheckBox.AutoSize = true;
            this.showIdCheckBox.Location = new System.Drawing.Point(7, 38);
            this.showIdCheckBox.Margin = new System.Windows.Forms.Padding(7);
            this.showIdCheckBox.Name = "showIdCheckBox";
            this.showIdCheckBox.Size = new System.Drawing.Size(65, 17);
            this.showIdCheckBox.TabIndex = 0;
            this.showIdCheckBox.Text = "Show Id";
            this.showIdCheckBox.UseVisualStyleBackColor = true;
            this.showIdCheckBox.Checked = true;
            this.showIdCheckBox.CheckedChanged += new System.EventHandler(this.showIdCheckBox_CheckedChanged);
            // 
            // ShowModified
            // 
            this.ShowModified.AutoSize = true;
            this.ShowModified.Location = new System.Drawing.Point(7, 69);
            this.ShowModified.Margin = new System.Windows.Forms.Padding(7);
            this.ShowModified.Name = "ShowModified";
            this.ShowModified.Size = new System.Drawing.Size(147, 17);
            this.ShowModified.TabIndex = 0;
            this.ShowModified.Text = "Show Modified Checkbox";
            this.ShowModified.UseVisualStyleBackColor = true;
            this.ShowModified.CheckedChanged += new System.EventHandler(this.ShowModified_CheckedChanged);
            // 
            // ReadOnlyCheckBox
            // 
            this.ReadOnlyCheckBox.AutoSize = true;
            this.ReadOnlyCheckBox.Location = new System.Drawing.Point(7, 100);
            this.ReadOnlyCheckBox.Margin = new System.Windows.Forms.Padding(7);
            this.ReadOnlyCheckBox.Name = "ReadOnlyCheckBox";
            this.ReadOnlyCheckBox.Size = new System.Drawing.Size(76, 17);
            this.ReadOnlyCheckBox.TabIndex = 0;
            this.ReadOnlyCheckBox.Text = "Read Only";
            this.ReadOnlyCheckBox.UseVisualStyleBackColor = true;
            this.ReadOnlyCheckBox.CheckedChanged += new System.EventHandler(ReadOnlyCheckBox_CheckedChanged);
            // 
            // SettingPanel
            // 
            this.SettingPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.SettingPanel.Controls.Add(this.showIdCheckBox);
            this.SettingPanel.Controls.Add(this.ShowModified);
            this.SettingPanel.Controls.Add(this.ReadOnlyCheckBox);
            this.SettingPanel.Controls.Add(this.SortAlphaCheckBox);
            this.SettingPanel.Location = new System.Drawing.Point(169, 426);
            this.SettingPanel.Name = "SettingPanel";
            this.SettingPanel.Size = new System.Drawing.Size(161, 127);
            this.SettingPanel.TabIndex = 6;
            this.SettingPanel.Visible = false;
            this.SettingPanel.MouseLeave += new System.EventHandler(SettingPanel_MouseLeave);
            // 
            // SortAlphaCheckBox
            // 
            this.SortAlphaCheckBox.AutoSize = true;
            this.SortAlphaCheckBox.Location = new System.Drawing.Point(7, 7);
            this.SortAlphaCheckBox.Margin = new System.Windows.Forms.Padding(7);
            this.SortAlphaCheckBox.Name = "SortAlphaCheckBox";
            this.SortAlphaCheckBox.Size = new System.Drawing.Size(144, 17);
            this.SortAlphaCheckBox.TabIndex = 0;
            this.SortAlphaCheckBox.Text = "Sort Name Alphabetically";
            this.SortAlphaCheckBox.UseVisualStyleBackColor = true;
            this.SortAlphaCheckBox.CheckedChanged += new System.EventHandler(this.SortAlphaCheckBox_CheckedChanged);
            // 
            // SettingButton
            // 
            this.SettingButton.BackColor = System.Drawing.Color.Beige;
            this.SettingButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.SettingButton.Location = new System.Drawing.Point(12, 529);
            this.SettingButton.Name = "SettingButton";
            this.SettingButton.Size = new System.Drawing.Size(150, 23);
            this.SettingButton.TabIndex = 5;
            this.SettingButton.Text = "Settings...";
            this.SettingButton.UseVisualStyleBackColor = true;
            this.SettingButton.Click += new System.EventHandler(this.SettingButton_Click);
            // 
            // ExportButton
            // 
            this.ExportButton.Location = new System.Drawing.Point(169, 530);
            this.ExportButton.Name = "ExportButton";
            this.ExportButton.Size = new System.Drawing.Size(75, 23);
            this.ExportButton.TabIndex = 7;
            this.ExportButton.Text = "Export...";
            this.ExportButton.UseVisualStyleBackColor = true;
            this.ExportButton.Click += new System.EventHandler(this.ExportButton_Click);
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.Filter = "Text file|*.txt|Ascii File|*.asc|Tutti i file|*.*";
            // 
            // ImagePointList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = Cancel;
            this.ClientSize = new System.Drawing.Size(784, 564);
            this.Controls.Add(this.SettingPanel);
            this.Controls.Add(this.SettingButton);
            this.Controls.Add(this.Apply);
            this.Controls.Add(this.Cancel);
            this.Controls.Add(table1);
            this.Controls.Add(ExportButton);
            this.Name = "ImagePointList";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Image Point List:";
            ((System.ComponentModel.ISupportInitialize)(this.table1)).EndInit();
            this.SettingPanel.ResumeLayout(false);
            this.SettingPanel.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
