using System;
using System.Collections.Generic;

namespace ALTENOR.Data.Business
{
    /// <summary>
    /// The priced quote of a job, filled by the server on save. Layers run from the outermost
    /// company to the sales person's incoming layer; the last is what the customer pays.
    /// </summary>
    [Serializable]
    public class JobQuote
    {
        private List<JobPrices> jobPricesLayers = new List<JobPrices>();
        private decimal buildingCost;
        private decimal doorsCost;
        private FileNode purchaseOrderDocFile;
        private FileNode approvalDrawingsDocFile;

        public List<JobPrices> JobPricesLayers
        {
            get { return this.jobPricesLayers; }
        }

        /// <summary>The cost of the building part (building and accessories) before any markup.</summary>
        public decimal BuildingCost
        {
            get { return this.buildingCost; }
            set { this.buildingCost = value; }
        }

        /// <summary>The cost of the doors before any markup.</summary>
        public decimal DoorsCost
        {
            get { return this.doorsCost; }
            set { this.doorsCost = value; }
        }

        public FileNode PurchaseOrderDocFile
        {
            get { return this.purchaseOrderDocFile; }
            set { this.purchaseOrderDocFile = value; }
        }

        public FileNode ApprovalDrawingsDocFile
        {
            get { return this.approvalDrawingsDocFile; }
            set { this.approvalDrawingsDocFile = value; }
        }
    }
}
