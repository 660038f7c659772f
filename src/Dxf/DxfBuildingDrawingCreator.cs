using System.Collections.Generic;
using ALTENOR.Data;
using ALTENOR.Drawing;

namespace ALTENOR.Dxf
{
    /// <summary>
    /// Computes the edges of one building into a scene: the floor, the walls with their bay lines and
    /// openings, the eaves and the roof with its frame lines. Drawing the scene is the view's work.
    /// </summary>
    public class DxfBuildingDrawingCreator
    {
        private SceneDrawing drawing;
        private Building building;

        public DxfBuildingDrawingCreator(SceneDrawing drawing, Building building)
        {
            this.drawing = drawing;
            this.building = building;
        }

        public void GenerateBuildingDrawing()
        {
            double length = this.building.Length;
            double width = this.building.Width;
            AddLoop(new Point3D(0, 0, 0), new Point3D(length, 0, 0), new Point3D(length, width, 0), new Point3D(0, width, 0));
            AddRoof();
            foreach (Wall wall in this.building.Walls)
            {
                AddWall(wall);
            }
        }

        /// <summary>
        /// The eaves and the ridge run along the building; the roof line (the slopes) is drawn across it at
        /// both ends and at every frame line, where the front wall's bays meet.
        /// </summary>
        private void AddRoof()
        {
            List<ProfilePoint> roof = BuildingGeometry.GetRoofProfile(this.building);
            double length = this.building.Length;
            // The first and last points are the eaves; those between are the ridge.
            foreach (ProfilePoint point in roof)
            {
                this.drawing.AddEdge(new Point3D(0, point.Position, point.Height), new Point3D(length, point.Position, point.Height));
            }

            List<double> frameLines = BuildingGeometry.GetBayLinePositions(this.building.FrontWall);
            frameLines.Insert(0, 0);
            frameLines.Add(length);
            foreach (double x in frameLines)
            {
                for (int i = 0; i < roof.Count - 1; i++)
                {
                    this.drawing.AddEdge(new Point3D(x, roof[i].Position, roof[i].Height), new Point3D(x, roof[i + 1].Position, roof[i + 1].Height));
                }
            }
        }

        /// <summary>
        /// A wall's left corner (each corner belongs to the wall that starts there), its bay lines and its openings.
        /// </summary>
        private void AddWall(Wall wall)
        {
            List<double> lines = BuildingGeometry.GetBayLinePositions(wall);
            lines.Insert(0, 0);
            foreach (double position in lines)
            {
                this.drawing.AddEdge(WallPoint(wall, position, 0), WallPoint(wall, position, wall.GetRoofHeightAt(position)));
            }
            BuildingGeometry.ForEachOpening(wall, delegate(double start, double width, double bottom, double top, bool wide)
            {
                AddLoop(WallPoint(wall, start, bottom), WallPoint(wall, start + width, bottom), WallPoint(wall, start + width, top), WallPoint(wall, start, top));
            });
        }

        private Point3D WallPoint(Wall wall, double position, double height)
        {
            return BuildingGeometry.GetWallPoint(this.building, wall, position, height);
        }

        /// <summary>
        /// Edges round a closed outline through the corners in order.
        /// </summary>
        private void AddLoop(params Point3D[] corners)
        {
            for (int i = 0; i < corners.Length; i++)
            {
                this.drawing.AddEdge(corners[i], corners[(i + 1) % corners.Length]);
            }
        }
    }
}
