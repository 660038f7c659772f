using System;
using System.Collections.Generic;
using System.Linq;
using ALTENOR.Validation;
using WW.Collections.Generic;

namespace ALTENOR.Data
{
    /// <summary>
    /// A steel building. Width runs front to back wall, length left to right wall. Every change inside raises Changed.
    /// </summary>
    [Serializable]
    public class Building : ICloneable
    {
        private readonly Wall[] walls;
        private readonly RoofBayList roofBays;
        private readonly CanopyList canopies;
        private FrameProfile frameProfile = FrameProfile.AGable;
        private double width;
        private double length;
        private double frontRoofSlope;
        private double backRoofSlope;
        private NamedColor roofColor;
        private NamedColor wallColor;
        private NamedColor trimColor;

        [field: NonSerialized]
        public event EventHandler Changed;

        [field: NonSerialized]
        public event EventHandler FrameProfileChanged;

        [field: NonSerialized]
        public event EventHandler WidthChanged;

        [field: NonSerialized]
        public event EventHandler LengthChanged;

        [field: NonSerialized]
        public event EventHandler FrontRoofSlopeChanged;

        [field: NonSerialized]
        public event EventHandler BackRoofSlopeChanged;

        [field: NonSerialized]
        public event EventHandler RoofColorChanged;

        [field: NonSerialized]
        public event EventHandler WallColorChanged;

        [field: NonSerialized]
        public event EventHandler TrimColorChanged;

        [field: NonSerialized]
        public event EventHandler WallOpenChanged;

        [field: NonSerialized]
        public event EventHandler RoofBayCreationStarted;

        [field: NonSerialized]
        public event EventHandler RoofBayCreationEnded;

        [field: NonSerialized]
        public event EventHandler FramedOpeningReorganizationStarted;

        [field: NonSerialized]
        public event EventHandler FramedOpeningReorganizationEnded;

        public Building()
        {
            this.walls = new Wall[] {
                new EndWall(this, Side.Left),
                new SideWall(this, Side.Front),
                new EndWall(this, Side.Right),
                new SideWall(this, Side.Back)
            };
            this.roofBays = new RoofBayList(this);
            this.canopies = new CanopyList(this);
        }

        /// <summary>
        /// The walls in the order of Side: Left, Front, Right, Back.
        /// </summary>
        public Wall[] Walls
        {
            get { return this.walls; }
        }

        public EndWall LeftWall
        {
            get { return (EndWall)this.walls[(int)Side.Left]; }
        }

        public SideWall FrontWall
        {
            get { return (SideWall)this.walls[(int)Side.Front]; }
        }

        public EndWall RightWall
        {
            get { return (EndWall)this.walls[(int)Side.Right]; }
        }

        public SideWall BackWall
        {
            get { return (SideWall)this.walls[(int)Side.Back]; }
        }

        /// <summary>
        /// From the left end as seen from the front: the front wall's bays in order, the back wall's reversed.
        /// </summary>
        public ActiveList<RoofBay> RoofBays
        {
            get { return this.roofBays; }
        }

        public ActiveList<Canopy> Canopies
        {
            get { return this.canopies; }
        }

        public FrameProfile FrameProfile
        {
            get { return this.frameProfile; }
            set { PropertyUtil.Set(ref this.frameProfile, value, this.OnFrameProfileChanged, this.NotifyChanged); }
        }

        /// <summary>
        /// A new width is shared out over the end wall bays in proportion to their widths.
        /// </summary>
        public double Width
        {
            get { return this.width; }
            set
            {
                if (this.width == value)
                {
                    return;
                }
                this.width = value;
                Rescale(this.LeftWall.EndWallBays, value);
                Rescale(this.RightWall.EndWallBays, value);
                this.OnWidthChanged(EventArgs.Empty);
                this.NotifyChanged();
            }
        }

