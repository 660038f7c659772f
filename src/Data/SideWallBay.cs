using System;
using System.Collections.Generic;
using ALTENOR.Validation;

namespace ALTENOR.Data
{
    /// <summary>
    /// The two side wall bays of a roof bay share its width, so narrowing one narrows the other.
    /// </summary>
    [Serializable]
    public class SideWallBay : Bay
    {
        private readonly RoofBay roofBay;
        private readonly Side side;
        private bool isInset;

        internal SideWallBay(RoofBay roofBay, Side side)
        {
            this.roofBay = roofBay;
            this.side = side;
        }

        public override Wall Wall
        {
            get
            {
                Building building = this.roofBay.Building;
                return building != null ? building.GetWall(this.side) : null;
            }
        }

        public override double Width
        {
            get { return this.roofBay.Width; }
            set { this.roofBay.Width = value; }
        }

        public RoofBay RoofBay
        {
            get { return this.roofBay; }
        }

        public SideWallBay OppositeBay
        {
            get { return this.side == Side.Front ? this.roofBay.BackBay : this.roofBay.FrontBay; }
        }

        /// <summary>
        /// Set back from the wall line; it takes no openings.
        /// </summary>
        public bool IsInset
        {
            get { return this.isInset; }
            set { PropertyUtil.Set(ref this.isInset, value, null, this.NotifyChanged); }
        }

        public override double GetMinWidth()
        {
            return SideWall.MinBayWidth;
        }

        protected override double GetMaxWidthLimit()
        {
            return SideWall.MaxBayWidth;
        }

        /// <summary>
        /// The opposite bay's openings must fit as well.
        /// </summary>
        public override double GetMinWidthKeepingFramedOpenings()
        {
            return Math.Max(base.GetMinWidthKeepingFramedOpenings(), this.OppositeBay.GetFramedOpeningsExtent());
        }

        /// <summary>
        /// The merged neighbour's roof bay leaves both side walls, so only the bay's own limit applies.
        /// </summary>
        public double GetMaxWidthAfterRemovingBay()
        {
            return SideWall.MaxBayWidth;
        }

        internal override void ValidateFramedOpenings(ValidationTarget target, List<ValidationError> errors)
        {
            base.ValidateFramedOpenings(target, errors);
            if (this.isInset && this.FramedOpenings.Count > 0)
            {
                errors.Add(new ValidationError(ValidationErrorCode.FramedOpeningInInsetBay, ValidationErrorLevel.Error, target, this));
            }
        }
    }
}
