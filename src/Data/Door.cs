using System;

namespace ALTENOR.Data
{
    /// <summary>
    /// A priced door made from a door model. It keeps the cost it was made with, so a later price
    /// change of the model shows as a difference instead of changing the quoted door.
    /// </summary>
    [Serializable]
    public class Door
    {
        private Guid doorModelLogicalId;
        private string name;
        private decimal cost;

        public Guid DoorModelLogicalId
        {
            get { return this.doorModelLogicalId; }
            set { this.doorModelLogicalId = value; }
        }

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public decimal Cost
        {
            get { return this.cost; }
            set { this.cost = value; }
        }
    }
}
