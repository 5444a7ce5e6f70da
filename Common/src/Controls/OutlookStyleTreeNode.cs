using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

namespace Common.Controls
{
	//
	// This class represents an item in an Outlook style navigation as found on Microsoft Outlook 2000.
	// Each node can contain one or more sub nodes and each node can have its own associated icon.
	//
	public class OutlookStyleTreeNode : UserControl
    {

        //
        // This node header
        //
        [Description("Text of the node")]
        [Category("Appearance")]
        public override string Text
        {
            get
            {
                return button.Text;
            }
            set
            {
                button.Text = value;
            }
        }

        //
        // This node icon
        //
        [Description("Icon associated with the node")]
        [Category("Appearance")]
        public Image Image
        {
            get
            {
                return button.Image;
            }
            set
            {
                button.Image = value;
            }
        }
        //
        // The header
        //
        [Browsable(false)]
        public OutlookStyleTreeNodeButton Button
        {
            get
            {
                return button;
            }
            set
            {
                button = value;
            }
        }

        //
        // The selected node
        //
        protected OutlookStyleTreeNode selectedNode = null;
        [Browsable(false)]
        public OutlookStyleTreeNode SelectedNode
        {
            get
            {
                return selectedNode;
            }
            set
            {
                PaintSelectedNode(selectedNode, value);
                selectedNode = value;
            }
        }

        //
        // The child nodes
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
        // The height of the header
        //
        [Description("Header Height")]
        [Category("Layout")]
        public int HeaderHeight
        {
            get
            {
                return headerHeight;
            }
            set
            {
                if ( value > 8 )
                    headerHeight = value;
                else
                    headerHeight = 8;
            }
        }

        //
        // internal fields
        //

        // the button that identifies this node
        protected OutlookStyleTreeNodeButton button;

        //
        // the class is prepared to support nodes with various heights but the UI doesn't support it for now
        //
        protected int headerHeight = 30;

        //
        // The container for this node.
        //
        protected OutlookStyleTreeNodesContainer parentContainer;

        //
        // The parent node if any
        //
        protected OutlookStyleTreeNode parentNode;

        //
        // The child nodes
        //
        protected OutlookStyleTreeNodes nodes;

        //
        // The index of the button that is under the cursor
        //
        protected int hoveringButtonIndex = -1;


        //
        // Constructor and destructor
        //

        public OutlookStyleTreeNode()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            
            parentContainer = new OutlookStyleTreeNodesContainer();
            button = new OutlookStyleTreeNodeButton(this);
            nodes = new OutlookStyleTreeNodes(this);
        }

