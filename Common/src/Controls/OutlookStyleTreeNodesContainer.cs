using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Common.Controls
{
	public class OutlookStyleTreeNodesContainer : ScrollableControl
	{

        //
        // The tree nodes
        //
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public OutlookStyleTreeNodes Nodes
        {
            get
            {
                return nodes;
            }
        }

        //
        // indicates wether the node is root node
        //
        public bool IsRootContainer
        {
            get
            {
                return parent == null;
            }
        }

        //
        // The control associated with this container. This control should be the Control the nodes of this container
        // are associated with and it will be  an OutlookStyleTreeNode instance.
        //
        protected OutlookStyleTreeNode parent;

        //
        // The node stored in this container
        //
        protected OutlookStyleTreeNodes nodes;

        //
        // use to prevent the resizing method to do multiple and recursive resizing which are not necessary
        //
        internal bool isResizing = false;


        //
        // Constructors and destructor
        //

        public OutlookStyleTreeNodesContainer() : base()
        {
            InitializeComponent();
            parent = null;

            nodes = new OutlookStyleTreeNodes(parent);
        }

        public OutlookStyleTreeNodesContainer(OutlookStyleTreeNode parent) : base()
        {
            this.parent = parent;

            nodes = new OutlookStyleTreeNodes(this.parent);
        }

        //
        // Dispose
        //
        protected override void Dispose(bool disposing)
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // OutlookStyleTreeNodeContainer
            // 
            this.BackColor=System.Drawing.SystemColors.Highlight;
            this.Name = "OutlookStyleTreeNodesContainer";
            this.Size = new System.Drawing.Size(152, 320);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
