using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ALTENOR.Properties;
using WW.Collections.Generic;

namespace ALTENOR.Forms
{
    /// <summary>
    /// A tree whose rows are controls: each node's Control is one row, and its children are
    /// indented under a +/- expander. The view sizes itself to its rows, so the scrolling panel
    /// that holds it scrolls them. It follows the Nodes and Children collections through their
    /// events, so adding or removing a node is enough to show or drop its row.
    /// </summary>
    public class ControlTreeView : Panel
    {
        // Width of one level of indentation, which is also the expander column.
        private const int IndentWidth = 16;
        private const int ExpanderSize = 16;
        // The expander sits near the top of the row, beside the row's first label.
        private const int ExpanderTop = 3;

        private static Image plusImage;
        private static Image minusImage;

        private ActiveList<ControlTreeNode> nodes = new ActiveList<ControlTreeNode>();
        private ControlTreeNode selectedNode;
        // With Multiselect, rows picked with Ctrl held stay selected beside selectedNode.
        private List<ControlTreeNode> selectedNodes = new List<ControlTreeNode>();
        private bool multiselect;
        // The rows now on the panel, and every node's control, hooked for Click and Enter.
        private List<Control> rowControls = new List<Control>();
        private Dictionary<Control, ControlTreeNode> nodesByControl = new Dictionary<Control, ControlTreeNode>();
        private List<KeyValuePair<ControlTreeNode, Rectangle>> expanders = new List<KeyValuePair<ControlTreeNode, Rectangle>>();

        public event NodeSelectedEventHandler NodeSelected;

