using System.Collections.Generic;
using ALTENOR.Data;

namespace ALTENOR.Validation.Business
{
    /// <summary>
    /// The client-side checks of a job before it is quoted. Errors that point at an object carry
    /// it first in Values, because the main window casts Values[0] to focus the matching control.
    /// </summary>
    public static class JobValidator
    {
        /// <summary>Appends the problems of the job to errors.</summary>
        public static void Validate(ValidationContext context, Job job, List<ValidationError> errors)
        {
            ValidateCustomer(job, errors);
            foreach (JobBuilding jobBuilding in job.Buildings)
            {
                ValidateBuilding(jobBuilding.Building, errors);
            }
        }

        private static void ValidateCustomer(Job job, List<ValidationError> errors)
        {
            if (job.Customer == null || job.Customer.FullName.Length == 0)
            {
                errors.Add(new ValidationError(ValidationErrorCode.CustomerNameEmpty, ValidationErrorLevel.Error, new ValidationTarget(ValidationTargetType.CustomerInfo)));
            }
        }

        private static void ValidateBuilding(Building building, List<ValidationError> errors)
        {
            foreach (Wall wall in building.Walls)
            {
                ValidateOpenEndBays(building, wall, errors);
                foreach (Bay bay in wall.Bays)
                {
                    ValidateBayOpenings(bay, errors);
                }
                EndWall endWall = wall as EndWall;
                if (endWall != null)
                {
                    ValidateCornerClearance(endWall, errors);
                }
                WallValidator.ValidateParapet(new ValidationTarget(ValidationTargetType.Wall), wall, errors);
            }
            building.ValidateRoof(new ValidationTarget(ValidationTargetType.Building), errors);
            building.ValidateFramedOpenings(new ValidationTarget(ValidationTargetType.Building), errors);
        }

        /// <summary>
        /// The bays at both ends of a wall carry the corners of the building, so they may not
        /// be open, unless the whole wall is open.
        /// </summary>
        private static void ValidateOpenEndBays(Building building, Wall wall, List<ValidationError> errors)
        {
            if (building.IsWallOpen(wall))
            {
                return;
            }
            Bay firstBay = null;
            Bay lastBay = null;
            foreach (Bay bay in wall.Bays)
            {
                // Inset side wall bays are not at the corners.
                SideWallBay sideWallBay = bay as SideWallBay;
                if (sideWallBay != null && sideWallBay.IsInset)
                {
                    continue;
                }
                if (firstBay == null)
                {
                    firstBay = bay;
                }
                lastBay = bay;
            }
            if ((firstBay != null && firstBay.IsOpen) || (lastBay != null && lastBay.IsOpen))
            {
                errors.Add(new ValidationError(ValidationErrorCode.LeftmostAndRightmostBayMayNotBeOpen, ValidationErrorLevel.Error, new ValidationTarget(ValidationTargetType.Wall), wall));
            }
        }

        private static void ValidateBayOpenings(Bay bay, List<ValidationError> errors)
        {
            foreach (FramedOpening framedOpening in bay.FramedOpenings)
            {
                // An opening without a size can be neither drawn nor priced, so it stops the quote.
                if (framedOpening.Width <= Comparer.LengthTolerance || framedOpening.Top - framedOpening.SillHeight <= Comparer.LengthTolerance)
                {
                    errors.Add(new ValidationError(ValidationErrorCode.OpeningHasNoDimensions, ValidationErrorLevel.FatalError, new ValidationTarget(ValidationTargetType.FramedOpening), framedOpening));
                }
            }
            EndWallBay endWallBay = bay as EndWallBay;
            bool hasOpenings = bay.FramedOpenings.Count > 0 || (endWallBay != null && endWallBay.WideOpening != null);
            // An open bay has no wall to frame an opening in.
            if (bay.IsOpen && hasOpenings)
            {
                errors.Add(new ValidationError(ValidationErrorCode.BayCannotBeOpenBecauseOfOpenings, ValidationErrorLevel.Error, new ValidationTarget(ValidationTargetType.Bay), bay));
            }
        }

        /// <summary>
        /// An opening in the first or last bay of an end wall must keep clear of the corner,
        /// where the side wall meets it.
        /// </summary>
        private static void ValidateCornerClearance(EndWall endWall, List<ValidationError> errors)
        {
            IList<Bay> bays = endWall.Bays;
            if (bays.Count == 0)
            {
                return;
            }
            EndWallBay firstBay = bays[0] as EndWallBay;
            EndWallBay lastBay = bays[bays.Count - 1] as EndWallBay;
            if (firstBay != null)
            {
                foreach (FramedOpening framedOpening in firstBay.FramedOpenings)
                {
                    if (framedOpening.Offset < Bay.CornerMargin - Comparer.LengthTolerance)
                    {
                        errors.Add(new ValidationError(ValidationErrorCode.OpeningTooCloseToLeftOrRightWall, ValidationErrorLevel.Error, new ValidationTarget(ValidationTargetType.Bay), firstBay));
                        break;
                    }
                }
            }
            if (lastBay != null && lastBay != firstBay)
            {
                foreach (FramedOpening framedOpening in lastBay.FramedOpenings)
                {
                    if (lastBay.Width - framedOpening.Right < Bay.CornerMargin - Comparer.LengthTolerance)
                    {
                        errors.Add(new ValidationError(ValidationErrorCode.OpeningTooCloseToLeftOrRightWall, ValidationErrorLevel.Error, new ValidationTarget(ValidationTargetType.Bay), lastBay));
                        break;
                    }
                }
            }
        }
    }
}
