// Stand-in for the company's business server (the remote service behind IBusinessServer). It keeps
// companies, personnel, customers, zip codes, lead sources, door models, accessory types, a rate table
// and saved job revisions in memory, seeded by InMemoryBusinessServer.Seed.cs, and answers every call
// from that data. Like a remote server it hands out copies, so callers never share its objects.
using System;
using System.Collections.Generic;
using ALTENOR.Data;
using ALTENOR.Data.Business;
using ALTENOR.Query;

namespace ALTENOR.Stubs
{
    public partial class InMemoryBusinessServer : IBusinessServer
    {
        private static readonly TimeSpan SessionDuration = TimeSpan.FromHours(12);
        private const int MaxRecentItems = 10;

        /// <summary>Windows on several threads share this server, so every call holds this lock.</summary>
        private readonly object syncRoot = new object();

        private readonly List<CompanyT> companies = new List<CompanyT>();
        private readonly List<UserAccount> accounts = new List<UserAccount>();
        private readonly Dictionary<string, ZipCode> zipCodes = new Dictionary<string, ZipCode>(StringComparer.OrdinalIgnoreCase);
        private readonly List<LeadSource> leadSources = new List<LeadSource>();
        private readonly List<DoorModel> doorModels = new List<DoorModel>();
        private readonly List<AccessoryType> accessoryTypes = new List<AccessoryType>();
        private readonly RateTable rateTable = new RateTable();
        private readonly List<JobRecord> jobRecords = new List<JobRecord>();
        private readonly Dictionary<Guid, JobAccountingRecord> accountingRecords = new Dictionary<Guid, JobAccountingRecord>();
        /// <summary>The latest revision of each customer that a saved job carries, by LogicalId.</summary>
        private readonly Dictionary<Guid, Customer> customers = new Dictionary<Guid, Customer>();
        private readonly Dictionary<Guid, RecentItemCollection> recentItems = new Dictionary<Guid, RecentItemCollection>();
        private readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();
        private int lastJobNumber = 10000;

        public InMemoryBusinessServer()
        {
            Seed();
        }

        #region Records

        private class UserAccount
        {
            public string DealerCode;
            public string UserName;
            public string Password;
            public Person Person;
        }

        private class Session
        {
            public Person User;
            public DateTime ExpirationTime;
        }

        /// <summary>One stored revision of a job, with when it was saved and the dealer it belongs to.</summary>
        private class JobRecord
        {
            public Job Job;
            public DateTime CreateDate;
            public string DealerCode;
        }

        /// <summary>Building costs per square metre of floor and of wall cladding.</summary>
        private class RateTable
        {
            public decimal FloorCostPerSquareMetre;
            public decimal WallCostPerSquareMetre;
        }

        #endregion

        #region IBusinessServer

        public byte[] Login(string dealerCode, string userName, string password, out DateTime sessionExpirationTime)
        {
            lock (this.syncRoot)
            {
                sessionExpirationTime = DateTime.MinValue;
                UserAccount account = this.accounts.Find(a => Same(a.DealerCode, dealerCode) && Same(a.UserName, userName) && a.Password == password);
                if (account == null)
                {
                    return null;
                }
                // A random Guid serves as a session id nobody can guess.
                byte[] sessionId = Guid.NewGuid().ToByteArray();
                Session session = new Session();
                session.User = account.Person;
                session.ExpirationTime = DateTime.Now + SessionDuration;
                this.sessions[Convert.ToBase64String(sessionId)] = session;
                sessionExpirationTime = session.ExpirationTime;
                return sessionId;
            }
        }

