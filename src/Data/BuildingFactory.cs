/*
 * Builds the starting building for a new design: it sets the frame, size, roof slopes and eave
 * heights, splits the length into equal roof bays and each end wall's width into two equal bays,
 * then picks the three colours by name.
 */
namespace ALTENOR.Data
{
    public static class BuildingFactory
    {
        /// <summary>
        /// A-gable, 30 ft by 40 ft, 10 ft eaves, 3:12 slopes, three roof bays, two bays per end wall.
        /// </summary>
        public static Building CreateDefaultBuilding()
        {
            Building building = new Building();
            building.FrameProfile = FrameProfile.AGable;
            building.Width = 9.144;
            building.Length = 12.192;
            building.FrontRoofSlope = 0.25;
            building.BackRoofSlope = 0.25;
            building.FrontWall.EaveHeight = 3.048;
            building.BackWall.EaveHeight = 3.048;

            // Each roof bay is 12.192 / 3 = 4.064 wide, so the three bays together span the full
            // length.
            for (int index = 0; index < 3; index++)
            {
                building.RoofBays.Add(new RoofBay(building.Length / 3));
            }
            foreach (EndWall endWall in new EndWall[] { building.LeftWall, building.RightWall })
            {
                // Both end walls get two bays of 9.144 / 2 = 4.572, which together span the width.
                endWall.EndWallBays.Add(new EndWallBay(building.Width / 2));
                endWall.EndWallBays.Add(new EndWallBay(building.Width / 2));
            }

            building.RoofColor = NamedColor.FromName("Galvalume");
            building.WallColor = NamedColor.FromName("Polar White");
            building.TrimColor = NamedColor.FromName("Burnished Slate");
            return building;
        }
    }
}