        public OutlookStyleTreeNode(OutlookStyleTreeNode parent)
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            parentContainer = parent != null ? parent.TreeNodesContainer : null;
            parentNode = parent;
            button = new OutlookStyleTreeNodeButton(this);
            nodes = new OutlookStyleTreeNodes(this);
        }

        
        //
        // Drawing
        //
        protected override void OnLoad(EventArgs e)
        {
            this.SetStyle(ControlStyles.ResizeRedraw | ControlStyles.Selectable | ControlStyles.UserMouse | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            base.OnLoad (e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // one row per child, as the hover code draws them; a node without children shows its own header
            if ( nodes.Count == 0 )
                button.PaintButton(e.Graphics, 1, 1, false, false);
            for ( int i = 0; i < nodes.Count; i++ )
                nodes[i].button.PaintButton(e.Graphics, 1, i * (headerHeight + 1) + 1, nodes[i].Equals(selectedNode), i == hoveringButtonIndex);
            base.OnPaint (e);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            int index = (e.Location.Y - 1) / (headerHeight + 1);
            if ( index >= 0 && index < nodes.Count )
                SelectedNode = nodes[index];
            base.OnMouseClick (e);
        }

        protected override void OnMouseLeave(EventArgs e) 
        {
            if ( hoveringButtonIndex >= 0 )
            {
                Graphics graphics = Graphics.FromHwnd(this.Handle);
                OutlookStyleTreeNode node = nodes[hoveringButtonIndex];
                node.button.PaintButton(graphics, 1, hoveringButtonIndex * (headerHeight + 1) + 1, node.Equals(selectedNode), false);
                hoveringButtonIndex = -1;
                graphics.Dispose();
            }

            base.OnMouseLeave (e);
        }

        protected override void OnMouseMove(MouseEventArgs e) 
        {
            int index;
            
            if ( e.Button == MouseButtons.None ) 
            {
                index = (e.Location.Y - 1) / (headerHeight + 1);

                if ( index >= 0 && index < nodes.Count ) 
                {
                    if ( hoveringButtonIndex == index ) return;

                    Graphics graphics = Graphics.FromHwnd(this.Handle);
                    OutlookStyleTreeNode node;

                    // erase previous button 
                    if ( hoveringButtonIndex >= 0 ) 
                    {
                        node = nodes[hoveringButtonIndex];
                        node.button.PaintButton(graphics, 1, hoveringButtonIndex * (headerHeight + 1) + 1, node.Equals(selectedNode), false);
                    }

                    // paint the hovering button
                    node = nodes[index];
                    node.button.PaintButton(graphics, 1, index * (headerHeight + 1) + 1, node.Equals(selectedNode), true);
                    hoveringButtonIndex = index;

                    graphics.Dispose();
                } 
                else 
                {
                    // cursor is no more on a button -> no button is hovering now
                    if ( hoveringButtonIndex >= 0 )
                    {
                        Graphics graphics = Graphics.FromHwnd(this.Handle);
                        OutlookStyleTreeNode node = nodes[hoveringButtonIndex];
                        node.button.PaintButton(graphics, 1, hoveringButtonIndex * (headerHeight + 1) + 1, node.Equals(selectedNode), false);
                        hoveringButtonIndex = -1;
                        graphics.Dispose();
                    }
                }
            }

            base.OnMouseMove (e);
        }

        protected override void OnResize(EventArgs e)
        {
            if ( !DesignMode && parentContainer != null ) // as we are already done with resizing we just need to repaint as we need the scrollbar drawn
            {
                if ( !parentContainer.isResizing )
                {
                    parentContainer.isResizing = true;

                    if ( (Height - 1) % (headerHeight + 1) > 0 )
                        Height = (Height - 1) / (headerHeight + 1) * (headerHeight + 1) + 1;

                    Invalidate();

                    parentContainer.isResizing = false;
                }
            }

            base.OnResize (e);
        }

        internal void NodeListChanged()
        {
            // re-compute the size
            Size = new Size(Size.Width, nodes.Count * (headerHeight + 1) + 1);
            MaximumSize = new Size(MaximumSize.Width, nodes.Count * (headerHeight + 1) + 1);
            Invalidate();
        }

        // unselect the previous node and select the new one
        private void PaintSelectedNode(OutlookStyleTreeNode prevNode, OutlookStyleTreeNode newNode) 
        {
            if ( prevNode == newNode ) return;

            int previousIndex = -1;
            int newIndex = -1;

            previousIndex = nodes.IndexOf(prevNode);
            newIndex = nodes.IndexOf(newNode);

            Graphics graphics = Graphics.FromHwnd(Handle);
            if ( previousIndex >= 0 ) nodes[previousIndex].button.PaintButton(graphics, 1, previousIndex * (headerHeight + 1) + 1, false, false);
            if ( newIndex >= 0 ) nodes[newIndex].button.PaintButton(graphics, 1, newIndex * (headerHeight + 1) + 1, true, false);
            graphics.Dispose();
        }

        //
        // Dispose
        //
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
        /// 
        internal OutlookStyleTreeNodesContainer TreeNodesContainer;
        private void InitializeComponent()
        {
            this.TreeNodesContainer = new OutlookStyleTreeNodesContainer(this);
            this.SuspendLayout();
            // 
            // TreeNodesContainer
            //     
            this.TreeNodesContainer.BackColor = SystemColors.Highlight;
            this.TreeNodesContainer.Dock = DockStyle.Bottom;
            this.TreeNodesContainer.Location = new System.Drawing.Point(0, 30);
            this.TreeNodesContainer.Name = "TreeNodesContainer";
            this.TreeNodesContainer.Size = new System.Drawing.Size(150, 170);
            this.TreeNodesContainer.TabIndex = 0;
            this.TreeNodesContainer.Visible = false;
            // 
            // OutlookStyleTreeNode
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.TreeNodesContainer);
            this.Name = "OutlookStyleTreeNode";
            this.Size = new System.Drawing.Size(150, 200);
            this.ResumeLayout(false);

        }
#endregion
    }
}
