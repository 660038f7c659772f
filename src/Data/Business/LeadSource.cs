using System;

namespace ALTENOR.Data.Business
{
    /// <summary>
    /// Where a customer came from. Lead sources are compared by LogicalId, so that Empty and
    /// the server's sources are still recognised in copies of a job.
    /// </summary>
    [Serializable]
    public class LeadSource
    {
        /// <summary>The lead source of a customer whose source is not known yet.</summary>
        public static readonly LeadSource Empty = new LeadSource(Guid.Empty, string.Empty, LeadSourceType.None);

        private Guid logicalId;
        private string name;
        private LeadSourceType leadSourceType;

        public LeadSource(Guid logicalId, string name, LeadSourceType leadSourceType)
        {
            this.logicalId = logicalId;
            this.name = name;
            this.leadSourceType = leadSourceType;
        }

        public string Name
        {
            get { return this.name; }
        }

        public LeadSourceType LeadSourceType
        {
            get { return this.leadSourceType; }
        }

        public override bool Equals(object obj)
        {
            LeadSource other = obj as LeadSource;
            return !ReferenceEquals(other, null) && other.logicalId == this.logicalId;
        }

        public override int GetHashCode()
        {
            return this.logicalId.GetHashCode();
        }

        public static bool operator ==(LeadSource a, LeadSource b)
        {
            if (ReferenceEquals(a, null))
            {
                return ReferenceEquals(b, null);
            }
            return a.Equals(b);
        }

        public static bool operator !=(LeadSource a, LeadSource b)
        {
            return !(a == b);
        }
    }
}