        public ControlTreeView()
        {
            this.DoubleBuffered = true;
            this.nodes.Added += new ItemEventHandler<ControlTreeNode>(this.nodes_Added);
            this.nodes.Removed += new ItemEventHandler<ControlTreeNode>(this.nodes_Removed);
            this.nodes.Set += new ItemSetEventHandler<ControlTreeNode>(this.nodes_Set);
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ActiveList<ControlTreeNode> Nodes
        {
            get { return this.nodes; }
        }

        /// <summary>
        /// The selected node, or null. Setting it marks the old and new rows (ISelectable) and
        /// raises NodeSelected.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ControlTreeNode SelectedNode
        {
            get { return this.selectedNode; }
            set { this.SelectNode(value, false); }
        }

        /// <summary>
        /// When true, a row clicked or entered with Ctrl held is added to the selection instead
        /// of replacing it.
        /// </summary>
        [DefaultValue(false)]
        public bool Multiselect
        {
            get { return this.multiselect; }
            set { this.multiselect = value; }
        }

        protected virtual void OnNodeSelected(ControlTreeNode oldSelectedNode, ControlTreeNode newSelectedNode)
        {
            if (this.NodeSelected != null)
            {
                this.NodeSelected(this, oldSelectedNode, newSelectedNode);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            foreach (KeyValuePair<ControlTreeNode, Rectangle> expander in this.expanders)
            {
                Image image = expander.Key.Expanded ? GetMinusImage() : GetPlusImage();
                e.Graphics.DrawImage(image, expander.Value);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            foreach (KeyValuePair<ControlTreeNode, Rectangle> expander in this.expanders)
            {
                if (expander.Value.Contains(e.Location))
                {
                    // Toggling raises the node's StructureChanged, which lays the rows out again.
                    expander.Key.Expanded = !expander.Key.Expanded;
                    return;
                }
            }
        }

        private void SelectNode(ControlTreeNode node, bool addToSelection)
        {
            if (node == this.selectedNode)
            {
                return;
            }
            ControlTreeNode oldSelectedNode = this.selectedNode;
            if (!addToSelection)
            {
                foreach (ControlTreeNode selected in this.selectedNodes)
                {
                    SetSelected(selected, false);
                }
                this.selectedNodes.Clear();
            }
            this.selectedNode = node;
            if (node != null)
            {
                if (!this.selectedNodes.Contains(node))
                {
                    this.selectedNodes.Add(node);
                }
                SetSelected(node, true);
                this.ScrollRowIntoView(node);
            }
            this.OnNodeSelected(oldSelectedNode, node);
        }

        private static void SetSelected(ControlTreeNode node, bool selected)
        {
            ISelectable selectable = node.Control as ISelectable;
            if (selectable != null)
            {
                selectable.Selected = selected;
            }
        }

        /// <summary>
        /// A row selected by code may lie outside the visible part of the scrolling panel that
        /// holds this view.
        /// </summary>
        private void ScrollRowIntoView(ControlTreeNode node)
        {
            ScrollableControl host = this.Parent as ScrollableControl;
            if (host != null && host.AutoScroll && node.Control.Parent == this)
            {
                host.ScrollControlIntoView(node.Control);
            }
        }

        private void nodes_Added(object sender, int index, ControlTreeNode item)
        {
            item.StructureChanged += new EventHandler(this.node_StructureChanged);
            this.UpdateRows();
        }

        private void nodes_Removed(object sender, int index, ControlTreeNode item)
        {
            item.StructureChanged -= new EventHandler(this.node_StructureChanged);
            this.UpdateRows();
        }

        private void nodes_Set(object sender, int index, ControlTreeNode oldItem, ControlTreeNode newItem)
        {
            oldItem.StructureChanged -= new EventHandler(this.node_StructureChanged);
            newItem.StructureChanged += new EventHandler(this.node_StructureChanged);
            this.UpdateRows();
        }

        private void node_StructureChanged(object sender, EventArgs e)
        {
            this.UpdateRows();
        }

        private void rowControl_Enter(object sender, EventArgs e)
        {
            this.SelectRow((Control)sender);
        }

        private void rowControl_Click(object sender, EventArgs e)
        {
            this.SelectRow((Control)sender);
        }

        private void SelectRow(Control control)
        {
            ControlTreeNode node;
            if (this.nodesByControl.TryGetValue(control, out node))
            {
                bool addToSelection = this.multiselect && (Control.ModifierKeys & Keys.Control) == Keys.Control;
                this.SelectNode(node, addToSelection);
            }
        }

        /// <summary>
        /// Brings the panel in line with the nodes: hooks the controls of new nodes, unhooks and
        /// drops the rows of nodes that left the tree (disposing them is the owner's work),
        /// places the rows of expanded nodes one under another and sizes the view to them. A
        /// selected node that left the tree is unselected.
        /// </summary>
        private void UpdateRows()
        {
            List<ControlTreeNode> allNodes = new List<ControlTreeNode>();
            List<KeyValuePair<ControlTreeNode, int>> visibleNodes = new List<KeyValuePair<ControlTreeNode, int>>();
            CollectNodes(this.nodes, 0, true, allNodes, visibleNodes);

            Dictionary<Control, ControlTreeNode> newNodesByControl = new Dictionary<Control, ControlTreeNode>();
            foreach (ControlTreeNode node in allNodes)
            {
                newNodesByControl[node.Control] = node;
                if (!this.nodesByControl.ContainsKey(node.Control))
                {
                    node.Control.Enter += new EventHandler(this.rowControl_Enter);
                    node.Control.Click += new EventHandler(this.rowControl_Click);
                }
            }
            foreach (Control control in this.nodesByControl.Keys)
            {
                if (!newNodesByControl.ContainsKey(control))
                {
                    control.Enter -= new EventHandler(this.rowControl_Enter);
                    control.Click -= new EventHandler(this.rowControl_Click);
                }
            }
            this.nodesByControl = newNodesByControl;

            this.SuspendLayout();
            List<Control> newRowControls = new List<Control>();
            foreach (KeyValuePair<ControlTreeNode, int> visible in visibleNodes)
            {
                newRowControls.Add(visible.Key.Control);
            }
            foreach (Control control in this.rowControls)
            {
                if (!newRowControls.Contains(control) && control.Parent == this)
                {
                    this.Controls.Remove(control);
                }
            }
            this.rowControls = newRowControls;

            this.expanders.Clear();
            int y = 0;
            int width = 0;
            int tabIndex = 0;
            foreach (KeyValuePair<ControlTreeNode, int> visible in visibleNodes)
            {
                ControlTreeNode node = visible.Key;
                int depth = visible.Value;
                int x = (depth + 1) * IndentWidth;
                if (node.Children.Count > 0)
                {
                    this.expanders.Add(new KeyValuePair<ControlTreeNode, Rectangle>(node,
                        new Rectangle(depth * IndentWidth, y + ExpanderTop, ExpanderSize, ExpanderSize)));
                }
                Control control = node.Control;
                control.Location = new Point(x, y);
                // Tab order follows the rows from top to bottom.
                control.TabIndex = tabIndex++;
                if (control.Parent != this)
                {
                    this.Controls.Add(control);
                }
                y += control.Height;
                width = Math.Max(width, x + control.Width);
            }
            this.Size = new Size(width, y);
            this.ResumeLayout(false);
            this.Invalidate();

            List<ControlTreeNode> removedSelection = new List<ControlTreeNode>();
            foreach (ControlTreeNode selected in this.selectedNodes)
            {
                if (!allNodes.Contains(selected))
                {
                    removedSelection.Add(selected);
                }
            }
            foreach (ControlTreeNode removed in removedSelection)
            {
                this.selectedNodes.Remove(removed);
            }
            if (this.selectedNode != null && !allNodes.Contains(this.selectedNode))
            {
                ControlTreeNode oldSelectedNode = this.selectedNode;
                this.selectedNode = null;
                this.OnNodeSelected(oldSelectedNode, null);
            }
        }

        private static void CollectNodes(IList<ControlTreeNode> nodes, int depth, bool visible,
            List<ControlTreeNode> allNodes, List<KeyValuePair<ControlTreeNode, int>> visibleNodes)
        {
            foreach (ControlTreeNode node in nodes)
            {
                allNodes.Add(node);
                if (visible)
                {
                    visibleNodes.Add(new KeyValuePair<ControlTreeNode, int>(node, depth));
                }
                CollectNodes(node.Children, depth + 1, visible && node.Expanded, allNodes, visibleNodes);
            }
        }

        private static Image GetPlusImage()
        {
            if (plusImage == null)
            {
                plusImage = Resources.treeNodePlus;
            }
            return plusImage;
        }

        private static Image GetMinusImage()
        {
            if (minusImage == null)
            {
                minusImage = Resources.treeNodeMinus;
            }
            return minusImage;
        }
    }
}
