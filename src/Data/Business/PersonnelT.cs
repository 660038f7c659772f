using System;
using System.Collections.Generic;

namespace ALTENOR.Data.Business
{
    /// <summary>
    /// A person employed by a company of the dealer tree. The outgoing markup is the sales
    /// person's layer above the company's price, the incoming one what is added for the customer.
    /// </summary>
    [Serializable]
    public class PersonnelT : Person
    {
        private CompanyT employer;
        private bool isAdministrator;
        private MeasurementsSystem measurementsSystem;
        private string phoneExtension;
        private BuildingMarkup incomingJobMarkup;
        private BuildingMarkup outgoingJobMarkup;

        public CompanyT Employer
        {
            get { return this.employer; }
            set { this.employer = value; }
        }

        public bool IsAdministrator
        {
            get { return this.isAdministrator; }
            set { this.isAdministrator = value; }
        }

        /// <summary>The units the person's new jobs are shown in.</summary>
        public MeasurementsSystem MeasurementsSystem
        {
            get { return this.measurementsSystem; }
            set { this.measurementsSystem = value; }
        }

        public string PhoneExtension
        {
            get { return this.phoneExtension; }
            set { this.phoneExtension = value; }
        }

        public BuildingMarkup IncomingJobMarkup
        {
            get { return this.incomingJobMarkup; }
            set { this.incomingJobMarkup = value; }
        }

        public BuildingMarkup OutgoingJobMarkup
        {
            get { return this.outgoingJobMarkup; }
            set { this.outgoingJobMarkup = value; }
        }

        public BuildingMarkup GetIncomingJobMarkup()
        {
            return this.incomingJobMarkup;
        }

        public BuildingMarkup GetOutgoingJobMarkup()
        {
            return this.outgoingJobMarkup;
        }

        /// <summary>
        /// The markup layers of this sales person's quotes, outermost first, in the order MainForm
        /// builds JobQuote.JobPricesLayers (see there); missing markups are left out.
        /// </summary>
        public List<BuildingMarkup> GetBuildingMarkupLayers()
        {
            List<BuildingMarkup> layers = new List<BuildingMarkup>();
            for (CompanyT company = this.employer; company != null && company.Parent != null && company.OutgoingJobMarkup != null; company = company.Parent)
            {
                layers.Insert(0, company.OutgoingJobMarkup);
            }
            if (this.outgoingJobMarkup != null)
            {
                layers.Add(this.outgoingJobMarkup);
            }
            if (this.incomingJobMarkup != null)
            {
                layers.Add(this.incomingJobMarkup);
            }
            return layers;
        }

        public override void Accept(IPersonVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
