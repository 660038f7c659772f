using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ALTENOR.Data.Business;

namespace ALTENOR.Data
{
    /// <summary>
    /// A job: one quote for a customer with its buildings. Every save stores a new revision;
    /// Id names the revision and LogicalId the job across its revisions.
    /// </summary>
    [Serializable]
    public class Job
    {
        private Guid id;
        private Guid logicalId;
        private string jobNumber;
        private int revision;
        private JobStatus jobStatus = JobStatus.Open;
        private DateTime validEnd = DateTimeUtil.SqlDateTimeMax;
        private bool locked;
        private MeasurementsSystem measurementsSystem;
        private Customer customer;
        private Person sitePerson;
        private PersonnelT salesPerson;
        private PersonnelT assignedPerson;
        private Person modifiedByPerson;
        private string projectName;
        private string notesToCustomer;
        private string notesToAdmin;
        private ChangeOrderCollection changeOrderCollection = new ChangeOrderCollection();
        private JobQuote jobQuote;
        private ZipCode siteZipCodeData;
        private ChangeNotifyingList<JobBuilding> buildings = new ChangeNotifyingList<JobBuilding>();
        private ChangeNotifyingList<JobAccessory> accessories = new ChangeNotifyingList<JobAccessory>();
        private List<JobCompanyInfo> jobCompanyInfoCollection = new List<JobCompanyInfo>();
        private FileNode sharedDirectory;
        private FileNode rootDirectory;

        #region Events

        /// <summary>
        /// Raised after any change of the job's own data, of its customer or site person, or of
        /// one of its buildings (through Building.Changed), so that the views can follow.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler Modified;
        [field: NonSerialized]
        public event EventHandler JobStatusChanged;
        [field: NonSerialized]
        public event EventHandler MeasurementsSystemChanged;
        [field: NonSerialized]
        public event EventHandler CustomerChanged;
        [field: NonSerialized]
        public event EventHandler SitePersonChanged;
        [field: NonSerialized]
        public event EventHandler ProjectNameChanged;
        [field: NonSerialized]
        public event EventHandler NotesToCustomerChanged;
        [field: NonSerialized]
        public event EventHandler NotesToAdminChanged;

        #endregion

        public Job()
        {
            WireEvents();
        }

        #region Properties

        /// <summary>The id of this revision; Guid.Empty means the job was never saved.</summary>
        public Guid Id
        {
            get { return this.id; }
            set { this.id = value; }
        }

        /// <summary>The id of the job, the same in all its revisions.</summary>
        public Guid LogicalId
        {
            get { return this.logicalId; }
            set { this.logicalId = value; }
        }

        /// <summary>Given by the server on the first save; null or empty before that.</summary>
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

        /// <summary>
        /// When this revision stopped being the latest one; DateTimeUtil.SqlDateTimeMax while it
        /// is the latest.
        /// </summary>
        public DateTime ValidEnd
        {
            get { return this.validEnd; }
            set { this.validEnd = value; }
        }

        public JobStatus JobStatus
        {
            get { return this.jobStatus; }
            set { PropertyUtil.Set(ref this.jobStatus, value, this.OnJobStatusChanged, null); }
        }

        public bool Locked
        {
            get { return this.locked; }
            set { PropertyUtil.Set(ref this.locked, value, this.OnModified, null); }
        }

        public MeasurementsSystem MeasurementsSystem
        {
            get { return this.measurementsSystem; }
            set { PropertyUtil.Set(ref this.measurementsSystem, value, this.OnMeasurementsSystemChanged, null); }
        }

