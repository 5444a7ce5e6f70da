/*
 * Stand-in for an outside WinForms table control: the row model. A Row holds its cells in column
 * order (cell i under column i) and a Cell holds a text, a value of any type and a check mark.
 * Every set of Text, Data or Checked raises the cell's PropertyChanged and refreshes the Table.
 */
using System;
using System.Collections;
using Tables.Events;

namespace Tables.Models
{
    public class RowModel : TableModel
    {
        public RowModel()
        {
            Rows = new ModelCollection<Row>(this);
        }

        public ModelCollection<Row> Rows { get; }
    }

    public class Row : ModelItem
    {
        public Row()
        {
            Cells = new CellCollection(this);
        }

        public Row(Cell[] cells) : this()
        {
            foreach (Cell cell in cells) Cells.Add(cell);
        }

        public Row(string[] texts) : this()
        {
            foreach (string text in texts) Cells.Add(new Cell(text));
        }

        public CellCollection Cells { get; }
    }

    public class CellCollection : CollectionBase
    {
        readonly Row row;

        internal CellCollection(Row row)
        {
            this.row = row;
        }

        public Cell this[int index] => (Cell)List[index];

        public void Add(Cell cell) => List.Add(cell);

        protected override void OnInsertComplete(int index, object value)
        {
            ((Cell)value).Row = row;
            row.Model?.OnChanged();
        }
    }

    public class Cell
    {
        string text;
        object data;
        bool isChecked;

        public Cell(string text)
        {
            this.text = text;
        }

        /// <summary>Keeps data as given; a bool also sets Checked.</summary>
        public Cell(object data)
        {
            this.data = data;
            if (data is bool b) isChecked = b;
        }

        public bool Editable { get; set; } = true;

        public Row Row { get; internal set; }

        public string Text { get => text; set { text = value; OnPropertyChanged(); } }

        public object Data { get => data; set { data = value; OnPropertyChanged(); } }

        public bool Checked { get => isChecked; set { isChecked = value; OnPropertyChanged(); } }

        public event CellEventHandler PropertyChanged;

        void OnPropertyChanged()
        {
            PropertyChanged?.Invoke(this, new CellEventArgs());
            Row?.Model?.OnChanged();
        }
    }
}
