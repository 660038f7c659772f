// Stand-in for the company's business server: the seed data of the in-memory server (see
// InMemoryBusinessServer.cs). A root company with a dealer under it, their personnel and a customer
// who can log in, zip codes, lead sources, door models, accessory types, the rate table and a few
// saved jobs, so that open, search, the quotes menu, the recent list and unlock find something.
using System;
using ALTENOR.Data;
using ALTENOR.Data.Business;

namespace ALTENOR.Stubs
{
    public partial class InMemoryBusinessServer
    {
        private void Seed()
        {
            CompanyT root = AddCompany("ALTENOR Head Office", "ROOT", null, null);
            CompanyT dealer = AddCompany("Demo Steel Buildings", "DEMO", root, new BuildingMarkup(0.10, 0.05));

            // Logins: an administrator of the root company, a sales person of the dealer and a customer.
            PersonnelT administrator = CreatePersonnel(11, "Alex", "Admin", "555-0100", root, MeasurementsSystem.Metric, new BuildingMarkup(0, 0), new BuildingMarkup(0, 0));
            administrator.IsAdministrator = true;
            AddAccount("ROOT", "admin", "admin", administrator);
            PersonnelT salesPerson = CreatePersonnel(12, "Sam", "Sales", "555-0123", dealer, MeasurementsSystem.Imperial, new BuildingMarkup(0.08, 0.04), new BuildingMarkup(0.05, 0.02));
            salesPerson.PhoneExtension = "12";
            AddAccount("DEMO", "sales", "sales", salesPerson);

            this.leadSources.Add(new LeadSource(Id(21), "Our website", LeadSourceType.OurWebsite));
            this.leadSources.Add(new LeadSource(Id(22), "Referral by a customer", LeadSourceType.Referral));
            this.leadSources.Add(new LeadSource(Id(23), "Trade show", LeadSourceType.None));

            Customer customer = CreateCustomer(31, "Chris", "Customer", "555-0188", "Atlanta", "30301", salesPerson, this.leadSources[0]);
            AddAccount("DEMO", "customer", "customer", customer);
            // Known only to the dealer.
            Customer otherCustomer = CreateCustomer(32, "Ada", "Builder", "555-0142", "Austin", "73301", salesPerson, this.leadSources[1]);

            // The last zip code is known but not served yet.
            AddZipCode("30301", "Atlanta", "GA", true);
            AddZipCode("73301", "Austin", "TX", true);
            AddZipCode("80202", "Denver", "CO", true);
            AddZipCode("99501", "Anchorage", "AK", false);

            // Door models with their sizes: width and height (metres), cost.
            AddDoorModel(41, "Walk door", 0.9144, 2.1336, 425, 1.8288, 2.1336, 790);
            DoorModel rollUpDoor = AddDoorModel(42, "Roll-up door", 2.4384, 2.4384, 1150, 3.048, 3.048, 1480, 3.6576, 3.6576, 1920);

            this.accessoryTypes.Add(new AccessoryType("Gutters and downspouts", 860m));
            this.accessoryTypes.Add(new AccessoryType("Ridge vent", 95m));
            this.accessoryTypes.Add(new AccessoryType("Roof insulation package", 1480m));

            this.rateTable.FloorCostPerSquareMetre = 48.50m;
            this.rateTable.WallCostPerSquareMetre = 31.75m;

            // Saved jobs. Job 1 has two revisions; job 2 is sold; job 3 is sold and booked.
            DateTime now = DateTime.UtcNow;
            Job workshop = CreateSeedJob(customer, salesPerson, "Workshop");
            StoreNewRevision(workshop, salesPerson, now.AddDays(-20));
            Job workshopRevised = CloneUtil.DeepCopy<Job>(workshop);
            workshopRevised.ProjectName = "Workshop with gutters";
            workshopRevised.Accessories.Add(new JobAccessory(this.accessoryTypes[0], 1));
            StoreNewRevision(workshopRevised, salesPerson, now.AddDays(-18));

            Job barn = CreateSeedJob(customer, salesPerson, "Storage barn");
            AddSeedDoor(barn.Buildings[0].Building, rollUpDoor);
            barn.JobStatus = JobStatus.Sold;
            StoreNewRevision(barn, salesPerson, now.AddDays(-12));

            Job garage = CreateSeedJob(otherCustomer, salesPerson, "Garage");
            garage.JobStatus = JobStatus.Sold;
            StoreNewRevision(garage, salesPerson, now.AddDays(-5));
            this.accountingRecords[garage.LogicalId] = new JobAccountingRecord("INV-" + garage.JobNumber, now.AddDays(-4));

            RecentItemCollection recent = new RecentItemCollection(salesPerson.LogicalId);
            recent.Add(CreateRecentItem(garage));
            recent.Add(CreateRecentItem(workshopRevised));
            this.recentItems[salesPerson.LogicalId] = recent;
        }

