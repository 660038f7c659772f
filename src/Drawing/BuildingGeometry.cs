using System;
using System.Collections.Generic;
using ALTENOR.Data;

namespace ALTENOR.Drawing
{
    /// <summary>A point of an outline drawn along a line: how far along it is and how high.</summary>
    internal struct ProfilePoint
    {
        public double Position;
        public double Height;

        public ProfilePoint(double position, double height)
        {
            this.Position = position;
            this.Height = height;
        }
    }

    /// <summary>
    /// The building's shape as both the 3D scene and the elevations draw it, so that the two agree.
    /// </summary>
    /// <remarks>
    /// The floor runs from X = 0 at the left wall to X = Length at the right wall, and from Y = 0 at the
    /// front wall to Y = Width at the back wall. Each wall is measured from its left end as seen from
    /// outside, which is the order of its bays: the front wall from the left wall, the right wall from
    /// the front, the back wall from the right wall and the left wall from the back.
    /// </remarks>
    internal static class BuildingGeometry
    {
        /// <summary>
        /// The roof line from the front wall (position 0) to the back wall, bent at the ridge unless single slope.
        /// </summary>
        public static List<ProfilePoint> GetRoofProfile(Building building)
        {
            double width = building.Width;
            List<ProfilePoint> profile = new List<ProfilePoint>();
            profile.Add(new ProfilePoint(0, building.GetRoofHeight(0)));
            if (!building.IsSingleSlope())
            {
                double frontSlope = building.FrontRoofSlope;
                double backSlope = building.BackRoofSlope;
                // frontEave + frontSlope * y = backEave + backSlope * (width - y)
                double ridge = frontSlope + backSlope > 0
                    ? (building.BackWall.EaveHeight - building.FrontWall.EaveHeight + backSlope * width) / (frontSlope + backSlope)
                    : width / 2;
                if (ridge > 0 && ridge < width)
                {
                    profile.Add(new ProfilePoint(ridge, building.GetRoofHeight(ridge)));
                }
            }
            profile.Add(new ProfilePoint(width, building.GetRoofHeight(width)));
            return profile;
        }

        /// <summary>
        /// The point of the scene at a position along a wall and a height.
        /// </summary>
        public static Point3D GetWallPoint(Building building, Wall wall, double position, double height)
        {
            if (wall == building.FrontWall)
            {
                return new Point3D(position, 0, height);
            }
            if (wall == building.RightWall)
            {
                return new Point3D(building.Length, position, height);
            }
            if (wall == building.BackWall)
            {
                return new Point3D(building.Length - position, building.Width, height);
            }
            return new Point3D(0, building.Width - position, height);
        }

        /// <summary>
        /// The wall's top outline, where it meets the roof, from its left end to its right end.
        /// </summary>
        public static List<ProfilePoint> GetWallTop(Building building, Wall wall)
        {
            List<ProfilePoint> roof = GetRoofProfile(building);
            List<ProfilePoint> top = new List<ProfilePoint>();
            double length = wall.Width;
            if (wall == building.FrontWall || wall == building.BackWall)
            {
                // The side walls stand at the roof's edges: their eaves.
                double height = roof[wall == building.FrontWall ? 0 : roof.Count - 1].Height;
                top.Add(new ProfilePoint(0, height));
                top.Add(new ProfilePoint(length, height));
            }
            else if (wall == building.RightWall)
            {
                // Runs from the front to the back, as the roof line does.
                top.AddRange(roof);
            }
            else
            {
                // The left wall runs from the back to the front.
                for (int i = roof.Count - 1; i >= 0; i--)
                {
                    top.Add(new ProfilePoint(length - roof[i].Position, roof[i].Height));
                }
            }
            return top;
        }

        /// <summary>
        /// The positions along a wall where its bays meet, without the wall's two ends.
        /// </summary>
        public static List<double> GetBayLinePositions(Wall wall)
        {
            List<double> positions = new List<double>();
            double position = 0;
            for (int i = 0; i < wall.Bays.Count - 1; i++)
            {
                position += wall.Bays[i].Width;
                positions.Add(position);
            }
            return positions;
        }

        /// <summary>
        /// Hands each opening of a wall to draw as its start along the wall, width, bottom, top and whether
        /// it is a wide opening, which takes its bay's whole width.
        /// </summary>
        public static void ForEachOpening(Wall wall, Action<double, double, double, double, bool> draw)
        {
            double bayStart = 0;
            foreach (Bay bay in wall.Bays)
            {
                foreach (FramedOpening opening in bay.FramedOpenings)
                {
                    draw(bayStart + opening.Offset, opening.Width, opening.SillHeight, opening.Top, false);
                }
                EndWallBay endWallBay = bay as EndWallBay;
                if (endWallBay != null && endWallBay.WideOpening != null)
                {
                    draw(bayStart, bay.Width, 0, endWallBay.WideOpening.ClearOpeningHeight, true);
                }
                bayStart += bay.Width;
            }
        }
    }
}
