using System;

namespace ALTENOR.Data.Business
{
    /// <summary>Why the business server refused a call.</summary>
    [Serializable]
    public enum ServerError
    {
        Unknown,
        /// <summary>The session id is unknown or has expired.</summary>
        InvalidSession,
        /// <summary>The user may not see or change the item.</summary>
        AccessDenied,
        /// <summary>The job's customer was changed on the server since the job was loaded.</summary>
        CustomersConflict,
        /// <summary>The job is locked and cannot be saved.</summary>
        JobLocked
    }
}
