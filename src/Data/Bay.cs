using System;
using System.Collections.Generic;
using System.Linq;
using ALTENOR.Validation;
using WW.Collections.Generic;

namespace ALTENOR.Data
{
    /// <summary>
    /// The span between two columns. Opening offsets run from its left edge seen from outside.
    /// </summary>
    [Serializable]
    public abstract class Bay
    {
        /// <summary>
        /// Between neighbouring openings, 18 in, as the wall editor places them.
        /// </summary>
        internal const double OpeningSpacing = 0.4572;

        /// <summary>
        /// From a wall corner, 18 in, to clear the corner column.
        /// </summary>
        internal const double CornerMargin = 0.4572;

        private readonly FramedOpeningList framedOpenings;
        private double elevation;
        private bool isOpen;
        private double parapetHeight;

        [field: NonSerialized]
        public event EventHandler WidthChanged;

        [field: NonSerialized]
        public event EventHandler ElevationChanged;

        [field: NonSerialized]
        public event EventHandler IsOpenChanged;


        protected Bay()
        {
            this.framedOpenings = new FramedOpeningList(this);
        }

        public abstract Wall Wall { get; }

        public abstract double Width { get; set; }

        /// <summary>
        /// Opening offsets run from 0 to this value.
        /// </summary>
        public double EffectiveWidth
        {
            get { return this.Width; }
        }

        public double Elevation
        {
            get { return this.elevation; }
            set { PropertyUtil.Set(ref this.elevation, value, this.OnElevationChanged, this.NotifyChanged); }
        }

        public bool IsOpen
        {
            get { return this.isOpen; }
            set { PropertyUtil.Set(ref this.isOpen, value, this.OnIsOpenChanged, this.NotifyChanged); }
        }

        /// <summary>
        /// How far the wall rises above the roof line.
        /// </summary>
        public double ParapetHeight
        {
            get { return this.parapetHeight; }
            set { PropertyUtil.Set(ref this.parapetHeight, value, null, this.NotifyChanged); }
        }

        /// <summary>
        /// Ordered by offset; the bay keeps that order when an opening moves past a neighbour.
        /// </summary>
        public ActiveList<FramedOpening> FramedOpenings
        {
            get { return this.framedOpenings; }
        }

        public abstract double GetMinWidth();

        protected abstract double GetMaxWidthLimit();

        /// <summary>
        /// Its own limit, and no more than the wall leaves with every other bay at its least width.
        /// </summary>
        public double GetMaxWidth()
        {
            double maxWidth = this.GetMaxWidthLimit();
            Wall wall = this.Wall;
            if (wall != null)
            {
                double room = wall.Width;
                foreach (Bay bay in wall.Bays)
                {
                    if (bay != this)
                    {
                        room -= bay.GetMinWidthKeepingFramedOpenings();
                    }
                }
                maxWidth = Math.Min(maxWidth, room);
            }
            return maxWidth;
        }

        /// <summary>
        /// Narrowing takes from the right edge, so the rightmost opening and margin must still fit.
        /// </summary>
        public virtual double GetMinWidthKeepingFramedOpenings()
        {
            return Math.Max(this.GetMinWidth(), this.GetFramedOpeningsExtent());
        }

        /// <summary>
        /// The width the openings take from the left edge, right margin included.
        /// </summary>
        internal double GetFramedOpeningsExtent()
        {
            double extent = 0;
            foreach (FramedOpening framedOpening in this.framedOpenings)
            {
                extent = Math.Max(extent, framedOpening.Right + this.GetFramedOpeningRightMargin());
            }
            return extent;
        }

        public double GetFramedOpeningLeftMargin()
        {
            return this.GetFramedOpeningLeftMargin(false);
        }

        /// <summary>
        /// Only a bay at the wall's left corner has one; ignoreCorner measures the bay as if alone.
        /// </summary>
        public double GetFramedOpeningLeftMargin(bool ignoreCorner)
        {
            return this.GetCornerMargin(ignoreCorner, true);
        }

        public double GetFramedOpeningRightMargin()
        {
            return this.GetFramedOpeningRightMargin(false);
        }

        public double GetFramedOpeningRightMargin(bool ignoreCorner)
        {
            return this.GetCornerMargin(ignoreCorner, false);
        }

        private double GetCornerMargin(bool ignoreCorner, bool left)
        {
            Wall wall = this.Wall;
            if (ignoreCorner || wall == null)
            {
                return 0;
            }
            IList<Bay> bays = wall.Bays;
            return bays.Count > 0 && bays[left ? 0 : bays.Count - 1] == this ? CornerMargin : 0;
        }

