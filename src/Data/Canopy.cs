/*
 * Holds one canopy's side, width, projection and offset. Each setter hands its field, the new
 * value, its own event raiser and NotifyChanged to PropertyUtil.Set. NotifyChanged forwards to the
 * owning building, so a canopy not yet attached to a building reports its changes to no one. Side
 * has no event of its own and reports only through the building.
 */
using System;

namespace ALTENOR.Data
{
    /// <summary>
    /// Offset runs from the wall's left end seen from outside; Projection is how far it reaches out.
    /// </summary>
    [Serializable]
    public class Canopy
    {
        private Building building;
        private Side side;
        private double width;
        private double projection;
        private double offset;

        /// <summary>
        /// The field target puts NonSerialized on the event's backing delegate, so subscribers are
        /// not carried along when the canopy is serialized.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler WidthChanged;

        [field: NonSerialized]
        public event EventHandler ProjectionChanged;

        [field: NonSerialized]
        public event EventHandler OffsetChanged;

        /// <summary>
        /// Internal, so only this assembly links a canopy to its building; a null building makes
        /// NotifyChanged do nothing.
        /// </summary>
        internal Building Building
        {
            get { return this.building; }
            set { this.building = value; }
        }

        public Side Side
        {
            get { return this.side; }
            // Passes null where the other setters pass an event raiser, since Side has no event.
            set { PropertyUtil.Set(ref this.side, value, null, this.NotifyChanged); }
        }

        public double Width
        {
            get { return this.width; }
            set { PropertyUtil.Set(ref this.width, value, this.OnWidthChanged, this.NotifyChanged); }
        }

        public double Projection
        {
            get { return this.projection; }
            set { PropertyUtil.Set(ref this.projection, value, this.OnProjectionChanged, this.NotifyChanged); }
        }

        public double Offset
        {
            get { return this.offset; }
            set { PropertyUtil.Set(ref this.offset, value, this.OnOffsetChanged, this.NotifyChanged); }
        }

        private void NotifyChanged()
        {
            if (this.building != null)
            {
                this.building.NotifyChanged();
            }
        }

        protected virtual void OnWidthChanged(EventArgs e)
        {
            if (this.WidthChanged != null)
            {
                this.WidthChanged(this, e);
            }
        }

        protected virtual void OnProjectionChanged(EventArgs e)
        {
            if (this.ProjectionChanged != null)
            {
                this.ProjectionChanged(this, e);
            }
        }

        protected virtual void OnOffsetChanged(EventArgs e)
        {
            if (this.OffsetChanged != null)
            {
                this.OffsetChanged(this, e);
            }
        }
    }
}
