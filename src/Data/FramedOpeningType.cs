using System.ComponentModel;

namespace ALTENOR.Data
{
    /// <summary>
    /// Door or window follows from the sill, not from this (see FramedOpening.IsWindow).
    /// </summary>
    public enum FramedOpeningType
    {
        [Description("Jambs and header")]
        JambsAndHeader,
        [Description("Jambs only")]
        JambsOnly
    }
}
