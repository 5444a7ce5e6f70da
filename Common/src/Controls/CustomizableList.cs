/*
 * Holds one named list for a customisable list control: the full items, the items on offer, the
 * chosen items and the chosen indices. Every property hands out and replaces the stored reference
 * directly. None keeps the collections in step with each other, so a caller that changes one must
 * update the others itself.
 */
using System.Collections;

namespace Common.Controls
{
    public class CustomizableList
    {
        private ArrayList items;
        private ArrayList availableItems;
        private ArrayList selectedItems;
        private int[] selectedIndices;
        private string name;

        public ArrayList Items
        {
            get
            {
                return items;
            }
            set
            {
                items = value;
            }
        }

        public ArrayList AvailableItems
        {
            get
            {
                return availableItems;
            }
            set
            {
                availableItems = value;
            }
        }

        public ArrayList SelectedItems
        {
            get
            {
                return selectedItems;
            }
            set
            {
                selectedItems = value;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public int[] SelectedIndices
        {
            get { return selectedIndices; }
            set { selectedIndices = value; }
        }

        /// <summary>
        /// Keeps the passed list itself rather than a copy, and starts SelectedItems empty.
        /// AvailableItems and SelectedIndices stay null until they are set.
        /// </summary>
        public CustomizableList(ArrayList items, string name)
        {
            this.name = name;
            this.items = items;
            selectedItems = new ArrayList();
        }
    }
}
