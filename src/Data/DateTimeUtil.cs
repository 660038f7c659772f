using System;

namespace ALTENOR.Data
{
    public static class DateTimeUtil
    {
        /// <summary>The largest SQL Server datetime; a job revision whose ValidEnd is this is the latest one.</summary>
        public static readonly DateTime SqlDateTimeMax = new DateTime(9999, 12, 31, 23, 59, 59, 997);
    }
}