        public void GetUserServerData(byte[] sessionId, out Person principal, out ServerData serverData, out UserServerData userServerData)
        {
            lock (this.syncRoot)
            {
                Session session = GetSession(sessionId);
                // The user's copy and the sales person come from one copy, so a customer's sales
                // person is the same object as UserServerData.SalesPerson.
                principal = CloneUtil.DeepCopy<Person>(session.User);
                serverData = new ServerData();
                serverData.LeadSources = CloneUtil.DeepCopy<List<LeadSource>>(this.leadSources);
                userServerData = new UserServerData();
                Customer customer = principal as Customer;
                userServerData.SalesPerson = customer != null ? customer.SalesPerson : principal as PersonnelT;
                userServerData.DoorModels = CloneUtil.DeepCopy<List<DoorModel>>(this.doorModels);
                userServerData.AccessoryTypes = CloneUtil.DeepCopy<List<AccessoryType>>(this.accessoryTypes);
            }
        }

        public RecentItemCollection GetRecentItemCollection(Guid personLogicalId)
        {
            lock (this.syncRoot)
            {
                RecentItemCollection collection;
                if (this.recentItems.TryGetValue(personLogicalId, out collection))
                {
                    return CloneUtil.DeepCopy<RecentItemCollection>(collection);
                }
                return new RecentItemCollection(personLogicalId);
            }
        }

        public void SaveRecentItemCollection(RecentItem newItem, RecentItemCollection collection)
        {
            lock (this.syncRoot)
            {
                RecentItemCollection stored = new RecentItemCollection(collection.PersonLogicalId);
                stored.Add(CloneUtil.DeepCopy<RecentItem>(newItem));
                foreach (RecentItem item in collection)
                {
                    // The new entry replaces an older one for the same item.
                    if (stored.Count < MaxRecentItems && !(item.ItemType == newItem.ItemType && item.ItemLogicalId == newItem.ItemLogicalId))
                    {
                        stored.Add(CloneUtil.DeepCopy<RecentItem>(item));
                    }
                }
                this.recentItems[collection.PersonLogicalId] = stored;
            }
        }

        public ZipCode GetZipCode(string zipCode)
        {
            lock (this.syncRoot)
            {
                ZipCode data;
                if (zipCode != null && this.zipCodes.TryGetValue(zipCode.Trim(), out data))
                {
                    return CloneUtil.DeepCopy<ZipCode>(data);
                }
                return null;
            }
        }

        public Job GetJobByJobNumber(byte[] sessionId, string dealerCode, string jobNumber)
        {
            return FindJob(sessionId, r => IsLatest(r) && MatchesJobNumber(r, dealerCode, jobNumber));
        }

        public Job GetJobByJobNumber(byte[] sessionId, string dealerCode, string jobNumber, int revision)
        {
            return FindJob(sessionId, r => r.Job.Revision == revision && MatchesJobNumber(r, dealerCode, jobNumber));
        }

        public Job GetJobByLogicalId(byte[] sessionId, Guid logicalId, bool loadFileContents)
        {
            Job job = FindJob(sessionId, r => r.Job.LogicalId == logicalId && IsLatest(r));
            if (job != null && !loadFileContents)
            {
                UnloadFileContents(job);
            }
            return job;
        }

        public Job GetJobByLogicalId(byte[] sessionId, Guid logicalId, int revision)
        {
            return FindJob(sessionId, r => r.Job.LogicalId == logicalId && r.Job.Revision == revision);
        }

        public void GetCompanyPersonnelSummaryList(byte[] sessionId, out List<PersonSummary> salesPersons, out List<CompanySummary> childCompanies)
        {
            lock (this.syncRoot)
            {
                Session session = GetSession(sessionId);
                salesPersons = new List<PersonSummary>();
                childCompanies = new List<CompanySummary>();
                PersonnelT personnel = session.User as PersonnelT;
                if (personnel == null)
                {
                    // Customers see no dealer tree.
                    return;
                }
                CompanyT employer = personnel.Employer;
                foreach (CompanyT company in this.companies)
                {
                    if (IsSameOrBelow(company, employer))
                    {
                        childCompanies.Add(new CompanySummary(company.Name, company.Code));
                    }
                }
                // The user's own company comes first, so the dealer pick lists can select it.
                childCompanies.Sort((a, b) => (a.Code == employer.Code) != (b.Code == employer.Code) ? (a.Code == employer.Code ? -1 : 1)
                    : string.Compare(a.Name, b.Name, StringComparison.CurrentCultureIgnoreCase));
                foreach (UserAccount account in this.accounts)
                {
                    PersonnelT accountPersonnel = account.Person as PersonnelT;
                    if (accountPersonnel != null && IsSameOrBelow(accountPersonnel.Employer, employer))
                    {
                        salesPersons.Add(new PersonSummary(accountPersonnel.LogicalId, accountPersonnel.FullName));
                    }
                }
            }
        }

