using System;

namespace ALTENOR.Data
{
    /// <summary>
    /// The units a job is shown in. Lengths are always stored in metres; this only picks what
    /// the UnitConverter displays (feet and inches, or metres).
    /// </summary>
    [Serializable]
    public enum MeasurementsSystem
    {
        Imperial,
        Metric
    }
}
