using System.Drawing;
using System.Windows.Forms;

namespace ALTENOR
{
    /// <summary>
    /// A small swatch that paints its BackColor inside a frame. The selected swatch gets a thick
    /// frame, so the current colour stands out in a list of swatches.
    /// </summary>
    public class ColorBox : Control
    {
        private bool selected;

        public ColorBox()
        {
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
                ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        public bool Selected
        {
            get { return this.selected; }
            set
            {
                this.selected = value;
                this.Invalidate();
            }
        }

        protected override Size DefaultSize
        {
            get { return new Size(40, 20); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The background is already painted with BackColor; only the frame is drawn here.
            int thickness = this.selected ? 3 : 1;
            Color frameColor = this.selected ? Color.Black : SystemColors.ControlDark;
            using (Pen pen = new Pen(frameColor))
            {
                for (int i = 0; i < thickness; i++)
                {
                    e.Graphics.DrawRectangle(pen, i, i, this.Width - 1 - 2 * i, this.Height - 1 - 2 * i);
                }
            }
        }
    }
}