        public object GetJobAccounting(byte[] sessionId, Guid jobLogicalId)
        {
            lock (this.syncRoot)
            {
                GetSession(sessionId);
                JobAccountingRecord record;
                return this.accountingRecords.TryGetValue(jobLogicalId, out record) ? CloneUtil.DeepCopy<JobAccountingRecord>(record) : null;
            }
        }

        public List<JobSummary> SearchJobs(byte[] sessionId, JobSearchParameters parameters)
        {
            lock (this.syncRoot)
            {
                Session session = GetSession(sessionId);
                List<JobRecord> found = this.jobRecords.FindAll(r => IsLatest(r) && CanSee(session.User, r) && Matches(r, parameters));
                // Newest first.
                found.Sort((a, b) => b.CreateDate.CompareTo(a.CreateDate));
                return found.ConvertAll(r => CreateJobSummary(r, parameters.LoadMainBuildingData));
            }
        }

        public Job SaveJob(byte[] sessionId, Job job)
        {
            lock (this.syncRoot)
            {
                Session session = GetSession(sessionId);
                Job stored = CloneUtil.DeepCopy<Job>(job);
                JobRecord latest = FindLatest(stored.LogicalId);
                if (latest != null)
                {
                    if (!CanSee(session.User, latest))
                    {
                        throw new ServerException(ServerError.AccessDenied, "You may not change job " + latest.Job.JobNumber + ".");
                    }
                    if (latest.Job.Locked)
                    {
                        ServerException exception = new ServerException(ServerError.JobLocked, "Job " + latest.Job.JobNumber + " is locked and cannot be saved.");
                        exception.Data["Job"] = CloneUtil.DeepCopy<Job>(latest.Job);
                        throw exception;
                    }
                }
                // The job was edited against an older customer than someone has saved since.
                Customer latestCustomer;
                if (stored.Customer != null && this.customers.TryGetValue(stored.Customer.LogicalId, out latestCustomer)
                    && stored.Customer.Revision < latestCustomer.Revision)
                {
                    ServerException exception = new ServerException(ServerError.CustomersConflict, "The customer " + latestCustomer.FullName + " was changed in the meantime.");
                    exception.Data["LatestCustomer"] = CloneUtil.DeepCopy<Customer>(latestCustomer);
                    throw exception;
                }
                StoreNewRevision(stored, session.User, DateTime.UtcNow);
                return CloneUtil.DeepCopy<Job>(stored);
            }
        }

        #endregion

        #region Saving and pricing

        /// <summary>Stores the job as its latest revision (new ids and numbers as needed) and closes the previous one.</summary>
        private void StoreNewRevision(Job stored, Person modifiedBy, DateTime now)
        {
            JobRecord latest = FindLatest(stored.LogicalId);
            int revision;
            if (latest == null)
            {
                if (stored.LogicalId == Guid.Empty)
                {
                    stored.LogicalId = Guid.NewGuid();
                }
                if (string.IsNullOrEmpty(stored.JobNumber))
                {
                    this.lastJobNumber++;
                    stored.JobNumber = this.lastJobNumber.ToString();
                }
                revision = Math.Max(stored.Revision, 0) + 1;
            }
            else
            {
                latest.Job.ValidEnd = now;
                stored.JobNumber = latest.Job.JobNumber;
                revision = Math.Max(stored.Revision, latest.Job.Revision) + 1;
            }
            stored.Id = Guid.NewGuid();
            stored.Revision = revision;
            stored.ValidEnd = DateTimeUtil.SqlDateTimeMax;
            stored.ModifiedByPerson = modifiedBy;
            AssignPersonIds(stored.Customer);
            AssignPersonIds(stored.SitePerson);
            StoreCustomer(stored.Customer);
            PriceQuote(stored);

            JobRecord record = new JobRecord();
            record.Job = stored;
            record.CreateDate = now;
            record.DealerCode = stored.SalesPerson != null && stored.SalesPerson.Employer != null ? stored.SalesPerson.Employer.Code : null;
            this.jobRecords.Add(record);
        }

