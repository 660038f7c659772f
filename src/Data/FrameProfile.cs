using System.ComponentModel;

namespace ALTENOR.Data
{
    /// <summary>
    /// The descriptions are what the title bar and the job lists show.
    /// </summary>
    public enum FrameProfile
    {
        [Description("A-gable")]
        AGable,
        [Description("Single slope")]
        SingleSlope
    }
}
