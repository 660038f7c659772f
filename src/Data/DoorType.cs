using System.ComponentModel;

namespace ALTENOR.Data
{
    /// <summary>
    /// An opening with a door from a model has the type Standard.
    /// </summary>
    public enum DoorType
    {
        [Description("No door")]
        None,
        [Description("Standard door")]
        Standard,
        [Description("Walk-in door")]
        WalkIn,
        [Description("Roll-up door")]
        RollUp
    }
}
