using System;
using System.Collections.Generic;

namespace ALTENOR.Data.Business
{
    /// <summary>
    /// What one company of the dealer tree keeps with a job: its purchase order documents and
    /// the variables it has overridden for this job (name to value).
    /// </summary>
    [Serializable]
    public class JobCompanyInfo
    {
        private FileNode purchaseOrderDocFile;
        private FileNode parentPurchaseOrderDocFile;
        private Dictionary<string, string> varOverrides = new Dictionary<string, string>();

        public FileNode PurchaseOrderDocFile
        {
            get { return this.purchaseOrderDocFile; }
            set { this.purchaseOrderDocFile = value; }
        }

        public FileNode ParentPurchaseOrderDocFile
        {
            get { return this.parentPurchaseOrderDocFile; }
            set { this.parentPurchaseOrderDocFile = value; }
        }

        public Dictionary<string, string> VarOverrides
        {
            get { return this.varOverrides; }
        }
    }
}
