using System;
using System.Globalization;
using ALTENOR.Data;

namespace ALTENOR.Presentation
{
    /// <summary>
    /// Converts the model's metres to a measurement system's unit (feet or metres) and back.
    /// </summary>
    public class UnitConverter
    {
        private const double MetresPerFoot = 0.3048;
        private const double MetresPerInch = 0.0254;

        private MeasurementsSystem measurementsSystem;

        public UnitConverter(MeasurementsSystem measurementsSystem)
        {
            this.measurementsSystem = measurementsSystem;
        }

        private bool IsImperial
        {
            get { return this.measurementsSystem == MeasurementsSystem.Imperial; }
        }

        public double ToTargetUnit(double metricValue)
        {
            return IsImperial ? metricValue / MetresPerFoot : metricValue;
        }

        public double FromTargetUnit(double targetValue)
        {
            return IsImperial ? targetValue * MetresPerFoot : targetValue;
        }

        /// <summary>
        /// 9.144 gives "30' 0\"" (inches to two decimals) or "9.144 m".
        /// </summary>
        public string ToTargetUnitString(double metricValue)
        {
            if (IsImperial)
            {
                return FormatFeetAndInches(metricValue, 100.0, true);
            }
            return metricValue.ToString("0.###", CultureInfo.InvariantCulture) + " m";
        }

        /// <summary>
        /// For lengths that share one line: whole inches and no zero inch part, so 9.144 gives "30'" or "9.14 m".
        /// </summary>
        public string ToTargetUnitShortString(double metricValue)
        {
            if (IsImperial)
            {
                return FormatFeetAndInches(metricValue, 1.0, false);
            }
            return metricValue.ToString("0.##", CultureInfo.InvariantCulture) + " m";
        }

        // Rounds to 1/stepsPerInch of an inch before the split, so 11.999 inches carries into the next foot instead of showing 12.
        private static string FormatFeetAndInches(double metricValue, double stepsPerInch, bool showZeroInches)
        {
            double totalInches = Math.Round(Math.Abs(metricValue) / MetresPerInch * stepsPerInch) / stepsPerInch;
            double feet = Math.Floor(totalInches / 12.0);
            double inches = Math.Round((totalInches - feet * 12.0) * stepsPerInch) / stepsPerInch;
            if (inches >= 12.0)
            {
                feet += 1.0;
                inches -= 12.0;
            }
            string sign = (metricValue < 0 && totalInches > 0) ? "-" : string.Empty;
            string text = sign + feet.ToString("0", CultureInfo.InvariantCulture) + "'";
            if (inches != 0.0 || showZeroInches)
            {
                text += " " + inches.ToString("0.##", CultureInfo.InvariantCulture) + "\"";
            }
            return text;
        }
    }
}