        /// <summary>
        /// Held apart from the roof bays' widths so a bay edit can be measured against it; a new
        /// length is shared out over the roof bays in proportion to their widths.
        /// </summary>
        public double Length
        {
            get { return this.length; }
            set
            {
                if (this.length == value)
                {
                    return;
                }
                this.length = value;
                double sum = this.roofBays.Sum(roofBay => roofBay.Width);
                if (sum > 0)
                {
                    foreach (RoofBay roofBay in this.roofBays)
                    {
                        roofBay.Width = roofBay.Width * value / sum;
                    }
                    // Where that leaves a roof bay outside the side-wall bay limits, the length is
                    // shared equally over the count nearest the present one that fits them.
                    if (this.roofBays.Any(roofBay => roofBay.Width < SideWall.MinBayWidth - Comparer.LengthTolerance || roofBay.Width > SideWall.MaxBayWidth + Comparer.LengthTolerance))
                    {
                        int count = Math.Max(1, Math.Min(Math.Max(this.roofBays.Count, (int)Math.Ceiling(value / SideWall.MaxBayWidth - Comparer.LengthTolerance)), (int)Math.Floor(value / SideWall.MinBayWidth + Comparer.LengthTolerance)));
                        while (this.roofBays.Count > count)
                        {
                            this.roofBays.RemoveAt(this.roofBays.Count - 1);
                        }
                        foreach (RoofBay roofBay in this.roofBays)
                        {
                            roofBay.Width = value / count;
                        }
                        while (this.roofBays.Count < count)
                        {
                            this.roofBays.Add(new RoofBay(value / count));
                        }
                    }
                }
                this.OnLengthChanged(EventArgs.Empty);
                this.NotifyChanged();
            }
        }

        /// <summary>
        /// Rise per run over the front half (0.25 is 3:12).
        /// </summary>
        public double FrontRoofSlope
        {
            get { return this.frontRoofSlope; }
            set { PropertyUtil.Set(ref this.frontRoofSlope, value, this.OnFrontRoofSlopeChanged, this.NotifyChanged); }
        }

        public double BackRoofSlope
        {
            get { return this.backRoofSlope; }
            set { PropertyUtil.Set(ref this.backRoofSlope, value, this.OnBackRoofSlopeChanged, this.NotifyChanged); }
        }

        public NamedColor RoofColor
        {
            get { return this.roofColor; }
            set { PropertyUtil.Set(ref this.roofColor, value, this.OnRoofColorChanged, this.NotifyChanged); }
        }

        public NamedColor WallColor
        {
            get { return this.wallColor; }
            set { PropertyUtil.Set(ref this.wallColor, value, this.OnWallColorChanged, this.NotifyChanged); }
        }

        public NamedColor TrimColor
        {
            get { return this.trimColor; }
            set { PropertyUtil.Set(ref this.trimColor, value, this.OnTrimColorChanged, this.NotifyChanged); }
        }

        public static bool IsSingleSlope(FrameProfile frameProfile)
        {
            return frameProfile == FrameProfile.SingleSlope;
        }

        public bool IsSingleSlope()
        {
            return IsSingleSlope(this.frameProfile);
        }

        public Wall GetWall(Side side)
        {
            return this.walls[(int)side];
        }

        public bool IsWallOpen(Wall wall)
        {
            return wall.IsOpen;
        }

        public void SetWallOpen(Wall wall, bool open)
        {
            if (wall.IsOpen == open)
            {
                return;
            }
            wall.IsOpen = open;
            this.OnWallOpenChanged(EventArgs.Empty);
            this.NotifyChanged();
        }

        /// <summary>
        /// A single slope rises from the front eave over the whole width; an A-gable from each
        /// side wall's eave to the ridge.
        /// </summary>
        public double GetRoofHeight(double distanceFromFront)
        {
            double frontPlane = this.FrontWall.EaveHeight + this.frontRoofSlope * distanceFromFront;
            if (this.IsSingleSlope())
            {
                // A single slope is told by its back roof slope, as the title and the quotes show it.
                return this.FrontWall.EaveHeight + this.backRoofSlope * distanceFromFront;
            }
            // The ridge is where the two roof planes meet: mid width only for equal eaves and slopes.
            return Math.Min(frontPlane, this.BackWall.EaveHeight + this.backRoofSlope * (this.width - distanceFromFront));
        }

