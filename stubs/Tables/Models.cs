/*
 * Stand-in for an outside WinForms table control: what the column model and the row model share.
 * A model holds its items (columns or rows) in a CollectionBase; adding, removing or clearing
 * items, or a change inside one, raises the model's Changed, which refreshes the Table.
 */
using System;
using System.Collections;

namespace Tables.Models
{
    public abstract class TableModel
    {
        internal event EventHandler Changed;

        internal void OnChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>An item of a model (a Column or a Row), which knows the model it belongs to.</summary>
    public abstract class ModelItem
    {
        internal TableModel Model;
    }

    public class ModelCollection<T> : CollectionBase where T : ModelItem
    {
        readonly TableModel model;

        internal ModelCollection(TableModel model)
        {
            this.model = model;
        }

        public T this[int index] => (T)List[index];

        public void Add(T item) => List.Add(item);

        public void AddRange(T[] items)
        {
            foreach (T item in items) Add(item);
        }

        protected override void OnInsertComplete(int index, object value)
        {
            ((T)value).Model = model;
            model.OnChanged();
        }

        protected override void OnRemoveComplete(int index, object value) => model.OnChanged();

        protected override void OnClearComplete() => model.OnChanged();
    }
}
