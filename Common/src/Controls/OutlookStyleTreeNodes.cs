using System;
using System.Collections;
using System.Drawing;

namespace Common.Controls
{
	//
	// A strongly typed collection of node.
	//
	public class OutlookStyleTreeNodes : CollectionBase
	{

        //
        // The node that encapsulate this collection
        //
        public OutlookStyleTreeNode Parent
        {
            get
            {
                return parent;
            }
        }

        //
        // Usual collection properties
        //
        public OutlookStyleTreeNode this[int index]
        {
            get
            {
                return (OutlookStyleTreeNode) List[index];
            }
            set
            {
                List[index] = value;
            }
        }


        //
        // The node that owns this collection
        //
        protected OutlookStyleTreeNode parent;


        //
        // Constructor and destructor
        // 
        internal OutlookStyleTreeNodes(OutlookStyleTreeNode parent)
        {
            this.parent = parent;
        }

        //
        // Methods for internalizing a list of OutlookStyleTreeNode instances
        //
        public void Add(OutlookStyleTreeNode node)
        {
            if ( List.Count == 0 && parent != null ) Parent.SelectedNode = node;

            List.Add(node);
            node.Parent = parent?.TreeNodesContainer;

            // update the size of the parent node
            if ( parent != null ) Parent.NodeListChanged();
        }

        public OutlookStyleTreeNode Add(string text, Image image)
        {
            OutlookStyleTreeNode node = new OutlookStyleTreeNode(parent);

            node.Text = text;
            node.Image = image;

            Add(node);

            return node;

        }

        public OutlookStyleTreeNode Add(string text)
        {
            return Add(text, null);
        }

        public void Remove(OutlookStyleTreeNode node)
        {
            List.Remove(node);

            // update the size of the parent node
            if ( parent != null ) Parent.NodeListChanged();
        }

        public int IndexOf(object value)
        {
            return List.IndexOf(value);
        }

        //
        // overridden methods from CollectionBase to maintain the parent relationship between
        // an OutlookStyleTreeNode instance and the control it represent in the TreeNodeContainer.
        //
        protected override void OnInsertComplete(int index, object value) 
        {
            if ( parent != null )
            {
                OutlookStyleTreeNode node = (OutlookStyleTreeNode) value;
                node.Parent = parent.TreeNodesContainer;

                // update the size of the parent node
                Parent.NodeListChanged();
            }

            base.OnInsertComplete (index, value);
        }

        protected override void OnSetComplete(int index, object oldValue, object newValue) 
        {
            OutlookStyleTreeNode node = (OutlookStyleTreeNode) newValue;
            node.Parent = parent?.TreeNodesContainer;

            // update the size of the parent node
            if ( parent != null ) Parent.NodeListChanged();

            base.OnSetComplete (index, oldValue, newValue);
        }

        protected override void OnClearComplete() 
        {
            // update the size of the parent node
            if ( parent != null ) Parent.NodeListChanged();

            base.OnClearComplete ();
        }

	}
}
