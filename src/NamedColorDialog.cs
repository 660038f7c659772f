/*
 * Shows a borderless popup that lists named colours as a column of name labels beside clickable
 * colour boxes, placed under or above an anchor control. The constructor builds one row for each
 * selectable colour, plus a row for the current colour even when it is not selectable. Clicking a
 * box records that colour, marks only that box as selected, raises SelectedColorChanged and closes
 * with OK, unless the dialog is read-only. Losing focus, deactivation or Escape closes the popup
 * as cancelled. Callers read the chosen value through Color after the dialog closes.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using ALTENOR.Data;

namespace ALTENOR
{
    /// <summary>
    /// Raised with the dialog as sender and the colour that was just clicked.
    /// </summary>
    public delegate void NamedColorChangedEventHandler(object sender, NamedColor selectedColor);

    public partial class NamedColorDialog : Form
    {
        /// <summary>
        /// Holds every box added in the constructor, so that a click can clear the selection mark
        /// on all the others.
        /// </summary>
        private List<ColorBox> colorBoxes = new List<ColorBox>();
        private NamedColor color;
        private Control anchorControl;
        private bool readOnly;

        public event NamedColorChangedEventHandler SelectedColorChanged;

        public NamedColorDialog(Control anchorControl, IList<NamedColor> colors, NamedColor currentColor, bool readOnly)
        {
            InitializeComponent();

            this.anchorControl = anchorControl;
            this.readOnly = readOnly;

            // Color starts as the first entry of the list, not currentColor, until a box is
            // clicked; an empty list throws here before any row is built.
            this.color = colors[0];

            int y = 10;
            foreach (NamedColor color in colors)
            {
                // A colour that is not selectable still gets a row when it is the current one, so
                // the value already in use always appears.
                if ((color.Selectable) || (color == currentColor))
                {
                    ColorBox colorBox = new ColorBox();
                    colorBox.Click += new EventHandler(colorLabel_Click);
                    colorBox.BackColor = color.Color;
                    colorBox.Tag = color;
                    // Rows advance 23 pixels, and each box sits 3 pixels above its label's top.
                    // With three rows, the labels land at y 10, 33 and 56.
                    colorBox.Location = new Point(110, y - 3);
                    if (color == currentColor)
                    {
                        colorBox.Selected = true;
                    }
                    this.Controls.Add(colorBox);
                    this.colorBoxes.Add(colorBox);
                    Label label = new Label();
                    label.Width = 100;
                    label.TextAlign = ContentAlignment.TopRight;
                    label.Text = color.Name;
                    label.Location = new Point(5, y);
                    this.Controls.Add(label);
                    y += 23;
                }
            }
            // After the loop, y has moved one step past the last row. With three rows y is 79, so
            // the form is 84 pixels tall.
            this.Height = y + 5;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Positioning waits until load, when Width and Height hold the final values set in the
            // constructor.
            MoveToAnchor();
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            // Focus moving away from the popup closes it as cancelled.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Clicking anywhere outside the popup deactivates it, which dismisses it as cancelled. A
        /// colour already picked keeps its OK when hiding the popup deactivates it.
        /// </summary>
        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);
            if (this.DialogResult != DialogResult.OK)
                this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Draws a one-pixel border, because the form has no border style of its own.
            e.Graphics.DrawRectangle(SystemPens.ControlDark, 0, 0, this.Width - 1, this.Height - 1);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Escape closes the popup as cancelled without passing the key on to the base handler.
            if (e.KeyCode == Keys.Escape)
            {
                this.DialogResult = DialogResult.Cancel;
                this.Close();
                return;
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Aligns the popup's left edge with the anchor and places it just below the anchor, using
        /// the parent's screen coordinates. If it would run past the right of the working area, it
        /// shifts left: with the right edge at 1920, an anchor at X 1800 and a width of 161, left
        /// becomes 1759. If it would run past the bottom, it sits above the anchor's top with a
        /// one-pixel gap. Without an anchor, the form keeps its default location.
        /// </summary>
        private void MoveToAnchor()
        {
            if (this.anchorControl != null)
            {
                Screen screen = Screen.FromControl(this.anchorControl);
                int left;
                int top;
                Point anchorTopLeft = this.anchorControl.Parent.PointToScreen(this.anchorControl.Location);
                if (anchorTopLeft.X + this.Width > screen.WorkingArea.Right)
                {
                    left = screen.WorkingArea.Right - this.Width;
                }
                else
                {
                    left = anchorTopLeft.X;
                }
                Point anchorBottomRight = this.anchorControl.Parent.PointToScreen(new Point(this.anchorControl.Right, this.anchorControl.Bottom));
                if (anchorBottomRight.Y + this.Height > screen.WorkingArea.Bottom)
                {
                    top = (anchorTopLeft.Y - this.Height) - 1;
                }
                else
                {
                    top = anchorBottomRight.Y;
                }
                this.Location = new Point(left, top);
            }
        }

        private void colorLabel_Click(object sender, EventArgs e)
        {
            // In read-only mode a click does nothing, and the popup stays open until it is
            // dismissed.
            if (!readOnly)
            {
                ColorBox colorBox = (ColorBox)sender;
                this.color = (NamedColor)colorBox.Tag;
                foreach (ColorBox cb in colorBoxes)
                {
                    cb.Selected = (colorBox == cb);
                }
                // Subscribers are notified before the dialog result is set and the form closes.
                this.OnSelectedColorChanged();
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        public NamedColor Color
        {
            get
            {
                return this.color;
            }
        }

        /// <summary>
        /// Invokes the handlers only when at least one is attached.
        /// </summary>
        protected virtual void OnSelectedColorChanged()
        {
            if (this.SelectedColorChanged != null)
            {
                this.SelectedColorChanged(this, this.color);
            }
        }
    }
}
