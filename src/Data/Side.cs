using System.ComponentModel;

namespace ALTENOR.Data
{
    /// <summary>
    /// In the order of Building.Walls. Rear is the name some code uses for Back; it is the same value.
    /// </summary>
    public enum Side
    {
        [Description("Left")]
        Left,
        [Description("Front")]
        Front,
        [Description("Right")]
        Right,
        [Description("Back")]
        Back,
        Rear = Back
    }
}
