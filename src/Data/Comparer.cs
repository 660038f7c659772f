using System;

namespace ALTENOR.Data
{
    /// <summary>
    /// Lengths in metres are summed and split, so they compare within 1e-05 (as the wall code does);
    /// prices agree to the cent.
    /// </summary>
    public static class Comparer
    {
        public const double LengthTolerance = 1e-05;

        public static bool AreApproxEqual(double a, double b)
        {
            return Math.Abs(a - b) < LengthTolerance;
        }

        public static bool ArePricesEqual(decimal a, decimal b)
        {
            return Math.Abs(a - b) < 0.005m;
        }
    }
}
