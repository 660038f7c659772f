using System.Drawing;
using System.Windows.Forms;

namespace ALTENOR.Forms
{
    /// <summary>
    /// A drop-down that hosts any control, for tooltips and small panels shown under a button.
    /// Disposing the popup disposes the hosted control with it.
    /// </summary>
    public class Popup : ToolStripDropDown
    {
        private Control content;
        private ToolStripControlHost host;

        public Popup(Control content)
        {
            this.content = content;
            this.AutoSize = false;
            this.Padding = Padding.Empty;
            this.Margin = Padding.Empty;

            this.host = new ToolStripControlHost(content);
            this.host.AutoSize = false;
            this.host.Padding = Padding.Empty;
            this.host.Margin = Padding.Empty;
            this.host.Size = content.Size;
            this.Items.Add(this.host);
            this.Size = content.Size;
        }

        /// <summary>
        /// Shows the popup under the area, which is given in the owner's client coordinates
        /// (for example a tool strip button's Bounds).
        /// </summary>
        public void Show(Control owner, Rectangle area)
        {
            this.Show(owner, new Point(area.Left, area.Bottom));
        }

        /// <summary>
        /// Mono's Show gives the popup the keyboard, and only a click on an item or elsewhere takes
        /// it back, so a popup closed by code kept it and the next key reached it disposed. Closing
        /// reports a click on the hosted control, which gives the keyboard back; nothing listens.
        /// </summary>
        protected override void OnClosed(ToolStripDropDownClosedEventArgs e)
        {
            this.OnItemClicked(new ToolStripItemClickedEventArgs(this.host));
            base.OnClosed(e);
        }
    }
}