        public Customer Customer
        {
            get { return this.customer; }
            set
            {
                if (this.customer != value)
                {
                    Person oldCustomer = this.customer;
                    this.customer = value;
                    UnwirePerson(oldCustomer);
                    WirePerson(this.customer);
                    OnCustomerChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// The person at the building site. When the site is the customer's own, this is the
        /// very same object as Customer (callers compare the two by reference).
        /// </summary>
        public Person SitePerson
        {
            get { return this.sitePerson; }
            set
            {
                if (this.sitePerson != value)
                {
                    Person oldSitePerson = this.sitePerson;
                    this.sitePerson = value;
                    UnwirePerson(oldSitePerson);
                    WirePerson(this.sitePerson);
                    OnSitePersonChanged(EventArgs.Empty);
                }
            }
        }

        public PersonnelT SalesPerson
        {
            get { return this.salesPerson; }
            set { this.salesPerson = value; }
        }

        public PersonnelT AssignedPerson
        {
            get { return this.assignedPerson; }
            set { this.assignedPerson = value; }
        }

        public Person ModifiedByPerson
        {
            get { return this.modifiedByPerson; }
            set { this.modifiedByPerson = value; }
        }

        public string ProjectName
        {
            get { return this.projectName; }
            set { PropertyUtil.Set(ref this.projectName, value, this.OnProjectNameChanged, null); }
        }

        public string NotesToCustomer
        {
            get { return this.notesToCustomer; }
            set { PropertyUtil.Set(ref this.notesToCustomer, value, this.OnNotesToCustomerChanged, null); }
        }

        public string NotesToAdmin
        {
            get { return this.notesToAdmin; }
            set { PropertyUtil.Set(ref this.notesToAdmin, value, this.OnNotesToAdminChanged, null); }
        }

        public ChangeOrderCollection ChangeOrderCollection
        {
            get { return this.changeOrderCollection; }
            set
            {
                if (this.changeOrderCollection != value)
                {
                    if (this.changeOrderCollection != null)
                    {
                        this.changeOrderCollection.ChangeOrderChanged -= new EventHandler(Part_Changed);
                    }
                    this.changeOrderCollection = value;
                    WireChangeOrderCollection();
                    OnModified(EventArgs.Empty);
                }
            }
        }

        /// <summary>The quote with its price layers; null until one is made.</summary>
        public JobQuote JobQuote
        {
            get { return this.jobQuote; }
            set { this.jobQuote = value; }
        }

        /// <summary>What the server knows of the site's zip code (see SetSiteZipCodeData).</summary>
        public ZipCode SiteZipCodeData
        {
            get { return this.siteZipCodeData; }
        }

        /// <summary>
        /// The job's buildings; the first is the main building. Adding through this list
        /// hooks the job to the building's Changed event.
        /// </summary>
        public ChangeNotifyingList<JobBuilding> Buildings
        {
            get { return this.buildings; }
        }

        public ChangeNotifyingList<JobAccessory> Accessories
        {
            get { return this.accessories; }
        }

        public List<JobCompanyInfo> JobCompanyInfoCollection
        {
            get { return this.jobCompanyInfoCollection; }
        }

        public FileNode SharedDirectory
        {
            get { return this.sharedDirectory; }
            set { this.sharedDirectory = value; }
        }

        public FileNode RootDirectory
        {
            get { return this.rootDirectory; }
            set { this.rootDirectory = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Keeps the server's data of the site's zip code. With updateSiteCity the site person's
        /// city is taken from it; with raiseEvents Modified is raised, which a plain load does not need.
        /// </summary>
        public void SetSiteZipCodeData(ZipCode zipCodeData, bool updateSiteCity, bool raiseEvents)
        {
            this.siteZipCodeData = zipCodeData;
            if (updateSiteCity && zipCodeData != null && this.sitePerson != null)
            {
                this.sitePerson.Address.City = zipCodeData.City;
            }
            if (raiseEvents)
            {
                OnModified(EventArgs.Empty);
            }
        }

        /// <summary>A deep copy as the next revision; references shared inside the job (customer = site person) stay shared.</summary>
        public Job CreateNewRevision()
        {
            Job job = CloneUtil.DeepCopy<Job>(this);
            job.revision = this.revision + 1;
            return job;
        }

        /// <summary>
        /// Makes this revision the current one, and hooks the job to its parts again for a job put
        /// together without passing through its properties.
        /// </summary>
        public void Activate()
        {
            this.validEnd = DateTimeUtil.SqlDateTimeMax;
            WireEvents();
        }

        /// <summary>
        /// Tells whether any company has overridden one of its variables for this job, which
        /// the main window warns about.
        /// </summary>
        public bool HasJobCompanyVarOverrides()
        {
            foreach (JobCompanyInfo jobCompanyInfo in this.jobCompanyInfoCollection)
            {
                if (jobCompanyInfo.VarOverrides.Count > 0)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region Event wiring

        /// <summary>
        /// Event subscriptions are not serialized, so a copy made by CloneUtil (or received
        /// from the server) hooks itself to its parts again.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            WireEvents();
        }

        private void WireEvents()
        {
            this.buildings.ListChanged -= new EventHandler(Buildings_ListChanged);
            this.buildings.ListChanged += new EventHandler(Buildings_ListChanged);
            this.accessories.ListChanged -= new EventHandler(Accessories_ListChanged);
            this.accessories.ListChanged += new EventHandler(Accessories_ListChanged);
            WireBuildings();
            WireAccessories();
            WirePerson(this.customer);
            WirePerson(this.sitePerson);
            WireChangeOrderCollection();
        }

        private void WireBuildings()
        {
            foreach (JobBuilding jobBuilding in this.buildings)
            {
                if (jobBuilding != null && jobBuilding.Building != null)
                {
                    // Removing first keeps a building from being subscribed twice.
                    jobBuilding.Building.Changed -= new EventHandler(Part_Changed);
                    jobBuilding.Building.Changed += new EventHandler(Part_Changed);
                }
            }
        }

        private void WireAccessories()
        {
            foreach (JobAccessory accessory in this.accessories)
            {
                if (accessory != null)
                {
                    accessory.QuantityChanged -= new EventHandler(Part_Changed);
                    accessory.QuantityChanged += new EventHandler(Part_Changed);
                }
            }
        }

        private void WirePerson(Person person)
        {
            if (person != null)
            {
                person.Changed -= new EventHandler(Part_Changed);
                person.Changed += new EventHandler(Part_Changed);
            }
        }

        /// <summary>
        /// The customer and the site person are often one object, so a person is only let go
        /// when the job no longer holds it in either role.
        /// </summary>
        private void UnwirePerson(Person person)
        {
            if (person != null && person != this.customer && person != this.sitePerson)
            {
                person.Changed -= new EventHandler(Part_Changed);
            }
        }

        private void WireChangeOrderCollection()
        {
            if (this.changeOrderCollection != null)
            {
                this.changeOrderCollection.ChangeOrderChanged -= new EventHandler(Part_Changed);
                this.changeOrderCollection.ChangeOrderChanged += new EventHandler(Part_Changed);
            }
        }

        private void Buildings_ListChanged(object sender, EventArgs e)
        {
            WireBuildings();
            OnModified(EventArgs.Empty);
        }

        private void Accessories_ListChanged(object sender, EventArgs e)
        {
            WireAccessories();
            OnModified(EventArgs.Empty);
        }

        private void Part_Changed(object sender, EventArgs e)
        {
            OnModified(EventArgs.Empty);
        }

        #endregion

        #region Event raisers

        protected virtual void OnModified(EventArgs e)
        {
            if (Modified != null)
            {
                Modified(this, e);
            }
        }

        protected virtual void OnJobStatusChanged(EventArgs e)
        {
            RaiseAndModify(JobStatusChanged, e);
        }

        protected virtual void OnMeasurementsSystemChanged(EventArgs e)
        {
            RaiseAndModify(MeasurementsSystemChanged, e);
        }

        protected virtual void OnCustomerChanged(EventArgs e)
        {
            RaiseAndModify(CustomerChanged, e);
        }

        protected virtual void OnSitePersonChanged(EventArgs e)
        {
            RaiseAndModify(SitePersonChanged, e);
        }

        protected virtual void OnProjectNameChanged(EventArgs e)
        {
            RaiseAndModify(ProjectNameChanged, e);
        }

        protected virtual void OnNotesToCustomerChanged(EventArgs e)
        {
            RaiseAndModify(NotesToCustomerChanged, e);
        }

        protected virtual void OnNotesToAdminChanged(EventArgs e)
        {
            RaiseAndModify(NotesToAdminChanged, e);
        }

        /// <summary>Raises a property's event, then Modified, which follows every change.</summary>
        private void RaiseAndModify(EventHandler handler, EventArgs e)
        {
            if (handler != null)
            {
                handler(this, e);
            }
            OnModified(e);
        }

        #endregion
    }
}
