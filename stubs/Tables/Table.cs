/*
 * Stand-in for an outside WinForms table control, built on a DataGridView in virtual mode: one grid
 * column per Column of the ColumnModel and one grid line per Row of the RowModel, whose values are
 * read from the cells when painted. It follows every change of either model, and a user edit is
 * kept in the Cell through its Column (which raises the cell's PropertyChanged). Editing is refused
 * when EditStartAction is None, on cells that are not Editable and under columns a row lacks.
 * The other appearance settings are kept or passed to the grid, and change nothing else.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Tables.Editors;

namespace Tables.Models
{
    public class Table : Control, ISupportInitialize
    {
        readonly DataGridView grid = new DataGridView
        {
            Dock = DockStyle.Fill,
            VirtualMode = true,
            AllowUserToAddRows = false,
            AllowUserToDeleteRows = false,
            RowHeadersVisible = false
        };
        ColumnModel columnModel;
        RowModel rowModel;
        EditStartAction editStartAction;
        bool initializing, columnsChanged;

        public Table()
        {
            Controls.Add(grid);
            EditStartAction = EditStartAction.DoubleClick;
            grid.CellValueNeeded += (s, e) =>
            {
                Cell cell = CellAt(e.RowIndex, e.ColumnIndex);
                if (cell != null) e.Value = columnModel.Columns[e.ColumnIndex].Display(cell);
            };
            grid.CellValuePushed += (s, e) =>
            {
                Cell cell = CellAt(e.RowIndex, e.ColumnIndex);
                if (cell != null && cell.Editable) columnModel.Columns[e.ColumnIndex].Store(cell, e.Value);
            };
            grid.CellBeginEdit += (s, e) => e.Cancel = CellAt(e.RowIndex, e.ColumnIndex)?.Editable != true;
            grid.CellDoubleClick += (s, e) =>
            {
                if ((editStartAction & EditStartAction.DoubleClick) != 0 && e.RowIndex >= 0) grid.BeginEdit(true);
            };
            grid.CellFormatting += (s, e) =>
            {
                if (CellAt(e.RowIndex, e.ColumnIndex)?.Data is Color color) e.CellStyle.BackColor = e.CellStyle.SelectionBackColor = color;
            };
        }

        public ColumnModel ColumnModel
        {
            get => columnModel;
            set
            {
                if (columnModel != null) columnModel.Changed -= ColumnsChanged;
                columnModel = value;
                if (value != null) value.Changed += ColumnsChanged;
                ColumnsChanged(this, EventArgs.Empty);
            }
        }

        public RowModel RowModel
        {
            get => rowModel;
            set
            {
                if (rowModel != null) rowModel.Changed -= RowsChanged;
                rowModel = value;
                if (value != null) value.Changed += RowsChanged;
                RowsChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>None makes the table read-only; SingleClick starts editing on entering a cell.</summary>
        public EditStartAction EditStartAction
        {
            get => editStartAction;
            set
            {
                editStartAction = value;
                grid.ReadOnly = value == EditStartAction.None;
                grid.EditMode = (value & EditStartAction.SingleClick) != 0 ? DataGridViewEditMode.EditOnEnter : DataGridViewEditMode.EditOnKeystrokeOrF2;
            }
        }

        public Color AlternatingRowColor { get => grid.AlternatingRowsDefaultCellStyle.BackColor; set => grid.AlternatingRowsDefaultCellStyle.BackColor = value; }
        public Color GridColor { get => grid.GridColor; set => grid.GridColor = value; }
        public bool FullRowSelect
        {
            get => grid.SelectionMode == DataGridViewSelectionMode.FullRowSelect;
            set => grid.SelectionMode = value ? DataGridViewSelectionMode.FullRowSelect : DataGridViewSelectionMode.RowHeaderSelect;
        }
        public GridLines GridLines
        {
            get => grid.CellBorderStyle == DataGridViewCellBorderStyle.None ? GridLines.None
                : grid.CellBorderStyle == DataGridViewCellBorderStyle.SingleVertical ? GridLines.Columns
                : grid.CellBorderStyle == DataGridViewCellBorderStyle.SingleHorizontal ? GridLines.Rows : GridLines.Both;
            set => grid.CellBorderStyle = value == GridLines.None ? DataGridViewCellBorderStyle.None
                : value == GridLines.Columns ? DataGridViewCellBorderStyle.SingleVertical
                : value == GridLines.Rows ? DataGridViewCellBorderStyle.SingleHorizontal : DataGridViewCellBorderStyle.Single;
        }
        public Keys CustomEditKey { get; set; }
        public Color SortedColumnBackColor { get; set; }
        public int ToolTipAutoPopDelay { get; set; }
        public int ToolTipInitialDelay { get; set; }
        public bool ToolTipShowAlways { get; set; }
        public bool EnableHeaderContextMenu { get; set; }
        public ColumnHeaderStyle HeaderStyle { get; set; }

        public void BeginInit()
        {
            initializing = true;
        }

        public void EndInit()
        {
            initializing = false;
            Sync();
        }

        Cell CellAt(int row, int column)
        {
            if (rowModel == null || row < 0 || row >= rowModel.Rows.Count) return null;
            CellCollection cells = rowModel.Rows[row].Cells;
            return column >= 0 && column < cells.Count ? cells[column] : null;
        }

        void ColumnsChanged(object sender, EventArgs e)
        {
            columnsChanged = true;
            Sync();
        }

        void RowsChanged(object sender, EventArgs e) => Sync();

        void Sync()
        {
            if (initializing) return;
            if (columnsChanged)
            {
                columnsChanged = false;
                grid.CurrentCell = null;
                grid.Columns.Clear();
                if (columnModel != null)
                    foreach (Column column in columnModel.Columns) grid.Columns.Add(column.ToGridColumn());
            }
            int count = grid.ColumnCount == 0 || rowModel == null ? 0 : rowModel.Rows.Count;
            if (grid.RowCount != count) grid.RowCount = count;
            grid.Invalidate();
        }
    }
}
