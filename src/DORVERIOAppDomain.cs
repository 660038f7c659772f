using System;
using ALTENOR.Data;

namespace ALTENOR
{
    /// <summary>
    /// A job to open in its own application domain. Only what MainForm's unsubscribed handler reads is here.
    /// </summary>
    public class DORVERIOAppDomain
    {
        public AppDomain AppDomain { get; }

        public Job Job { get; }

        public Job JobPreviousRevision { get; }

        public bool IsLatestRevision { get; }
    }
}
