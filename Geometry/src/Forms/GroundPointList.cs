/*
 * Shows ground points in an editable table and writes the edits back to the caller's array or
 * point cloud when Apply is clicked. A constructor copies the incoming points into list and builds
 * the designer controls; InitializeTable then makes one row per point, and rows maps each table
 * row to its list index. Cell handlers mark a row as modified and keep its R, G, B, intensity and
 * color cells in step. UpdateList parses only marked rows back into list; Apply and the sort check
 * box run it first, so typed edits reach list before it is copied out or the table is rebuilt from
 * it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Tables.Models;
using Tables.Events;
using System.IO;

namespace Geometry.Forms
{

    public class GroundPointList : Form
    {
        /// <summary>
        /// Working copy of the points; it holds the caller's GroundPoint objects until UpdateList
        /// puts new objects in place of edited ones.
        /// </summary>
        private List<GroundPoint> list;
        /// <summary>
        /// Caller's array, overwritten in place by Apply; null when a cloud was given.
        /// </summary>
        GroundPoint[] incomingArray;
        /// <summary>
        /// Caller's cloud, cleared and refilled by Apply; null when an array was given or a long
        /// list was declined.
        /// </summary>
        PointCloud incomingCloud;
        /// <summary>
        /// Row i of the table shows list[rows[i]]
        /// </summary>
        private int[] rows;
        /// <summary>
        /// Re-entrancy guard: the two color handlers write each other's cells, and without it each
        /// write would fire the other handler again.
        /// </summary>
        private bool SuspendChangeRGB;

        private Table table1;
        private Button Cancel;
        private Button Apply;
        private ColumnModel columnModel1;
        private RowModel rowModel1;
        private NumberColumn IdColumn;
        private TextColumn NameColumn;
        private ColorColumn colorColumn;
        private TextColumn XColumn;
        private TextColumn YColumn;
        private TextColumn ZColumn;
        private NumberColumn RColumn;
        private NumberColumn GColumn;
        private NumberColumn BColumn;
        private Button SettingButton;
        private Panel SettingPanel;
        private CheckBox ShowColorCheckBox;
        private CheckBox showIdCheckBox;
        private CheckBox ReadOnlyCheckBox;
        private CheckBox SortAlphaCheckBox;
        private CheckBoxColumn ModifiedColumn;
        private CheckBox ShowModified;
        private NumberColumn IntensityColumn;
        private Button ExportButton;
        private SaveFileDialog saveFileDialog;

        private IContainer components = null;

        #region PROPERTIES
        /// <summary>
        /// Setting a new value fires SortAlphaCheckBox_CheckedChanged, which reads the table and
        /// rebuilds it.
        /// </summary>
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

        /// <summary>
        /// A new array on each call, so changing it does not touch list; it shows edits only after
        /// Apply or a sort change has read the table.
        /// </summary>
        public GroundPoint[] PointArray
        {
            get { return list.ToArray(); }
        }

        public PointCloud PointCloud
        {
            get { return new PointCloud(list.ToArray()); }   
        }
        #endregion

        /// <summary>
        /// InitializeList may run before InitializeComponent, but InitializeTable must run after
        /// it, because it fills table1 and rowModel1, which are created there.
        /// </summary>
        public GroundPointList(GroundPoint[] points)
        {
            incomingCloud = null;
            incomingArray = points;
            list = new List<GroundPoint>(points.Length);
            InitializeList(points);
            InitializeComponent();
            InitializeTable();
        }

        public GroundPointList(PointCloud pointCloud)
        {
            incomingCloud = pointCloud;
            incomingArray = null;
            list = new List<GroundPoint>(pointCloud.Count);
            InitializeComponent();
            InitializeList(pointCloud.ToArray());
            InitializeTable();
        }

        /// <summary>
        /// Setting MdiParent last makes the form an MDI child; WinForms requires ParentForm to be
        /// an MDI container.
        /// </summary>
        public GroundPointList(GroundPoint[] points, Form ParentForm)
        {
            incomingCloud = null;
            incomingArray = points;
            list = new List<GroundPoint>(points.Length);
            InitializeList(points);
            InitializeComponent();
            InitializeTable();
            MdiParent = ParentForm;
        }

        public GroundPointList(PointCloud pointCloud, Form ParentForm)
        {
            incomingCloud = pointCloud;
            incomingArray = null;
            list = new List<GroundPoint>(pointCloud.Count);
            InitializeList(pointCloud.ToArray());
            InitializeComponent();
            InitializeTable();
            MdiParent = ParentForm;
        }

        #region PRIVATE
        private void InitializeList(GroundPoint[] points)
        {
            // Above this count the user is asked first; on Yes, or with no more points, the list
            // is filled as usual.
            if (points.Length > 65536)
            {
                DialogResult result = MessageBox.Show("The ground point list contains more than 65536 points.\nDisplaying the list could require a long time.\n\nDo you want to continue?", "Long Operation Pending", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                // Declined: the list stays empty, and Apply must not empty the caller's cloud with it
                if (result != DialogResult.Yes) { incomingCloud = null; return; }
            }
            foreach (GroundPoint p in points)
            {
                list.Add(p);
            }
        }

        private void InitializeTable()
        {
            // Removes the empty designer row on first build, and the old rows when the sort check
            // box rebuilds the table.
            table1.RowModel.Rows.Clear();
            table1.RowModel.Rows.Capacity = list.Count;
            IEnumerable<int> order = Enumerable.Range(0, list.Count);
            // OrderBy is stable, so points with equal names keep their list order; names B, A, B
            // at list indices 0, 1, 2 give rows = [1, 0, 2].
            rows = (SortNameAlphabetical ? order.OrderBy(k => list[k].Name) : order).ToArray();
            foreach (int k in rows)
            {
                GroundPoint point = list[k];
                // Cell indices must match the column order set in InitializeComponent: 0 modified,
                // 1 Id, 2 Name, 3 to 5 X Y Z, 6 to 8 R G B, 9 intensity, 10 color.
                Cell[] cells = new Cell[11];
                cells[1] = new Cell(point.Id);
                cells[2] = new Cell(point.Name);
                // Coordinates are shown as text and read back with double.Parse; both use the
                // current culture.
                cells[3] = new Cell(point.X.ToString());
                cells[4] = new Cell(point.Y.ToString());
                cells[5] = new Cell(point.Z.ToString());
                cells[6] = new Cell((decimal)point.Red);
                cells[7] = new Cell((decimal)point.Green);
                cells[8] = new Cell((decimal)point.Blue);
                cells[9] = new Cell((decimal)point.Intensity);
                cells[10] = new Cell(Color.FromArgb(255, (int)point.Red, (int)point.Green, (int)point.Blue));
                // Every rebuilt row starts unmarked, so UpdateList skips it until a cell changes.
                cells[0] = new Cell(false);

                // The Id cannot be edited; UpdateList copies it back unchanged.
                cells[1].Editable = false;

                cells[2].PropertyChanged += new Tables.Events.CellEventHandler(GroundPointList_PropertyChanged);
                cells[3].PropertyChanged += new Tables.Events.CellEventHandler(GroundPointList_PropertyChanged);
                cells[4].PropertyChanged += new Tables.Events.CellEventHandler(GroundPointList_PropertyChanged);
                cells[5].PropertyChanged += new Tables.Events.CellEventHandler(GroundPointList_PropertyChanged);
                cells[9].PropertyChanged += new Tables.Events.CellEventHandler(GroundPointList_PropertyChanged);

                cells[6].PropertyChanged += new Tables.Events.CellEventHandler(RGB_PropertyChanged);
                cells[7].PropertyChanged += new Tables.Events.CellEventHandler(RGB_PropertyChanged);
                cells[8].PropertyChanged += new Tables.Events.CellEventHandler(RGB_PropertyChanged);
                cells[10].PropertyChanged += new Tables.Events.CellEventHandler(ColorCell_PropertyChanged);
                
                // rowModel1 is the model assigned to table1.RowModel, so the row appears in the
                // table.
                rowModel1.Rows.Add(new Row(cells));
            }
        }

        private void GroundPointList_PropertyChanged(object sender, CellEventArgs e)
        {
            Cell c = sender as Cell;
            // The mark is what makes UpdateList read this row.
            c.Row.Cells[0].Checked = true;
        }

        /// <summary>
        /// Reads the table into the list; a coordinate that is not a number shows a message instead, and the table keeps every edit, for the user to mend
        /// </summary>
        private bool TryUpdateList(string caption)
        {
            try { UpdateList(); return true; }
            catch (FormatException) { MessageBox.Show("Every coordinate must be a number.", caption, MessageBoxButtons.OK, MessageBoxIcon.Error); return false; }
        }

        private void UpdateList()
        {
            Row r;
            int n = table1.RowModel.Rows.Count;
            for (int i = 0; i < n; i++)
            {
                r = table1.RowModel.Rows[i];
                if (r.Cells[0].Checked)
                {
                    // A non-numeric coordinate throws FormatException here; rows before it have
                    // already been written to list.
                    GroundPoint gp = new GroundPoint(double.Parse(r.Cells[3].Text), double.Parse(r.Cells[4].Text), double.Parse(r.Cells[5].Text));
                    gp.Id = (int)r.Cells[1].Data;
                    gp.Name = r.Cells[2].Text;
                    gp.Red = (byte)(decimal)r.Cells[6].Data;
                    gp.Green = (byte)(decimal)r.Cells[7].Data;
                    gp.Blue = (byte)(decimal)r.Cells[8].Data;
                    // An intensity that no longer follows from the R, G, B cells was edited by itself
                    if (gp.Intensity != (byte)(decimal)r.Cells[9].Data)
                        gp.Intensity = (byte)(decimal)r.Cells[9].Data;
                    // Writes to the point's original list position, not its table position, so
                    // sorting does not reorder list.
                    list[rows[i]] = gp;
                }
            }
        }

        private void RGB_PropertyChanged(object sender, CellEventArgs e)
        {
            if (SuspendChangeRGB) return;
            SuspendChangeRGB = true;
            Cell c = sender as Cell;
            // The cells hold decimals, so each value is unboxed as decimal before the int cast.
            Color color = Color.FromArgb(255, (int)(decimal)c.Row.Cells[6].Data, (int)(decimal)c.Row.Cells[7].Data, (int)(decimal)c.Row.Cells[8].Data);
            // Weighted sum of the channels, truncated by the uint cast: R 200, G 100, B 50 give
            // 59.8 + 58.7 + 5.7 = 124.2, so 124.
            uint intensity = (uint)((float)(decimal)c.Row.Cells[6].Data * 0.299 +
                                    (float)(decimal)c.Row.Cells[7].Data * 0.587 +
                                    (float)(decimal)c.Row.Cells[8].Data * 0.114);
            c.Row.Cells[9].Data = (decimal)intensity;
            // This write fires ColorCell_PropertyChanged, which returns at once because the guard
            // is set.
            c.Row.Cells[10].Data = color;
            c.Row.Cells[0].Checked = true;
            SuspendChangeRGB = false;
        }

        private void ColorCell_PropertyChanged(object sender, CellEventArgs e)
        {
            if (SuspendChangeRGB) return;
            SuspendChangeRGB = true;
            Cell c = sender as Cell;
            // Copies the picked color's channels into the R, G, B cells and derives intensity with
            // the same weights: pure red gives 255 × 0.299 = 76.245, so 76.
            Color color = (Color)c.Data;
            c.Row.Cells[6].Data = (decimal)color.R;
            c.Row.Cells[7].Data = (decimal)color.G;
            c.Row.Cells[8].Data = (decimal)color.B;
            c.Row.Cells[9].Data = (decimal)(uint)(color.R * 0.299 + color.G * 0.587 + color.B * 0.114);
            c.Row.Cells[0].Checked = true;
            SuspendChangeRGB = false;
        }
        #endregion

        #region USER INTERFACE
        private void Apply_Click(object sender, EventArgs e)
        {
            // On a parse error the form stays open with the table unchanged.
            if (!TryUpdateList("Apply")) return;
            // Hands the edits back to the caller's array or cloud (refilled, so that its bounding box follows)
            if (incomingCloud != null)
            {
                // list has as many points as the cloud had, or none if the user declined, in which
                // case incomingCloud is null and this branch is skipped.
                incomingCloud.Clear();
                incomingCloud.AddRange(list.ToArray());
            }
            else if (incomingArray != null)
                list.CopyTo(incomingArray);
            // A modal form closes when DialogResult is set; a modeless one needs the explicit
            // Close.
            DialogResult = DialogResult.OK;
            if (!Modal) Close();
        }

        private void Cancel_Click(object sender, EventArgs e)
        {
            // The typed edits are dropped; the caller's array or cloud is written only by Apply.
            DialogResult = DialogResult.Cancel;
            if (!Modal) Close();
        }

        private void SortAlphaCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Reading the table first keeps edits that InitializeTable would drop by rebuilding
            // rows from list.
            if (!TryUpdateList("Sort")) return;
            InitializeTable();
        }
        

        private void SettingPanel_MouseLeave(object sender, EventArgs e)
        {
            Point p = SettingPanel.PointToClient(Control.MousePosition);
            // MouseLeave also fires when the pointer moves onto a check box inside the panel; this
            // test keeps the panel open then.
            if (!SettingPanel.ClientRectangle.Contains(p))
                SettingPanel.Visible = false;
        }

        private void SettingButton_Click(object sender, EventArgs e)
        {
            // Brings the settings check boxes in line with the current column visibility before
            // the panel is shown.
            bool adjoiningRGB = false;
            bool redVisible = table1.ColumnModel.Columns[6].Visible;
            for (int i = 7; i < 11; i++)
                if (redVisible != table1.ColumnModel.Columns[i].Visible)
                    adjoiningRGB = true;
            // Indeterminate when the five color columns (6 to 10) differ in visibility; when they
            // agree the check box is left as it is.
            if (adjoiningRGB)
                ShowColorCheckBox.CheckState = CheckState.Indeterminate;
            showIdCheckBox.Checked = table1.ColumnModel.Columns[1].Visible;
            ShowModified.Checked = table1.ColumnModel.Columns[0].Visible;
            SettingPanel.Visible = true;
        }

        private void ShowColorCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // With ThreeState, a click goes Unchecked, Checked, Indeterminate, Unchecked.
            // Indeterminate stays only while the color columns are mixed; otherwise it turns into
            // the opposite of their state.
            switch (ShowColorCheckBox.CheckState)
            {
                case CheckState.Checked:
                    for (int i = 6; i < 11; i++)
                        table1.ColumnModel.Columns[i].Visible = true;
                    break;
                case CheckState.Indeterminate:
                    bool adjoiningRGB = false;
                    bool redVisible = table1.ColumnModel.Columns[6].Visible;
                    for (int i = 7; i < 11; i++)
                        if (redVisible != table1.ColumnModel.Columns[i].Visible)
                            adjoiningRGB = true;
                    // From Checked with all columns shown a click yields Indeterminate, set here
                    // to Unchecked, which re-enters this handler and hides them all.
                    if (!adjoiningRGB)
                        if (redVisible)
                            ShowColorCheckBox.CheckState = CheckState.Unchecked;
                        else
                            ShowColorCheckBox.CheckState = CheckState.Checked;
                    break;
                case CheckState.Unchecked:
                    for (int i = 6; i < 11; i++)
                        table1.ColumnModel.Columns[i].Visible = false;
                    break;
                default:
                    break;
            }
        }

        private void showIdCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            table1.ColumnModel.Columns[1].Visible = showIdCheckBox.Checked;
        }

        private void ReadOnlyCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Read-only turns off cell editing and Apply; unchecking restores editing by double
            // click or by single click on a selected cell.
            if (ReadOnly)
            {
                Apply.Enabled = false;
                table1.EditStartAction = Tables.Editors.EditStartAction.None;
            }
            else
            {
                Apply.Enabled = true;
                table1.EditStartAction = Tables.Editors.EditStartAction.DoubleClick | Tables.Editors.EditStartAction.SingleClickSelected;
            }
        }

        private void ShowModified_CheckedChanged(object sender, EventArgs e)
        {
            // The designer hides this column at start.
            table1.ColumnModel.Columns[0].Visible = ShowModified.Checked;
        }

        private void ExportButton_Click(object sender, EventArgs e)
        {
            // Writes the X, Y, Z cell text of every row, tab separated, in table order, including
            // edits not yet applied.
            if (saveFileDialog.ShowDialog() != DialogResult.OK) return;
            StreamWriter write = new StreamWriter(saveFileDialog.FileName);
            Row r;
            int n = table1.RowModel.Rows.Count;
            for (int i = 0; i < n; i++)
            {
                r = table1.RowModel.Rows[i];
                write.WriteLine(r.Cells[3].Text + "\t" + r.Cells[4].Text + "\t" + r.Cells[5].Text);
            }
            write.Close();
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout; the column order added here is the cell index order used by every
        /// handler, and Cancel is the form's CancelButton, so Escape triggers it.
        /// </summary>
        private void InitializeComponent()
        {
            Row row1 = new Row();
            this.table1 = new Table();
            this.columnModel1 = new ColumnModel();
            this.ModifiedColumn = new CheckBoxColumn();
            this.IdColumn = new NumberColumn();
            this.NameColumn = new TextColumn();
            this.XColumn = new TextColumn();
            this.YColumn = new TextColumn();
            this.ZColumn = new TextColumn();
            this.RColumn = new NumberColumn();
            this.GColumn = new NumberColumn();
            this.BColumn = new NumberColumn();
            this.IntensityColumn = new NumberColumn();
            this.colorColumn = new ColorColumn();
            this.rowModel1 = new RowModel();
            this.Cancel = new Button();
            this.Apply = new Button();
            this.SettingButton = new Button();
            this.SettingPanel = new Panel();
            this.showIdCheckBox = new CheckBox();
            this.ShowModified = new CheckBox();
            this.ReadOnlyCheckBox = new CheckBox();
            this.SortAlphaCheckBox = new CheckBox();
            this.ShowColorCheckBox = new CheckBox();
            this.ExportButton = new Button();
            this.saveFileDialog = new SaveFileDialog();
            ((ISupportInitialize)(this.table1)).BeginInit();
            this.SettingPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // table1
            // 
            this.table1.AlternatingRowColor = Color.WhiteSmoke;
            this.table1.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.table1.ColumnModel = this.columnModel1;
            this.table1.CustomEditKey = Keys.None;
            this.table1.GridLines = GridLines.Both;
            this.table1.Location = new Point(12, 12);
            this.table1.Name = "table1";
            this.table1.RowModel = this.rowModel1;
            this.table1.Size = new Size(760, 511);
            this.table1.SortedColumnBackColor = Color.Transparent;
            this.table1.TabIndex = 0;
            this.table1.Text = "table1";
            this.table1.ToolTipAutoPopDelay = 500;
            this.table1.ToolTipInitialDelay = 500;
            this.table1.ToolTipShowAlways = true;
            // 
            // columnModel1
            // 
            this.columnModel1.Columns.AddRange(new Column[] {
            this.ModifiedColumn,
            this.IdColumn,
            this.NameColumn,
            this.XColumn,
            this.YColumn,
            this.ZColumn,
            this.RColumn,
            this.GColumn,
            this.BColumn,
            this.IntensityColumn,
            this.colorColumn});
            // 
            // ModifiedColumn
            // 
            this.ModifiedColumn.Alignment = ColumnAlignment.Center;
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
            this.NameColumn.ToolTipText = "Name";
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
            // ZColumn
            // 
            this.ZColumn.Text = "Z";
            this.ZColumn.ToolTipText = "Z coordinate";
            // 
            // RColumn
            // 
            this.RColumn.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.RColumn.Text = "Red";
            this.RColumn.ToolTipText = "Red Channel Intensity";
            this.RColumn.Width = 45;
            // 
            // GColumn
            // 
            this.GColumn.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.GColumn.Text = "Green";
            this.GColumn.ToolTipText = "Green Channel Intensity";
            this.GColumn.Width = 45;
            // 
            // BColumn
            // 
            this.BColumn.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.BColumn.Text = "Blue";
            this.BColumn.ToolTipText = "Blue Channel Intensity";
            this.BColumn.Width = 45;
            // 
            // IntensityColumn
            // 
            this.IntensityColumn.Text = "Intensity";
            this.IntensityColumn.ToolTipText = "Intensity";
            this.IntensityColumn.Width = 45;
            // 
            // colorColumn
            // 
            this.colorColumn.Text = "Color";
            this.colorColumn.ToolTipText = "Color";
            // 
            // rowModel1
            // 
            this.rowModel1.Rows.AddRange(new Row[] {
            row1});
            // 
            // Cancel
            // 
            this.Cancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.Cancel.DialogResult = DialogResult.Cancel;
            this.Cancel.Location = new Point(697, 529);
            this.Cancel.Name = "Cancel";
            this.Cancel.Size = new Size(75, 23);
            this.Cancel.TabIndex = 1;
            this.Cancel.Text = "Cancel";
            this.Cancel.UseVisualStyleBackColor = true;
            this.Cancel.Click += new EventHandler(this.Cancel_Click);
            // 
            // Apply
            // 
            this.Apply.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.Apply.Location = new Point(616, 529);
            this.Apply.Name = "Apply";
            this.Apply.Size = new Size(75, 23);
            this.Apply.TabIndex = 2;
            this.Apply.Text = "Apply";
            this.Apply.UseVisualStyleBackColor = true;
            this.Apply.Click += new EventHandler(this.Apply_Click);
            // 
            // SettingButton
            // 
            this.SettingButton.BackColor = Color.Beige;
            this.SettingButton.FlatStyle = FlatStyle.Flat;
            this.SettingButton.Location = new Point(13, 528);
            this.SettingButton.Name = "SettingButton";
            this.SettingButton.Size = new Size(150, 23);
            this.SettingButton.TabIndex = 3;
            this.SettingButton.Text = "Settings...";
            this.SettingButton.UseVisualStyleBackColor = true;
            this.SettingButton.Click += new EventHandler(this.SettingButton_Click);
            // 
            // SettingPanel
            // 
            this.SettingPanel.BorderStyle = BorderStyle.FixedSingle;
            this.SettingPanel.Controls.Add(this.showIdCheckBox);
            this.SettingPanel.Controls.Add(this.ShowModified);
            this.SettingPanel.Controls.Add(this.ReadOnlyCheckBox);
            this.SettingPanel.Controls.Add(this.SortAlphaCheckBox);
            this.SettingPanel.Controls.Add(this.ShowColorCheckBox);
            this.SettingPanel.Location = new Point(170, 395);
            this.SettingPanel.Name = "SettingPanel";
            this.SettingPanel.Size = new Size(161, 157);
            this.SettingPanel.TabIndex = 4;
            this.SettingPanel.Visible = false;
            this.SettingPanel.MouseLeave += new EventHandler(this.SettingPanel_MouseLeave);
            // 
            // showIdCheckBox
            // 
            this.showIdCheckBox.AutoSize = true;
            this.showIdCheckBox.Location = new Point(7, 69);
            this.showIdCheckBox.Margin = new Padding(7);
            this.showIdCheckBox.Name = "showIdCheckBox";
            this.showIdCheckBox.Size = new Size(65, 17);
            this.showIdCheckBox.TabIndex = 0;
            this.showIdCheckBox.Text = "Show Id";
            this.showIdCheckBox.UseVisualStyleBackColor = true;
            this.showIdCheckBox.Checked = true;
            this.showIdCheckBox.CheckedChanged += new EventHandler(this.showIdCheckBox_CheckedChanged);
            // 
            // ShowModified
            // 
            this.ShowModified.AutoSize = true;
            this.ShowModified.Location = new Point(7, 100);
            this.ShowModified.Margin = new Padding(7);
            this.ShowModified.Name = "ShowModified";
            this.ShowModified.Size = new Size(147, 17);
            this.ShowModified.TabIndex = 0;
            this.ShowModified.Text = "Show Modified Checkbox";
            this.ShowModified.UseVisualStyleBackColor = true;
            this.ShowModified.CheckedChanged += new EventHandler(this.ShowModified_CheckedChanged);
            // 
            // ReadOnlyCheckBox
            // 
            this.ReadOnlyCheckBox.AutoSize = true;
            this.ReadOnlyCheckBox.Location = new Point(7, 131);
            this.ReadOnlyCheckBox.Margin = new Padding(7);
            this.ReadOnlyCheckBox.Name = "ReadOnlyCheckBox";
            this.ReadOnlyCheckBox.Size = new Size(76, 17);
            this.ReadOnlyCheckBox.TabIndex = 0;
            this.ReadOnlyCheckBox.Text = "Read Only";
            this.ReadOnlyCheckBox.UseVisualStyleBackColor = true;
            this.ReadOnlyCheckBox.CheckedChanged += new EventHandler(this.ReadOnlyCheckBox_CheckedChanged);
            // 
            // SortAlphaCheckBox
            // 
            this.SortAlphaCheckBox.AutoSize = true;
            this.SortAlphaCheckBox.Location = new Point(7, 7);
            this.SortAlphaCheckBox.Margin = new Padding(7);
            this.SortAlphaCheckBox.Name = "SortAlphaCheckBox";
            this.SortAlphaCheckBox.Size = new Size(144, 17);
            this.SortAlphaCheckBox.TabIndex = 0;
            this.SortAlphaCheckBox.Text = "Sort Name Alphabetically";
            this.SortAlphaCheckBox.UseVisualStyleBackColor = true;
            this.SortAlphaCheckBox.CheckedChanged += new EventHandler(this.SortAlphaCheckBox_CheckedChanged);
            // 
            // ShowColorCheckBox
            // 
            this.ShowColorCheckBox.AutoSize = true;
            this.ShowColorCheckBox.Location = new Point(7, 38);
            this.ShowColorCheckBox.Margin = new Padding(7);
            this.ShowColorCheckBox.Name = "ShowColorCheckBox";
            this.ShowColorCheckBox.Size = new Size(101, 17);
            this.ShowColorCheckBox.TabIndex = 0;
            this.ShowColorCheckBox.Text = "Show Color Info";
            this.ShowColorCheckBox.ThreeState = true;
            this.ShowColorCheckBox.UseVisualStyleBackColor = true;
            this.ShowColorCheckBox.CheckState = CheckState.Checked;
            this.ShowColorCheckBox.CheckStateChanged += new EventHandler(this.ShowColorCheckBox_CheckedChanged);
            // 
            // ExportButton
            // 
            this.ExportButton.Location = new Point(170, 529);
            this.ExportButton.Name = "ExportButton";
            this.ExportButton.Size = new Size(75, 23);
            this.ExportButton.TabIndex = 5;
            this.ExportButton.Text = "Export...";
            this.ExportButton.UseVisualStyleBackColor = true;
            this.ExportButton.Click += new EventHandler(this.ExportButton_Click);
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.Filter = "Text file|*.txt|Ascii File|*.asc|Tutti i file|*.*";
            // 
            // GroundPointList
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.Cancel;
            this.ClientSize = new Size(784, 564);
            this.Controls.Add(this.SettingPanel);
            this.Controls.Add(this.SettingButton);
            this.Controls.Add(this.Apply);
            this.Controls.Add(this.Cancel);
            this.Controls.Add(this.table1);
            this.Controls.Add(this.ExportButton);
            this.Name = "GroundPointList";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Ground Point List: ";
            ((ISupportInitialize)(this.table1)).EndInit();
            this.SettingPanel.ResumeLayout(false);
            this.SettingPanel.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
