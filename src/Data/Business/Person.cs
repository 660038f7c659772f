using System;
using System.Runtime.Serialization;

namespace ALTENOR.Data.Business
{
    /// <summary>
    /// A person known to the business server: personnel of a company, a customer, or a site
    /// contact. Id names the stored revision, LogicalId the person across revisions.
    /// </summary>
    [Serializable]
    public class Person
    {
        private Guid id;
        private Guid logicalId;
        private string firstName;
        private string lastName;
        private string phone;
        private Address address = new Address();

        /// <summary>Raised after any change of the person, its address included.</summary>
        [field: NonSerialized]
        public event EventHandler Changed;
        [field: NonSerialized]
        public event EventHandler FirstNameChanged;
        [field: NonSerialized]
        public event EventHandler LastNameChanged;
        [field: NonSerialized]
        public event EventHandler PhoneChanged;

        public Person()
        {
            WireAddress();
        }

        public Guid Id
        {
            get { return this.id; }
            set { this.id = value; }
        }

        public Guid LogicalId
        {
            get { return this.logicalId; }
            set { this.logicalId = value; }
        }

        public string FirstName
        {
            get { return this.firstName; }
            set { PropertyUtil.Set(ref this.firstName, value, this.OnFirstNameChanged, null); }
        }

        public string LastName
        {
            get { return this.lastName; }
            set { PropertyUtil.Set(ref this.lastName, value, this.OnLastNameChanged, null); }
        }

        /// <summary>First and last name with one space between them, without spaces around.</summary>
        public string FullName
        {
            get { return ((this.firstName ?? string.Empty) + " " + (this.lastName ?? string.Empty)).Trim(); }
        }

        public string Phone
        {
            get { return this.phone; }
            set { PropertyUtil.Set(ref this.phone, value, this.OnPhoneChanged, null); }
        }

        public Address Address
        {
            get { return this.address; }
        }

        /// <summary>Calls the visitor's Visit overload for this person's type.</summary>
        public virtual void Accept(IPersonVisitor visitor)
        {
            visitor.Visit(this);
        }

        public override string ToString()
        {
            return FullName;
        }

        /// <summary>Subscriptions are not serialized, so a copy hooks to its address again.</summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            WireAddress();
        }

        private void WireAddress()
        {
            this.address.Changed -= new EventHandler(Address_Changed);
            this.address.Changed += new EventHandler(Address_Changed);
        }

        private void Address_Changed(object sender, EventArgs e)
        {
            OnChanged(EventArgs.Empty);
        }

        protected virtual void OnFirstNameChanged(EventArgs e)
        {
            RaiseAndChange(FirstNameChanged, e);
        }

        protected virtual void OnLastNameChanged(EventArgs e)
        {
            RaiseAndChange(LastNameChanged, e);
        }

        protected virtual void OnPhoneChanged(EventArgs e)
        {
            RaiseAndChange(PhoneChanged, e);
        }

        /// <summary>Raises a property's event (data binding listens to it), then Changed.</summary>
        private void RaiseAndChange(EventHandler handler, EventArgs e)
        {
            if (handler != null)
            {
                handler(this, e);
            }
            OnChanged(e);
        }

        protected virtual void OnChanged(EventArgs e)
        {
            if (Changed != null)
            {
                Changed(this, e);
            }
        }
    }
}
