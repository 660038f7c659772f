using System;
using System.Collections.Generic;

namespace ALTENOR.Data
{
    /// <summary>
    /// Doors keep the model's LogicalId, which stays the same across its revisions.
    /// </summary>
    [Serializable]
    public class DoorModel
    {
        /// <summary>
        /// Sizes are in whole inches and openings in metres, so they match within 1 cm.
        /// </summary>
        private const double SizeTolerance = 0.01;

        private Guid logicalId;
        private string name;
        private List<DoorModelSize> sizes = new List<DoorModelSize>();

        public Guid LogicalId
        {
            get { return this.logicalId; }
            set { this.logicalId = value; }
        }

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public List<DoorModelSize> Sizes
        {
            get { return this.sizes; }
            set { this.sizes = value; }
        }

        public DoorModelSize GetSize(double width, double top)
        {
            foreach (DoorModelSize size in this.sizes)
            {
                if (Math.Abs(size.Width - width) <= SizeTolerance && Math.Abs(size.Height - top) <= SizeTolerance)
                {
                    return size;
                }
            }
            return null;
        }

        /// <summary>
        /// A size the model lacks gives a door without cost; the door list shows it as not available.
        /// </summary>
        public Door CreateDoor(double width, double top)
        {
            DoorModelSize size = this.GetSize(width, top);
            Door door = new Door();
            door.DoorModelLogicalId = this.logicalId;
            door.Name = this.name;
            door.Cost = size != null ? size.Cost : 0m;
            return door;
        }

        public override string ToString()
        {
            return this.name;
        }
    }
}