        private static void AssignPersonIds(Person person)
        {
            if (person != null && person.LogicalId == Guid.Empty)
            {
                person.LogicalId = Guid.NewGuid();
                person.Id = Guid.NewGuid();
            }
        }

        /// <summary>A customer that differs from the latest one kept is kept as its next revision.</summary>
        private void StoreCustomer(Customer customer)
        {
            if (customer == null)
            {
                return;
            }
            Customer latest;
            if (this.customers.TryGetValue(customer.LogicalId, out latest))
            {
                if (customer.FirstName == latest.FirstName && customer.LastName == latest.LastName && customer.Phone == latest.Phone
                    && customer.Address.ZipCode == latest.Address.ZipCode && customer.Address.City == latest.Address.City)
                {
                    return;
                }
                customer.Revision = latest.Revision + 1;
            }
            this.customers[customer.LogicalId] = CloneUtil.DeepCopy<Customer>(customer);
        }

        /// <summary>
        /// Prices the quote: building part = floor and wall areas at the rate table plus accessories,
        /// door part = the doors' costs. Each layer marks up the one before; empty quotes get the sales person's chain.
        /// </summary>
        private void PriceQuote(Job job)
        {
            if (job.JobQuote == null)
            {
                job.JobQuote = new JobQuote();
            }
            JobQuote quote = job.JobQuote;
            decimal buildingCost = 0m;
            decimal doorsCost = 0m;
            foreach (JobBuilding jobBuilding in job.Buildings)
            {
                buildingCost += GetBuildingCost(jobBuilding.Building);
                doorsCost += GetDoorsCost(jobBuilding.Building);
            }
            foreach (JobAccessory accessory in job.Accessories)
            {
                if (accessory.AccessoryType != null)
                {
                    buildingCost += accessory.AccessoryType.Cost * accessory.Quantity;
                }
            }
            quote.BuildingCost = Math.Round(buildingCost, 2);
            quote.DoorsCost = Math.Round(doorsCost, 2);

            if (quote.JobPricesLayers.Count == 0 && job.SalesPerson != null)
            {
                foreach (BuildingMarkup markup in job.SalesPerson.GetBuildingMarkupLayers())
                {
                    JobPrices layer = new JobPrices();
                    layer.JobMarkup = markup;
                    quote.JobPricesLayers.Add(layer);
                }
            }

            List<string> companyNames = GetLayerCompanyNames(job.SalesPerson);
            decimal buildingPrice = quote.BuildingCost;
            decimal doorsPrice = quote.DoorsCost;
            for (int i = 0; i < quote.JobPricesLayers.Count; i++)
            {
                JobPrices layer = quote.JobPricesLayers[i];
                if (layer.JobMarkup != null)
                {
                    buildingPrice = Math.Round(buildingPrice * (decimal)(1 + layer.JobMarkup.BuildingFraction), 2);
                    doorsPrice = Math.Round(doorsPrice * (decimal)(1 + layer.JobMarkup.DoorsFraction), 2);
                }
                layer.BuildingPrice = buildingPrice;
                layer.DoorsPrice = doorsPrice;
                layer.CompanyName = i < companyNames.Count ? companyNames[i] : null;
            }
        }

