/*
 * Lets the user edit several named lists of strings one at a time. A combo box shows the names of
 * the CustomizableList entries given in ListCollection, and choosing one loads its Items and
 * SelectedItems into a Customize2List. Each time the user moves a value in that picker, the result
 * is written straight back into the list chosen in the combo box, so switching lists needs no
 * separate save step. Until ListCollection is set, lists is null and both handlers return without
 * changing anything.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;


namespace Common.Controls
{
    public class StringListPicker : UserControl
    {
        #region Fields
        //member fields
        private List<CustomizableList> lists;      
        #endregion //Fields

        #region Properties
        
        [Category("Labels")]
        [DefaultValue("Current List:")]
        public String ListLabel
        {
            get
            {
                return listLabel.Text;
            }
            set
            {
                listLabel.Text = value;
                // The label sizes itself to its text, so the combo box is moved to start at the
                // label's new right edge.
                CurrentListComboBox.Location = new System.Drawing.Point(listLabel.Right, 0);
            }
        }

        [Browsable(false)]
        public List<CustomizableList> ListCollection
        {
            get
            {
                return lists;
            }
            set
            {
                // A null assignment is ignored, which keeps the lists already shown.
                if (value == null) return;

                lists = value;

                //push the new lists into the combo box
                UpdateListControl();

          
                // Selecting the last list makes the selection handler load it into the picker.
                // With an empty collection the index is -1, and the picker keeps its previous
                // contents.
                CurrentListComboBox.SelectedIndex = value.Count - 1;
              
            }
        }

        [Category("Labels")]
        [DefaultValue("Customizable Items")]
        public String GroupBoxString
        {
            get
            {
                return ListCustomizer.GroupBoxString;
            }
            set
            {
                ListCustomizer.GroupBoxString = value;
            }
        }

        [Category("Labels")]
        [DefaultValue("Available Items:")]
        public String LeftListString
        {
            get
            {
                return ListCustomizer.LeftListString;
            }
            set
            {
                ListCustomizer.LeftListString = value;
            }
        }

        [Category("Labels")]
        [DefaultValue("Current Items:")]
        public String RightListString
        {
            get
            {
                return ListCustomizer.RightListString;
            }
            set
            {
                ListCustomizer.RightListString = value;
            }
        }

        [Category("Appearance")]
        [DefaultValue(180)]
        public int ComboBoxWidth
        {
            get
            {
                return CurrentListComboBox.Width;
            }
            set
            {
                // Widths of 15 or less are ignored.
                if (value > 15)
                    CurrentListComboBox.Width = value;
            }
        }

        [Category("Behavior")]
        [DefaultValue("true")]
        public bool MoveUpDownVisible
        {
            get
            {
                return ListCustomizer.MoveUpDownVisible;
            }
            set
            {
                ListCustomizer.MoveUpDownVisible = value;
                UpdateChildControls();
            }
        }

        [Category("Behavior")]
        [DefaultValue("false")]
        public bool AddRemoveAllVisible
        {
            get
            {
                return ListCustomizer.AddRemoveAllVisible;
            }
            set
            {
                ListCustomizer.AddRemoveAllVisible = value;
                UpdateChildControls();
            }
        }

        [Category("Behavior")]
        [DefaultValue(SelectionMode.One)]
        public SelectionMode SelectionMode
        {
            get
            {
                return ListCustomizer.SelectionMode;
            }
            set
            {
                ListCustomizer.SelectionMode = value;
            }
        }

        [Category("Behavior")]
        [DefaultValue(false)]
        public bool Sorted
        {
            get
            {
                return ListCustomizer.Sorted;
            }
            set
            {
                ListCustomizer.Sorted = value;
            }
        }  

        #endregion //Properties


        #region Methods

        //Constructors and destructor
        public StringListPicker()
        {
            //necessary for design mode
            InitializeComponent();
            ListCustomizer.ValueMoved += new EventHandler(ListCustomizer_ValueMoved);
        }

        //Internalization, drawing and Dispose

        /// <summary>
        /// Updates the combo box list that hold the current refernces
        /// </summary>
        private void UpdateListControl()
        {
            CurrentListComboBox.Items.Clear();
            if (lists == null) return;

            foreach ( CustomizableList list in lists )
                CurrentListComboBox.Items.Add(list.Name);
        }



        private void CurrentListComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lists == null)
            {
                // Without lists there is nothing to show, so the selection is cleared.
                CurrentListComboBox.SelectedIndex = -1;
                return;
            }

            int index = CurrentListComboBox.SelectedIndex;
            // A cleared selection returns early and leaves the picker showing the last list it
            // loaded.
            if (index < 0)
                return;

            // Nothing from the previously shown list is saved here, because
            // ListCustomizer_ValueMoved already stored it after each move.
            ListCustomizer.AvailableItems = lists[index].Items;
            ListCustomizer.CurrentItems = lists[index].SelectedItems;

        }//CurrentListComboBox_SelectedIndexChanged

        /// <summary>
        /// Writes the user's choice back into the list shown in the combo box.
        /// </summary>
        private void ListCustomizer_ValueMoved(object sender, EventArgs e)
        {
            int index = CurrentListComboBox.SelectedIndex;
            if (lists == null || index < 0)
                return;

            // Both values are assigned exactly as the picker returns them; no copy is made here.
            lists[index].SelectedItems = ListCustomizer.CurrentItems;
            lists[index].SelectedIndices = ListCustomizer.IndicesOfSelected;
        }

        private void StringListPicker_Resize(object sender, EventArgs e)
        {
            // Wired to Resize in InitializeComponent. Only widths are fitted again, and the picker
            // keeps its designer height of 280.
            UpdateChildControls();
        }

        private void UpdateChildControls()
        {
            ListCustomizer.Width = Width;
            // The combo box is only ever narrowed, never widened. At a control width of 200, a
            // combo box at left 69 and 181 wide (right edge 250) is cut to 131.
            if (CurrentListComboBox.Right > Width)
                CurrentListComboBox.Width = Width - CurrentListComboBox.Left;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if(disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #endregion //Methods


        #region Designer generated code

        private System.ComponentModel.IContainer components = null;
        private Customize2List ListCustomizer;
        private System.Windows.Forms.ComboBox CurrentListComboBox;
        private System.Windows.Forms.Label listLabel;

        /// <summary>
        /// Required method for Designer support -
        /// do not modify the contents of this method with the code editor
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StringListPicker));
            this.ListCustomizer = new Customize2List();
            this.CurrentListComboBox = new System.Windows.Forms.ComboBox();
            this.listLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // ListCustomizer
            // 
            this.ListCustomizer.AddRemoveAllVisible = true;
            this.ListCustomizer.AvailableItems = ((System.Collections.ArrayList)(resources.GetObject("ListCustomizer.AvailableItems")));
            this.ListCustomizer.CurrentItems = ((System.Collections.ArrayList)(resources.GetObject("ListCustomizer.CurrentItems")));
            this.ListCustomizer.LeftListString = "Available Items:";
            this.ListCustomizer.Location = new System.Drawing.Point(0, 27);
            this.ListCustomizer.MoveUpDownVisible = true;
            this.ListCustomizer.Name = "ListCustomizer";
            this.ListCustomizer.RightListString = "Current Items:";
            this.ListCustomizer.Size = new System.Drawing.Size(560, 280);
            this.ListCustomizer.Sorted = false;
            this.ListCustomizer.TabIndex = 0;
            // 
            // CurrentListComboBox
            // 
            this.CurrentListComboBox.FormattingEnabled = true;
            this.CurrentListComboBox.Location = new System.Drawing.Point(69, 0);
            this.CurrentListComboBox.Name = "CurrentListComboBox";
            this.CurrentListComboBox.Size = new System.Drawing.Size(181, 21);
            this.CurrentListComboBox.TabIndex = 1;
            this.CurrentListComboBox.SelectedIndexChanged += new System.EventHandler(this.CurrentListComboBox_SelectedIndexChanged);
            // 
            // listLabel
            // 
            this.listLabel.AutoSize = true;
            this.listLabel.Location = new System.Drawing.Point(3, 3);
            this.listLabel.Name = "listLabel";
            this.listLabel.Size = new System.Drawing.Size(63, 13);
            this.listLabel.TabIndex = 2;
            this.listLabel.Text = "Current List:";
            // 
            // StringListPicker
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listLabel);
            this.Controls.Add(this.CurrentListComboBox);
            this.Controls.Add(this.ListCustomizer);
            this.Name = "StringListPicker";
            this.Size = new System.Drawing.Size(560, 307);
            this.Resize += new System.EventHandler(this.StringListPicker_Resize);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion //Designer generated cod
    }
}
