using System;

namespace ALTENOR.Data
{
    /// <summary>
    /// A hangar-style opening across an end wall bay. Its header (the wedge) and the head room for
    /// the door's hardware must fit above the clear opening, under the roof.
    /// </summary>
    [Serializable]
    public class WideOpening
    {
        // The bay widths a wide opening spans, 20 ft to 80 ft.
        internal const double MinBayWidth = 6.096;
        internal const double MaxBayWidth = 24.384;

        private const double HeadRoomHeight = 0.3048; // 1 ft

        /// <summary>
        /// A steel header is about one 24th of its span deep.
        /// </summary>
        private const double SpanToWedgeRatio = 24;

        private Bay bay;
        private WideOpeningType wideOpeningType;
        private double clearOpeningHeight;
        private double wedgeSize;

        [field: NonSerialized]
        public event EventHandler WideOpeningTypeChanged;

        [field: NonSerialized]
        public event EventHandler ClearOpeningHeightChanged;

        internal Bay Bay
        {
            get { return this.bay; }
            set { this.bay = value; }
        }

        public WideOpeningType WideOpeningType
        {
            get { return this.wideOpeningType; }
            set { PropertyUtil.Set(ref this.wideOpeningType, value, this.OnWideOpeningTypeChanged, this.NotifyChanged); }
        }

        /// <summary>
        /// The free height under the opening's header.
        /// </summary>
        public double ClearOpeningHeight
        {
            get { return this.clearOpeningHeight; }
            set { PropertyUtil.Set(ref this.clearOpeningHeight, value, this.OnClearOpeningHeightChanged, this.NotifyChanged); }
        }

        public double WedgeSize
        {
            get { return this.wedgeSize; }
        }

        public double HeadRoom
        {
            get { return HeadRoomHeight; }
        }

        public void UpdateWeightAndWedgeSize(double bayEffectiveWidth)
        {
            this.wedgeSize = bayEffectiveWidth / SpanToWedgeRatio;
            this.NotifyChanged();
        }

        private void NotifyChanged()
        {
            if (this.bay != null)
            {
                this.bay.NotifyChanged();
            }
        }

        protected virtual void OnWideOpeningTypeChanged(EventArgs e)
        {
            if (this.WideOpeningTypeChanged != null)
            {
                this.WideOpeningTypeChanged(this, e);
            }
        }

        protected virtual void OnClearOpeningHeightChanged(EventArgs e)
        {
            if (this.ClearOpeningHeightChanged != null)
            {
                this.ClearOpeningHeightChanged(this, e);
            }
        }
    }
}