        /// <summary>
        /// A deep copy without listeners; its parts are found by their indexes in the original.
        /// </summary>
        public object Clone()
        {
            return CloneUtil.DeepCopy(this);
        }

        public void ValidateRoof(ValidationTarget target, List<ValidationError> errors)
        {
            foreach (Wall wall in this.walls)
            {
                wall.ValidateRoof(target, errors);
            }
        }

        public void ValidateFramedOpenings(ValidationTarget target, List<ValidationError> errors)
        {
            foreach (Wall wall in this.walls)
            {
                wall.ValidateFramedOpenings(target, errors);
            }
        }

        internal void NotifyChanged()
        {
            this.OnChanged(EventArgs.Empty);
        }

        internal void BeginFramedOpeningReorganization()
        {
            this.OnFramedOpeningReorganizationStarted(EventArgs.Empty);
        }

        internal void EndFramedOpeningReorganization()
        {
            this.OnFramedOpeningReorganizationEnded(EventArgs.Empty);
        }

        private static void Rescale(ActiveList<EndWallBay> bays, double totalWidth)
        {
            double sum = bays.Sum(bay => bay.Width);
            if (sum > 0)
            {
                foreach (EndWallBay bay in bays)
                {
                    bay.Width = bay.Width * totalWidth / sum;
                }
            }
        }

        protected virtual void OnChanged(EventArgs e)
        {
            if (this.Changed != null)
            {
                this.Changed(this, e);
            }
        }

        protected virtual void OnFrameProfileChanged(EventArgs e)
        {
            if (this.FrameProfileChanged != null)
            {
                this.FrameProfileChanged(this, e);
            }
        }

        protected virtual void OnWidthChanged(EventArgs e)
        {
            if (this.WidthChanged != null)
            {
                this.WidthChanged(this, e);
            }
        }

        protected virtual void OnLengthChanged(EventArgs e)
        {
            if (this.LengthChanged != null)
            {
                this.LengthChanged(this, e);
            }
        }

        protected virtual void OnFrontRoofSlopeChanged(EventArgs e)
        {
            if (this.FrontRoofSlopeChanged != null)
            {
                this.FrontRoofSlopeChanged(this, e);
            }
        }

        protected virtual void OnBackRoofSlopeChanged(EventArgs e)
        {
            if (this.BackRoofSlopeChanged != null)
            {
                this.BackRoofSlopeChanged(this, e);
            }
        }

        protected virtual void OnRoofColorChanged(EventArgs e)
        {
            if (this.RoofColorChanged != null)
            {
                this.RoofColorChanged(this, e);
            }
        }

        protected virtual void OnWallColorChanged(EventArgs e)
        {
            if (this.WallColorChanged != null)
            {
                this.WallColorChanged(this, e);
            }
        }

        protected virtual void OnTrimColorChanged(EventArgs e)
        {
            if (this.TrimColorChanged != null)
            {
                this.TrimColorChanged(this, e);
            }
        }

        protected virtual void OnWallOpenChanged(EventArgs e)
        {
            if (this.WallOpenChanged != null)
            {
                this.WallOpenChanged(this, e);
            }
        }

        protected virtual void OnRoofBayCreationStarted(EventArgs e)
        {
            if (this.RoofBayCreationStarted != null)
            {
                this.RoofBayCreationStarted(this, e);
            }
        }

        protected virtual void OnRoofBayCreationEnded(EventArgs e)
        {
            if (this.RoofBayCreationEnded != null)
            {
                this.RoofBayCreationEnded(this, e);
            }
        }

        protected virtual void OnFramedOpeningReorganizationStarted(EventArgs e)
        {
            if (this.FramedOpeningReorganizationStarted != null)
            {
                this.FramedOpeningReorganizationStarted(this, e);
            }
        }

        protected virtual void OnFramedOpeningReorganizationEnded(EventArgs e)
        {
            if (this.FramedOpeningReorganizationEnded != null)
            {
                this.FramedOpeningReorganizationEnded(this, e);
            }
        }

