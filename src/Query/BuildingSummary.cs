/*
 * Copies six numbers and the frame profile out of a Building once, in the constructor, and offers
 * them only through getters, so later edits to the building's widths, heights or slopes do not
 * change a summary already made. Only the front and back eave heights and the back roof slope are
 * kept; the front roof slope is not.
 */
using System;
using ALTENOR.Data;

namespace ALTENOR.Query
{
    /// <summary>The main dimensions of a job's main building, in metres (slopes as ratios).</summary>
    [Serializable]
    public class BuildingSummary
    {
        private FrameProfile frameProfile;
        private double width;
        private double length;
        private double frontEaveHeight;
        private double backEaveHeight;
        private double backRoofSlope;

        public BuildingSummary(Building building)
        {
            // A null building, or a building without a front or back wall, throws here, since
            // every value is read from it without a check.
            this.frameProfile = building.FrameProfile;
            this.width = building.Width;
            this.length = building.Length;
            this.frontEaveHeight = building.FrontWall.EaveHeight;
            this.backEaveHeight = building.BackWall.EaveHeight;
            this.backRoofSlope = building.BackRoofSlope;
        }

        public FrameProfile FrameProfile
        {
            get { return this.frameProfile; }
        }

        public double Width
        {
            get { return this.width; }
        }

        public double Length
        {
            get { return this.length; }
        }

        public double FrontEaveHeight
        {
            get { return this.frontEaveHeight; }
        }

        public double BackEaveHeight
        {
            get { return this.backEaveHeight; }
        }

        public double BackRoofSlope
        {
            get { return this.backRoofSlope; }
        }
    }
}
