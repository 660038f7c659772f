/*
 * Paints the selected building's front, back, left and right walls in a two-by-two grid. OnPaint
 * first gathers every wall's top profile to find the longest wall and the highest point, and picks
 * the single scale that fits both into a cell. DrawWall then draws each wall's outline, bay lines
 * and openings from the BuildingGeometry helpers. The control repaints when the job is modified,
 * when another job is loaded and when it is resized.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ALTENOR.Data;
using ALTENOR.Presentation;

namespace ALTENOR.Drawing
{
    /// <summary>
    /// The selected building's four walls in elevation, seen from outside, all at one scale so that they compare.
    /// </summary>
    public class BuildingElevationsControl : UserControl
    {
        /// <summary>
        /// Pixels kept clear on each side of a cell; the title starts half a margin below the
        /// cell's top.
        /// </summary>
        private const int CellMargin = 12;

        private JobPresentation jobPresentation;

        public BuildingElevationsControl(JobPresentation jobPresentation)
        {
            this.jobPresentation = jobPresentation;
            this.BackColor = Color.White;
            // Double buffering avoids flicker, and ResizeRedraw repaints the whole control on
            // resize, since the scale depends on its size.
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            // Any change of the building, or another job altogether, changes the walls.
            jobPresentation.Modified += delegate { Invalidate(); };
            jobPresentation.JobInstanceChanged += delegate { Invalidate(); };
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // A job without buildings has nothing to show.
            Building building = this.jobPresentation.SelectedBuilding;
            if (building == null)
            {
                return;
            }
            // The order sets the cells: i % 2 picks the column and i / 2 the row, so front and
            // back sit on the top row and left and right below.
            Wall[] walls = new Wall[] { building.FrontWall, building.BackWall, building.LeftWall, building.RightWall };
            List<ProfilePoint>[] tops = new List<ProfilePoint>[walls.Length];
            // Maxima over all four walls, so one scale serves every wall and their sizes compare.
            double maxLength = 0;
            double maxHeight = 0;
            for (int i = 0; i < walls.Length; i++)
            {
                tops[i] = BuildingGeometry.GetWallTop(building, walls[i]);
                maxLength = Math.Max(maxLength, walls[i].Width);
                foreach (ProfilePoint point in tops[i])
                {
                    maxHeight = Math.Max(maxHeight, point.Height);
                }
            }

            int titleHeight = this.Font.Height;
            int cellWidth = this.ClientSize.Width / 2;
            int cellHeight = this.ClientSize.Height / 2;
            float drawWidth = cellWidth - 2 * CellMargin;
            float drawHeight = cellHeight - 2 * CellMargin - titleHeight;
            // A control too small for the margins and title, or a wall with no length or height,
            // would give a zero or negative scale, so nothing is drawn.
            if (drawWidth <= 0 || drawHeight <= 0 || maxLength <= 0 || maxHeight <= 0)
            {
                return;
            }
            // Example: a 400 by 300 pixel cell with a 13 pixel title leaves 376 by 263; for a
            // 12.192 long wall and a 4.0 high top, 376 / 12.192 ≈ 30.8 and 263 / 4 ≈ 65.8, so the
            // scale is 30.8 pixels per unit.
            float scale = (float)Math.Min(drawWidth / maxLength, drawHeight / maxHeight);

            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            for (int i = 0; i < walls.Length; i++)
            {
                Rectangle cell = new Rectangle((i % 2) * cellWidth, (i / 2) * cellHeight, cellWidth, cellHeight);
                DrawWall(g, walls[i], tops[i], cell, titleHeight, scale);
            }
        }

        /// <summary>
        /// Draws one wall centred in its cell, standing on the cell's bottom margin, with its name above.
        /// </summary>
        private void DrawWall(Graphics g, Wall wall, List<ProfilePoint> top, Rectangle cell, int titleHeight, float scale)
        {
            double length = wall.Width;
            // Centres the scaled wall in its cell, so shorter walls get wider gaps at their sides.
            float left = cell.X + (cell.Width - (float)length * scale) / 2;
            float floor = cell.Bottom - CellMargin;

            TextRenderer.DrawText(g, StringUtil.GetEnumDescription(wall.Side), this.Font,
                new Rectangle(cell.X, cell.Y + CellMargin / 2, cell.Width, titleHeight), Color.Black, TextFormatFlags.HorizontalCenter);

            // The outline: the floor line, the two ends and the top under the roof.
            List<PointF> outline = new List<PointF>();
            // Starts at the left end on the floor, runs along the top points and ends at the right
            // end; DrawPolygon closes the shape along the floor.
            outline.Add(new PointF(left, floor));
            foreach (ProfilePoint point in top)
            {
                // Screen y grows downward, so heights are subtracted from the floor line.
                outline.Add(new PointF(left + (float)point.Position * scale, floor - (float)point.Height * scale));
            }
            outline.Add(new PointF(left + (float)length * scale, floor));
            using (Pen outlinePen = new Pen(Color.Black, 2))
            {
                g.DrawPolygon(outlinePen, outline.ToArray());
            }

            foreach (double position in BuildingGeometry.GetBayLinePositions(wall))
            {
                float x = left + (float)position * scale;
                // Each bay line runs from the floor up to the roof height at that position.
                g.DrawLine(Pens.Gray, x, floor, x, floor - (float)wall.GetRoofHeightAt(position) * scale);
            }

            using (Brush openingBrush = new SolidBrush(Color.LightSteelBlue))
            using (Pen wideOpeningPen = new Pen(Color.Black, 1))
            {
                wideOpeningPen.DashStyle = DashStyle.Dash;
                BuildingGeometry.ForEachOpening(wall, delegate(double start, double width, double sill, double head, bool wide)
                {
                    // The rectangle's top sits at the head height, and its height is head less
                    // sill.
                    RectangleF bounds = new RectangleF(left + (float)start * scale, floor - (float)head * scale, (float)width * scale, (float)(head - sill) * scale);
                    if (wide)
                    {
                        // Dashed, since it is an open frame.
                        g.DrawRectangle(wideOpeningPen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
                    }
                    else
                    {
                        g.FillRectangle(openingBrush, bounds);
                        g.DrawRectangle(Pens.Black, bounds.X, bounds.Y, bounds.Width, bounds.Height);
                    }
                });
            }
        }
    }
}
