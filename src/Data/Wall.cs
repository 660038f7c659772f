/*
 * Base for the building's walls: it keeps the owner building, side and eave height, and gives a
 * read-only, live list of bays built on the subclass's BayCount and GetBay. On that list it finds
 * the bay holding a framed opening, works out how far the opening may move or grow between its
 * neighbours, sums bay widths into offsets and passes validation to each bay. Changes go up to the
 * building through NotifyChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ALTENOR.Validation;

namespace ALTENOR.Data
{
    /// <summary>
    /// Positions along a wall, and its bays, run from its left end as seen from outside.
    /// </summary>
    [Serializable]
    public abstract class Wall
    {
        internal const double MaxParapetHeight = 1.2192; // 4 ft

        /// <summary>
        /// Both are fixed at construction, so a wall never moves to another building or side.
        /// </summary>
        private readonly Building building;
        private readonly Side side;
        private double eaveHeight;
        private bool isOpen;

        [field: NonSerialized]
        public event EventHandler EaveHeightChanged;

        protected Wall(Building building, Side side)
        {
            this.building = building;
            this.side = side;
        }

        public Building Building
        {
            get { return this.building; }
        }

        public Side Side
        {
            get { return this.side; }
        }

        /// <summary>
        /// A live view: it follows later changes of the wall.
        /// </summary>
        public IList<Bay> Bays
        {
            // A new wrapper on each call; it stores only the wall, so it is cheap to make and
            // always reads the current bays.
            get { return new BayList(this); }
        }

        public abstract double Width { get; }

        public virtual double EaveHeight
        {
            get { return this.eaveHeight; }
            set { PropertyUtil.Set(ref this.eaveHeight, value, this.OnEaveHeightChanged, this.NotifyChanged); }
        }

        /// <summary>
        /// Skips leading side-wall bays marked inset, and any other kind of bay counts at once;
        /// null when the wall has no bays or all of them are inset.
        /// </summary>
        public Bay FirstNonInsetBay
        {
            get
            {
                foreach (Bay bay in this.Bays)
                {
                    SideWallBay sideWallBay = bay as SideWallBay;
                    if (sideWallBay == null || !sideWallBay.IsInset)
                    {
                        return bay;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Plain flag: setting it neither raises an event nor notifies the building.
        /// </summary>
        internal bool IsOpen
        {
            get { return this.isOpen; }
            set { this.isOpen = value; }
        }

        public abstract double GetRoofHeightAt(double position);

        public abstract double GetBayMinWidth();

        /// <summary>
        /// Linear search; null when no bay of this wall holds the opening.
        /// </summary>
        public Bay GetBayWithFramedOpening(FramedOpening framedOpening)
        {
            foreach (Bay bay in this.Bays)
            {
                if (bay.FramedOpenings.Contains(framedOpening))
                {
                    return bay;
                }
            }
            return null;
        }

        /// <summary>
        /// Up to the spacing before the next opening, or to the bay's right margin.
        /// </summary>
        public void GetFramedOpeningWidthConstraints(FramedOpening framedOpening, out double maxWidth)
        {
            // An opening that is not on this wall is left unbounded.
            maxWidth = double.MaxValue;
            Bay bay = this.GetBayWithFramedOpening(framedOpening);
            if (bay == null)
            {
                return;
            }
            // Example: with the next opening at offset 5, this opening at offset 1 and an
            // OpeningSpacing of 0.5, the right bound is 4.5 and maxWidth is 3.5.
            maxWidth = GetRightBound(bay, bay.FramedOpenings.IndexOf(framedOpening)) - framedOpening.Offset;
        }

        /// <summary>
        /// Keeps the opening between its neighbours (with the opening spacing) or the bay's margins.
        /// </summary>
        public void GetFramedOpeningOffsetConstraints(FramedOpening framedOpening, out double minOffset, out double maxOffset)
        {
            minOffset = 0;
            maxOffset = double.MaxValue;
            Bay bay = this.GetBayWithFramedOpening(framedOpening);
            if (bay == null)
            {
                return;
            }
            int index = bay.FramedOpenings.IndexOf(framedOpening);
            // Treats the list order as left to right: the bound is the previous opening's right
            // edge plus the spacing, or the bay's left margin for the first opening.
            minOffset = index > 0 ? bay.FramedOpenings[index - 1].Right + Bay.OpeningSpacing : bay.GetFramedOpeningLeftMargin();
            // The right edge may reach the right bound, so the offset may be at most that bound
            // less the opening's width.
            maxOffset = GetRightBound(bay, index) - framedOpening.Width;
        }

        /// <summary>
        /// Gives the next opening's offset less the spacing, or, for the last opening, the bay's
        /// effective width less its right margin.
        /// </summary>
        private static double GetRightBound(Bay bay, int index)
        {
            if (index < bay.FramedOpenings.Count - 1)
            {
                return bay.FramedOpenings[index + 1].Offset - Bay.OpeningSpacing;
            }
            return bay.EffectiveWidth - bay.GetFramedOpeningRightMargin();
        }

        public void ValidateRoof(ValidationTarget target, List<ValidationError> errors)
        {
            foreach (Bay bay in this.Bays)
            {
                bay.ValidateRoof(target, errors);
            }
        }

        internal void ValidateFramedOpenings(ValidationTarget target, List<ValidationError> errors)
        {
            foreach (Bay bay in this.Bays)
            {
                bay.ValidateFramedOpenings(target, errors);
            }
        }

        internal double GetBayOffset(Bay bay)
        {
            // Sums the widths of the bays before the given one; a bay not on this wall yields the
            // sum of all bay widths.
            double offset = 0;
            foreach (Bay other in this.Bays)
            {
                if (other == bay)
                {
                    break;
                }
                offset += other.Width;
            }
            return offset;
        }

        /// <summary>
        /// Subclasses supply the bay count and the bays by index; BayList and every loop over Bays
        /// read through these.
        /// </summary>
        internal abstract int BayCount { get; }

        internal abstract Bay GetBay(int index);

        internal void NotifyChanged()
        {
            if (this.building != null)
            {
                this.building.NotifyChanged();
            }
        }

        /// <summary>
        /// Raises the event without changing the value and without notifying the building.
        /// </summary>
        internal void RaiseEaveHeightChanged()
        {
            this.OnEaveHeightChanged(EventArgs.Empty);
        }

        protected virtual void OnEaveHeightChanged(EventArgs e)
        {
            if (this.EaveHeightChanged != null)
            {
                this.EaveHeightChanged(this, e);
            }
        }

        /// <summary>
        /// Read through the wall, so the side walls can list the roof bays' bays (the back wall reversed).
        /// </summary>
        private sealed class BayList : IList<Bay>
        {
            private readonly Wall wall;

            public BayList(Wall wall)
            {
                this.wall = wall;
            }

            public Bay this[int index]
            {
                get
                {
                    // Checks against the current count, since the wall may have changed after the
                    // list was made.
                    if (index < 0 || index >= this.wall.BayCount)
                    {
                        throw new ArgumentOutOfRangeException("index");
                    }
                    return this.wall.GetBay(index);
                }
                set { throw new NotSupportedException(); }
            }

            public int Count
            {
                get { return this.wall.BayCount; }
            }

            public bool IsReadOnly
            {
                get { return true; }
            }

            /// <summary>
            /// Compares each bay with ==; returns -1 when the bay is absent.
            /// </summary>
            public int IndexOf(Bay item)
            {
                for (int index = 0; index < this.wall.BayCount; index++)
                {
                    if (this.wall.GetBay(index) == item)
                    {
                        return index;
                    }
                }
                return -1;
            }

            public bool Contains(Bay item)
            {
                return this.IndexOf(item) >= 0;
            }

            public void CopyTo(Bay[] array, int arrayIndex)
            {
                foreach (Bay bay in this)
                {
                    array[arrayIndex++] = bay;
                }
            }

            public IEnumerator<Bay> GetEnumerator()
            {
                // BayCount is read on every step, so the walk follows the wall as it stands at
                // that moment.
                for (int index = 0; index < this.wall.BayCount; index++)
                {
                    yield return this.wall.GetBay(index);
                }
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return this.GetEnumerator();
            }

            public void Insert(int index, Bay item)
            {
                throw new NotSupportedException();
            }

            public void RemoveAt(int index)
            {
                throw new NotSupportedException();
            }

            public void Add(Bay item)
            {
                throw new NotSupportedException();
            }

            public void Clear()
            {
                throw new NotSupportedException();
            }

            public bool Remove(Bay item)
            {
                throw new NotSupportedException();
            }
        }
    }
}
