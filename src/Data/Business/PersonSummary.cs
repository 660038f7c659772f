/*
 * Immutable pair of a person's logical id and full name, set once in the constructor; the job
 * search shows FullName in its pick list and filters by LogicalId.
 */
using System;

namespace ALTENOR.Data.Business
{
    /// <summary>A person as the pick lists show it.</summary>
    [Serializable]
    public class PersonSummary
    {
        private Guid logicalId;
        private string fullName;

        public PersonSummary(Guid logicalId, string fullName)
        {
            this.logicalId = logicalId;
            this.fullName = fullName;
        }

        public Guid LogicalId
        {
            get { return this.logicalId; }
        }

        public string FullName
        {
            get { return this.fullName; }
        }
    }
}
