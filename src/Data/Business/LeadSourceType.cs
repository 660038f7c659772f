using System;

namespace ALTENOR.Data.Business
{
    /// <summary>The kind of a lead source; a new job's customer takes an OurWebsite source.</summary>
    [Serializable]
    public enum LeadSourceType
    {
        None,
        OurWebsite,
        Referral
    }
}
