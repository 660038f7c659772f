using System;
using System.Windows.Forms;
using WW.Collections.Generic;

namespace ALTENOR.Forms
{
    /// <summary>
    /// One row of a ControlTreeView: a control and the rows nested under it.
    /// </summary>
    public class ControlTreeNode : IDisposable
    {
        private Control control;
        private ActiveList<ControlTreeNode> children = new ActiveList<ControlTreeNode>();
        private ControlTreeNode parent;
        private bool expanded = true;

        /// <summary>
        /// Raised when the rows under this node change: a child added, removed or replaced, or
        /// a node expanded or collapsed, here or further down. The tree view lays out its rows
        /// again on it.
        /// </summary>
        internal event EventHandler StructureChanged;

        public ControlTreeNode(Control control)
        {
            this.control = control;
            this.children.Added += new ItemEventHandler<ControlTreeNode>(this.children_Added);
            this.children.Removed += new ItemEventHandler<ControlTreeNode>(this.children_Removed);
            this.children.Set += new ItemSetEventHandler<ControlTreeNode>(this.children_Set);
        }

        public Control Control
        {
            get { return this.control; }
        }

        public ActiveList<ControlTreeNode> Children
        {
            get { return this.children; }
        }

        /// <summary>
        /// The node whose Children hold this one; null for a top-level node.
        /// </summary>
        public ControlTreeNode Parent
        {
            get { return this.parent; }
        }

        /// <summary>
        /// Whether the children are shown. Nodes start expanded, so new openings are visible
        /// under their bay.
        /// </summary>
        public bool Expanded
        {
            get { return this.expanded; }
            set
            {
                if (this.expanded == value)
                {
                    return;
                }
                this.expanded = value;
                this.OnStructureChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Disposes the control of this node and of every node under it. The owner removes the
        /// node from its list first, so the tree view has already let go of the controls.
        /// </summary>
        public void Dispose()
        {
            foreach (ControlTreeNode child in this.children)
            {
                child.Dispose();
            }
            this.control.Dispose();
        }

        protected virtual void OnStructureChanged(EventArgs e)
        {
            if (this.StructureChanged != null)
            {
                this.StructureChanged(this, e);
            }
        }

        private void Attach(ControlTreeNode child)
        {
            child.parent = this;
            child.StructureChanged += new EventHandler(this.child_StructureChanged);
        }

        private void Detach(ControlTreeNode child)
        {
            child.StructureChanged -= new EventHandler(this.child_StructureChanged);
            if (child.parent == this)
            {
                child.parent = null;
            }
        }

        private void children_Added(object sender, int index, ControlTreeNode item)
        {
            this.Attach(item);
            this.OnStructureChanged(EventArgs.Empty);
        }

        private void children_Removed(object sender, int index, ControlTreeNode item)
        {
            this.Detach(item);
            this.OnStructureChanged(EventArgs.Empty);
        }

        private void children_Set(object sender, int index, ControlTreeNode oldItem, ControlTreeNode newItem)
        {
            this.Detach(oldItem);
            this.Attach(newItem);
            this.OnStructureChanged(EventArgs.Empty);
        }

        private void child_StructureChanged(object sender, EventArgs e)
        {
            // Changes deeper down are passed up, so the tree view listens to its top-level nodes
            // only.
            this.OnStructureChanged(e);
        }
    }
}