        /// <summary>
        /// A new roof bay's events are bracketed by RoofBayCreationStarted and RoofBayCreationEnded,
        /// so the wall views rebuild once, when the bay is complete in both side walls.
        /// </summary>
        [Serializable]
        private sealed class RoofBayList : OwnedList<RoofBay, Building>
        {
            public RoofBayList(Building building)
                : base(building)
            {
            }

            protected override Building GetOwner(RoofBay item)
            {
                return item.Building;
            }

            protected override void SetOwner(RoofBay item, Building owner)
            {
                item.Building = owner;
            }

            protected override void NotifyChanged()
            {
                this.Owner.NotifyChanged();
            }

            protected override void OnCreation(bool started)
            {
                if (started)
                {
                    this.Owner.OnRoofBayCreationStarted(EventArgs.Empty);
                }
                else
                {
                    this.Owner.OnRoofBayCreationEnded(EventArgs.Empty);
                }
            }
        }

        [Serializable]
        private sealed class CanopyList : OwnedList<Canopy, Building>
        {
            public CanopyList(Building building)
                : base(building)
            {
            }

            protected override Building GetOwner(Canopy item)
            {
                return item.Building;
            }

            protected override void SetOwner(Canopy item, Building owner)
            {
                item.Building = owner;
            }

            protected override void NotifyChanged()
            {
                this.Owner.NotifyChanged();
            }
        }
    }

    /// <summary>
    /// The setter the data classes share: a new value raises the property's event, then Changed
    /// where the class has no event that follows every change by itself.
    /// </summary>
    internal static class PropertyUtil
    {
        internal static void Set<T>(ref T field, T value, Action<EventArgs> onChanged, Action notifyChanged)
        {
            // A text box that shows nothing writes "" over a null text when it is validated; that is
            // no change, so an untouched job stays equal to its saved revision.
            if (EqualityComparer<T>.Default.Equals(field, value) || (field == null && "".Equals(value)))
            {
                return;
            }
            field = value;
            if (onChanged != null)
            {
                onChanged(EventArgs.Empty);
            }
            if (notifyChanged != null)
            {
                notifyChanged();
            }
        }
    }

    /// <summary>
    /// A list whose items belong to its owner: an item is tied to it before anyone hears of the
    /// item and untied once it left the list, and every change is passed up as Changed.
    /// </summary>
    [Serializable]
    internal abstract class OwnedList<T, TOwner> : ActiveList<T> where TOwner : class
    {
        private readonly TOwner owner;

        protected OwnedList(TOwner owner)
        {
            this.owner = owner;
        }

        protected TOwner Owner
        {
            get { return this.owner; }
        }

        protected abstract TOwner GetOwner(T item);

        protected abstract void SetOwner(T item, TOwner owner);

        protected abstract void NotifyChanged();

        /// <summary>
        /// Brackets the events of a new item, so a view rebuilds once, when the item is complete.
        /// </summary>
        protected virtual void OnCreation(bool started)
        {
        }

        protected override void OnAdded(int index, T item)
        {
            this.OnCreation(true);
            this.SetOwner(item, this.owner);
            base.OnAdded(index, item);
            this.OnCreation(false);
            this.NotifyChanged();
        }

        protected override void OnRemoved(int index, T item)
        {
            this.Release(item);
            base.OnRemoved(index, item);
            this.NotifyChanged();
        }

        protected override void OnSet(int index, T oldItem, T newItem)
        {
            this.OnCreation(true);
            this.Release(oldItem);
            this.SetOwner(newItem, this.owner);
            base.OnSet(index, oldItem, newItem);
            this.OnCreation(false);
            this.NotifyChanged();
        }

        /// <summary>
        /// While openings are reordered, one replaced at an index may still be at another, so it
        /// keeps its owner then.
        /// </summary>
        private void Release(T item)
        {
            if (!this.Contains(item) && this.GetOwner(item) == this.owner)
            {
                this.SetOwner(item, null);
            }
        }
    }
}
