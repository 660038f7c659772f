using System;
using System.ComponentModel;

namespace ALTENOR.Data
{
    /// <summary>
    /// The life cycle of a job. MainForm compares the values with &gt;= and &lt;, so the order
    /// Open &lt; QuotePendingReview &lt; Sold &lt; Accounting must be kept. Error is only tested
    /// with ==.
    /// </summary>
    [Serializable]
    public enum JobStatus
    {
        Open,
        [Description("Quote pending review")]
        QuotePendingReview,
        Sold,
        Accounting,
        Error
    }
}
