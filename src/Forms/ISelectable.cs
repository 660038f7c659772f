namespace ALTENOR.Forms
{
    /// <summary>
    /// A row control of a ControlTreeView that shows whether its node is selected. The tree
    /// sets Selected; the row only changes its look.
    /// </summary>
    public interface ISelectable
    {
        bool Selected { get; set; }
    }
}
