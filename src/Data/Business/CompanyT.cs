using System;

namespace ALTENOR.Data.Business
{
    /// <summary>
    /// A company of the dealer tree. The root company (no parent) sells to the dealers under
    /// it; each company's outgoing markup is its layer on the price it passes on.
    /// </summary>
    [Serializable]
    public class CompanyT
    {
        private string name;
        private string code;
        private CompanyT parent;
        private BuildingMarkup outgoingJobMarkup;

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        /// <summary>The dealer code users give at login.</summary>
        public string Code
        {
            get { return this.code; }
            set { this.code = value; }
        }

        /// <summary>The company above this one; null for the root company.</summary>
        public CompanyT Parent
        {
            get { return this.parent; }
            set { this.parent = value; }
        }

        public bool IsRootCompany
        {
            get { return this.parent == null; }
        }

        /// <summary>The markup this company adds on quotes it passes on; null when it adds none.</summary>
        public BuildingMarkup OutgoingJobMarkup
        {
            get { return this.outgoingJobMarkup; }
            set { this.outgoingJobMarkup = value; }
        }
    }
}
