using System;
using WW.Collections.Generic;

namespace ALTENOR.Data
{
    /// <summary>
    /// A gable wall. Seen from outside, the right wall runs front to back, the left back to front.
    /// </summary>
    [Serializable]
    public class EndWall : Wall
    {
        internal const double MinBayWidth = 0.3048; // room for a post, 1 ft

        private readonly EndWallBayList endWallBays;

        [field: NonSerialized]
        public event EventHandler BayCreationStarted;

        [field: NonSerialized]
        public event EventHandler BayCreationEnded;

        internal EndWall(Building building, Side side)
            : base(building, side)
        {
            this.endWallBays = new EndWallBayList(this);
        }

        public ActiveList<EndWallBay> EndWallBays
        {
            get { return this.endWallBays; }
        }

        public override double Width
        {
            get { return this.Building.Width; }
        }

        /// <summary>
        /// No eave of its own: the lower of the corners where the roof line meets the side walls.
        /// </summary>
        public override double EaveHeight
        {
            get { return Math.Min(this.Building.GetRoofHeight(0), this.Building.GetRoofHeight(this.Building.Width)); }
        }

        public override double GetRoofHeightAt(double position)
        {
            double distanceFromFront = this.Side == Side.Right ? position : this.Building.Width - position;
            return this.Building.GetRoofHeight(distanceFromFront);
        }

        public override double GetBayMinWidth()
        {
            return MinBayWidth;
        }

        /// <summary>
        /// The middle bay of an odd count (3 or 5), under the ridge; its width change is shared alike.
        /// </summary>
        public bool IsCenterBay(Bay bay)
        {
            int count = this.endWallBays.Count;
            return count >= 3 && count % 2 == 1 && this.endWallBays.IndexOf(bay as EndWallBay) == count / 2;
        }

        internal override int BayCount
        {
            get { return this.endWallBays.Count; }
        }

        internal override Bay GetBay(int index)
        {
            return this.endWallBays[index];
        }

        protected virtual void OnBayCreationStarted(EventArgs e)
        {
            if (this.BayCreationStarted != null)
            {
                this.BayCreationStarted(this, e);
            }
        }

        protected virtual void OnBayCreationEnded(EventArgs e)
        {
            if (this.BayCreationEnded != null)
            {
                this.BayCreationEnded(this, e);
            }
        }

        /// <summary>
        /// A new bay's events are bracketed by BayCreationStarted and BayCreationEnded, so a view
        /// rebuilds once, when the bay is complete.
        /// </summary>
        [Serializable]
        private sealed class EndWallBayList : OwnedList<EndWallBay, EndWall>
        {
            public EndWallBayList(EndWall wall)
                : base(wall)
            {
            }

            protected override EndWall GetOwner(EndWallBay item)
            {
                return item.Wall as EndWall;
            }

            protected override void SetOwner(EndWallBay item, EndWall owner)
            {
                item.SetWall(owner);
            }

            protected override void NotifyChanged()
            {
                this.Owner.NotifyChanged();
            }

            protected override void OnCreation(bool started)
            {
                if (started)
                {
                    this.Owner.OnBayCreationStarted(EventArgs.Empty);
                }
                else
                {
                    this.Owner.OnBayCreationEnded(EventArgs.Empty);
                }
            }
        }
    }
}
