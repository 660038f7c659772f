/*
 * Pairs an accessory type with a count for a job; only Quantity changes raise an event, through
 * PropertyUtil.Set, and nothing is reported to a building.
 */
using System;

namespace ALTENOR.Data
{
    /// <summary>
    /// A number of accessories of one type ordered with a job.
    /// </summary>
    [Serializable]
    public class JobAccessory
    {
        private AccessoryType accessoryType;
        private int quantity;

        [field: NonSerialized]
        public event EventHandler QuantityChanged;

        public JobAccessory()
        {
        }

        public JobAccessory(AccessoryType accessoryType, int quantity)
        {
            this.accessoryType = accessoryType;
            // Fields are set directly, so constructing raises no QuantityChanged.
            this.quantity = quantity;
        }

        public AccessoryType AccessoryType
        {
            get { return this.accessoryType; }
            // Replacing the type raises no event.
            set { this.accessoryType = value; }
        }

        public int Quantity
        {
            get { return this.quantity; }
            // Passes null as the change callback, so a new quantity notifies no building.
            set { PropertyUtil.Set(ref this.quantity, value, this.OnQuantityChanged, null); }
        }

        protected virtual void OnQuantityChanged(EventArgs e)
        {
            if (QuantityChanged != null)
            {
                QuantityChanged(this, e);
            }
        }
    }
}
