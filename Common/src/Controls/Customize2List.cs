/*
 * Lets the user build an ordered subset from a list of candidate objects. Two list boxes hold the
 * available and current entries, and buttons move the selected entries across, move all of them,
 * or reorder the current list. Each entry is wrapped in a ListItem that remembers its position in
 * the list given to AvailableItems, so IndicesOfSelected can report the chosen entries as those
 * original positions, in on-screen order. UpdateChildControls recomputes the layout from the
 * control size, and UpdateButtons refreshes the enabled buttons after each change.
 * AvailableItems must be set before CurrentItems, because the latter only moves entries that are
 * already available.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Common.Controls
{
    public class Customize2List : UserControl
    {
        private ListBox availableItemsListBox;
        private ListBox currentItemsListBox;
        private Button addButton;
        private Button removeButton;
        private Button moveUpButton;
        private Button moveDownButton;
        private GroupBox groupBox1;
        private Label label3;
        private Label label2;
        private Button removeAllButton;
        private Button addAllButton;

        #region properties

        /// <summary>
        /// Hides the base property, so that setting it through this type lays out the children
        /// again. Resizes made through a Control reference are caught by the Resize handler
        /// instead.
        /// </summary>
        public new int Width
        {
            get { return base.Width; }
            set
            {
                base.Width = value;
                UpdateChildControls();
            }
        }
        public new int Height
        {
            get { return base.Height; }
            set
            {
                base.Height = value;
                UpdateChildControls();
            }
        }
        public new Size Size
        {
            get { return base.Size; }
            set
            {
                base.Size = value;
                UpdateChildControls();
            }
        }
        /// <summary>
        /// Gets an array ids of the selected ListItems
        /// </summary>
        /// <value>The indices of selected.</value>
        [Browsable(false)]
        public int[] IndicesOfSelected
        {
            // Example: with AvailableItems set to {a, b, c} and the current list showing c then a,
            // this returns {2, 0}.
            get { return GetCurrentIds(); }
        }
        [Category("Labels")]
        [DefaultValueAttribute("Customizable Items")]
        public string GroupBoxString
        {
            get { return groupBox1.Text; }
            set { groupBox1.Text = value; }
        }
        [Category("Labels")]
        [DefaultValueAttribute("Available Items:")]
        public string LeftListString
        {
            get { return label2.Text; }
            set { label2.Text = value; }
        }
        [Category("Labels")]
        [DefaultValueAttribute("Current Items:")]
        public string RightListString
        {
            get { return label3.Text; }
            set { label3.Text = value; }
        }
        [Category("Behavior")]
        [DefaultValueAttribute("true")]
        public bool MoveUpDownVisible
        {
            get { return moveUpButton.Visible; }
            set
            {
                // The move-up/move-down pair and the add-all/remove-all pair share the column at x
                // 479. The control is therefore widened or narrowed by 78 only when the other pair
                // is hidden, that is, when the column itself appears or disappears.
                if (value == moveUpButton.Visible)
                    return;
                if (value == true)
                {
                    if (AddRemoveAllVisible == false)
                    {
                        Width += 78;
                        UpdateChildControls();
                    }
                    moveUpButton.Visible = true;
                    moveDownButton.Visible = true;
                }
                else
                {
                    if (AddRemoveAllVisible == false)
                    {
                        Width -= 78;
                        UpdateChildControls();
                    }
                    moveUpButton.Visible = false;
                    moveDownButton.Visible = false;


                }
                UpdateChildControls();
            }
        }
        [Category("Behavior")]
        [DefaultValueAttribute("false")]
        public bool AddRemoveAllVisible
        {
            get { return addAllButton.Visible; }
            set
            {
                if (value == addAllButton.Visible)
                    return;
                if (value == true)
                {
                    if (MoveUpDownVisible == false)
                    {
                        Width += 78;
                        UpdateChildControls();
                    }
                    addAllButton.Visible = true;
                    removeAllButton.Visible = true;
                }
                else
                {
                    if (MoveUpDownVisible == false)
                    {
                        Width -= 78;
                        UpdateChildControls();
                    }
                    addAllButton.Visible = false;
                    removeAllButton.Visible = false;
                }
            }
        }
        [Category("Behavior")]
        [DefaultValueAttribute(SelectionMode.One)]
        public SelectionMode SelectionMode
        {
            get { return availableItemsListBox.SelectionMode; }
            set
            {
                availableItemsListBox.SelectionMode = value;
                currentItemsListBox.SelectionMode = value;
                // In None mode no entry can be selected, so the buttons are refreshed straight
                // away.
                if (SelectionMode == SelectionMode.None)
                    UpdateButtons();
            }
        }
        [Category("Behavior")]
        [DefaultValueAttribute(false)]
        public bool Sorted
        {
            // Sorting changes only the display order. Each entry keeps the Id it got from its
            // position in the list passed to AvailableItems.
            get { return availableItemsListBox.Sorted; }
            set { availableItemsListBox.Sorted = value; }
        }
        [Category("Items")]
        public ArrayList AvailableItems
        {
            // Returns a new ArrayList of the wrapped objects, so changing the returned list does
            // not change the list box.
            get { return GetAvailableItems(); }
            set { SetAvailableItems(value); }
        }
        [Category("Items")]
        public ArrayList CurrentItems
        {
            get { return GetCurrentItems(); }
            set { SetCurrentItems(value); }
        }

        #endregion
        #region private methods
        private ArrayList GetAvailableItems()
        {
            ArrayList items = new ArrayList(availableItemsListBox.Items.Count);
            foreach (ListItem it in availableItemsListBox.Items)
                items.Add(it.Object);
            return items;
        }
        private ArrayList GetCurrentItems()
        {
            ArrayList items = new ArrayList(currentItemsListBox.Items.Count);
            foreach (ListItem it in currentItemsListBox.Items)
                items.Add(it.Object);
            return items;
        }
        private int[] GetCurrentIds()
        {
            int count = currentItemsListBox.Items.Count;
            int[] ids = new int[count];
            for (int i = 0; i < count; i++)
                ids[i] = ((ListItem)currentItemsListBox.Items[i]).Id;
            return ids;
        }
        private void SetAvailableItems(ArrayList items)
        {
            // Clearing first makes each call replace the whole available list. Ids are the 0-based
            // positions in items, and IndicesOfSelected later reports them.
            availableItemsListBox.Items.Clear();
            int count = items.Count;
            for (int i = 0; i < count; i++)
                availableItemsListBox.Items.Add(new ListItem(items[i], i));
            UpdateButtons();
        }
        private void SetCurrentItems(ArrayList items)
        {
            currentItemsListBox.Items.Clear();
            ListItem it;
            // Entries are matched by their ToString text, not by reference, and are taken out of
            // the available list. AvailableItems must therefore be set first; objects with no
            // matching available entry are ignored.
            foreach (object o in items)
            {
                for (int i = 0; i < availableItemsListBox.Items.Count; i++)
                {
                    it = (ListItem)availableItemsListBox.Items[i];
                    if (o.ToString() == it.ToString())
                    {
                        availableItemsListBox.Items.Remove(it);
                        currentItemsListBox.Items.Add(it);
                    }
                }
            }
            UpdateButtons();
        }

        #endregion

        #region events
        /// <summary>
        /// Raised with null event data after each move made with a button: add, remove, add all,
        /// remove all, move up and move down.
        /// </summary>
        public event EventHandler ValueMoved;
        #endregion

        private System.ComponentModel.IContainer components = null;
        #region constructors
        public Customize2List()
        {
            InitializeComponent();
        }
        private void addButton_Click(object sender, EventArgs e)
        {
            // The move strategy follows the list boxes' selection mode. None, or any other value,
            // throws, because there is no selection to move.
            switch (SelectionMode)
            {
                case SelectionMode.MultiExtended:
                    addMultipleItems();
                    break;
                case SelectionMode.MultiSimple:
                    addMultipleItems();
                    break;
                case SelectionMode.None:
                    throw new Exception();
                case SelectionMode.One:
                    addItem();
                    break;
                default:
                    throw new Exception();

            }
            if (ValueMoved != null) ValueMoved(this, null);
        }
        private void removeButton_Click(object sender, EventArgs e)
        {
            // Same dispatch as addButton_Click, but for moving entries out of the current list.
            switch (SelectionMode)
            {
                case SelectionMode.MultiExtended:
                    removeMultipleItems();
                    break;
                case SelectionMode.MultiSimple:
                    removeMultipleItems();
                    break;
                case SelectionMode.None:
                    throw new Exception();
                case SelectionMode.One:
                    removeItem();
                    break;
                default:
                    throw new Exception();
            }
            if (ValueMoved != null) ValueMoved(this, null);
        }
        private void addAllButton_Click(object sender, EventArgs e)
        {
            AddAllItems();
            if (ValueMoved != null) ValueMoved(this, null);
        }
        private void removeAllButton_Click(object sender, EventArgs e)
        {
            RemoveAllItems();
            if (ValueMoved != null) ValueMoved(this, null);
        }
        private void ListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateButtons();
        }
        private void moveUpButton_Click(object sender, EventArgs e)
        {
            int index = currentItemsListBox.SelectedIndex;
            // An index of 0 (already first) or -1 (nothing selected) leaves the list unchanged.
            if (index <= 0)
                return;
            object o = currentItemsListBox.SelectedItem;
            currentItemsListBox.Items.RemoveAt(index);
            // The same object is reinserted one place higher and reselected, so repeated clicks
            // keep moving it. Example: selecting index 3 and clicking twice leaves the entry at
            // index 1.
            currentItemsListBox.Items.Insert(index - 1, o);
            currentItemsListBox.SelectedIndex = index - 1;
            UpdateButtons();
            if (ValueMoved != null) ValueMoved(this, null);

        }
        private void moveDownButton_Click(object sender, EventArgs e)
        {
            int index = currentItemsListBox.SelectedIndex;
            // Stops when nothing is selected or when the last entry is selected, since it cannot
            // move lower.
            if (index == -1 || index == (currentItemsListBox.Items.Count - 1))
                return;
            object o = currentItemsListBox.SelectedItem;
            // Remove matches by reference, because ListItem does not override Equals, so exactly
            // the selected entry is taken out before it is reinserted at index + 1.
            currentItemsListBox.Items.Remove(o);
            currentItemsListBox.Items.Insert(index + 1, o);
            currentItemsListBox.SelectedIndex = index + 1;
            UpdateButtons();
            if (ValueMoved != null) ValueMoved(this, null);
        }
        private void addItem()
        {
            int i;
            int j = availableItemsListBox.SelectedIndex;
            if (j < 0)
                return;
            ListItem o = (ListItem)availableItemsListBox.Items[j];
            i = currentItemsListBox.SelectedIndex;
            // With nothing selected in the current list, the entry is appended at the end.
            if (i == -1)
                i = currentItemsListBox.Items.Count;
            currentItemsListBox.Items.Insert(i, o);
            availableItemsListBox.Items.Remove(o);
            // Keeps a selection in the available list at the same position, or one place up when
            // the last entry was moved. Example: with four entries, moving index 3 leaves three,
            // so index 2 is selected. When the list becomes empty, j - 1 is -1, which clears the
            // selection.
            if (j < availableItemsListBox.Items.Count)
                availableItemsListBox.SelectedIndex = j;
            else
                availableItemsListBox.SelectedIndex = j - 1;

            UpdateButtons();
        }
        private void addMultipleItems()
        {
            int i, j;
            ListBox.SelectedIndexCollection selectedlist = availableItemsListBox.SelectedIndices;
            j = currentItemsListBox.SelectedIndex;
            ListItem temp;
            int selectedcount = selectedlist.Count;
            if (selectedcount == 0)
                return;
            // Works from the last selected index down to the first, so removing an entry does not
            // shift the indices of the selected entries still to be read.
            for (int count = selectedcount - 1; count > -1; count--)
            {
                i = selectedlist[count];
                temp = (ListItem)availableItemsListBox.Items[i];
                // j is worked out once, so every entry in the batch is inserted at that same
                // index, in front of the entries inserted before it.
                if (j == -1)
                    j = currentItemsListBox.Items.Count;
                currentItemsListBox.Items.Insert(j, temp);
                availableItemsListBox.Items.Remove(temp);
                if (i < availableItemsListBox.Items.Count)
                    availableItemsListBox.SelectedIndex = i;
                else
                    availableItemsListBox.SelectedIndex = i - 1;
            }
            UpdateButtons();
        }
        private void removeItem()
        {
            int i = currentItemsListBox.SelectedIndex;
            if (i == -1)
                return;
            ListItem o = (ListItem)currentItemsListBox.Items[i];
            currentItemsListBox.Items.Remove(o);
            availableItemsListBox.Items.Add(o);
            // Chooses the entry to select next. Example: with four entries, removing index 1
            // leaves three and selects index 1, and removing index 2 also selects index 1.
            // Removing the only entry gives -1, which clears the selection.
            if (i < currentItemsListBox.Items.Count - 1)
            {
                currentItemsListBox.SelectedIndex = i;
            }
            else
                currentItemsListBox.SelectedIndex = i - 1;
            UpdateButtons();
        }
        private void removeMultipleItems()
        {
            int i;
            ListBox.SelectedIndexCollection selectedlist = currentItemsListBox.SelectedIndices;
            ListItem temp;
            int selectedcount = selectedlist.Count;
            if (selectedcount == 0)
                return;
            for (int count = selectedcount - 1; count > -1; count--)
            {
                i = selectedlist[count];
                if (i == -1)
                    return;
                temp = (ListItem)currentItemsListBox.Items[i];
                currentItemsListBox.Items.Remove(temp);
                availableItemsListBox.Items.Add(temp);
                if (i < currentItemsListBox.Items.Count - 1)
                    currentItemsListBox.SelectedIndex = i;
                else
                    currentItemsListBox.SelectedIndex = i - 1;
            }

            UpdateButtons();
        }

        /// <summary>
        /// Move all the items from the "availableItemsListBox" to the "currentItemsListBox"
        /// </summary>
        public void AddAllItems()
        {
            // Appends every available entry in its current order and then clears the source.
            currentItemsListBox.Items.AddRange(availableItemsListBox.Items);
            availableItemsListBox.Items.Clear();
            UpdateButtons();
        }

        /// <summary>
        /// Move all the items from the "currentItemsListBox" to the "availableItemsListBox"
        /// </summary>
        public void RemoveAllItems()
        {
            // Mirror of AddAllItems. Entries return in the current list's order, and their
            // original Ids stay unchanged.
            availableItemsListBox.Items.AddRange(currentItemsListBox.Items);
            currentItemsListBox.Items.Clear();
            UpdateButtons();
        }

        private void UpdateButtons()
        {
            if (SelectionMode == SelectionMode.None)
            {
                removeButton.Enabled = false;
                addButton.Enabled = false;
                moveDownButton.Enabled = false;
                moveUpButton.Enabled = false;
            }
            else
            {
                removeButton.Enabled = true;
                addButton.Enabled = true;
                moveDownButton.Enabled = true;
                moveUpButton.Enabled = true;

            }
            if (availableItemsListBox.SelectedIndex == -1)
                addButton.Enabled = false;
            else
                addButton.Enabled = true;

            if (currentItemsListBox.Items.Count > 0)
                removeButton.Enabled = true;
            else
                removeButton.Enabled = false;

            // Move up needs at least two entries and a selection below the top. Move down needs a
            // selection above the last entry.
            if (currentItemsListBox.Items.Count > 1 && currentItemsListBox.SelectedIndex > 0)
                moveUpButton.Enabled = true;
            else
                moveUpButton.Enabled = false;

            if (currentItemsListBox.Items.Count > 0 && currentItemsListBox.SelectedIndex >= 0 && currentItemsListBox.SelectedIndex < currentItemsListBox.Items.Count - 1)
                moveDownButton.Enabled = true;
            else
                moveDownButton.Enabled = false;

            if (currentItemsListBox.Items.Count > 0 && currentItemsListBox.SelectedIndex >= 0)
                removeButton.Enabled = true;
            else
                removeButton.Enabled = false;

            // Add-all and remove-all are enabled only when their source list has entries.
            if (availableItemsListBox.Items.Count == 0)
                addAllButton.Enabled = false;
            else
                addAllButton.Enabled = true;
            if (currentItemsListBox.Items.Count == 0)
                removeAllButton.Enabled = false;
            else
                removeAllButton.Enabled = true;
        }
        private void Customize2List_Resize(object sender, EventArgs e)
        {
            // Covers resizes that bypass the hiding Width, Height and Size properties, but not
            // autoscaling, which scales the children itself after resizing the control.
            if (!scaling)
                UpdateChildControls();
        }
        private bool scaling;
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            scaling = true;
            base.ScaleControl(factor, specified);
            scaling = false;
        }


        private void UpdateChildControls()
        {
            //resize the group box
            groupBox1.Width = Width;
            groupBox1.Height = Height;

            int extraWidth;
            // 560 is the designed width and 479 is the x where the side column starts. At those
            // widths extraWidth is 0 and the layout equals the designer's; any extra width is split
            // between the two lists.
            if (MoveUpDownVisible == true || AddRemoveAllVisible == true)
                extraWidth = Width - 560;
            else
                extraWidth = Width - 479;
            // Example: with the side column shown, a Width of 660 gives extraWidth 100 and halfExtraWidth 50.
            // Each list is then 240 wide, the add and remove buttons move to x 252, and the
            // current list moves to x 333.
            int halfExtraWidth = extraWidth / 2;
            // Centres the two middle buttons vertically: a 320-high control gives halfExtraHeight 20,
            // which puts the first button at y 145. The lists fill the height less 42, which is
            // 238 at the designed height of 280.
            int halfExtraHeight = (groupBox1.Height - 280) / 2;
            availableItemsListBox.Width = 190 + halfExtraWidth;
            availableItemsListBox.Height = Height - 42;
            addButton.Location = new Point(202 + halfExtraWidth, 125 + halfExtraHeight);
            removeButton.Location = new Point(202 + halfExtraWidth, 154 + halfExtraHeight);
            label3.Location = new Point(283 + halfExtraWidth, 16);
            currentItemsListBox.Location = new Point(283 + halfExtraWidth, 32);
            currentItemsListBox.Width = 190 + halfExtraWidth;
            currentItemsListBox.Height = Height - 42;
        }

        #endregion

        #region private class

        /// <summary>
        /// Pairs a caller's object with its position in the list given to SetAvailableItems.
        /// ToString forwards to the object so the list box shows its text, while equality stays by
        /// reference.
        /// </summary>
        private class ListItem
        {
            private int id;

            public int Id { get { return id; } }
            private object obj;

            public object Object { get { return obj; } }

            public override string ToString()
            {
                return obj.ToString();
            }

            public ListItem(object obj, int id)
            {
                this.obj = obj;
                this.id = id;
            }
        }

        #endregion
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



        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.availableItemsListBox = new System.Windows.Forms.ListBox();
            this.currentItemsListBox = new System.Windows.Forms.ListBox();
            this.addButton = new System.Windows.Forms.Button();
            this.removeButton = new System.Windows.Forms.Button();
            this.moveUpButton = new System.Windows.Forms.Button();
            this.moveDownButton = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.removeAllButton = new System.Windows.Forms.Button();
            this.addAllButton = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // availableItemsListBox
            // 
            this.availableItemsListBox.FormattingEnabled = true;
            this.availableItemsListBox.Location = new System.Drawing.Point(6, 32);
            this.availableItemsListBox.Name = "availableItemsListBox";
            this.availableItemsListBox.Size = new System.Drawing.Size(190, 238);
            this.availableItemsListBox.TabIndex = 1;
            this.availableItemsListBox.SelectedIndexChanged += new System.EventHandler(this.ListBox_SelectedIndexChanged);
            // 
            // currentItemsListBox
            // 
            this.currentItemsListBox.FormattingEnabled = true;
            this.currentItemsListBox.Location = new System.Drawing.Point(283, 32);
            this.currentItemsListBox.Name = "currentItemsListBox";
            this.currentItemsListBox.Size = new System.Drawing.Size(190, 238);
            this.currentItemsListBox.TabIndex = 2;
            this.currentItemsListBox.SelectedIndexChanged += new System.EventHandler(this.ListBox_SelectedIndexChanged);
            // 
            // addButton
            // 
            this.addButton.Location = new System.Drawing.Point(202, 125);
            this.addButton.Name = "addButton";
            this.addButton.Size = new System.Drawing.Size(75, 23);
            this.addButton.TabIndex = 3;
            this.addButton.Text = "Add >>";
            this.addButton.UseVisualStyleBackColor = true;
            this.addButton.Click += new System.EventHandler(this.addButton_Click);
            // 
            // removeButton
            // 
            this.removeButton.Location = new System.Drawing.Point(202, 154);
            this.removeButton.Name = "removeButton";
            this.removeButton.Size = new System.Drawing.Size(75, 23);
            this.removeButton.TabIndex = 4;
            this.removeButton.Text = "<< Remove";
            this.removeButton.UseVisualStyleBackColor = true;
            this.removeButton.Click += new System.EventHandler(this.removeButton_Click);
            // 
            // moveUpButton
            // 
            this.moveUpButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.moveUpButton.Location = new System.Drawing.Point(479, 218);
            this.moveUpButton.Name = "moveUpButton";
            this.moveUpButton.Size = new System.Drawing.Size(75, 23);
            this.moveUpButton.TabIndex = 5;
            this.moveUpButton.Text = "Move up";
            this.moveUpButton.UseVisualStyleBackColor = true;
            this.moveUpButton.Click += new System.EventHandler(this.moveUpButton_Click);
            // 
            // moveDownButton
            // 
            this.moveDownButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.moveDownButton.Location = new System.Drawing.Point(479, 247);
            this.moveDownButton.Name = "moveDownButton";
            this.moveDownButton.Size = new System.Drawing.Size(75, 23);
            this.moveDownButton.TabIndex = 6;
            this.moveDownButton.Text = "Move Down";
            this.moveDownButton.UseVisualStyleBackColor = true;
            this.moveDownButton.Click += new System.EventHandler(this.moveDownButton_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.removeAllButton);
            this.groupBox1.Controls.Add(this.addAllButton);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.availableItemsListBox);
            this.groupBox1.Controls.Add(this.moveDownButton);
            this.groupBox1.Controls.Add(this.currentItemsListBox);
            this.groupBox1.Controls.Add(this.moveUpButton);
            this.groupBox1.Controls.Add(this.addButton);
            this.groupBox1.Controls.Add(this.removeButton);
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(560, 280);
            this.groupBox1.TabIndex = 7;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Customizable Items";
            // 
            // removeAllButton
            // 
            this.removeAllButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.removeAllButton.Location = new System.Drawing.Point(479, 61);
            this.removeAllButton.Name = "removeAllButton";
            this.removeAllButton.Size = new System.Drawing.Size(75, 23);
            this.removeAllButton.TabIndex = 12;
            this.removeAllButton.Text = "Remove All";
            this.removeAllButton.UseVisualStyleBackColor = true;
            this.removeAllButton.Click += new System.EventHandler(this.removeAllButton_Click);
            // 
            // addAllButton
            // 
            this.addAllButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.addAllButton.Location = new System.Drawing.Point(479, 32);
            this.addAllButton.Name = "addAllButton";
            this.addAllButton.Size = new System.Drawing.Size(75, 23);
            this.addAllButton.TabIndex = 11;
            this.addAllButton.Text = "Add All";
            this.addAllButton.UseVisualStyleBackColor = true;
            this.addAllButton.Click += new System.EventHandler(this.addAllButton_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(280, 16);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(72, 13);
            this.label3.TabIndex = 10;
            this.label3.Text = "Current Items:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 16);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(81, 13);
            this.label2.TabIndex = 10;
            this.label2.Text = "Available Items:";
            // 
            // Customize2List
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Name = "Customize2List";
            this.Size = new System.Drawing.Size(560, 280);
            this.Resize += new System.EventHandler(this.Customize2List_Resize);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

    }
}