        /// <summary>
        /// The company behind each layer of the sales person's chain: the companies above the
        /// sales person, outermost first, then the employer for the sales person's two layers.
        /// </summary>
        private static List<string> GetLayerCompanyNames(PersonnelT salesPerson)
        {
            List<string> names = new List<string>();
            if (salesPerson == null || salesPerson.Employer == null)
            {
                return names;
            }
            for (CompanyT company = salesPerson.Employer; company != null && company.Parent != null && company.OutgoingJobMarkup != null; company = company.Parent)
            {
                names.Insert(0, company.Name);
            }
            names.Add(salesPerson.Employer.Name);
            names.Add(salesPerson.Employer.Name);
            return names;
        }

        private decimal GetBuildingCost(Building building)
        {
            double wallArea = 0;
            foreach (Wall wall in building.Walls)
            {
                // An open wall has no cladding.
                if (!building.IsWallOpen(wall))
                {
                    wallArea += GetWallArea(building, wall);
                }
            }
            return (decimal)(building.Width * building.Length) * this.rateTable.FloorCostPerSquareMetre + (decimal)wallArea * this.rateTable.WallCostPerSquareMetre;
        }

        /// <summary>
        /// A side wall is a rectangle up to its eave. An end wall runs from the front eave to
        /// the back eave: straight for a single slope, up to the ridge in the middle otherwise.
        /// </summary>
        private static double GetWallArea(Building building, Wall wall)
        {
            if (wall is SideWall)
            {
                return wall.Width * wall.EaveHeight;
            }
            double width = building.Width;
            double eaves = building.FrontWall.EaveHeight + building.BackWall.EaveHeight;
            if (building.IsSingleSlope())
            {
                return width * eaves / 2;
            }
            return width / 2 * eaves + width * width * (building.FrontRoofSlope + building.BackRoofSlope) / 8;
        }

        private static decimal GetDoorsCost(Building building)
        {
            decimal cost = 0m;
            foreach (Wall wall in building.Walls)
            {
                foreach (Bay bay in wall.Bays)
                {
                    foreach (FramedOpening framedOpening in bay.FramedOpenings)
                    {
                        if (framedOpening.Door != null)
                        {
                            cost += framedOpening.Door.Cost;
                        }
                    }
                }
            }
            return cost;
        }

        #endregion

        #region Helpers

        private Session GetSession(byte[] sessionId)
        {
            Session session;
            if (sessionId == null || !this.sessions.TryGetValue(Convert.ToBase64String(sessionId), out session))
            {
                throw new ServerException(ServerError.InvalidSession, "The session is not known to the server. Please log in again.");
            }
            if (session.ExpirationTime < DateTime.Now)
            {
                this.sessions.Remove(Convert.ToBase64String(sessionId));
                throw new ServerException(ServerError.InvalidSession, "The session has expired. Please log in again.");
            }
            return session;
        }

        /// <summary>A copy of the first stored revision that matches and that the user may see, or null.</summary>
        private Job FindJob(byte[] sessionId, Predicate<JobRecord> match)
        {
            lock (this.syncRoot)
            {
                Session session = GetSession(sessionId);
                JobRecord record = this.jobRecords.Find(r => match(r) && CanSee(session.User, r));
                return record == null ? null : CloneUtil.DeepCopy<Job>(record.Job);
            }
        }

