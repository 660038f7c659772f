/*
 * Bay of an end wall that owns its width and an optional wide opening. Changing the width resizes
 * the opening's weight and wedge before listeners hear of it, and setting the opening keeps the
 * opening's Bay back-reference in step. An opening also switches the allowed width range and adds
 * two validation checks: it must fit under the roof, and the bay must stay within the opening's
 * width range. The owning end wall is set through SetWall.
 */
using System;
using System.Collections.Generic;
using ALTENOR.Validation;

namespace ALTENOR.Data
{
    /// <summary>
    /// Holds its own width, and may hold one wide opening spanning the bay.
    /// </summary>
    [Serializable]
    public class EndWallBay : Bay
    {
        private EndWall wall;
        private double width;
        private WideOpening wideOpening;

        [field: NonSerialized]
        public event EventHandler WideOpeningSet;

        public EndWallBay(double width)
        {
            this.width = width;
        }

        public override Wall Wall
        {
            get { return this.wall; }
        }

        /// <summary>
        /// A wide opening's weight and wedge follow the bay width.
        /// </summary>
        public override double Width
        {
            get { return this.width; }
            set
            {
                // An equal value returns early, so no opening update, event or building
                // notification fires.
                if (this.width == value)
                {
                    return;
                }
                this.width = value;
                if (this.wideOpening != null)
                {
                    // Runs before the event, so handlers see the opening already sized for the new
                    // width.
                    this.wideOpening.UpdateWeightAndWedgeSize(this.EffectiveWidth);
                }
                this.OnWidthChanged(EventArgs.Empty);
                this.NotifyChanged();
            }
        }

        public WideOpening WideOpening
        {
            get { return this.wideOpening; }
            set
            {
                if (this.wideOpening == value)
                {
                    return;
                }
                // The old opening is detached first so it no longer points at this bay; assigning
                // null simply clears the opening.
                if (this.wideOpening != null)
                {
                    this.wideOpening.Bay = null;
                }
                this.wideOpening = value;
                if (this.wideOpening != null)
                {
                    this.wideOpening.Bay = this;
                }
                this.OnWideOpeningSet(EventArgs.Empty);
                this.NotifyChanged();
            }
        }

        public override double GetMinWidth()
        {
            // With an opening, the minimum comes from the wide opening's limit instead of the end
            // wall's.
            return this.wideOpening != null ? WideOpening.MinBayWidth : EndWall.MinBayWidth;
        }

        protected override double GetMaxWidthLimit()
        {
            // Without an opening there is no upper limit.
            return this.wideOpening != null ? WideOpening.MaxBayWidth : double.PositiveInfinity;
        }

        internal void SetWall(EndWall wall)
        {
            this.wall = wall;
        }

        internal override void ValidateRoof(ValidationTarget target, List<ValidationError> errors)
        {
            base.ValidateRoof(target, errors);
            // The opening's clear height must fit below the roof across the whole bay, from 0 to
            // EffectiveWidth, once the wedge and head room are reserved; the tolerance keeps
            // rounding from raising an error.
            if (this.wideOpening != null &&
                this.wideOpening.ClearOpeningHeight > this.GetOpeningMaxHeight(0, this.EffectiveWidth, this.wideOpening.WedgeSize + this.wideOpening.HeadRoom) + Comparer.LengthTolerance)
            {
                errors.Add(new ValidationError(ValidationErrorCode.WideOpeningAboveRoofLine, ValidationErrorLevel.Error, target, this.wideOpening, this));
            }
        }

        internal override void ValidateFramedOpenings(ValidationTarget target, List<ValidationError> errors)
        {
            base.ValidateFramedOpenings(target, errors);
            // Same range as GetMinWidth and GetMaxWidthLimit use, widened by the tolerance on both
            // sides.
            if (this.wideOpening != null &&
                (this.EffectiveWidth < WideOpening.MinBayWidth - Comparer.LengthTolerance ||
                 this.EffectiveWidth > WideOpening.MaxBayWidth + Comparer.LengthTolerance))
            {
                errors.Add(new ValidationError(ValidationErrorCode.WideOpeningBayWidthOutOfRange, ValidationErrorLevel.Error, target, this.wideOpening, this));
            }
        }

        protected virtual void OnWideOpeningSet(EventArgs e)
        {
            if (this.WideOpeningSet != null)
            {
                this.WideOpeningSet(this, e);
            }
        }
    }
}