        public double GetFramedOpeningMaxHeight(FramedOpening framedOpening)
        {
            return this.GetOpeningMaxHeight(framedOpening.Offset, framedOpening.Width, 0);
        }

        /// <summary>
        /// The roof line over a wall is level or rises towards one ridge, so its lowest point over a
        /// span is at one of the span's ends.
        /// </summary>
        public double GetOpeningMaxHeight(double offset, double width, double extraHeight)
        {
            Wall wall = this.Wall;
            if (wall == null)
            {
                return double.PositiveInfinity;
            }
            double start = wall.GetBayOffset(this) + offset;
            double lowest = Math.Min(wall.GetRoofHeightAt(start), wall.GetRoofHeightAt(start + width));
            return lowest - extraHeight;
        }

        public double GetLowestHeight()
        {
            return this.GetOpeningMaxHeight(0, this.Width, 0);
        }

        internal virtual void ValidateRoof(ValidationTarget target, List<ValidationError> errors)
        {
            foreach (FramedOpening framedOpening in this.framedOpenings)
            {
                if (framedOpening.Top > this.GetFramedOpeningMaxHeight(framedOpening) + Comparer.LengthTolerance)
                {
                    errors.Add(new ValidationError(ValidationErrorCode.FramedOpeningAboveRoofLine, ValidationErrorLevel.Error, target, framedOpening, this));
                }
            }
        }

        internal virtual void ValidateFramedOpenings(ValidationTarget target, List<ValidationError> errors)
        {
            double leftBound = this.GetFramedOpeningLeftMargin();
            double rightBound = this.EffectiveWidth - this.GetFramedOpeningRightMargin();
            FramedOpening previous = null;
            foreach (FramedOpening framedOpening in this.framedOpenings)
            {
                if (framedOpening.Offset < leftBound - Comparer.LengthTolerance ||
                    framedOpening.Right > rightBound + Comparer.LengthTolerance)
                {
                    errors.Add(new ValidationError(ValidationErrorCode.FramedOpeningOutsideBay, ValidationErrorLevel.Error, target, framedOpening, this));
                }
                if (previous != null && framedOpening.Offset < previous.Right + OpeningSpacing - Comparer.LengthTolerance)
                {
                    errors.Add(new ValidationError(ValidationErrorCode.FramedOpeningsTooClose, ValidationErrorLevel.Error, target, framedOpening, previous, this));
                }
                previous = framedOpening;
            }
        }

        /// <summary>
        /// Puts moved openings back in offset order in one reorganization, which the building
        /// announces so the wall views rebuild once at its end.
        /// </summary>
        internal void OnFramedOpeningMoved()
        {
            List<FramedOpening> sorted = this.framedOpenings.OrderBy(o => o.Offset).ToList();
            if (sorted.SequenceEqual(this.framedOpenings))
            {
                return;
            }
            Wall wall = this.Wall;
            Building building = wall != null ? wall.Building : null;
            if (building != null)
            {
                building.BeginFramedOpeningReorganization();
            }
            for (int index = 0; index < sorted.Count; index++)
            {
                if (this.framedOpenings[index] != sorted[index])
                {
                    this.framedOpenings[index] = sorted[index];
                }
            }
            if (building != null)
            {
                building.EndFramedOpeningReorganization();
            }
        }

        /// <summary>
        /// The width itself may be held by the roof bay.
        /// </summary>
        internal void RaiseWidthChanged()
        {
            this.OnWidthChanged(EventArgs.Empty);
        }

        internal void NotifyChanged()
        {
            Wall wall = this.Wall;
            if (wall != null)
            {
                wall.NotifyChanged();
            }
        }

        protected virtual void OnWidthChanged(EventArgs e)
        {
            if (this.WidthChanged != null)
            {
                this.WidthChanged(this, e);
            }
        }

        protected virtual void OnElevationChanged(EventArgs e)
        {
            if (this.ElevationChanged != null)
            {
                this.ElevationChanged(this, e);
            }
        }

        protected virtual void OnIsOpenChanged(EventArgs e)
        {
            if (this.IsOpenChanged != null)
            {
                this.IsOpenChanged(this, e);
            }
        }

        [Serializable]
        private sealed class FramedOpeningList : OwnedList<FramedOpening, Bay>
        {
            public FramedOpeningList(Bay bay)
                : base(bay)
            {
            }

            protected override Bay GetOwner(FramedOpening item)
            {
                return item.Bay;
            }

            protected override void SetOwner(FramedOpening item, Bay owner)
            {
                item.Bay = owner;
            }

            protected override void NotifyChanged()
            {
                this.Owner.NotifyChanged();
            }
        }
    }
}
