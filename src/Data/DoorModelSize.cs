/*
 * Plain record of one size of a door model: width, height and cost, with no checks or events; Cost
 * is a decimal, which holds base-ten money amounts exactly.
 */
using System;

namespace ALTENOR.Data
{
    /// <summary>
    /// Height is the door's top above the floor.
    /// </summary>
    [Serializable]
    public class DoorModelSize
    {
        private double width;
        private double height;
        private decimal cost;

        public double Width
        {
            get { return this.width; }
            set { this.width = value; }
        }

        public double Height
        {
            get { return this.height; }
            set { this.height = value; }
        }

        public decimal Cost
        {
            get { return this.cost; }
            set { this.cost = value; }
        }
    }
}
