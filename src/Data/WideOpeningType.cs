using System.ComponentModel;

namespace ALTENOR.Data
{
    /// <summary>
    /// LhRhWcC is the one new wide openings get.
    /// </summary>
    public enum WideOpeningType
    {
        [Description("LH/RH/WC/C")]
        LhRhWcC
    }
}
