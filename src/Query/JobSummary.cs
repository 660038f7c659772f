/*
 * Holds the fields one job revision shows in a list, as plain settable properties with no checks,
 * so whoever builds it fills each field in turn and any it skips keeps its default.
 */
using System;
using ALTENOR.Data;

namespace ALTENOR.Query
{
    /// <summary>A job as search results and the quotes menu list it (its latest revision).</summary>
    [Serializable]
    public class JobSummary
    {
        private Guid logicalId;
        private string jobNumber;
        private int revision;
        private string projectName;
        private string customerName;
        /// <summary>
        /// Can be above zero while MainBuilding is still null, so code that shows the main building
        /// must test MainBuilding itself, not this count.
        /// </summary>
        private int jobBuildingCount;
        private BuildingSummary mainBuilding;
        private DateTime createDate;
        private JobStatus jobStatus;

        public Guid LogicalId
        {
            get { return this.logicalId; }
            set { this.logicalId = value; }
        }

        public string JobNumber
        {
            get { return this.jobNumber; }
            set { this.jobNumber = value; }
        }

        public int Revision
        {
            get { return this.revision; }
            set { this.revision = value; }
        }

        public string ProjectName
        {
            get { return this.projectName; }
            set { this.projectName = value; }
        }

        public string CustomerName
        {
            get { return this.customerName; }
            set { this.customerName = value; }
        }

        public int JobBuildingCount
        {
            get { return this.jobBuildingCount; }
            set { this.jobBuildingCount = value; }
        }

        /// <summary>The first building's data; filled only when the search asked for it.</summary>
        public BuildingSummary MainBuilding
        {
            get { return this.mainBuilding; }
            set { this.mainBuilding = value; }
        }

        /// <summary>When this revision was saved, in UTC.</summary>
        public DateTime CreateDate
        {
            // The setter does no conversion, so a value that arrives in another kind of time is
            // stored as it is.
            get { return this.createDate; }
            set { this.createDate = value; }
        }

        public JobStatus JobStatus
        {
            get { return this.jobStatus; }
            set { this.jobStatus = value; }
        }
    }
}
