using System;

namespace ALTENOR.Presentation
{
    /// <summary>
    /// Sent with JobInstanceChanged; listeners read the new job from the JobPresentation.
    /// </summary>
    public class JobChangedEventArgs : EventArgs
    {
    }
}
