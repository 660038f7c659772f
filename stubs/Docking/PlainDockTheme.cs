// Stand-in for the Visual Studio docking themes of DockPanelSuite 3.1.1 (the ThemeVS2005/VS2012/VS2015
// packages), which no package registry serves. DockPanelSuite 3.x refuses to show a DockContent while the
// DockPanel still holds its internal default theme, so MainForm sets this one where the panel is made.
// It hands on the default theme's factories and replaces only the two strips that do not work under Mono:
// the default auto-hide strip covers the whole DockPanel there (Mono ignores its region) and hides the
// bottom dock windows, and the default pane strip draws no tabs.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace ALTENOR.Stubs.Docking
{
    /// <summary>
    /// The default theme's factories with a tab strip that draws its tabs and an auto-hide strip that takes no room.
    /// </summary>
    public class PlainDockTheme : ThemeBase, DockPanelExtender.IDockPaneStripFactory, DockPanelExtender.IAutoHideStripFactory
    {
        public PlainDockTheme()
        {
            // The default theme is internal to DockPanelSuite; a fresh DockPanel holds one, so its factories
            // are read from there (the pane and float window factories default by themselves).
            DockPanelExtender defaults;
            using (DockPanel panel = new DockPanel())
            {
                defaults = panel.Theme.Extender;
            }
            DockPanelExtender extender = this.Extender;
            extender.DockPaneSplitterControlFactory = defaults.DockPaneSplitterControlFactory;
            extender.WindowSplitterControlFactory = defaults.WindowSplitterControlFactory;
            extender.DockWindowFactory = defaults.DockWindowFactory;
            extender.DockPaneCaptionFactory = defaults.DockPaneCaptionFactory;
            extender.AutoHideWindowFactory = defaults.AutoHideWindowFactory;
            extender.PaneIndicatorFactory = defaults.PaneIndicatorFactory;
            extender.PanelIndicatorFactory = defaults.PanelIndicatorFactory;
            extender.DockOutlineFactory = defaults.DockOutlineFactory;
            extender.DockIndicatorFactory = defaults.DockIndicatorFactory;
            extender.DockPaneStripFactory = this;
            extender.AutoHideStripFactory = this;
        }

        DockPaneStripBase DockPanelExtender.IDockPaneStripFactory.CreateDockPaneStrip(DockPane pane)
        {
            return new PlainDockPaneStrip(pane);
        }

        AutoHideStripBase DockPanelExtender.IAutoHideStripFactory.CreateAutoHideStrip(DockPanel panel)
        {
            return new PlainAutoHideStrip(panel);
        }
    }

    /// <summary>
    /// Tabs from the left, each as wide as its text, the active one marked; a click selects a tab.
    /// </summary>
    internal class PlainDockPaneStrip : DockPaneStripBase
    {
        private const int TextPadding = 6;
        private const int TabGap = 2;
        private const int StripMargin = 2;

        public PlainDockPaneStrip(DockPane pane)
            : base(pane)
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }

        protected override int MeasureHeight()
        {
            return this.Font.Height + 2 * TextPadding;
        }

        protected override void EnsureTabVisible(IDockContent content)
        {
            // Every tab is laid out in full (the strip does not scroll), so it is enough to draw again.
            Invalidate();
        }

        protected override int HitTest(Point point)
        {
            LayoutTabs();
            for (int i = 0; i < this.Tabs.Count; i++)
            {
                if (this.Tabs[i].Rectangle.HasValue && this.Tabs[i].Rectangle.Value.Contains(point))
                {
                    return i;
                }
            }
            return -1;
        }

        // The outline shown while a tab is dragged: the tab's pane, on screen.
        public override GraphicsPath GetOutline(int index)
        {
            GraphicsPath path = new GraphicsPath();
            path.AddRectangle(this.DockPane.RectangleToScreen(this.DockPane.ClientRectangle));
            return path;
        }

        protected override Rectangle GetTabBounds(Tab tab)
        {
            LayoutTabs();
            return tab.Rectangle.HasValue ? tab.Rectangle.Value : Rectangle.Empty;
        }

        protected override void OnRefreshChanges()
        {
            // Contents were added, removed or activated: the tabs change and so does the marked one.
            Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // The base class hit-tests Control.MousePosition; the click's own location is the sure one, so the
            // tab under it is selected here first.
            if (e.Button == MouseButtons.Left)
            {
                int index = HitTest(e.Location);
                if (index >= 0 && this.DockPane.ActiveContent != this.Tabs[index].Content)
                {
                    this.DockPane.ActiveContent = this.Tabs[index].Content;
                }
            }
            base.OnMouseDown(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            LayoutTabs();
            Graphics g = e.Graphics;
            g.Clear(SystemColors.Control);
            // A line along the pane side of the strip, which the active tab breaks.
            int edgeY = TabsOnTop ? this.Height - 1 : 0;
            g.DrawLine(SystemPens.ControlDark, 0, edgeY, this.Width, edgeY);

            for (int i = 0; i < this.Tabs.Count; i++)
            {
                Tab tab = this.Tabs[i];
                Rectangle bounds = tab.Rectangle.Value;
                bool active = this.DockPane.ActiveContent == tab.Content;
                if (active)
                {
                    g.FillRectangle(SystemBrushes.Window, bounds);
                    g.DrawRectangle(SystemPens.ControlDark, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
                    // Open the active tab towards its pane.
                    int openY = TabsOnTop ? bounds.Bottom - 1 : bounds.Top;
                    g.DrawLine(SystemPens.Window, bounds.X + 1, openY, bounds.Right - 2, openY);
                }
                Color textColor = active ? SystemColors.ControlText : SystemColors.GrayText;
                TextRenderer.DrawText(g, tab.Content.DockHandler.TabText, this.Font, bounds, textColor,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
            }
        }

        /// <summary>
        /// Sets each tab's rectangle from its text; tabs that do not fit share what is left.
        /// </summary>
        private void LayoutTabs()
        {
            int count = this.Tabs.Count;
            if (count == 0)
            {
                return;
            }
            int[] widths = new int[count];
            int total = 0;
            for (int i = 0; i < count; i++)
            {
                widths[i] = TextRenderer.MeasureText(this.Tabs[i].Content.DockHandler.TabText, this.Font).Width + 2 * TextPadding;
                total += widths[i];
            }
            int available = this.Width - 2 * StripMargin - (count - 1) * TabGap;
            bool shrink = total > available && available > 0;
            int top = TabsOnTop ? StripMargin : 0;
            int height = Math.Max(1, this.Height - StripMargin);
            int x = StripMargin;
            for (int i = 0; i < count; i++)
            {
                int width = shrink ? Math.Max(1, widths[i] * available / total) : widths[i];
                this.Tabs[i].Rectangle = new Rectangle(x, top, width, height);
                x += width + TabGap;
            }
        }

        private bool TabsOnTop
        {
            get { return this.Appearance == DockPane.AppearanceStyle.Document; }
        }
    }

    /// <summary>
    /// An auto-hide strip of zero size, covering no dock window; the program never auto-hides one, so it has no tabs.
    /// </summary>
    internal class PlainAutoHideStrip : AutoHideStripBase
    {
        public PlainAutoHideStrip(DockPanel panel)
            : base(panel)
        {
        }

        protected override int MeasureHeight()
        {
            return 0;
        }

        protected override IDockContent HitTest(Point point)
        {
            return null;
        }

        protected override Rectangle GetTabBounds(Tab tab)
        {
            return Rectangle.Empty;
        }

        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            // The DockPanel lays the strip over its whole area and relies on a region to clip it, which Mono
            // ignores; a zero size keeps it from hiding the windows beneath.
            base.SetBoundsCore(x, y, 0, 0, specified);
        }
    }
}
