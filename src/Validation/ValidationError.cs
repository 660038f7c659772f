/*
 * Describes one validation finding: a code, a level, the target checked and the objects involved,
 * all fixed at construction. Message turns the code into text, using a fixed sentence for the
 * codes listed and the spaced-out enum name for all others. The static helpers count a list of
 * findings by level, so callers can tell mere warnings from errors that block.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace ALTENOR.Validation
{
    /// <summary>
    /// Values carry the objects the error is about, the main one first, so the main window can
    /// focus the control that edits it.
    /// </summary>
    [Serializable]
    public class ValidationError
    {
        private readonly ValidationErrorCode errorCode;
        private readonly ValidationErrorLevel level;
        private readonly ValidationTarget target;
        private readonly object[] values;

        public ValidationError(ValidationErrorCode code, ValidationErrorLevel level, ValidationTarget target, params object[] values)
        {
            this.errorCode = code;
            this.level = level;
            this.target = target;
            // The params array is null only when a caller passes an explicit null in its place, as
            // in new ValidationError(code, level, target, null). Replacing it with an empty array
            // means Values is never null, so readers can take Values[0] after a length check
            // without a null check.
            this.values = values ?? new object[0];
        }

        public ValidationErrorCode ErrorCode
        {
            get { return this.errorCode; }
        }

        public ValidationErrorLevel Level
        {
            get { return this.level; }
        }

        /// <summary>
        /// Null when the caller checks a copy.
        /// </summary>
        public ValidationTarget Target
        {
            get { return this.target; }
        }

        public object[] Values
        {
            get { return this.values; }
        }

        /// <summary>
        /// Codes without their own case fall through to the default, so a new code still gets a
        /// readable message without a change here.
        /// </summary>
        public string Message
        {
            get
            {
                switch (this.errorCode)
                {
                    case ValidationErrorCode.CustomerNameEmpty:
                        return "The customer has no name.";
                    case ValidationErrorCode.NotYetServiceableZipCode:
                        return "The building site's zip code is not serviced yet.";
                    case ValidationErrorCode.ChangeOrderEmpty:
                        return "The change order is empty.";
                    case ValidationErrorCode.OpeningHasNoDimensions:
                        return "An opening has no width or height.";
                    case ValidationErrorCode.LeftmostAndRightmostBayMayNotBeOpen:
                        return "The leftmost and rightmost bays of a wall may not be open.";
                    case ValidationErrorCode.BayCannotBeOpenBecauseOfOpenings:
                        return "A bay with openings cannot be open.";
                    case ValidationErrorCode.FramedOpeningAboveRoofLine:
                        return "A framed opening reaches above the roof line.";
                    case ValidationErrorCode.WideOpeningAboveRoofLine:
                        return "The roof leaves no room for a wide opening's header and head room.";
                    case ValidationErrorCode.FramedOpeningOutsideBay:
                        return "A framed opening does not fit inside its bay's margins.";
                    case ValidationErrorCode.FramedOpeningsTooClose:
                        return "Two framed openings are closer than 18 in to each other.";
                    case ValidationErrorCode.FramedOpeningInInsetBay:
                        return "An inset bay cannot have framed openings.";
                    case ValidationErrorCode.WideOpeningBayWidthOutOfRange:
                        return "A bay with a wide opening must be between 20 ft and 80 ft wide.";
                    case ValidationErrorCode.ParapetTooHigh:
                        return "A bay's parapet is higher than its wall allows.";
                    default:
                        // For example, a code named OverallBuildingIsTooTall gives "Overall
                        // building is too tall." with the period added here.
                        return SplitIntoWords(this.errorCode.ToString()) + ".";
                }
            }
        }

        /// <summary>
        /// Counts the errors that are not mere warnings.
        /// </summary>
        public static int GetNrOrErrors(List<ValidationError> errors)
        {
            int warningCount, errorCount, fatalErrorCount;
            CountNrOfErrorsPerLevel(errors, out warningCount, out errorCount, out fatalErrorCount);
            // Warnings are counted but left out, so a list that holds only warnings gives 0 here.
            return errorCount + fatalErrorCount;
        }

        public static void CountNrOfErrorsPerLevel(List<ValidationError> errors, out int warningCount, out int errorCount, out int fatalErrorCount)
        {
            warningCount = 0;
            errorCount = 0;
            fatalErrorCount = 0;
            // A null list throws here. A level other than the three below is counted in no total,
            // so the three totals can add up to less than errors.Count.
            foreach (ValidationError error in errors)
            {
                switch (error.level)
                {
                    case ValidationErrorLevel.Warning:
                        warningCount++;
                        break;
                    case ValidationErrorLevel.Error:
                        errorCount++;
                        break;
                    case ValidationErrorLevel.FatalError:
                        fatalErrorCount++;
                        break;
                }
            }
        }

        public override string ToString()
        {
            // Lists and debug views that show a ValidationError through ToString get the same text
            // as Message.
            return this.Message;
        }

        /// <summary>
        /// "OverallBuildingIsTooTall" gives "Overall building is too tall".
        /// </summary>
        private static string SplitIntoWords(string name)
        {
            StringBuilder text = new StringBuilder();
            for (int index = 0; index < name.Length; index++)
            {
                char c = name[index];
                // The first character is kept as it is, even when upper case. Every later capital
                // gets its own space, so a run of capitals splits letter by letter: "ZipABC" gives
                // "Zip a b c". Digits and lower-case letters are copied unchanged.
                if (index > 0 && char.IsUpper(c))
                {
                    text.Append(' ');
                    text.Append(char.ToLowerInvariant(c));
                }
                else
                {
                    text.Append(c);
                }
            }
            return text.ToString();
        }
    }
}
