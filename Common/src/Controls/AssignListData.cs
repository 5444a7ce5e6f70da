/*
 * Holds the data for linking a set of named objects to the items each one can choose from, using
 * parallel arrays that are all indexed by object. For each object the arrays hold its name, the
 * items available to it, the items chosen so far, and the position of each chosen item in the
 * available list. The three-argument constructor fills the chosen items and positions by matching
 * the chosen names against the available names.
 */
using System;
using System.Collections;

namespace Common.Controls
{
    /// <summary>
    /// Because this is a struct, assigning it copies only the array references, so every copy reads
    /// and changes the same arrays.
    /// </summary>
    public struct AssignListData
    {
        /// <summary>
        ///  This is basically useless for now
        /// </summary>
        int selectedIndex;
        /// <summary>
        ///  This are the main objects. In the location dialog system they are calles"Location 1", ... etc
        /// </summary>
        string[] objects;
        /// <summary>
        /// The items that you can select for each object
        /// </summary>
        ArrayList[] items;
        /// <summary>
        /// For each object, the list of items that have been selected so far
        /// </summary>
        ArrayList[] selectedItems;
        /// <summary>
        /// For each object, the corresponding index in "SelectedItems"
        /// </summary>
        ArrayList[] selectedItemsIndices;
        /// <summary>
        /// Gets the objects.
        /// </summary>
        /// <value>The objects.</value>
        public string[] Objects
        {
            get { return objects; }
            set { objects = value; }
        }
        public int NumberObjects
        {
            // Reads the length of objects, so it throws on a default-constructed value, whose
            // arrays are all null.
            get { return objects.Length; }
        }
        /// <summary>
        /// Gets the items.
        /// </summary>
        /// <value>The items.</value>
        public ArrayList[] Items
        {
            get { return items; }
            set { items = value; }
        }
        /// <summary>
        /// Gets the selected items.
        /// </summary>
        /// <value>The selected items.</value>
        public ArrayList[] SelectedItems
        {
            get { return selectedItems; }
            set { selectedItems = value; }
        }
        /// <summary>
        /// Gets the selected items indices.
        /// </summary>
        /// <value>The selected items indices.</value>
        public ArrayList[] SelectedItemsIndices
        {
            get { return selectedItemsIndices; }
            set { selectedItemsIndices = value; }
        }
        public int SelectedIndex
        {
            get { return selectedIndex; }
            set { selectedIndex = value; }
        }


        /// <summary>
        /// Builds data for a single object. The item names are copied into a new ArrayList, so
        /// later changes to the passed array are not seen here.
        /// </summary>
        public AssignListData(string Object, string[] items)
        {           
            selectedIndex = 0;   
            objects = new string[1];
            objects[0] = Object;
            this.items = new ArrayList[1];
            this.items[0] = new ArrayList(items);
            selectedItems = new ArrayList[1] { new ArrayList() };
            selectedItemsIndices = new ArrayList[1] { new ArrayList() };

        }
        /// <summary>
        /// Initializes a new instance of the <see cref="AssignListData"/> struct
        /// from an array of objects, and an array of arraylists, which contain the available items for that object.
        /// </summary>
        /// <param name="objectsData">The objects data: an array containing the objects names</param>
        /// <param name="itemsData">The items data: an array of arraylists, which contains the available items for each object</param>
        public AssignListData(string[] objectsData, ArrayList[] itemsData)
        {
            selectedIndex  = 0;  
            // The passed arrays are stored by reference, not copied. The per-object selection
            // arrays are sized from objectsData, so itemsData needs at least as many entries
            // before anything indexes it by object.
            int numberObjects = objectsData.Length;
            objects = objectsData;
            items = itemsData; 
            selectedItems = new ArrayList[numberObjects];
            selectedItemsIndices = new ArrayList[numberObjects]; 
            for (int i=0;i<numberObjects;i++)
            {

                selectedItems[i] = new ArrayList();
                selectedItemsIndices[i] = new ArrayList();
            }
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="AssignListData"/> struct
        /// from an array of objects, and an array of arraylists, which contain the available items for that object.
        /// </summary>
        /// <param name="objectsData">The objects data: an array containing the objects names</param>
        /// <param name="itemsData">The items data: an array of arraylists, which contains the available items for each object</param>
        public AssignListData(string[] objectsData, ArrayList[] itemsData, ArrayList[] selectedItemsData)
        {
            selectedIndex = 0;
            int numberObjects = objectsData.Length;
            objects = objectsData;
            items = itemsData;
            selectedItems = new ArrayList[numberObjects];
            selectedItemsIndices = new ArrayList[numberObjects];           
            for (int i = 0; i < numberObjects; i++)
            {
                selectedItems[i] = new ArrayList();
                selectedItemsIndices[i] = new ArrayList();
            }
            // For each object, every chosen entry is compared by string value against every
            // available item, and each match records the item and its position k. Example: items
            // {"A","B","C"} with chosen {"C","A"} give selectedItems {"C","A"} and indices {2,0}.
            // A chosen entry with no match is dropped, and one that matches two equal items is
            // recorded twice.
            for (int i = 0; i < numberObjects; i++)
            {
                // selectedItemsData must have a non-null entry for every object index, just as
                // itemsData must.
                int selectedCount = selectedItemsData[i].Count;
                int itemsCount = itemsData[i].Count;
                for (int j = 0; j < selectedCount; j++)
                {
                    for (int k = 0; k < itemsCount; k++)
                    {
                        if (itemsData[i][k] as string == selectedItemsData[i][j] as string)
                        {
                            selectedItems[i].Add(selectedItemsData[i][j]);
                            selectedItemsIndices[i].Add(k);
                        }
                    }
                }
            }
        }

    }
}
