using System;

namespace ALTENOR.Data
{
    /// <summary>
    /// A door or window opening. Offset runs from the bay's left edge, Top and SillHeight from the floor.
    /// </summary>
    [Serializable]
    public class FramedOpening
    {
        /// <summary>
        /// The least width, height (sill to top) and window sill, 1 ft; a sill at the floor would
        /// turn a window into a door opening.
        /// </summary>
        private const double MinimumSize = 0.3048;

        private Bay bay;
        private double offset;
        private double width;
        private double top;
        private double sillHeight;
        private FramedOpeningType framedOpeningType = FramedOpeningType.JambsAndHeader;
        private DoorType doorType = DoorType.None;
        private Door door;

        [field: NonSerialized]
        public event EventHandler WidthChanged;

        [field: NonSerialized]
        public event EventHandler TopChanged;

        [field: NonSerialized]
        public event EventHandler SillHeightChanged;

        [field: NonSerialized]
        public event EventHandler FramedOpeningTypeChanged;

        internal Bay Bay
        {
            get { return this.bay; }
            set { this.bay = value; }
        }

        public double Offset
        {
            get { return this.offset; }
            set
            {
                if (this.offset == value)
                {
                    return;
                }
                this.offset = value;
                if (this.bay != null)
                {
                    this.bay.OnFramedOpeningMoved();
                }
                this.NotifyChanged();
            }
        }

        public double Width
        {
            get { return this.width; }
            set { PropertyUtil.Set(ref this.width, value, this.OnWidthChanged, this.NotifyChanged); }
        }

        public double Right
        {
            get { return this.offset + this.width; }
        }

        public double Top
        {
            get { return this.top; }
            set { PropertyUtil.Set(ref this.top, value, this.OnTopChanged, this.NotifyChanged); }
        }

        public double SillHeight
        {
            get { return this.sillHeight; }
            set { PropertyUtil.Set(ref this.sillHeight, value, this.OnSillHeightChanged, this.NotifyChanged); }
        }

        public FramedOpeningType FramedOpeningType
        {
            get { return this.framedOpeningType; }
            set { PropertyUtil.Set(ref this.framedOpeningType, value, this.OnFramedOpeningTypeChanged, this.NotifyChanged); }
        }

        /// <summary>
        /// Standard when a priced door from a model is in the opening.
        /// </summary>
        public DoorType DoorType
        {
            get { return this.doorType; }
            set { PropertyUtil.Set(ref this.doorType, value, null, this.NotifyChanged); }
        }

        /// <summary>
        /// Null for a stock door type.
        /// </summary>
        public Door Door
        {
            get { return this.door; }
            set { PropertyUtil.Set(ref this.door, value, null, this.NotifyChanged); }
        }

        public double GetMinimumWidth()
        {
            return MinimumSize;
        }

        public double GetMinimumHeight()
        {
            return MinimumSize;
        }

        public double GetMinimumSillHeight()
        {
            return this.IsWindow() ? MinimumSize : 0;
        }

        /// <summary>
        /// Told by the sill: the wall editor makes windows with only their sizes, doors with a sill of 0.
        /// </summary>
        public bool IsWindow()
        {
            return this.sillHeight > Comparer.LengthTolerance;
        }

        private void NotifyChanged()
        {
            if (this.bay != null)
            {
                this.bay.NotifyChanged();
            }
        }

        protected virtual void OnWidthChanged(EventArgs e)
        {
            if (this.WidthChanged != null)
            {
                this.WidthChanged(this, e);
            }
        }

        protected virtual void OnTopChanged(EventArgs e)
        {
            if (this.TopChanged != null)
            {
                this.TopChanged(this, e);
            }
        }

        protected virtual void OnSillHeightChanged(EventArgs e)
        {
            if (this.SillHeightChanged != null)
            {
                this.SillHeightChanged(this, e);
            }
        }

        protected virtual void OnFramedOpeningTypeChanged(EventArgs e)
        {
            if (this.FramedOpeningTypeChanged != null)
            {
                this.FramedOpeningTypeChanged(this, e);
            }
        }
    }
}
