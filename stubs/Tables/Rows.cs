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
    public class RowModel
    {
        public RowModel()
        {
            Rows = new RowCollection(this);
        }

        public RowCollection Rows { get; }

        internal event EventHandler Changed;

        internal void OnChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class RowCollection : CollectionBase
    {
        readonly RowModel model;

        internal RowCollection(RowModel model)
        {
            this.model = model;
        }

        public Row this[int index] => (Row)List[index];

        public void Add(Row row) => List.Add(row);

        public void AddRange(Row[] rows)
        {
            foreach (Row row in rows) Add(row);
        }

        protected override void OnInsertComplete(int index, object value)
        {
            ((Row)value).Model = model;
            model.OnChanged();
        }

        protected override void OnRemoveComplete(int index, object value) => model.OnChanged();

        protected override void OnClearComplete() => model.OnChanged();
    }

    public class Row
    {
        internal RowModel Model;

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