        /// <summary>The seed's fixed ids differ only in their last digits.</summary>
        private static Guid Id(int number)
        {
            return new Guid("9a1f0c2e-0000-4000-8000-" + number.ToString("D12"));
        }

        private CompanyT AddCompany(string name, string code, CompanyT parent, BuildingMarkup outgoingJobMarkup)
        {
            CompanyT company = new CompanyT();
            company.Name = name;
            company.Code = code;
            company.Parent = parent;
            company.OutgoingJobMarkup = outgoingJobMarkup;
            this.companies.Add(company);
            return company;
        }

        private static PersonnelT CreatePersonnel(int id, string firstName, string lastName, string phone, CompanyT employer, MeasurementsSystem measurementsSystem, BuildingMarkup outgoingJobMarkup, BuildingMarkup incomingJobMarkup)
        {
            PersonnelT personnel = new PersonnelT();
            SetPerson(personnel, id, firstName, lastName, phone);
            personnel.Employer = employer;
            personnel.MeasurementsSystem = measurementsSystem;
            personnel.OutgoingJobMarkup = outgoingJobMarkup;
            personnel.IncomingJobMarkup = incomingJobMarkup;
            return personnel;
        }

        private static Customer CreateCustomer(int id, string firstName, string lastName, string phone, string city, string zipCode, PersonnelT salesPerson, LeadSource leadSource)
        {
            Customer customer = new Customer();
            SetPerson(customer, id, firstName, lastName, phone);
            customer.Address.City = city;
            customer.Address.ZipCode = zipCode;
            customer.SalesPerson = salesPerson;
            customer.Lead.LeadSource = leadSource;
            return customer;
        }

        private static void SetPerson(Person person, int id, string firstName, string lastName, string phone)
        {
            person.LogicalId = Id(id);
            person.FirstName = firstName;
            person.LastName = lastName;
            person.Phone = phone;
        }

        private void AddAccount(string dealerCode, string userName, string password, Person person)
        {
            this.accounts.Add(new UserAccount { DealerCode = dealerCode, UserName = userName, Password = password, Person = person });
        }

        private void AddZipCode(string code, string city, string state, bool serviceable)
        {
            this.zipCodes[code] = new ZipCode(code, city, state, serviceable);
        }

        /// <summary>sizes holds width, height and cost of each size in turn.</summary>
        private DoorModel AddDoorModel(int id, string name, params double[] sizes)
        {
            DoorModel doorModel = new DoorModel();
            doorModel.LogicalId = Id(id);
            doorModel.Name = name;
            for (int i = 0; i < sizes.Length; i += 3)
            {
                DoorModelSize size = new DoorModelSize();
                size.Width = sizes[i];
                size.Height = sizes[i + 1];
                size.Cost = (decimal)sizes[i + 2];
                doorModel.Sizes.Add(size);
            }
            this.doorModels.Add(doorModel);
            return doorModel;
        }

        /// <summary>A job as the main window makes a new one; saving it gives it the sales person's markups.</summary>
        private Job CreateSeedJob(Customer customer, PersonnelT salesPerson, string projectName)
        {
            Job job = new Job();
            job.MeasurementsSystem = salesPerson.MeasurementsSystem;
            job.Buildings.Add(new JobBuilding(BuildingFactory.CreateDefaultBuilding()));
            job.AssignedPerson = salesPerson;
            job.SalesPerson = salesPerson;
            job.Customer = customer;
            job.SitePerson = customer;
            job.ProjectName = projectName;
            job.JobStatus = JobStatus.QuotePendingReview;
            job.SetSiteZipCodeData(CloneUtil.DeepCopy<ZipCode>(this.zipCodes[customer.Address.ZipCode]), false, false);
            return job;
        }

        /// <summary>Puts a door of the model, in its smallest size, in the middle of the front wall's first bay.</summary>
        private static void AddSeedDoor(Building building, DoorModel doorModel)
        {
            DoorModelSize size = doorModel.Sizes[0];
            Bay bay = building.FrontWall.Bays[0];
            FramedOpening opening = new FramedOpening();
            opening.Offset = (bay.Width - size.Width) / 2;
            opening.Width = size.Width;
            opening.Top = size.Height;
            opening.SillHeight = 0;
            opening.DoorType = DoorType.Standard;
            opening.Door = doorModel.CreateDoor(opening.Width, opening.Top);
            bay.FramedOpenings.Add(opening);
        }

        private static RecentItem CreateRecentItem(Job job)
        {
            RecentItem item = new RecentItem();
            item.ItemLogicalId = job.LogicalId;
            item.ItemText = job.Customer.FullName + "<br />" + job.JobNumber;
            item.ItemType = NoteParentType.Job;
            return item;
        }
    }
}
