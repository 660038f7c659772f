using System;

namespace ALTENOR.Data
{
    /// <summary>
    /// An accessory that can be ordered with a building (gutters, vents, ...), with its cost per
    /// piece. The server hands the user's list out in UserServerData.AccessoryTypes.
    /// </summary>
    [Serializable]
    public class AccessoryType
    {
        private string name;
        private decimal cost;

        public AccessoryType(string name, decimal cost)
        {
            this.name = name;
            this.cost = cost;
        }

        public string Name
        {
            get { return this.name; }
        }

        public decimal Cost
        {
            get { return this.cost; }
        }
    }
}
