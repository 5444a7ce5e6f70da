/*
 * Lets the user choose, for each object in an AssignListData, which of that object's items are
 * picked. A combo box at the top selects the object, and a Customize2List below shows that
 * object's available and chosen items. When the combo box changes, or the user moves a value in
 * the picker, one handler runs. It first writes the picker's lists back into the data for the
 * object shown until then, which lastSelectedIndex tracks. It then loads the newly selected object
 * into the picker.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Common.Controls
{
    public class AssignList : UserControl
    {     
        #region Fields
        //member fields
        private AssignListData assignData;

        //used for changing between different selected items in the combo box
        private int lastSelectedIndex;
        #endregion //Fields


        #region Properties

        /// <summary>
        /// Hides the base property so that a resize made through an AssignList reference also lays
        /// out the picker again; a resize made through a Control reference skips this.
        /// </summary>
        new public int Width
        {
            get
            {
                return base.Width;
            }
            set
            {
                base.Width = value;
                UpdateChildControls();
            }
        }

        new public int Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                base.Height = value;
                UpdateChildControls();
            }
        }

        new public Size Size
        {
            get
            {
                return base.Size;
            }
            set
            {
                base.Size = value;
                UpdateChildControls();
            }
        }

        public int SelectedIndex
        {
            get
            {
                return Reference.SelectedIndex;
            }
            set
            {
                // Out-of-range values clear the combo box instead of throwing, and this includes
                // every value when there are no objects. If that changes the index, the handler
                // saves the picker into the previously shown object and then leaves the picker as
                // it is.
                if (value < 0 | value >= assignData.NumberObjects)
                {
                    Reference.SelectedIndex = -1;
                    return;
                }
                else
                {
                    // Assigning the combo box fires Reference_SelectedIndexChanged if the index
                    // changes, which saves the previous object and loads this one; the
                    // UpdateObjects call after it loads the same lists again.
                    Reference.SelectedIndex = value;
                    UpdateObjects();
                }
            }//set
        }

        public AssignListData AssignData
        {
            get
            {
                return assignData;
            }
            set
            {
                // the old object's choice is already saved after each move: forget its index, so
                // that clearing the combo box writes nothing into the new data
                lastSelectedIndex = -1;
                assignData = value;
                UpdateFields();
            }
        }

        public bool MoveUpDownVisible
        {
            get
            {
                return ListPicker.MoveUpDownVisible;
            }
            set
            {
                ListPicker.MoveUpDownVisible = value;
            }
        }

        public bool AddRemoveAllVisible
        {
            get
            {
                return ListPicker.AddRemoveAllVisible;
            }
            set
            {
                ListPicker.AddRemoveAllVisible = value;
            }
        }
        #endregion //Properties


        #region Methods
        //Constructors and destructor
        public AssignList()
        {
            lastSelectedIndex = -1;

            // Placeholder data so that assignData is never null before AssignData is set; this
            // constructor does not put it into the combo box.
            assignData = new AssignListData("none", new string[] { "null" });

            InitializeComponent();
            // ValueMoved goes to the combo box handler. lastSelectedIndex then equals the shown
            // index, so each move saves the shown object's lists at once and reloads them into the
            // picker.
            ListPicker.ValueMoved += new EventHandler(Reference_SelectedIndexChanged);
        }

        // constructor
        public AssignList(AssignListData data)
        {
            InitializeComponent();

            lastSelectedIndex = -1;
            assignData = data;
            ListPicker.ValueMoved += new EventHandler(Reference_SelectedIndexChanged);
            UpdateFields();
        }

        #region Update functions
        private void UpdateChildControls()
        {
            ListPicker.Width = Width;
            // The top 27 pixels hold the combo box, which is 21 high at y 0, and the picker fills
            // the rest: a height of 355 gives a picker 328 high, as in the designer layout.
            ListPicker.Height = Height - 27;
            ListPicker.Location = new System.Drawing.Point(0, 27);
        }
        private void UpdateFields()
        {
            UpdateObjectsList();

            if (assignData.NumberObjects > 0)
            {
                // set after the move, which saves the object shown so far into its own lists, not object 0's
                SelectedIndex = 0;
                lastSelectedIndex = 0;
                // ListPicker is updated in function call above (via selected index)
            }
        }

        private void UpdateObjectsList()
        {
            //update the combo box
            Reference.Items.Clear();

            Reference.Items.AddRange(assignData.Objects);
            // The data's own SelectedIndex goes through the range-checked setter, so an
            // out-of-range value leaves the combo box empty.
            SelectedIndex = assignData.SelectedIndex;
        }


        private void UpdateObjects()
        {
            // -1 means no object is shown, so the picker keeps whatever it displayed.
            if (SelectedIndex == -1)
                return;

            ListPicker.AvailableItems = assignData.Items[SelectedIndex];
            ListPicker.CurrentItems = assignData.SelectedItems[SelectedIndex];
        }

        /// <summary>
        /// Needs lastSelectedIndex to be 0 or more; its only caller checks this first.
        /// </summary>
        private void UpdateItems()
        {
            // update the items
            assignData.SelectedItems[lastSelectedIndex] = ListPicker.CurrentItems;
            // The indices are copied into a new ArrayList, while CurrentItems is stored as the
            // picker returns it.
            assignData.SelectedItemsIndices[lastSelectedIndex] = new System.Collections.ArrayList(ListPicker.IndicesOfSelected);
            lastSelectedIndex = SelectedIndex;
        }
        #endregion


        #region Event handlers
        private void Reference_SelectedIndexChanged(object sender, EventArgs e)
        {
            // with no object shown before, there is nothing to save: just follow the new one
            if (lastSelectedIndex >= 0)
                UpdateItems();
            lastSelectedIndex = SelectedIndex;
            UpdateObjects();
        }
        #endregion

        //Dispose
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
        private ComboBox Reference;
        private Customize2List ListPicker;

        /// <summary>
        ///  
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AssignList));
            this.Reference = new ComboBox();
            this.ListPicker = new Customize2List();
            this.SuspendLayout();
            // 
            // Reference
            // 
            this.Reference.FormattingEnabled = true;
            this.Reference.Location = new System.Drawing.Point(0, 0);
            this.Reference.Name = "Reference";
            this.Reference.Size = new System.Drawing.Size(151, 21);
            this.Reference.TabIndex = 4;
            this.Reference.SelectedIndexChanged += new System.EventHandler(this.Reference_SelectedIndexChanged);
            // 
            // ListPicker
            // 
            this.ListPicker.AddRemoveAllVisible = true;
            this.ListPicker.AvailableItems = ((System.Collections.ArrayList)(resources.GetObject("ListPicker.AvailableItems")));
            this.ListPicker.CurrentItems = ((System.Collections.ArrayList)(resources.GetObject("ListPicker.CurrentItems")));
            this.ListPicker.LeftListString = "Available Items:";
            this.ListPicker.Location = new System.Drawing.Point(0, 27);
            this.ListPicker.MoveUpDownVisible = true;
            this.ListPicker.Name = "ListPicker";
            this.ListPicker.RightListString = "Current Items:";
            this.ListPicker.Size = new System.Drawing.Size(560, 328);
            this.ListPicker.Sorted = false;
            this.ListPicker.TabIndex = 5;
            // 
            // AssignList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ListPicker);
            this.Controls.Add(this.Reference);
            this.Name = "AssignList";
            this.Size = new System.Drawing.Size(560, 355);
            this.ResumeLayout(false);

        }//Designer generated code
        #endregion
    }
}
