/*
 * Adds one ParapetTooHigh error for each bay whose parapet exceeds the wall's maximum by more than
 * the length tolerance. It passes the bay first, as the main object, and never clears the list.
 */
using System;
using System.Collections.Generic;
using ALTENOR.Data;

namespace ALTENOR.Validation
{
    public static class WallValidator
    {
        public static void ValidateParapet(ValidationTarget target, Wall wall, List<ValidationError> errors)
        {
            foreach (Bay bay in wall.Bays)
            {
                if (bay.ParapetHeight > Wall.MaxParapetHeight + Comparer.LengthTolerance)
                {
                    errors.Add(new ValidationError(ValidationErrorCode.ParapetTooHigh, ValidationErrorLevel.Error, target, bay, wall));
                }
            }
        }
    }
}
