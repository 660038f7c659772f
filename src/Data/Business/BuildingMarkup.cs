using System;

namespace ALTENOR.Data.Business
{
    /// <summary>One markup layer: fractions added on the building part and the doors of a price (0.10 adds 10 %). Layers compound.</summary>
    [Serializable]
    public class BuildingMarkup
    {
        private double buildingFraction;
        private double doorsFraction;

        public BuildingMarkup(double buildingFraction, double doorsFraction)
        {
            this.buildingFraction = buildingFraction;
            this.doorsFraction = doorsFraction;
        }

        public double BuildingFraction
        {
            get { return this.buildingFraction; }
        }

        public double DoorsFraction
        {
            get { return this.doorsFraction; }
        }
    }
}
