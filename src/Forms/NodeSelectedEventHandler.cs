namespace ALTENOR.Forms
{
    /// <summary>
    /// Raised by ControlTreeView when its selected node changes; either node may be null.
    /// </summary>
    public delegate void NodeSelectedEventHandler(object sender, ControlTreeNode oldSelectedNode, ControlTreeNode newSelectedNode);
}