        private static bool Same(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        private static bool Contains(string text, string part)
        {
            return text != null && text.IndexOf(part.Trim(), StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private static bool IsLatest(JobRecord record)
        {
            return record.Job.ValidEnd == DateTimeUtil.SqlDateTimeMax;
        }

        private JobRecord FindLatest(Guid logicalId)
        {
            return logicalId == Guid.Empty ? null : this.jobRecords.Find(r => r.Job.LogicalId == logicalId && IsLatest(r));
        }

        private static bool MatchesJobNumber(JobRecord record, string dealerCode, string jobNumber)
        {
            return !string.IsNullOrEmpty(jobNumber) && Same(record.Job.JobNumber, jobNumber.Trim())
                && (string.IsNullOrEmpty(dealerCode) || Same(record.DealerCode, dealerCode));
        }

        private static bool Matches(JobRecord record, JobSearchParameters parameters)
        {
            Job job = record.Job;
            return (string.IsNullOrEmpty(parameters.JobNumber) || Contains(job.JobNumber, parameters.JobNumber))
                && (parameters.CustomerLogicalId == Guid.Empty || (job.Customer != null && job.Customer.LogicalId == parameters.CustomerLogicalId))
                && (string.IsNullOrEmpty(parameters.CustomerName) || (job.Customer != null && Contains(job.Customer.FullName, parameters.CustomerName)))
                && (parameters.SalesPersonLogicalId == Guid.Empty || (job.SalesPerson != null && job.SalesPerson.LogicalId == parameters.SalesPersonLogicalId))
                && (string.IsNullOrEmpty(parameters.DealerCode) || Same(record.DealerCode, parameters.DealerCode));
        }

        private static JobSummary CreateJobSummary(JobRecord record, bool loadMainBuildingData)
        {
            Job job = record.Job;
            JobSummary summary = new JobSummary();
            summary.LogicalId = job.LogicalId;
            summary.JobNumber = job.JobNumber;
            summary.Revision = job.Revision;
            summary.ProjectName = job.ProjectName;
            summary.CustomerName = job.Customer != null ? job.Customer.FullName : null;
            summary.JobBuildingCount = job.Buildings.Count;
            if (loadMainBuildingData && job.Buildings.Count > 0)
            {
                summary.MainBuilding = new BuildingSummary(job.Buildings[0].Building);
            }
            summary.CreateDate = record.CreateDate;
            summary.JobStatus = job.JobStatus;
            return summary;
        }

        /// <summary>
        /// Root-company personnel see every job, other personnel the jobs of their company and
        /// the companies below it, and customers their own jobs.
        /// </summary>
        private bool CanSee(Person user, JobRecord record)
        {
            PersonnelT personnel = user as PersonnelT;
            if (personnel != null)
            {
                CompanyT jobCompany = this.companies.Find(c => Same(c.Code, record.DealerCode));
                return personnel.Employer.IsRootCompany || (jobCompany != null && IsSameOrBelow(jobCompany, personnel.Employer));
            }
            Customer customer = user as Customer;
            return customer != null && record.Job.Customer != null && record.Job.Customer.LogicalId == customer.LogicalId;
        }

        /// <summary>Whether company is ancestor itself or lies under it in the dealer tree (compared by code).</summary>
        private static bool IsSameOrBelow(CompanyT company, CompanyT ancestor)
        {
            for (CompanyT current = company; current != null; current = current.Parent)
            {
                if (Same(current.Code, ancestor.Code))
                {
                    return true;
                }
            }
            return false;
        }

        private static void UnloadFileContents(Job job)
        {
            List<FileNode> nodes = new List<FileNode> { job.SharedDirectory, job.RootDirectory };
            if (job.JobQuote != null)
            {
                nodes.Add(job.JobQuote.PurchaseOrderDocFile);
                nodes.Add(job.JobQuote.ApprovalDrawingsDocFile);
            }
            foreach (JobCompanyInfo jobCompanyInfo in job.JobCompanyInfoCollection)
            {
                nodes.Add(jobCompanyInfo.PurchaseOrderDocFile);
                nodes.Add(jobCompanyInfo.ParentPurchaseOrderDocFile);
            }
            foreach (FileNode node in nodes)
            {
                if (node != null)
                {
                    node.UnloadContents();
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// The accounting record of a sold job. A job with one cannot be unlocked for quoting,
    /// except by an administrator of the root company.
    /// </summary>
    [Serializable]
    public class JobAccountingRecord
    {
        public readonly string InvoiceNumber;
        public readonly DateTime BookingDate;

        public JobAccountingRecord(string invoiceNumber, DateTime bookingDate)
        {
            this.InvoiceNumber = invoiceNumber;
            this.BookingDate = bookingDate;
        }
    }
}
