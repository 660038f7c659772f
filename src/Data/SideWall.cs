using System;

namespace ALTENOR.Data
{
    /// <summary>
    /// An eave wall. Its bays are the roof bays' front or back bays; the back wall lists them reversed.
    /// </summary>
    [Serializable]
    public class SideWall : Wall
    {
        // The bay widths a frame spacing allows, 10 ft to 30 ft.
        internal const double MinBayWidth = 3.048;
        internal const double MaxBayWidth = 9.144;

        internal SideWall(Building building, Side side)
            : base(building, side)
        {
        }

        public override double Width
        {
            get { return this.Building.Length; }
        }

        /// <summary>
        /// The roof edge runs level along a side wall.
        /// </summary>
        public override double GetRoofHeightAt(double position)
        {
            return this.Building.GetRoofHeight(this.Side == Side.Front ? 0 : this.Building.Width);
        }

        public override double GetBayMinWidth()
        {
            return MinBayWidth;
        }

        internal override int BayCount
        {
            get { return this.Building.RoofBays.Count; }
        }

        internal override Bay GetBay(int index)
        {
            if (this.Side == Side.Front)
            {
                return this.Building.RoofBays[index].FrontBay;
            }
            return this.Building.RoofBays[this.Building.RoofBays.Count - 1 - index].BackBay;
        }

        /// <summary>
        /// The end walls' roof lines start at the side walls' eaves, so they change as well.
        /// </summary>
        protected override void OnEaveHeightChanged(EventArgs e)
        {
            base.OnEaveHeightChanged(e);
            this.Building.LeftWall.RaiseEaveHeightChanged();
            this.Building.RightWall.RaiseEaveHeightChanged();
        }
    }
}
