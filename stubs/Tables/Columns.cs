/*
 * Stand-in for an outside WinForms table control: the column model. Each Column becomes one
 * DataGridView column of the Table and decides what its cells show and where a user edit is kept:
 * TextColumn in Cell.Text, NumberColumn a decimal in Cell.Data, CheckBoxColumn in Cell.Checked,
 * ColorColumn a Color in Cell.Data. Any change of a column or of the list refreshes the Table.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Tables.Models
{
    public enum GridLines
    {
        None,
        Columns,
        Rows,
        Both
    }

    public enum ColumnAlignment
    {
        Left,
        Center,
        Right
    }

    public class ColumnModel : TableModel
    {
        public ColumnModel()
        {
            Columns = new ModelCollection<Column>(this);
        }

        public ModelCollection<Column> Columns { get; }
    }

    public abstract class Column : ModelItem
    {
        string text, toolTipText;
        bool visible = true;
        int width = 75;
        ColumnAlignment alignment;

        public string Text { get => text; set { text = value; Model?.OnChanged(); } }
        public string ToolTipText { get => toolTipText; set { toolTipText = value; Model?.OnChanged(); } }
        public bool Visible { get => visible; set { visible = value; Model?.OnChanged(); } }
        public int Width { get => width; set { width = value; Model?.OnChanged(); } }
        public ColumnAlignment Alignment { get => alignment; set { alignment = value; Model?.OnChanged(); } }

        internal DataGridViewColumn ToGridColumn()
        {
            DataGridViewColumn column = NewGridColumn();
            column.HeaderText = text;
            column.ToolTipText = toolTipText;
            column.Visible = visible;
            column.Width = width;
            column.SortMode = DataGridViewColumnSortMode.NotSortable;
            column.DefaultCellStyle.Alignment = alignment == ColumnAlignment.Center ? DataGridViewContentAlignment.MiddleCenter
                : alignment == ColumnAlignment.Right ? DataGridViewContentAlignment.MiddleRight : DataGridViewContentAlignment.MiddleLeft;
            return column;
        }

        internal virtual DataGridViewColumn NewGridColumn() => new DataGridViewTextBoxColumn();

        /// <summary>The value the grid shows for the cell.</summary>
        internal virtual object Display(Cell cell) => Convert.ToString(cell.Data ?? cell.Text);

        /// <summary>Keeps a value the user entered in the cell; an entry that does not parse is dropped.</summary>
        internal abstract void Store(Cell cell, object value);
    }

    public class TextColumn : Column
    {
        public TextColumn()
        {
        }

        public TextColumn(string text)
        {
            Text = text;
        }

        internal override object Display(Cell cell) => cell.Text ?? Convert.ToString(cell.Data);

        internal override void Store(Cell cell, object value) => cell.Text = Convert.ToString(value);
    }

    public class NumberColumn : Column
    {
        public decimal Maximum { get; set; } = decimal.MaxValue;

        internal override void Store(Cell cell, object value)
        {
            if (decimal.TryParse(Convert.ToString(value), out decimal number))
                cell.Data = Math.Min(number, Maximum);
        }
    }

    public class CheckBoxColumn : Column
    {
        internal override DataGridViewColumn NewGridColumn() => new DataGridViewCheckBoxColumn();

        internal override object Display(Cell cell) => cell.Checked;

        internal override void Store(Cell cell, object value) => cell.Checked = true.Equals(value);
    }

    public class ColorColumn : Column
    {
        internal override object Display(Cell cell) => cell.Data is Color color ? ColorTranslator.ToHtml(color) : null;

        internal override void Store(Cell cell, object value)
        {
            if (value is Color color)
            {
                cell.Data = color;
                return;
            }
            try
            {
                cell.Data = ColorTranslator.FromHtml(Convert.ToString(value));
            }
            catch (Exception)
            {
            }
        }
    }
}
