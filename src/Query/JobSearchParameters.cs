using System;

namespace ALTENOR.Query
{
    /// <summary>
    /// What to search jobs by. Empty values (null or empty text, Guid.Empty) do not filter.
    /// </summary>
    [Serializable]
    public class JobSearchParameters
    {
        private string jobNumber;
        private Guid customerLogicalId;
        private string customerName;
        private Guid salesPersonLogicalId;
        private string dealerCode;
        private bool loadMainBuildingData;

        public string JobNumber
        {
            get { return this.jobNumber; }
            set { this.jobNumber = value; }
        }

        public Guid CustomerLogicalId
        {
            get { return this.customerLogicalId; }
            set { this.customerLogicalId = value; }
        }

        /// <summary>Matches customers whose full name contains this text, ignoring case.</summary>
        public string CustomerName
        {
            get { return this.customerName; }
            set { this.customerName = value; }
        }

        public Guid SalesPersonLogicalId
        {
            get { return this.salesPersonLogicalId; }
            set { this.salesPersonLogicalId = value; }
        }

        public string DealerCode
        {
            get { return this.dealerCode; }
            set { this.dealerCode = value; }
        }

        /// <summary>When true, JobSummary.MainBuilding of the results is filled.</summary>
        public bool LoadMainBuildingData
        {
            get { return this.loadMainBuildingData; }
            set { this.loadMainBuildingData = value; }
        }
    }
}
