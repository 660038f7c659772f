using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ALTENOR.Presentation;

namespace ALTENOR.Drawing
{
    /// <summary>
    /// The job's 3D scene as a wireframe, turned by dragging with the mouse. The owner rebuilds the scene on
    /// DrawingRecreationRequested, raised only when painting, so a stale drawing costs nothing while hidden.
    /// </summary>
    public class ViewWithAngleControl : UserControl
    {
        // Radians turned per pixel dragged.
        private const double RadiansPerPixel = 0.01;
        private const int ViewMargin = 10;

        private SceneDrawing drawing;
        private bool drawingNeedsRecreation;

        // The view angle: the turn about the vertical axis and the tilt looking down onto the scene.
        private double azimuth = -Math.PI / 6;
        private double elevation = Math.PI / 7;
        private bool dragging;
        private Point lastMousePosition;

        /// <summary>
        /// Occurs when the view is to paint and its drawing is missing or stale; the handler sets Drawing and clears DrawingNeedsRecreation.
        /// </summary>
        public event EventHandler DrawingRecreationRequested;

        // The owner builds the scene, so the job is not kept.
        public ViewWithAngleControl(JobPresentation jobPresentation, RenderType renderType)
        {
            this.RenderType = renderType;
            this.BackColor = Color.White;
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }

        public SceneDrawing Drawing
        {
            get { return this.drawing; }
            set
            {
                this.drawing = value;
                Invalidate();
            }
        }

        /// <summary>Marks the drawing as stale. The view asks for a new one the next time it paints.</summary>
        public bool DrawingNeedsRecreation
        {
            get { return this.drawingNeedsRecreation; }
            set
            {
                this.drawingNeedsRecreation = value;
                if (value)
                {
                    Invalidate();
                }
            }
        }

        // Every render type draws the same wireframe with GDI+; no OpenGL renderer is built.
        public RenderType RenderType { get; set; }

        /// <summary>
        /// Draws the scene, as the view shows it, into a new bitmap with free margins in pixels; the caller disposes it.
        /// </summary>
        public Bitmap CreateBitmap(int width, int height, int marginX, int marginY)
        {
            EnsureDrawing();
            Bitmap bitmap = new Bitmap(width, height);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(Color.White);
                DrawScene(graphics, new Rectangle(marginX, marginY, width - 2 * marginX, height - 2 * marginY));
            }
            return bitmap;
        }

        protected virtual void OnDrawingRecreationRequested(EventArgs e)
        {
            if (DrawingRecreationRequested != null)
            {
                DrawingRecreationRequested(this, e);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            EnsureDrawing();
            Rectangle client = this.ClientRectangle;
            DrawScene(e.Graphics, new Rectangle(ViewMargin, ViewMargin, client.Width - 2 * ViewMargin, client.Height - 2 * ViewMargin));
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)
            {
                this.dragging = true;
                this.lastMousePosition = e.Location;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (this.dragging)
            {
                // Dragging sideways turns the scene about the vertical axis; dragging up and down tilts it,
                // no further than looking straight down or straight up.
                this.azimuth -= (e.X - this.lastMousePosition.X) * RadiansPerPixel;
                this.elevation += (e.Y - this.lastMousePosition.Y) * RadiansPerPixel;
                this.elevation = Math.Max(-Math.PI / 2, Math.Min(Math.PI / 2, this.elevation));
                this.lastMousePosition = e.Location;
                Invalidate();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Left)
            {
                this.dragging = false;
            }
        }

        private void EnsureDrawing()
        {
            if (this.drawingNeedsRecreation || this.drawing == null)
            {
                OnDrawingRecreationRequested(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Projects the scene's edges from the view angle and draws them scaled to fit the area, keeping
        /// their proportions, centred in it.
        /// </summary>
        private void DrawScene(Graphics graphics, Rectangle area)
        {
            if (this.drawing == null || this.drawing.Edges.Count == 0 || area.Width <= 0 || area.Height <= 0)
            {
                return;
            }
            IList<Edge> edges = this.drawing.Edges;
            // Each edge's start, then its end.
            PointF[] points = new PointF[2 * edges.Count];
            float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
            for (int i = 0; i < points.Length; i++)
            {
                PointF p = points[i] = Project(i % 2 == 0 ? edges[i / 2].Start : edges[i / 2].End);
                minX = Math.Min(minX, p.X);
                minY = Math.Min(minY, p.Y);
                maxX = Math.Max(maxX, p.X);
                maxY = Math.Max(maxY, p.Y);
            }
            float sceneWidth = Math.Max(maxX - minX, 1e-6f);
            float sceneHeight = Math.Max(maxY - minY, 1e-6f);
            float scale = Math.Min(area.Width / sceneWidth, area.Height / sceneHeight);
            float offsetX = area.X + (area.Width - sceneWidth * scale) / 2;
            float offsetY = area.Y + (area.Height - sceneHeight * scale) / 2;

            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            for (int i = 0; i < points.Length; i += 2)
            {
                // Screen Y grows downwards, the projected height upwards.
                graphics.DrawLine(Pens.Black,
                    offsetX + (points[i].X - minX) * scale, offsetY + (maxY - points[i].Y) * scale,
                    offsetX + (points[i + 1].X - minX) * scale, offsetY + (maxY - points[i + 1].Y) * scale);
            }
        }

        /// <summary>
        /// A parallel projection: the scene turned by the azimuth about the vertical axis, then tilted by
        /// the elevation, seen from the front. X is to the right and Y upwards.
        /// </summary>
        private PointF Project(Point3D point)
        {
            double cosA = Math.Cos(this.azimuth);
            double sinA = Math.Sin(this.azimuth);
            double x = point.X * cosA - point.Y * sinA;
            double depth = point.X * sinA + point.Y * cosA;
            double up = point.Z * Math.Cos(this.elevation) + depth * Math.Sin(this.elevation);
            return new PointF((float)x, (float)up);
        }
    }
}
