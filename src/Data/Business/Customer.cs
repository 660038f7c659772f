using System;

namespace ALTENOR.Data.Business
{
    /// <summary>
    /// A customer of a dealer. Customers can log in themselves; their jobs are then handled by
    /// their sales person.
    /// </summary>
    [Serializable]
    public class Customer : Person
    {
        private int revision;
        private PersonnelT salesPerson;
        private Lead lead = new Lead();

        public int Revision
        {
            get { return this.revision; }
            set { this.revision = value; }
        }

        public PersonnelT SalesPerson
        {
            get { return this.salesPerson; }
            set { this.salesPerson = value; }
        }

        /// <summary>How the customer came to the dealer.</summary>
        public Lead Lead
        {
            get { return this.lead; }
            set { this.lead = value; }
        }

        /// <summary>Returns a deep copy of this customer as its next revision (Revision + 1).</summary>
        public Customer CreateNewRevision()
        {
            Customer customer = CloneUtil.DeepCopy<Customer>(this);
            customer.revision = this.revision + 1;
            return customer;
        }

        public override void Accept(IPersonVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
