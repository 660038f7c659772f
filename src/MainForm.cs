/*
 * Runs the main quoting window. It builds a job presentation for a given job, or for a new default
 * one, and docks the editing controls around a 3D view and an elevation view. It then wires the
 * presentation's events so the status bar, title bar, menus and drawing follow the job. Menu
 * handlers open, search, duplicate and save jobs. Opening or duplicating usually starts another
 * copy of this form on its own STA thread, with fresh plugin instances and the same user, session
 * key and server data. Saving validates the job, runs the server save on a background worker
 * behind a modal progress dialog, and swaps the saved revision back into the presentation. Most
 * handlers read the jobPresentation field, so the constructor must set it before any control or
 * plugin is built.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Drawing.Printing;
using System.Net;
using System.Threading;
using System.Windows.Forms;

using WeifenLuo.WinFormsUI.Docking;

using ALTENOR;
using ALTENOR.Client;
using ALTENOR.Data;
using ALTENOR.Data.Business;
using ALTENOR.Drawing;
using ALTENOR.Dxf;
using ALTENOR.Forms;
using ALTENOR.Presentation;
using ALTENOR.Query;
using ALTENOR.Security;
using ALTENOR.Properties;
using ALTENOR.Validation.Business;
using ALTENOR.Forms.Validation;
using ALTENOR.Validation;
using System.ComponentModel.Design;
using System.IO;
using System.Configuration;

namespace ALTENOR
{
    /// <summary>
    /// The form keeps one JobPresentation for its whole life. Opening another job either hands it
    /// to that presentation through SetJob or starts a separate window with its own presentation.
    /// </summary>
    public class MainForm : Form, IJobSaver
	{
        #region Private fields

        /// <summary>
        /// Set in the constructor, either by CreateJob for a new job or directly for a given job.
        /// The controls, the plugins and the handlers below all reach the job through it.
        /// </summary>
        private JobPresentation jobPresentation;

        /// <summary>
        /// The logged-in person, either a PersonnelT or a Customer. The 'as' casts and the visitors
        /// below use its type to choose plugins, visible menu items and the defaults of a new job.
        /// </summary>
        private Person user;
        private UserLogin userLogin;
        /// <summary>
        /// Lookups loaded before the form is built, such as lead sources, door models, accessory
        /// types and the user's sales person. They are passed on unchanged to every window this one
        /// starts.
        /// </summary>
        private ServerData serverData;
        private UserServerData userServerData;

        /// <summary>
        /// Filled together with childCompanies by LoadChildCompaniesAndSalesPersons on first need
        /// and then kept. A null value means "not loaded yet", so a failed load is tried again on
        /// the next Open or Search.
        /// </summary>
        private List<PersonSummary> salesPersons;
        private List<CompanySummary> childCompanies;

        /// <summary>
        /// The plugin whose prices dialog follows a successful quote. The constructor picks it from
        /// the three plugins below and falls back to the public one.
        /// </summary>
        private IDorverioPlugin currentDorverioPlugin;
        /// <summary>
        /// These fields keep the plugins exactly as passed in. StartNewThread clones these fields,
        /// not the current choice, so each new window makes its own choice again.
        /// </summary>
        private IDorverioPlugin publicDorverioPlugin;
        private IDorverioPlugin dealerDorverioPlugin;
        private IDorverioPlugin internalDorverioPlugin;

        /// <summary>
        /// The 3D view. Its DrawingNeedsRecreation flag is raised on every job change and cleared
        /// only by RegenerateBuildingDrawing.
        /// </summary>
        private ViewWithAngleControl viewControl;
        private BuildingElevationsControl elevationViewControl;

        /// <summary>
        /// The dock contents exist as soon as the form is created, so the constructor only has to
        /// fill and show them. Each one pairs with the control field below it.
        /// </summary>
        private DockContent customerInfoDockContent = new DockContent();
        private CustomerInfoControl customerInfoControl;
        private DockContent buildingSiteDockContent = new DockContent();
        private BuildingSiteControl buildingSiteControl;
        private DockContent jobInfoDockContent = new DockContent();
        private JobInfoControl jobInfoControl;
        private DockContent buildingStructureDockContent = new DockContent();
        private BuildingStructureControl buildingStructureControl;
        private DockContent buildingOptionsDockContent = new DockContent();
        private BuildingOptionsControl buildingOptionsControl;
        private DockContent wallsConfigurationDockContent = new DockContent();
        private WallsConfigurationControl wallsConfigurationControl;
        private DockContent buildingColorsDockContent = new DockContent();
        private BuildingColorsControl buildingColorsControl;
        private DockContent accessoriesDockContent = new DockContent();
        private AccessoriesControl accessoriesControl;

        /// <summary>
        /// Holds only the wall control of the selected side. The four controls stay in the fields
        /// below, and jobPresentation_SelectedBuildingSideChanged swaps them in and out.
        /// </summary>
        private DockContent wallDockContent = new DockContent();
        private WallControl leftWallControl;
        private WallControl frontWallControl;
        private WallControl rightWallControl;
        private WallControl backWallControl;

        /// <summary>
        /// Same arrangement as wallDockContent, but for the four canopies controls.
        /// </summary>
        private DockContent wallCanopiesDockContent = new DockContent();
        private CanopiesControl leftWallCanopiesControl;
        private CanopiesControl frontWallCanopiesControl;
        private CanopiesControl rightWallCanopiesControl;
        private CanopiesControl backWallCanopiesControl;

        /// <summary>
        /// Created on the first search click that manages to load the company lists, then reused,
        /// so the search form keeps its state between openings.
        /// </summary>
        private JobSearchForm jobSearchDialog;

        #endregion Private fields

        #region Designer fields

        private IContainer components = null;
        private ToolStripContainer toolStripContainer;
        private MenuStrip menuStrip;
        private DockPanel dockPanel;
        private StatusStrip statusStrip;
        private ToolStripMenuItem saveJobToolStripMenuItem;
        private ToolStripMenuItem openJobToolStripMenuItem;
        private ToolStripMenuItem searchJobToolStripMenuItem;
        private ToolStripStatusLabel jobRevisionStatusLabel;
        private ToolStripStatusLabel salesPersonStatusLabel;
        private ToolStripStatusLabel dealerStatusLabel;
        private ToolStripStatusLabel jobStatusStatusLabel;
        private ToolStripMenuItem reopenForQuotingToolStripMenuItem;
        private ToolStripMenuItem toolsToolStripMenuItem;
        private ToolStripMenuItem settingsToolStripMenuItem;
        private ToolStripMenuItem save3DRenderingToolStripMenuItem;
        private ToolStripMenuItem print3DRenderingToolStripMenuItem;
        private ToolStripStatusLabel userStatusLabel;
        private ToolStripStatusLabel customerStatusLabel;
        private ToolStripMenuItem newToolStripMenuItem;
        private ToolStripMenuItem duplicateJobToolStripMenuItem;
        private ToolStripStatusLabel toolStripStatusLabel2;
        private ToolStripStatusLabel toolStripStatusLabel3;
        private ToolStripStatusLabel toolStripStatusLabel4;
        private ToolStripStatusLabel toolStripStatusLabel5;
        private ToolStripStatusLabel toolStripStatusLabel6;
        private ToolStripStatusLabel toolStripStatusLabel7;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripMenuItem helpToolStripMenuItem1;
        private ToolStripMenuItem myJobsToolStripMenuItem;
        private ToolStripMenuItem cRMToolStripMenuItem;
        private ToolStripMenuItem goToJobPageToolStripMenuItem;
        private ToolStripMenuItem goToCustomerPageToolStripMenuItem;
        private ToolStripMenuItem duplicateJobForSameCustomerToolStripMenuItem;
        private ToolStripMenuItem duplicateJobForNewCustomerToolStripMenuItem;
        private ToolStripStatusLabel warningsLabel;
        private ToolStripStatusLabel toolStripStatusLabel1;
        private ToolStripDropDownButton renderingTypeToolStripDropDownButton1;
        private ToolStripMenuItem wireframeRenderingToolStripMenuItem;
        private ToolStripMenuItem openGLToolStripMenuItem;
        private ToolStripMenuItem recentJobsToolStripMenuItem;

        #endregion Designer fields

        /// <summary>
        /// A visitor that fills the customer and site person of a freshly built job according to
        /// the user's type. For a customer user, the job is for that customer. In both cases the
        /// site person is the very same object as the customer, which FocusOnControl and the
        /// duplicate handlers later test with reference equality.
        /// </summary>
        private class NewJobConfigurator : IPersonVisitor
        {
            private Job job;

            public NewJobConfigurator(Job job)
            { this.job = job; }

            #region IPersonVisitor Members

            public void Visit(Person person)
            {
                throw new Exception("The method or operation is not implemented.");
            }

            public void Visit(PersonnelT personnel)
            {
                // Personnel start a job with a new blank customer, to be filled in later in the
                // Customer panel.
                job.Customer = new Customer();
                job.SitePerson = job.Customer;
            }

            public void Visit(Customer customer)
            {
                job.Customer = customer;
                job.SitePerson = job.Customer;
            }

            #endregion
        }

        /// <summary>
        /// A visitor that gives the personnel responsible for the user: the user itself for
        /// personnel, or the customer's sales person for a customer user.
        /// </summary>
        private class PersonnelGetter : IPersonVisitor
        {
            private PersonnelT personnel;
            public PersonnelT Personnel { get { return personnel; } }

            #region IPersonVisitor Members

            public void Visit(Person person)
            {
                throw new Exception("The method or operation is not implemented.");
            }

            public void Visit(PersonnelT personnel)
            {
                this.personnel = personnel;
            }

            public void Visit(Customer customer)
            {
                personnel = customer.SalesPerson;
            }
			#endregion
        }

        /// <summary>
        /// A visitor that hides duplicate menu items by user type. Personnel lose the plain
        /// "Duplicate job" item and keep the same-customer and new-customer items. Customers lose
        /// those two and keep the plain item. The plain item is wired to the same-customer handler,
        /// so a customer's copy stays on that customer's own record.
        /// </summary>
        private class MainFormConfigurator : IPersonVisitor
        {
            MainForm mainForm;
            public MainFormConfigurator(MainForm mainForm)
            {
                this.mainForm = mainForm;
            }

            #region IPersonVisitor Members

            public void Visit(Person person)
            {
                throw new Exception("The method or operation is not implemented.");
            }

            public void Visit(PersonnelT personnel)
            {
                mainForm.duplicateJobToolStripMenuItem.Visible = false;
            }

            public void Visit(Customer customer)
            {
                mainForm.duplicateJobForSameCustomerToolStripMenuItem.Visible = false;
                mainForm.duplicateJobForNewCustomerToolStripMenuItem.Visible = false;
            }

            #endregion
        }

        /// <summary>
        /// Builds the whole window for one job; a null job starts a new default job for the user.
        /// Any of the three plugins may be null. The user, login, session key and server data are
        /// stored here and forwarded as they are to windows started from this one.
        /// </summary>
        public MainForm(Job job, Job jobPreviousRevision, bool isLatestRevision, IDorverioPlugin publicDorverioPlugin, IDorverioPlugin dealerDorverioPlugin, IDorverioPlugin internalDorverioPlugin, Person user, UserLogin userLogin, SessionKey sessionKey, ServerData serverData, UserServerData userServerData)
		{
			// InitializeComponent runs first because everything after it uses the menu strip,
			// status labels and dock panel it creates.
			InitializeComponent();
			// Mono registers a shortcut only when it is set on an item already laid out in its strip, which the
			// suspended layout of InitializeComponent defers, so each shortcut is set once more.
			foreach (ToolStripMenuItem item in new ToolStripMenuItem[] { newToolStripMenuItem, openJobToolStripMenuItem, saveJobToolStripMenuItem }) { Keys keys = item.ShortcutKeys; item.ShortcutKeys = Keys.None; item.ShortcutKeys = keys; }

			// Only the menu strip gets the professional renderer with this color table; the status
			// strip keeps its designer look.
			TanColorTable colorTable = new TanColorTable();
			menuStrip.Renderer = new ToolStripProfessionalRenderer(colorTable);

			this.publicDorverioPlugin = publicDorverioPlugin;
            this.dealerDorverioPlugin = dealerDorverioPlugin;
			this.internalDorverioPlugin = internalDorverioPlugin;

			this.user = user;
            this.userLogin = userLogin;

			this.serverData = serverData;
			this.userServerData = userServerData;

			// Root-company personnel get the internal plugin when one is given, and other
			// personnel the dealer plugin. For example, dealer staff with no dealer plugin fall
			// through to the public plugin below. Customers get neither plugin and also lose the
			// Recent menu.
			PersonnelT userPersonnelT = user as PersonnelT;
			if (userPersonnelT != null)
			{
				if (userPersonnelT.Employer.IsRootCompany && internalDorverioPlugin != null)
				{
					currentDorverioPlugin = internalDorverioPlugin;
				}
				else if (dealerDorverioPlugin != null)
				{
					currentDorverioPlugin = dealerDorverioPlugin;
				}
			}
			else
			{
				this.recentJobsToolStripMenuItem.Visible = false;
			}
			// Only the parameters are cleared here, so RegisterPlugin below skips the dealer and
			// internal plugins while the fields still hold them.
			if (currentDorverioPlugin == null)
			{
				currentDorverioPlugin = publicDorverioPlugin;
				// We're acting as a public DORVERIO only, so we don't show the dealer and internal plugins.
				internalDorverioPlugin = null;
				dealerDorverioPlugin = null;
			}

			// This one server instance serves the recent-item call, the plugins' Init and the
			// controls that take a server.
			IBusinessServer businessServer = ALTENOR.Client.ServiceFactory.GetBusinessServer();
			// Both branches leave jobPresentation set, and every later step of the constructor
			// depends on that.
			if (job == null)
			{
				CreateJob(sessionKey);
			}
			else
			{
				// The given previous revision becomes the baseline that IsJobDirty compares
				// against.
				jobPresentation = new JobPresentation(job, jobPreviousRevision, isLatestRevision, user, userLogin, sessionKey);

                // Records the opened job as a recent item labelled "customer full name - job
                // number"; the Recent menu later lists items of type Job.
                RecentItem recentItem = new RecentItem();
                recentItem.ItemLogicalId = jobPresentation.Job.LogicalId;
                recentItem.ItemText = jobPresentation.Job.Customer.FullName + " - " + jobPresentation.Job.JobNumber;
                recentItem.ItemType = NoteParentType.Job;
                // The user's current collection is fetched first and passed back together with the
                // new item to the save call.
                SessionUtil.PerformServerCall(jobPresentation, businessServer, delegate
                {
                    RecentItemCollection itemCollection = businessServer.GetRecentItemCollection(user.LogicalId);
                    businessServer.SaveRecentItemCollection(recentItem, itemCollection);
                });
            }

			// Plugins are registered after jobPresentation exists, because Init receives it. The
			// call order decides the menu order: internal items, then public, then dealer, all
			// placed before the last top-level menu.
			RegisterPlugin(internalDorverioPlugin, user, businessServer);
            RegisterPlugin(publicDorverioPlugin, user, businessServer);
            RegisterPlugin(dealerDorverioPlugin, user, businessServer);

			dockPanel.ShowDocumentIcon = true;

			// Create controls and wrap them in dock contents
			customerInfoControl = new CustomerInfoControl(jobPresentation, serverData);
			customerInfoDockContent.Text = "Customer";
            customerInfoDockContent.Icon = ALTENOR.Properties.Resources.CustomerIcon;
			// AddControlToDockContent wraps the control in an auto-scrolling panel by default and
			// removes the close button.
			AddControlToDockContent(customerInfoDockContent, customerInfoControl);
			customerInfoDockContent.Show(dockPanel, DockState.DockBottom);

			buildingSiteControl = new BuildingSiteControl(jobPresentation, businessServer, serverData);
			buildingSiteDockContent.Text = "Site";
            buildingSiteDockContent.Icon = ALTENOR.Properties.Resources.GlobeIcon;
			AddControlToDockContent(buildingSiteDockContent, buildingSiteControl);
			buildingSiteDockContent.Show(dockPanel, DockState.DockBottom);

			jobInfoControl = new JobInfoControl(jobPresentation);
            jobInfoDockContent.Text = "Job";
            jobInfoDockContent.Icon = ALTENOR.Properties.Resources.JobIcon;
			AddControlToDockContent(jobInfoDockContent, jobInfoControl);
			jobInfoDockContent.Show(dockPanel, DockState.DockBottom);

			buildingStructureControl = new BuildingStructureControl(jobPresentation);
			buildingStructureDockContent.Text = "Building";
            buildingStructureDockContent.Icon = ALTENOR.Properties.Resources.HomeIcon;
			AddControlToDockContent(buildingStructureDockContent, buildingStructureControl);
			buildingStructureDockContent.Show(dockPanel, DockState.DockBottom);

			buildingOptionsControl = new BuildingOptionsControl(jobPresentation);
			buildingOptionsDockContent.Text = "Options";
            buildingOptionsDockContent.Icon = ALTENOR.Properties.Resources.OptionsIcon;
			AddControlToDockContent(buildingOptionsDockContent, buildingOptionsControl);
			buildingOptionsDockContent.Show(dockPanel, DockState.DockBottom);

			wallsConfigurationControl = new WallsConfigurationControl(jobPresentation);
            wallsConfigurationDockContent.Text = "Openings";
            wallsConfigurationDockContent.Icon = ALTENOR.Properties.Resources.WallIcon;
            AddControlToDockContent(wallsConfigurationDockContent, wallsConfigurationControl);
			wallsConfigurationDockContent.Show(dockPanel, DockState.DockBottom);

			buildingColorsControl = new BuildingColorsControl(jobPresentation);
			buildingColorsDockContent.Text = "Colors";
            buildingColorsDockContent.Icon = ALTENOR.Properties.Resources.ColorsIcon;
			AddControlToDockContent(buildingColorsDockContent, buildingColorsControl, true);
			buildingColorsDockContent.Show(dockPanel, DockState.DockBottom);

			accessoriesControl = new AccessoriesControl(businessServer, jobPresentation, userServerData.AccessoryTypes);
			accessoriesDockContent.Text = "Accessories";
            accessoriesDockContent.Icon = ALTENOR.Properties.Icons.Accessories;
            // The accessories control fills its dock content directly, without the scrolling
            // wrapper, so any scrolling is left to the control itself.
            AddControlToDockContent(accessoriesDockContent, accessoriesControl, false);
            accessoriesDockContent.Show(dockPanel, DockState.DockBottom);

			// Show first dockcontent (which cannot be the 3D view, since it would get a gigantic size)
			customerInfoDockContent.Show();

			// Subscribe to building changed event pased down through the job and quote
			jobPresentation.Modified += new EventHandler(scene_Modified);
            // Add the dock contents with the 3D rendering and building elevations
            DockContent dockContent3D = new DockContent();
            dockContent3D.Icon = ALTENOR.Properties.Resources.Home3DIcon;

            // The render type comes from the saved settings. No drawing is handed over here;
            // drawings reach the view through RegenerateBuildingDrawing when it raises
            // DrawingRecreationRequested.
            viewControl = new ViewWithAngleControl(jobPresentation, DORVERIOSettings.Instance.RenderType);
            viewControl.DrawingRecreationRequested += new EventHandler(ViewControl_DrawingRecreationRequested);
			viewControl.Dock = DockStyle.Fill;
			dockContent3D.Controls.Add(viewControl);
			dockContent3D.Text = "3D view";
            // The 3D view sits in the document area and cannot be closed. The elevation view below
            // splits that pane and takes its right half (0.5).
            dockContent3D.Show(dockPanel, DockState.Document);
            dockContent3D.CloseButton = false;
            dockContent3D.ShowIcon = false;

            DockContent dockContent2D = new DockContent();
            dockContent2D.Icon = ALTENOR.Properties.Resources.HomeFlatIcon;
            dockContent2D.BackColor = Color.White;
            elevationViewControl = new BuildingElevationsControl(jobPresentation);
            elevationViewControl.Dock = DockStyle.Fill;
            dockContent2D.Controls.Add(elevationViewControl);
            dockContent2D.Text = "Elevation";
            dockContent2D.Show(dockContent3D.Pane, DockAlignment.Right, 0.5);
            dockContent2D.CloseButton = false;
            dockContent2D.ShowIcon = false;

			jobPresentation.MeasurementsSystemChanged += new EventHandler(quote_MeasurementsSystemChanged);
            jobPresentation.SelectedBuildingSideChanged += new EventHandler(jobPresentation_SelectedBuildingSideChanged);
            // Besides these, jobPresentation.Modified feeds scene_Modified, which keeps the 3D
            // drawing and the labels in step with edits.
            jobPresentation.JobInstanceChanged += new JobChangedEventHandler(jobPresentation_JobInstanceChanged);
            jobPresentation.JobStatusChanged += new EventHandler(jobPresentation_JobStatusChanged);
            jobPresentation.ReadOnlyChanged += new EventHandler(jobPresentation_ReadOnlyChanged);
            jobPresentation.JobCompanyVarOverridesChanged += new EventHandler(jobPresentation_JobCompanyVarOverridesChanged);

			// Seems the 3D dock content needs to be shown again to show up correctly
			dockContent3D.Show();

			// All four wall controls are built now and kept for the life of the form. Only the
			// left one is added at first; the side-change handler swaps in the others later.
			leftWallControl = new WallControl(jobPresentation, userServerData, Side.Left);
            leftWallControl.Dock = DockStyle.Fill;

			frontWallControl = new WallControl(jobPresentation, userServerData, Side.Front);
            frontWallControl.Dock = DockStyle.Fill;

			rightWallControl = new WallControl(jobPresentation, userServerData, Side.Right);
            rightWallControl.Dock = DockStyle.Fill;

			backWallControl = new WallControl(jobPresentation, userServerData, Side.Back);
            backWallControl.Dock = DockStyle.Fill;

            // The doubled ampersand shows as a single "&" in the tab, because a lone "&" would
            // mark a mnemonic.
            wallDockContent.Text = "Bays && openings";
            wallDockContent.CloseButton = false;
            wallDockContent.Icon = ALTENOR.Properties.Resources.OpeningsIcon;
            wallDockContent.Controls.Add(leftWallControl);
            // Placed to the right of the customer pane at half its width, so the info panels sit
            // on the left and the wall editors on the right.
            wallDockContent.Show(customerInfoDockContent.Pane, DockAlignment.Right, 0.5);

			leftWallCanopiesControl = new CanopiesControl(jobPresentation, Side.Left);
			leftWallCanopiesControl.Dock = DockStyle.Fill;

			frontWallCanopiesControl = new CanopiesControl(jobPresentation, Side.Front);
			frontWallCanopiesControl.Dock = DockStyle.Fill;
			rightWallCanopiesControl = new CanopiesControl(jobPresentation, Side.Right);
			rightWallCanopiesControl.Dock = DockStyle.Fill;
			backWallCanopiesControl = new CanopiesControl(jobPresentation, Side.Back);
			backWallCanopiesControl.Dock = DockStyle.Fill;

            wallCanopiesDockContent.Text = "Canopies";
            wallCanopiesDockContent.CloseButton = false;
            wallCanopiesDockContent.Icon = ALTENOR.Properties.Icons.Canopy;
            wallCanopiesDockContent.Controls.Add(leftWallCanopiesControl);
            // Showing into the wall pane with a null "before" content adds Canopies as another tab
            // there. wallDockContent.Show() after it brings the walls tab back to the front.
            wallCanopiesDockContent.Show(wallDockContent.Pane, null);

            wallDockContent.Show();

			// Init menus
			InitMenuItems();
            // Set some labels that appear on the status bar
			UpdateLabels();
			UpdateTitleBar();
			UpdateMenuItems();

			// Hide some items depending on the type of user
			MainFormConfigurator mainFormConfigurator = new MainFormConfigurator(this);
			// Runs after UpdateMenuItems; the visitor only sets Visible to false on duplicate
			// items, which no other code here turns back on.
			user.Accept(mainFormConfigurator);

			// Hooks the dimension events of the first building so the title bar follows it. The
			// call is repeated on each job swap, for the new job's building.
			SubscribeToMainBuildingEvents();
		}

        /// <summary>
        /// The fit runs at load, after the designer's 1016 x 701 client size and the constructor's
        /// layout are in place.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Make sure the form size is smaller than the screen size
            FormUtil.FitFormInScreen(this);
        }

        /// <summary>
        /// Null plugins are skipped. Each item is inserted at Count - 1, just in front of the
        /// current last top-level item. With Help last, a plugin returning items A and B ends up as
        /// ..., A, B, Help.
        /// </summary>
        private void RegisterPlugin(IDorverioPlugin plugin, Person user, IBusinessServer businessServer)
        {
            if (plugin != null)
            {
                plugin.Init(businessServer, this, jobPresentation, user, userServerData);
                ToolStripItem[] items = plugin.GetAdditionalMenuItems();
                if (items != null)
                {
                    foreach (ToolStripItem item in items)
                    {
                        menuStrip.Items.Insert(menuStrip.Items.Count - 1, item);
                    }
                }
            }
        }

		/// <summary>
		/// Builds a new job for the sales person taken from userServerData. It gets that person's
		/// measurement system, one default building, a customer chosen by NewJobConfigurator and
		/// the price layers from InitJobQuoteWithDefaultMarkup. It then sets jobPresentation.
		/// </summary>
		private void CreateJob(SessionKey sessionKey)
		{
			PersonnelT salesPerson = userServerData.SalesPerson;
			Job job = new Job();
			job.MeasurementsSystem = salesPerson.MeasurementsSystem;
			Building building = BuildingFactory.CreateDefaultBuilding();
			job.Buildings.Add(new JobBuilding(building));
			job.AssignedPerson = salesPerson;
			job.SalesPerson = salesPerson;
			job.ModifiedByPerson = user;

			NewJobConfigurator jobConfigurator = new NewJobConfigurator(job);
			user.Accept(jobConfigurator);

			// The site zip code data is fetched only when the site person already has a zip code,
			// as a customer user's own address may.
			if (!string.IsNullOrEmpty(job.SitePerson.Address.ZipCode))
			{
				IBusinessServer businessServer = ServiceFactory.GetBusinessServer();
				SessionUtil.PerformServerCall(jobPresentation, businessServer, delegate
				{
					ZipCode zipCodeData = businessServer.GetZipCode(job.SitePerson.Address.ZipCode);
					job.SetSiteZipCodeData(zipCodeData, false, true);
				});
			}

			// Set sales person on customer
			job.Customer.SalesPerson = salesPerson;


			// Default employee should set a the lead source to a consistent default value:
			if (job.Customer.Lead.LeadSource == LeadSource.Empty)
			{
				// Only an empty lead source is replaced. The first server lead source of type
				// OurWebsite wins; if there is none, the lead stays empty.
				foreach (LeadSource leadSource in serverData.LeadSources)
				{
					if (leadSource.LeadSourceType == LeadSourceType.OurWebsite)
					{
						job.Customer.Lead.LeadSource = leadSource;
						break;
					}
				}
			}

			// Define a job quote with markup (generating quote)
			InitJobQuoteWithDefaultMarkup(job);

			// Increase revision for the job that is put inside the JobPresentation
			// One revision earlier is going to be the same job for IsJobDirty to work
			// (JobPresentation.Revision is set by the constructor)
			Job jobNewRevision = job.CreateNewRevision();
			// The presentation edits the new, activated revision and keeps the untouched original
			// as its previous revision. An unchanged new job therefore reads as not dirty, which
			// lets OpenNewWindowInNewAppDomain reuse the window.
			jobNewRevision.Activate();
			jobPresentation = new JobPresentation(jobNewRevision, job, user, userLogin, sessionKey);
		}

		/// <summary>
		/// Every layer is inserted at index 0, so the last one added ends up first. The sales
		/// person's incoming markup goes in first and ends last; the outgoing markup comes before
		/// it; then each company markup is put in front.
		/// </summary>
		private static void InitJobQuoteWithDefaultMarkup(Job job)
		{
			job.JobQuote = new JobQuote();

			JobPrices finalJobPrices = new JobPrices();
			finalJobPrices.JobMarkup = job.SalesPerson.GetIncomingJobMarkup();
			job.JobQuote.JobPricesLayers.Insert(0, finalJobPrices);

			JobPrices jobPrices = new JobPrices();
			jobPrices.JobMarkup = job.SalesPerson.GetOutgoingJobMarkup();
			job.JobQuote.JobPricesLayers.Insert(0, jobPrices);

			// Load job markups from company tree starting with the employer of the salesperson (sales person's personnel)
			CompanyT currentCompany;
			// Walks up from the employer and stops at the root company (the one with no parent) or
			// at the first company with no outgoing markup. For an employer E under P under root
			// R, the layers end as P, E, sales person outgoing, sales person incoming. R adds
			// nothing.
			for (currentCompany = job.SalesPerson.Employer; currentCompany != null && currentCompany.Parent != null && currentCompany.OutgoingJobMarkup != null; currentCompany = currentCompany.Parent)
			{
				JobPrices jobPrices2 = new JobPrices();
				jobPrices2.JobMarkup = currentCompany.OutgoingJobMarkup;
				job.JobQuote.JobPricesLayers.Insert(0, jobPrices2);
			}
		}

		/// <summary>
		/// A null job (New) always gets a new window. A given job reuses this window only when its
		/// current job was never saved (Id is Guid.Empty) and has no changes; SetJob then shows the
		/// given job here. In every other case a new window opens on its own thread.
		/// </summary>
		public void OpenNewWindowInNewAppDomain(Job job, Job jobPreviousRevision, bool isLatestRevision)
		{
			bool startNewWindow = true;
			if (job != null)
			{
				// Reuse this window when its job was never saved and has no changes
				if (jobPresentation.Job.Id == Guid.Empty && !jobPresentation.IsJobDirty())
				{
					startNewWindow = false;
				}
			}

			if (startNewWindow)
			{
				StartNewThread(job, jobPreviousRevision, isLatestRevision);
			}
			else
			{
				jobPresentation.SetJob(job, jobPreviousRevision, isLatestRevision);
			}
		}

		private void StartNewThread(Job job, Job jobPreviousRevision, bool isLatestRevision)
		{
			// Run the new window on its own STA thread
			Thread newThread = new Thread(delegate()
			{
				// Fresh plugin instances are needed because RegisterPlugin binds each plugin
				// through Init to one form and one presentation. The session key is taken from
				// this window's presentation.
				MainForm mainForm = new MainForm(job, jobPreviousRevision, isLatestRevision, CloneUnitializedPlugin(publicDorverioPlugin), CloneUnitializedPlugin(dealerDorverioPlugin), CloneUnitializedPlugin(internalDorverioPlugin), user, userLogin, jobPresentation.SessionKey, serverData, userServerData);
				Application.Run(mainForm);
				mainForm.Dispose();
			})
			{ IsBackground = false };
			// WinForms needs a single-threaded apartment for dialogs, the clipboard and drag and
			// drop, and the state must be set before Start.
			newThread.SetApartmentState(ApartmentState.STA);
			newThread.Start();
		}

		/// <summary>
		/// Builds a new instance of the same plugin type through its public parameterless
		/// constructor, without calling Init. Activator throws if the type has no such constructor.
		/// </summary>
		private IDorverioPlugin CloneUnitializedPlugin(IDorverioPlugin plugin)
		{
			if (plugin == null)
			{
				return null;
			}
			return (IDorverioPlugin)Activator.CreateInstance(plugin.GetType());
		}

		private void newAppDomain_Started(object sender, EventArgs e)
		{
			DORVERIOAppDomain dorverioAppDomain = (DORVERIOAppDomain)sender;
			StartNewThread(dorverioAppDomain);
		}

		/// <summary>
		/// Same as the other StartNewThread, but the job data comes from the given app domain
		/// wrapper, and that app domain is unloaded once the window has closed and been disposed.
		/// </summary>
		private void StartNewThread(DORVERIOAppDomain appDomain)
		{
			// Run the new window on its own STA thread
			Thread newThread = new Thread(delegate() {
				MainForm mainForm = new MainForm(appDomain.Job, appDomain.JobPreviousRevision, appDomain.IsLatestRevision, CloneUnitializedPlugin(publicDorverioPlugin), CloneUnitializedPlugin(dealerDorverioPlugin), CloneUnitializedPlugin(internalDorverioPlugin), user, userLogin, jobPresentation.SessionKey, serverData, userServerData);
				Application.Run(mainForm);
				mainForm.Dispose();
				AppDomain.Unload(appDomain.AppDomain);
			})
			{IsBackground = false};
			newThread.SetApartmentState(ApartmentState.STA);
			newThread.Start();
		}

		/// <summary>
		/// base.OnClosing raises the Closing event before the prompt. Unsaved changes then ask for
		/// confirmation, and Cancel keeps the window open.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);

			if(jobPresentation.IsJobDirty())
			{
				DialogResult result = MessageBox.Show("The job has unsaved changes, are you sure you want to close the application?", "Confirm losing unsaved changes", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
				e.Cancel = (result == DialogResult.Cancel);
			}
		}

		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);
		}

		#region GUI control setup
		private void AddControlToDockContent(DockContent dockContent, Control control)
		{
			AddControlToDockContent(dockContent, control, true);
		}

		/// <summary>
		/// With wrapping, the control fills an auto-scrolling panel, so a panel smaller than the
		/// control gets scroll bars. Without it, the control fills the dock content itself. In both
		/// cases the close button is removed and automatic scaling is turned off, like on the form
		/// itself.
		/// </summary>
		private void AddControlToDockContent(DockContent dockContent, Control control, bool wrapInAutoScrollPanel)
		{
			if(wrapInAutoScrollPanel)
			{
				Panel panel = new Panel();
				panel.AutoScroll = true;
				panel.Dock = DockStyle.Fill;
				control.Dock = DockStyle.Fill;
				panel.Controls.Add(control);
				dockContent.Controls.Add(panel);
			}
			else
			{
				control.Dock = DockStyle.Fill;
				dockContent.Controls.Add(control);
			}
			dockContent.CloseButton = false;
			dockContent.AutoScaleMode = AutoScaleMode.None;
		}
		#endregion

		#region Event handlers and definitions for client JobPresentation

		/// <summary>
		/// Occurs when the 3D viewer control is unable to create its drawing because there's
		/// a problem with the drawing geometry.
		/// </summary>
		private void ViewControl_DrawingRecreationRequested(object sender, EventArgs e)
		{
			RegenerateBuildingDrawing();
		}

		#region client.JobPresentation event handlers
		private void quote_MeasurementsSystemChanged(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Redrawing is deferred: the flag is set here, and the view asks for a rebuild when it
		/// needs one.
		/// </summary>
		private void scene_Modified(object sender, EventArgs e)
		{
			InvalidateGraphicalControls();
			UpdateLabels(); // The customer label follows the customer's name.
		}
		#endregion

		/// <summary>
		/// Invalidates graphical controls so that they will need recreation when
		/// they are visible again.
		/// </summary>
		private void InvalidateGraphicalControls()
		{
			// Only the 3D view is flagged; the elevation control gets its data from
			// jobPresentation itself.
			viewControl.DrawingNeedsRecreation = true;
		}

		/// <summary>
		/// Recreates the drawing of the building
		/// </summary>
		private void RegenerateBuildingDrawing()
		{
			// Every building of the job adds its geometry to one shared SceneDrawing. The flag is
			// cleared only after the drawing has been handed to the view.
			SceneDrawing sceneDrawing = new SceneDrawing(jobPresentation);
			foreach (JobBuilding building in jobPresentation.Job.Buildings)
			{
				DxfBuildingDrawingCreator creator = new DxfBuildingDrawingCreator(sceneDrawing, building.Building);
				creator.GenerateBuildingDrawing();
			}
			UpdateLayersVisibility(sceneDrawing);
			viewControl.Drawing = sceneDrawing;
			viewControl.DrawingNeedsRecreation = false;
		}

		private void UpdateLayersVisibility(SceneDrawing drawing)
		{
		}
		#endregion

		/// <summary>
		/// Controls.Clear only takes the control off the dock content and does not dispose it, so
		/// the four instances kept in the fields can be shown again. The removed wall controls are
		/// disposed in Dispose.
		/// </summary>
		private void jobPresentation_SelectedBuildingSideChanged(object sender, EventArgs e)
		{
			wallDockContent.Controls.Clear();
			wallDockContent.Controls.Add(GetWallControl(jobPresentation.SelectedBuildingSide));

			wallCanopiesDockContent.Controls.Clear();
			wallCanopiesDockContent.Controls.Add(GetCanopiesControl(jobPresentation.SelectedBuildingSide));
		}

		/// <summary>
		/// Maps a side to its kept control; any other Side value returns null.
		/// </summary>
		private WallControl GetWallControl(Side side)
		{
			WallControl wallControl = null;
			switch (side)
			{
				case Side.Left:
					wallControl = leftWallControl;
					break;
				case Side.Front:
					wallControl = frontWallControl;
					break;
				case Side.Right:
					wallControl = rightWallControl;
					break;
				case Side.Back:
					wallControl = backWallControl;
					break;
			}
			return wallControl;
		}

		private CanopiesControl GetCanopiesControl(Side side)
		{
			CanopiesControl canopiesControl = null;
			switch (side)
			{
				case Side.Left:
					canopiesControl = leftWallCanopiesControl;
					break;
				case Side.Front:
					canopiesControl = frontWallCanopiesControl;
					break;
				case Side.Right:
					canopiesControl = rightWallCanopiesControl;
					break;
				case Side.Back:
					canopiesControl = backWallCanopiesControl;
					break;
			}
			return canopiesControl;
		}

        /// <summary>
        /// After a job swap, labels, title bar and menus are refreshed, the title bar follows the
        /// new job's first building, and the 3D drawing is marked for rebuilding.
        /// </summary>
        private void jobPresentation_JobInstanceChanged(object sender, JobChangedEventArgs e)
        {
			// Set some labels that appear on the status bar
			UpdateLabels();
			UpdateTitleBar();
			UpdateMenuItems();

			SubscribeToMainBuildingEvents();
			InvalidateGraphicalControls();
		}

		private void jobPresentation_JobStatusChanged(object sender, EventArgs e)
		{
			// Set some labels that appear on the status bar
			UpdateLabels();
			UpdateMenuItems();
		}

        /// <summary>
        /// A change in read-only state can change the status text and which menu items apply.
        /// </summary>
        private void jobPresentation_ReadOnlyChanged(object sender, EventArgs e)
        {
            UpdateLabels();
            UpdateMenuItems();
		}

        private void jobPresentation_JobCompanyVarOverridesChanged(object sender, EventArgs e)
        {
            UpdateWarningLabel();
        }
        
        #region Menu

        /// <summary>
        /// The Live help item is added under Help only when liveHelpUrl is set in the app settings.
        /// Its handler passes that URL to Process.Start.
        /// </summary>
        private void InitMenuItems()
		{
			// Init the live help menu item
			if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["liveHelpUrl"]))
			{
				ToolStripMenuItem liveHelpMenuItem = new ToolStripMenuItem("&Live help");
				liveHelpMenuItem.Click += liveHelpMenuItem_Click;
				liveHelpMenuItem.Image = Resources.LiveHelp16;
				helpToolStripMenuItem.DropDownItems.Add(liveHelpMenuItem);
			}
		}

		private void UpdateMenuItems()
		{
			// These comparisons rely on the order of JobStatus values. Unlock is offered for a job
			// at Sold or beyond that is the latest revision (ValidEnd at the SQL maximum) and is
			// not locked; from Accounting on, only root-company administrators get it.
			if (jobPresentation.Job.JobStatus >= JobStatus.Sold
			    && (jobPresentation.Job.JobStatus < JobStatus.Accounting || UserIsRootDealerAdmin())
				&& jobPresentation.Job.ValidEnd == DateTimeUtil.SqlDateTimeMax
				&& !jobPresentation.Job.Locked)
			{
				reopenForQuotingToolStripMenuItem.Visible = true;
			}
			else
			{
				reopenForQuotingToolStripMenuItem.Visible = false;
			}

			// Reads "My Quotes" when the user is the job's customer, and "Customer Quotes"
			// otherwise.
			if (user.LogicalId == jobPresentation.Job.Customer.LogicalId)
			{
				myJobsToolStripMenuItem.Text = "&My Quotes";
			}
			else
			{
				myJobsToolStripMenuItem.Text = "&Customer Quotes";
			}

			string crmUrl = ConfigurationManager.AppSettings["crmUrl"];
			// CRM links are shown only to personnel, only for a job with revision 1 or more, and
			// only when crmUrl is configured.
			cRMToolStripMenuItem.Visible = user is PersonnelT && jobPresentation.Job.Revision >= 1 && !string.IsNullOrEmpty(crmUrl);
		}

		private void liveHelpMenuItem_Click(object sender, EventArgs e)
		{
			Process.Start(ConfigurationManager.AppSettings["liveHelpUrl"]);
		}

        /// <summary>
        /// False for customer users; for personnel it is true when their employer is the root
        /// company.
        /// </summary>
        private bool UserIsRootPersonnel()
        {
            bool userIsPrimaryDealer = false;
            PersonnelT personnel = user as PersonnelT;
            if (personnel != null)
            {
                userIsPrimaryDealer = personnel.Employer.IsRootCompany;
            }
            return userIsPrimaryDealer;
        }

		private bool UserIsAdmin()
		{
			bool userIsAdmin = false;
			PersonnelT personnel = user as PersonnelT;
			if (personnel != null)
			{
				userIsAdmin = personnel.IsAdministrator;
			}
			return userIsAdmin;
		}

		/// <summary>
		/// True only for personnel who are administrators and work for the root company.
		/// </summary>
		private bool UserIsRootDealerAdmin()
		{
            return UserIsAdmin() && UserIsRootPersonnel();
		}

		/// <summary>
		/// Runs PersonnelGetter on the user: personnel get themselves, a customer gets its sales
		/// person.
		/// </summary>
		private PersonnelT GetUserPersonnel()
		{
			PersonnelGetter personnelGetter = new PersonnelGetter();
			user.Accept(personnelGetter);
			return personnelGetter.Personnel;
		}

		/// <summary>
		/// Fills the status bar from the current job. It runs at start, on every Modified event and
		/// on status, read-only or job changes.
		/// </summary>
		private void UpdateLabels()
		{
			// Set some labels that appear on the status bar
			Job job = jobPresentation.Job;
			
			jobRevisionStatusLabel.Text = job.Revision.ToString();
			// For example, a locked job shows its status description followed by " (locked)".
			jobStatusStatusLabel.Text = StringUtil.GetEnumDescription(job.JobStatus) + (job.Locked ? " (locked)" : "");
			userStatusLabel.Text = user.FullName;
			customerStatusLabel.Text = job.Customer.FullName;

			PersonnelT salesPerson = job.SalesPerson;
			salesPersonStatusLabel.Text = StringUtil.GetFullName(salesPerson.FirstName, salesPerson.LastName);
			// With a phone and an extension the label reads "First Last (P Ext. E)"; with a phone
			// only, "First Last (P)"; with no phone, just the name.
			if (!string.IsNullOrEmpty(salesPerson.Phone))
			{
				string phoneInfo = " (" + salesPerson.Phone;
				if (!string.IsNullOrEmpty(salesPerson.PhoneExtension))
				{
					phoneInfo = phoneInfo + " Ext. " + salesPerson.PhoneExtension;
				}
				phoneInfo += ")";
				salesPersonStatusLabel.Text += phoneInfo;
			}

			CompanyT dealer = salesPerson.Employer;
			dealerStatusLabel.Text = dealer.Name;

            UpdateWarningLabel();
            UpdateRenderTypeLabel();
		}

        /// <summary>
        /// The label is shown only while the job has company variable overrides, and is hidden and
        /// emptied otherwise.
        /// </summary>
        private void UpdateWarningLabel()
        {
            if (jobPresentation.Job.HasJobCompanyVarOverrides())
            {
                warningsLabel.Text = "Job has variable overrides!";
                warningsLabel.Visible = true;
            }
            else
            {
                warningsLabel.Text = string.Empty;
                warningsLabel.Visible = false;
            }
        }

        #region Tab main tool strip

        /// <summary>
        /// A null job makes OpenNewWindowInNewAppDomain start a new window, and that window's
        /// constructor creates a default job.
        /// </summary>
        private void newToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Open new window
			OpenNewWindowInNewAppDomain(null, null, true);
		}

		/// <summary>
		/// Handles Quote/Save (Ctrl+Q). Jobs in Error status are refused. A read-only job skips
		/// validation and counts as saved only if it already has a quote. A writable job must pass
		/// ValidateJob and then SaveJob. After a save the job joins the recent items, a 3D bitmap
		/// is stored on the presentation, and the current plugin shows its prices dialog.
		/// </summary>
		private void saveBuildingToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (jobPresentation.Job.JobStatus == JobStatus.Error)
			{
				MessageBox.Show("Cannot quote job because it's in an error status. Contact the help desk for assistance.", "Cannot quote job", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			#region Save section
			//Validate the job that is to be saved

			bool isReadOnly = jobPresentation.IsJobReadOnly();
			if (isReadOnly || ValidateJob())
			{
				// The status is raised before the save so the saved revision is already at
				// QuotePendingReview; jobs already at that status or beyond keep theirs.
				if (jobPresentation.Job.JobStatus < JobStatus.QuotePendingReview)
				{
					// Upgrade the status to a quote
					jobPresentation.Job.JobStatus = JobStatus.QuotePendingReview;
				}
				bool jobIsSaved = (isReadOnly) ? (jobPresentation.Job.JobQuote != null) : SaveJob();
				if (jobIsSaved)
				{
					// Add the job to the recent items
					IBusinessServer businessServer = ServiceFactory.GetBusinessServer();
					RecentItem recentItem = new RecentItem();
					recentItem.ItemLogicalId = jobPresentation.Job.LogicalId;
                    recentItem.ItemText = jobPresentation.Job.Customer.FullName + " - " + jobPresentation.Job.JobNumber;
					recentItem.ItemType = NoteParentType.Job;
					SessionUtil.PerformServerCall(jobPresentation, businessServer, delegate
					{
						RecentItemCollection itemCollection = businessServer.GetRecentItemCollection(user.LogicalId);
						businessServer.SaveRecentItemCollection(recentItem, itemCollection);
					});

					// A fresh 1200 x 800 rendering is stored on the presentation before the prices
					// dialog opens.
					jobPresentation.Drawing3D = Create3DBitmap();
					#endregion

					#region PriceQuote Forms Dialog

					currentDorverioPlugin.ShowJobPricesDialog();

					#endregion
				}
			}
		}

		/// <summary>
		/// Checks the job for errors and saves it to the server. Shows warnings and messageboxes
		/// if there are problems with the job.
		/// </summary>
		/// <returns>True when the job is successfully saved.</returns>
		private bool SaveJob()
		{
			return SaveJob(false);
		}

		#region Forced saving
		/// <summary>
		/// When the exception maps to a validation error, the matching control is also brought into
		/// focus.
		/// </summary>
		private void ShowServerException(ServerException exception)
		{
			ValidationError error = FormUtil.ShowServerExceptionInfo(exception, jobPresentation);
			if (error != null)
			{
				FocusOnControl(error);
			}
		}

		#endregion

		#region Validation

		/// <summary>
		/// Runs the client validators, then asks the server about the site zip code. It returns
		/// true unless a fatal error was found. Warnings and plain errors are still shown, and the
		/// control of the error the user confirms gets focus. For example, two warnings and one
		/// error with no fatal error show the dialog and return true.
		/// </summary>
		private bool ValidateJob()
		{
			// Define validation context
			ValidationContext validationContext = new ValidationContext(jobPresentation.Job, userServerData.DoorModels);

			// Do client side validation
			List<ValidationError> errors = new List<ValidationError>();
			JobValidator.Validate(validationContext, jobPresentation.Job, errors);

			// Do server side validation of site zipcode
			if (!string.IsNullOrEmpty(jobPresentation.Job.SitePerson.Address.ZipCode))
			{
				IBusinessServer businessServer = ServiceFactory.GetBusinessServer();

				ZipCode zipCode = null;
				SessionUtil.PerformServerCall(jobPresentation, businessServer, delegate
				{
					zipCode = businessServer.GetZipCode(jobPresentation.Job.SitePerson.Address.ZipCode);
				});

				if (zipCode != null)
				{
					errors.AddRange(FormValidateZipCode.Validate(zipCode, jobPresentation, businessServer));
				}
				else
				{
					errors.Add(new ValidationError(ValidationErrorCode.NotYetServiceableZipCode, ValidationErrorLevel.Error, new ValidationTarget(ValidationTargetType.SiteInfo)));
				}
			}

			// Show results
			int warningCount, errorCount, fatalErrorCount;
			ValidationError.CountNrOfErrorsPerLevel(errors, out warningCount, out errorCount, out fatalErrorCount);
			bool calculateQuote = false;
			if (fatalErrorCount + errorCount + warningCount > 0)
			{
				// If there's no error whatsoever we can do the calc (the user has noticed warnings before). If there are errors there can be no calculation
				if (fatalErrorCount == 0)
				{
					calculateQuote = true;
				}

				// Show error dialog and focus on the control of the error that the user presses ok on.
				ValidationError errorPressed = FormUtil.ShowValidationErrors(errors, jobPresentation);
				if (errorPressed != null)
				{
					FocusOnControl(errorPressed);
				}
			}
			else
			{
				calculateQuote = true;
			}
			return calculateQuote;
		}

		/// <summary>
		/// Shows the panel or dialog that owns the field of the error and lets that control focus
		/// it. Error codes not listed here do nothing.
		/// </summary>
		private void FocusOnControl(ValidationError error)
		{
			switch (error.ErrorCode)
			{
				// Customer info
				case ValidationErrorCode.CustomerNameEmpty:
				case ValidationErrorCode.NotYetServiceableZipCode:
					// Reference equality: when the site person is the customer object, the address
					// is edited in the Customer panel, otherwise in the Site panel.
					if (jobPresentation.Job.SitePerson == jobPresentation.Job.Customer)
					{
						customerInfoDockContent.Show();
						customerInfoControl.FocusOnControl(error);
					}
					else
					{
						buildingSiteDockContent.Show();
						buildingSiteControl.FocusOnControl(error);
					}
					break;
				case ValidationErrorCode.SameAsCustomerOnInvalidSitePerson:
					customerInfoDockContent.Show();
					customerInfoControl.FocusOnControl(error);
					break;

				// Building structure front tab
				case ValidationErrorCode.FrontBaysShouldHaveAnEndwallPostAtBothEnds:
				case ValidationErrorCode.FrontEnvelopeDifferentFromFrontWallWidth:
				case ValidationErrorCode.FrontWallEaveHeightSmallerThanEndwallPostHeight:
				case ValidationErrorCode.FrontWallErectionTypeNotAllowed:
				case ValidationErrorCode.InvalidFrontEnvelope:
					buildingStructureDockContent.Show();
					buildingStructureControl.FocusOnControl(error);
					break;

				// Building structure roof tab or options tab
				case ValidationErrorCode.LeftEaveHeightNotOnBayPost:
				case ValidationErrorCode.RightEaveHeightNotOnBayPost:
				case ValidationErrorCode.OverallBuildingIsTooTall:
					buildingOptionsDockContent.Show();
					buildingOptionsControl.FocusOnControl(error);
					break;
				
				// Job
				case ValidationErrorCode.ChangeOrderEmpty:
					jobInfoDockContent.Show();
					jobInfoControl.FocusOnControl(error);
					break;
				
				// Building structure dimensions tab
				case ValidationErrorCode.ProposedClearSpanNotPossible:
				case ValidationErrorCode.ProposedClearSpanWidthNotPossible:
				case ValidationErrorCode.FrontEnvelopeNotPossible:
					buildingStructureDockContent.Show();
					buildingStructureControl.FocusOnControl(error);
					break;

				// Open doors start overhead door is too near end of building
				case ValidationErrorCode.OpeningTooCloseToEndwallPost:
					// Values[0] must hold the bay the error refers to; the cast throws if it holds
					// another type.
					FocusOnBayWidthControl((EndWallBay) error.Values[0]);
					break;
				// Open side start overhead door is too near end of building
				case ValidationErrorCode.OpeningTooCloseToLeftOrRightWall:
					FocusOnBayWidthControl((EndWallBay) error.Values[0]);
					break;

				// Open/close bay
				case ValidationErrorCode.LeftmostAndRightmostBayMayNotBeOpen:
					FocusOnBayOpenControl((Wall) error.Values[0]);
					break;

				// Select a door type
				case ValidationErrorCode.OpeningHasNoDimensions:
					FocusOnDoorTypeControl((FramedOpening) error.Values[0]);
					break;

				case ValidationErrorCode.StartingBayStructureAndOpeningCombinations:
				case ValidationErrorCode.EndingBayStructureAndOpeningCombinations:
				case ValidationErrorCode.WalkInDoorNotAllowedInMiddleOfBuilding:
				case ValidationErrorCode.OpeningCannotBeCenteredInBayBecauseOfOffset:
				case ValidationErrorCode.BayCannotBeOpenBecauseOfOpenings:
				case ValidationErrorCode.BayHasMoreThanOneOpening:
				case ValidationErrorCode.OnlyTwoOpeningsAllowedInBayWithStructure:
				case ValidationErrorCode.BayHasNoStructureButOpenings:
				case ValidationErrorCode.BayHasNoStructureAndOpenings:
				case ValidationErrorCode.BayHasNoVerticalClearance:
				case ValidationErrorCode.MetalBackStyleHasOnlyXBraceInStartingBay:
				case ValidationErrorCode.BayStructureCannotBeBuilt:
					wallsConfigurationDockContent.Show();
					wallsConfigurationControl.FocusOnControl(error);
					break;

				// PartitionWallsForm
				case ValidationErrorCode.BaysSpanningPartitionWallsNotAllowed:
					// Errors on partition walls or mezzanines open a modal editor for the selected
					// building, with the error already shown in it.
					PartitionWallsForm partitionWallsForm = new PartitionWallsForm();
					partitionWallsForm.SetBuilding(jobPresentation, jobPresentation.SelectedBuilding);
					partitionWallsForm.ShowError(error);
					partitionWallsForm.ShowDialog();
					break;

				// MezzaninesForm
				case ValidationErrorCode.ErectionVariantMezzanineTooLong:
				case ValidationErrorCode.ErectionVariantMezzanineTooWide:
				case ValidationErrorCode.MezzanineTooNearFrontWall:
					MezzaninesForm form = new MezzaninesForm();
					form.SetBuilding(jobPresentation, jobPresentation.SelectedBuilding);
					form.ShowError(error);
					form.ShowDialog();
					break;
			}
		}

		/// <summary>
		/// Searches the selected building's walls and bays for this exact opening object. The break
		/// leaves only the inner loop, so the scan goes on, but the found wall and bay stay set. If
		/// the opening is not found, nothing happens.
		/// </summary>
		private void FocusOnDoorTypeControl(FramedOpening framedOpening)
		{
			Wall wall = null;
			Bay bay = null;
			foreach (Wall siteWall in jobPresentation.SelectedBuilding.Walls)
			{
				foreach (Bay siteBay in siteWall.Bays)
				{
					foreach (FramedOpening siteFramedOpening in siteBay.FramedOpenings)
					{
						if (siteFramedOpening == framedOpening)
						{
							wall = siteWall;
							bay = siteBay;
							break;
						}
					}
				}
			}
			if (bay != null)
			{
				wallsConfigurationDockContent.Show();
				// The side is set before the control is looked up. The side-change handler swaps
				// in that side's wall control, and GetWallControl then returns the same instance.
				jobPresentation.SelectedBuildingSide = wall.Side;
				FramedOpeningControl framedOpeningControl = GetWallControl(wall.Side).GetFramedOpeningControlWithFramedOpening(framedOpening);
				framedOpeningControl.DoorTypeComboBox.Select();
				framedOpeningControl.DoorTypeComboBox.Focus();
			}
		}

		private void FocusOnBayOpenControl(Wall wall)
		{
			wallsConfigurationDockContent.Show();
			jobPresentation.SelectedBuildingSide = wall.Side;
			// Always focuses the open check box of the wall's first non-inset bay, whatever bay
			// the error came from.
			BayControl bayControl = GetWallControl(wall.Side).GetBayControlWithBay(wall.FirstNonInsetBay);
			bayControl.IsOpenCheckBox.Select();
			bayControl.IsOpenCheckBox.Focus();
		}

		/// <summary>
		/// Any side other than Left is treated as Right. The bay must belong to the chosen side's
		/// control, or GetBayControlWithBay has nothing to return.
		/// </summary>
		private void FocusOnBayWidthControl(EndWallBay bay)
		{
			Wall wall = bay.Wall;
			WallControl wallControl = null;
			if (wall.Side == Side.Left)
			{
				jobPresentation.SelectedBuildingSide = Side.Left;
				wallControl = leftWallControl;
			}
			else
			{
				jobPresentation.SelectedBuildingSide = Side.Right;
				wallControl = rightWallControl;
			}
			wallControl.GetBayControlWithBay(bay).WidthControl.Focus();
		}

		#endregion

		#endregion

		#region Tab menu

		#region Open
		/// <summary>
		/// The company lists are loaded first, because the dialog offers the child companies next
		/// to the user's own dealer.
		/// </summary>
		private void openBuildingToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Open a building from the company server
			IBusinessServer businessServer = ServiceFactory.GetBusinessServer();


			// Ask the user for job number to open
			// Get a parent company list for the user's company
			LoadChildCompaniesAndSalesPersons();

			// Make a dialog box to request company list and job number
			EnterBuildingIDForm dialog = new EnterBuildingIDForm(jobPresentation.UserDealer.Name, jobPresentation.UserLogin.DealerCode, childCompanies);

			if (dialog.ShowDialog() == DialogResult.OK)
			{
				string dealerCode = dialog.DealerCode;
				string jobNumber = dialog.TextboxText;

				try
				{
					// Either a dealer code or a job number is enough to try the lookup; only both
					// empty is refused.
					if (!string.IsNullOrEmpty(dealerCode) || !string.IsNullOrEmpty(jobNumber))
					{
						Job job = null;
						// Loads either the latest revision or the revision picked in the dialog. A
						// null result shows an error naming the job number.
						if (dialog.OpenLatestRevision)
						{
							SessionUtil.PerformServerCall(jobPresentation, businessServer, delegate
							{
								job = businessServer.GetJobByJobNumber(jobPresentation.SessionId, dealerCode, jobNumber);
							});
						}
						else
						{
							SessionUtil.PerformServerCall(jobPresentation, businessServer, delegate
							{
								job = businessServer.GetJobByJobNumber(jobPresentation.SessionId, dealerCode, jobNumber, dialog.Revision);
							});
						}

						if (job == null)
						{
							MessageBox.Show("Could not open job with job number " + jobNumber + ".", "Unable to open job", MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
						else
						{
							OpenJobWindow(job);
						}
					}
					else
					{
						MessageBox.Show("Cannot open job: no dealer code and/or job number entered", "Cannot open job", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
				catch (ServerException ex)
				{
					ShowServerException(ex);
				}
				catch(WebException ex)
				{
					FormUtil.ShowWebExceptionInfo(ex);
				}
			}
		}

		/// <summary>
		/// The loaded job becomes the previous revision, and a new revision of it is the one
		/// edited. isLatestRevision is true when the loaded revision's ValidEnd is the SQL maximum
		/// date.
		/// </summary>
		private void OpenJobWindow(Job job)
		{
			// Open this job
			if (job.Buildings.Count == 0)
			{
				if (MessageBox.Show("Job with job number " + job.JobNumber + " has no buildings associated with it. " + Environment.NewLine + "Choose Ok to open the job and add a default building. " + Environment.NewLine + "Click Cancel to not open the job.", "Job has no defined building yet", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
				{
                    // A job without buildings gets, after the user agrees, a default building in
                    // its new revision, the site zip code data and a fresh set of price layers.
                    // Cancel leaves the job closed.
                    Job jobNewRevision = job.CreateNewRevision();
					Building building = BuildingFactory.CreateDefaultBuilding();
					jobNewRevision.Buildings.Add(new JobBuilding(building));
                    
					if (!string.IsNullOrEmpty(jobNewRevision.SitePerson.Address.ZipCode))
					{
						IBusinessServer businessServer = ServiceFactory.GetBusinessServer();

						ZipCode zipCode = null;
						SessionUtil.PerformServerCall(jobPresentation, businessServer, delegate
						{
							zipCode = businessServer.GetZipCode(jobNewRevision.SitePerson.Address.ZipCode);
						});

						if (zipCode != null)
						{
							jobNewRevision.SetSiteZipCodeData(zipCode, false, true);
						}
					}

					// When opening a existing job, define a job quote with markup (generating quote)
					InitJobQuoteWithDefaultMarkup(jobNewRevision);

					OpenNewWindowInNewAppDomain(jobNewRevision, job, job.ValidEnd == DateTimeUtil.SqlDateTimeMax);
				}
			}
			else
			{
				OpenNewWindowInNewAppDomain(job.CreateNewRevision(), job, job.ValidEnd == DateTimeUtil.SqlDateTimeMax);
			}
		}
		#endregion

		#region Search

		/// <summary>
		/// The search form is built only once the company lists have loaded. If loading fails, it
		/// stays null and nothing opens until a later click succeeds. For customer users nothing is
		/// fetched, and the form gets null lists.
		/// </summary>
		private void searchJobToolStripMenuItem_Click(object sender, EventArgs e)
		{
			IBusinessServer businessServer = ServiceFactory.GetBusinessServer();
			if (jobSearchDialog == null && LoadChildCompaniesAndSalesPersons())
			{
                jobSearchDialog = new JobSearchForm(jobPresentation, businessServer, serverData, salesPersons, childCompanies);
			}
			if (jobSearchDialog != null && jobSearchDialog.ShowDialog() == DialogResult.OK)
			{
				// The job is fetched by logical id and the revision chosen in the search form,
				// then opened like any other job.
				Job job = businessServer.GetJobByLogicalId(jobPresentation.SessionId, jobSearchDialog.SelectedJob.LogicalId, jobSearchDialog.SelectedJobRevision);
				if (job != null)
				{
					OpenJobWindow(job);
				}
			}
		}

		/// <summary>
		/// Only personnel fetch the lists, and only while salesPersons is still null. Any exception
		/// is shown and reported as false. Customer users always get true.
		/// </summary>
		private bool LoadChildCompaniesAndSalesPersons()
		{
			IBusinessServer businessServer = ServiceFactory.GetBusinessServer();
			PersonnelT userPersonnelT = user as PersonnelT;

			bool success = true;
			if (salesPersons == null && userPersonnelT != null)
			{
				try
				{
					SessionUtil.PerformServerCall(jobPresentation, businessServer, delegate
					{
						businessServer.GetCompanyPersonnelSummaryList(jobPresentation.SessionId, out salesPersons, out childCompanies);
					});
				}
				catch (Exception ex)
				{
					FormUtil.ShowExceptionInfo(ex, jobPresentation);
					success = false;
				}
			}
			return success;
		}

		#endregion

		#region Re-open job
		/// <summary>
		/// Sets the job back to QuotePendingReview after confirmation. Users other than
		/// root-company administrators are stopped if the job already has an accounting record.
		/// </summary>
		private void reopenForQuotingToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (jobPresentation.Job.JobStatus >= JobStatus.Sold)
			{
				IBusinessServer businessServer = ServiceFactory.GetBusinessServer();
				if (!UserIsRootDealerAdmin() && businessServer.GetJobAccounting(jobPresentation.SessionId, jobPresentation.Job.LogicalId) != null)
				{
					MessageBox.Show("Cannot unlock job because it has been marked as sold. Contact an administrator to make changes this job.", "Cannot unlock job", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}

				if (MessageBox.Show("Are you sure you want to unlock the job to make changes?", "Confirm unlock", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
				{
					jobPresentation.Job.JobStatus = JobStatus.QuotePendingReview;
				}
			}
		}

		#endregion

		#region Go the the job or customer in CRM

		/// <summary>
		/// Opens the CRM page by appending the page path and the logical id, in hyphenated "D"
		/// format, to the configured crmUrl. The shell decides which program opens it.
		/// </summary>
		private void goToJobPageToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Process.Start(String.Format(ConfigurationManager.AppSettings["crmUrl"] + "/admin/jobedit.aspx?Id={0}", jobPresentation.Job.LogicalId.ToString("D")));
		}
		private void goToCustomerPageToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Process.Start(String.Format(ConfigurationManager.AppSettings["crmUrl"] + "/admin/customeredit.aspx?Id={0}", jobPresentation.Job.Customer.LogicalId.ToString("D")));
		}

		#endregion

		#region Tools

		private void settingsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			DORVERIOSettingsDialog dialog = new DORVERIOSettingsDialog(DORVERIOSettings.Instance);
			if (dialog.ShowDialog() == DialogResult.OK)
			{
				// The settings are saved before the new render type is applied to the view and
				// shown on the status bar.
				DORVERIOSettings.Instance.CopyFrom(dialog.ChangedSettings);
				DORVERIOSettings.Instance.Save();
				viewControl.RenderType = DORVERIOSettings.Instance.RenderType;
				UpdateRenderTypeLabel();
			}
		}

		private void save3DRenderingToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Show a save dialog
			SaveFileDialog saveFileDialog = new SaveFileDialog();
			// For example, job number 1042 gives "Building3D-1042.png", and a job without a number
			// gives "Building3D.png".
			saveFileDialog.FileName = "Building3D";
            if (!string.IsNullOrEmpty(jobPresentation.Job.JobNumber))
            {
                saveFileDialog.FileName += "-" + jobPresentation.Job.JobNumber;
            }
            saveFileDialog.DefaultExt = ".png";
            saveFileDialog.AddExtension = true;
            saveFileDialog.Filter = "Graphic (*.png)|*.png|All files (*.*)|*.*";
            DialogResult result = saveFileDialog.ShowDialog();
            if (result == DialogResult.OK)
			{
			    // The bitmap is rendered only after the dialog is confirmed, and the using block
			    // disposes it once it is written.
			    using (Bitmap image = Create3DBitmap())
			    {
                  image.Save(saveFileDialog.FileName);	                
			    }
			}
		}

		/// <summary>
		/// Always renders at 1200 x 800 pixels, whatever the size of the view on screen; the other
		/// two arguments are passed as they are.
		/// </summary>
		private Bitmap Create3DBitmap()
		{
			return viewControl.CreateBitmap(1200, 800, 40, 40);
		}

		private void print3DRenderingToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// The bitmap is rendered before the dialog and disposed together with the document at
			// the end, whether or not the user prints.
			Bitmap imageToBePrinted = Create3DBitmap();
			PrintDocument pd = new PrintDocument();
			pd.PrinterSettings.DefaultPageSettings.Landscape = true;
			pd.PrinterSettings.DefaultPageSettings.Margins = new Margins(0, 0, 0, 0);
			pd.PrintPage += delegate(object s, PrintPageEventArgs printEventArgs)
			{
				Rectangle m = printEventArgs.MarginBounds;
		
				// Do scaling
				double imageAspectRatio = (double) imageToBePrinted.Width / (double) imageToBePrinted.Height;
				double marginAspectRatio = (double) m.Width / (double) m.Height;
				double scaling;
				// The image is scaled to fit the margins while keeping its shape. A 1200 x 800
				// image (ratio 1.5) in 1000 x 750 margins (ratio 1.33) is wider, so the scale is
				// 1000 / 1200 and it prints at 1000 x 667 from the top-left margin corner.
				if(imageAspectRatio > marginAspectRatio)
				{
                    scaling = ((double)m.Width / (double)imageToBePrinted.Width);
				}
				else
				{
                    scaling = ((double)m.Height / (double)imageToBePrinted.Height);
				}
				printEventArgs.Graphics.DrawImage(imageToBePrinted, m.Left, m.Top, (float) (scaling * imageToBePrinted.Width), (float) (scaling * imageToBePrinted.Height));

				// The page handler always reports a single page.
				printEventArgs.HasMorePages = false;
			};

			// Show a print dialog
			PrintDialog printDialog = new PrintDialog();
			printDialog.UseEXDialog = true;
			printDialog.PrinterSettings.DefaultPageSettings.Landscape = true;
			printDialog.Document = pd;
			if (printDialog.ShowDialog() == DialogResult.OK)
			{
				// Print the viewControl
				pd.Print();
			}
			pd.Dispose();
			imageToBePrinted.Dispose();
		}

		/// <summary>
		/// Copies the current job as a new unsaved job for the same customer. The copy loses quote,
		/// company info, ids, number, revision, notes, change orders, lock and file folders. The
		/// customer keeps its ids, so the copy stays linked to that record. A separate site person
		/// loses its ids and is saved as a new person.
		/// </summary>
		private void duplicateJobForSameCustomerToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Create a new job copy from the current one
			Job duplicateJob = jobPresentation.Job.CreateNewRevision();
			// Get rid of quote, job cost calculations
			duplicateJob.JobQuote = new JobQuote();
			duplicateJob.JobCompanyInfoCollection.Clear();

			// Clear all job specific fields
			duplicateJob.Revision = 0;
			duplicateJob.JobStatus = JobStatus.Open;
			duplicateJob.Id = Guid.Empty;
			duplicateJob.LogicalId = Guid.Empty;
			duplicateJob.JobNumber = "";

			//If the site person and customer person are not the same wipe the site person (clear ids)
			if (duplicateJob.Customer != duplicateJob.SitePerson)
			{
				duplicateJob.SitePerson.Id = Guid.Empty;
				duplicateJob.SitePerson.LogicalId = Guid.Empty;
			}

			duplicateJob.NotesToAdmin = "";
			duplicateJob.NotesToCustomer = "";
			duplicateJob.ChangeOrderCollection = new ChangeOrderCollection(); //this will not save to the database a new guid will be genertated
			//keep link to project code - project name
			duplicateJob.Locked = false;
			ClearJobFiles(duplicateJob);
			OpenNewWindowInNewAppDomain(duplicateJob, null, true);
		}

		/// <summary>
		/// Like the same-customer copy, but with a new blank customer that is also the site person.
		/// The sales person and assigned person become the user. The item is hidden for customer
		/// users, so the 'as' cast here gets personnel.
		/// </summary>
		private void duplicateJobForNewCustomerToolStripMenuItem_Click(object sender, EventArgs e)
		{
			PersonnelT userSalesPersonnelT = user as PersonnelT;

			// Create a new job copy from the current one
			Job duplicateJob = jobPresentation.Job.CreateNewRevision();
			// Get rid of quote, job cost calculations
			duplicateJob.JobQuote = new JobQuote();

			// Clear all job specific fields
			duplicateJob.JobCompanyInfoCollection.Clear();
			duplicateJob.Revision = 0;
			duplicateJob.JobStatus = JobStatus.Open;
			duplicateJob.Id = Guid.Empty;
			duplicateJob.LogicalId = Guid.Empty;
			duplicateJob.JobNumber = "";

			// Clear all customer specific fields
			duplicateJob.Customer = new Customer();
			duplicateJob.Customer.SalesPerson = userSalesPersonnelT;
			duplicateJob.SitePerson = duplicateJob.Customer;
			duplicateJob.SalesPerson = userSalesPersonnelT;
			duplicateJob.AssignedPerson = userSalesPersonnelT;
			duplicateJob.NotesToAdmin = "";
			duplicateJob.NotesToCustomer = "";
			duplicateJob.ChangeOrderCollection = new ChangeOrderCollection();
			//keep link to project code - project name
			ClearJobFiles(duplicateJob);
			OpenNewWindowInNewAppDomain(duplicateJob, null, true);
		}

		#region File Nodes
		/// <summary>
		/// Both folder references are cleared so a duplicate does not point at the files of the job
		/// it was copied from.
		/// </summary>
		private static void ClearJobFiles(Job job)
		{
			job.SharedDirectory = null;
			job.RootDirectory = null;
		}
		#endregion
		#endregion

		#region Help
		/// <summary>
		/// Opens the configured helpUrl with the shell.
		/// </summary>
		private void helpToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			Process.Start(ConfigurationManager.AppSettings["helpUrl"]);
		}
		#endregion

		#region Jobs menu

		/// <summary>
		/// Rebuilds the customer's job list each time the menu opens. A customer that has never
		/// been saved (logical id Guid.Empty) gets no server call, and an empty list shows a single
		/// "None" item.
		/// </summary>
		private void myJobsToolStripMenuItem_DropDownOpening(object sender, System.EventArgs e)
		{
			myJobsToolStripMenuItem.DropDownItems.Clear();

			if (jobPresentation.Job.Customer.LogicalId != Guid.Empty)
			{
				IBusinessServer businessServer = ServiceFactory.GetBusinessServer();
				List<JobSummary> customerJobs = null;
				SessionUtil.PerformServerCall(jobPresentation, businessServer, delegate
				{
					// Show all jobs of the customer so he/she can review all his/her previous quotes
					JobSearchParameters jobSearchParameters = new JobSearchParameters();
					jobSearchParameters.CustomerLogicalId = jobPresentation.Job.Customer.LogicalId;
					jobSearchParameters.LoadMainBuildingData = true;
					
					customerJobs = businessServer.SearchJobs(jobPresentation.SessionId, jobSearchParameters);
				});
				if (customerJobs != null)
				{
					foreach (JobSummary jobSummary in customerJobs)
					{
						// Do not include the current job
						if (jobSummary.LogicalId != jobPresentation.Job.LogicalId)
						{
							// Create the text of the menu item

							string jobText = jobSummary.JobNumber;
                            jobText += " (";
                            if (!string.IsNullOrEmpty(jobSummary.ProjectName))
                            {
                                jobText += jobSummary.ProjectName + ", ";
                            }

							if (jobSummary.JobBuildingCount > 0)
							{
								//Only one building is to show from the multi-building database - "Main" building
								//to insert into list
								BuildingSummary mainJobBuilding = jobSummary.MainBuilding;
								jobText += StringUtil.GetEnumDescription(mainJobBuilding.FrameProfile) + ", ";

								UnitConverter distanceUnitConverter = jobPresentation.DistanceUnitConverter;
								string wallHeightText;
								// An A-gable shows "back/front" eave heights; other frame profiles
								// show the front eave height.
								if (mainJobBuilding.FrameProfile == FrameProfile.AGable)
								{
									wallHeightText = distanceUnitConverter.ToTargetUnitShortString(mainJobBuilding.BackEaveHeight) + "/" + distanceUnitConverter.ToTargetUnitShortString(mainJobBuilding.FrontEaveHeight);
								}
								else if (Building.IsSingleSlope(mainJobBuilding.FrameProfile))
								{
									wallHeightText = distanceUnitConverter.ToTargetUnitShortString(mainJobBuilding.FrontEaveHeight);
								}
								else
								{
									wallHeightText = distanceUnitConverter.ToTargetUnitShortString(mainJobBuilding.FrontEaveHeight);
								}
								// Slope is shown as rise per 12. For example, a BackRoofSlope of
								// 0.25 gives "3 : 12", and "0.#" keeps at most one decimal.
								string roofSlopeText = (12 * mainJobBuilding.BackRoofSlope).ToString("0.#") + " : 12";
								jobText += distanceUnitConverter.ToTargetUnitShortString(mainJobBuilding.Width) + " x " + distanceUnitConverter.ToTargetUnitShortString(mainJobBuilding.Length) + " x " + wallHeightText + " - " + roofSlopeText + ", ";
							}

							// The creation time is shown in local time, followed by the status
							// description. This closes the bracket opened after the job number.
							jobText += jobSummary.CreateDate.ToLocalTime().ToShortDateString() + " " +
								jobSummary.CreateDate.ToLocalTime().ToShortTimeString() + ", " +
								StringUtil.GetEnumDescription(jobSummary.JobStatus)
                                + ")";

							ToolStripMenuItem menuItem = new ToolStripMenuItem(jobText);
							menuItem.Tag = jobSummary;
							menuItem.Click += customerJobMenuItem_Click;

							myJobsToolStripMenuItem.DropDownItems.Add(menuItem);
						}
					}
				}
			}

			if (myJobsToolStripMenuItem.DropDownItems.Count == 0)
			{
				myJobsToolStripMenuItem.DropDownItems.Add(new ToolStripMenuItem("None"));
			}
		}

		private void customerJobMenuItem_Click(object sender, System.EventArgs e)
		{
			JobSummary jobSummary = (JobSummary) ((ToolStripMenuItem) sender).Tag;
			IBusinessServer businessServer = ServiceFactory.GetBusinessServer();
			// Opens the latest revision of the picked job (false), through OpenJobWindow as for
			// Open.
			Job job = businessServer.GetJobByLogicalId(jobPresentation.SessionId, jobSummary.LogicalId, false);
			if (job != null)
			{
				OpenJobWindow(job);
			}
		}
		#endregion

		#region Recent menu
		/// <summary>
		/// Rebuilt each time the menu opens from the user's recent items on the server. Only Job
		/// items are listed, and an empty list shows "None".
		/// </summary>
		private void recentJobsToolStripMenuItem_DropDownOpening(object sender, System.EventArgs e)
		{
			recentJobsToolStripMenuItem.DropDownItems.Clear();

			IBusinessServer businessServer = ServiceFactory.GetBusinessServer();

			RecentItemCollection recentItemCollection = null;
			SessionUtil.PerformServerCall(jobPresentation, businessServer, delegate
			{
				recentItemCollection = businessServer.GetRecentItemCollection(user.LogicalId);
			});
			if (recentItemCollection != null)
			{
				foreach(RecentItem recentItem in recentItemCollection)
				{
					if (recentItem.ItemType == NoteParentType.Job)
					{
						// Stored labels may contain "<br />", which is shown as " - " in the menu.
						ToolStripMenuItem menuItem = new ToolStripMenuItem(recentItem.ItemText.Replace("<br />", " - "));
						menuItem.Tag = recentItem;
						menuItem.Click += recentMenuItem_Click;
						recentJobsToolStripMenuItem.DropDownItems.Add(menuItem);
					}
				}
			}

			if (recentJobsToolStripMenuItem.DropDownItems.Count == 0)
			{
				recentJobsToolStripMenuItem.DropDownItems.Add(new ToolStripMenuItem("None"));
			}
		}

		private void recentMenuItem_Click(object sender, System.EventArgs e)
		{
			RecentItem recentItem = (RecentItem) ((ToolStripMenuItem) sender).Tag;
			IBusinessServer businessServer = ServiceFactory.GetBusinessServer();
			Job job = businessServer.GetJobByLogicalId(jobPresentation.SessionId, recentItem.ItemLogicalId, false);
			if (job != null)
			{
				OpenJobWindow(job);
			}
		}
		#endregion

		private void menuStrip_MenuActivate(object sender, System.EventArgs e)
		{
			// Force validation of user input when a menu item is represented.
			// This is to make sure the job will recalculate it's quote when the user chooses to
			// quote the job with the ctrl+q shortcut. (Even when the wall width field is still selected).
			Validate();
		}
		#endregion
		#endregion

		#region Update of driving dimension controls

		/// <summary>
		/// Buildings[0] is treated as the main building, so the job must have at least one
		/// building; CreateJob and OpenJobWindow make sure of that. Every change to its size,
		/// slopes, eave heights or frame profile refreshes the title bar.
		/// </summary>
		private void SubscribeToMainBuildingEvents()
		{
			Building mainBuilding = jobPresentation.Job.Buildings[0].Building;
			if (mainBuilding != null)
			{
				mainBuilding.WidthChanged += new EventHandler(mainBuilding_WidthChanged);
				mainBuilding.LengthChanged += new EventHandler(mainBuilding_LengthChanged);
				mainBuilding.FrontRoofSlopeChanged += new EventHandler(mainBuilding_FrontRoofSlopeChanged);
				mainBuilding.BackRoofSlopeChanged += new EventHandler(mainBuilding_BackRoofSlopeChanged);
				mainBuilding.FrontWall.EaveHeightChanged += new EventHandler(FrontWall_EaveHeightChanged);
				mainBuilding.BackWall.EaveHeightChanged += new EventHandler(BackWall_EaveHeightChanged);
				mainBuilding.FrameProfileChanged += new EventHandler(mainBuilding_FrameProfileChanged); 
			}
		}

		private void mainBuilding_FrameProfileChanged(object sender, EventArgs e)
		{
			UpdateTitleBar();
		}

		private void BackWall_EaveHeightChanged(object sender, EventArgs e)
		{
			UpdateTitleBar();
		}

		private void FrontWall_EaveHeightChanged(object sender, EventArgs e)
		{
			UpdateTitleBar();
		}

		private void mainBuilding_BackRoofSlopeChanged(object sender, EventArgs e)
		{
			UpdateTitleBar();
		}

		private void mainBuilding_FrontRoofSlopeChanged(object sender, EventArgs e)
		{
			UpdateTitleBar();
		}

		private void mainBuilding_LengthChanged(object sender, EventArgs e)
		{
			UpdateTitleBar();
		}

		private void mainBuilding_WidthChanged(object sender, EventArgs e)
		{
			UpdateTitleBar();
		}

		/// <summary>
		/// Example: job 1042 with an A-gable and BackRoofSlope 0.25 shows "Quote 1042 - W x L x
		/// back/front  3:12 - ..." with the sizes in the job's distance units.
		/// </summary>
		private void UpdateTitleBar()
		{
			Job job = jobPresentation.Job;
			Building building = job.Buildings[0].Building;
			UnitConverter converter = jobPresentation.DistanceUnitConverter;
			string jobNumber = string.IsNullOrEmpty(job.JobNumber) ? "#Unassigned" : job.JobNumber;
			string roofSlopeText = (12 * building.BackRoofSlope).ToString("0.#");
			string wallHeightText;
			if (building.FrameProfile == FrameProfile.AGable)
			{
				wallHeightText = converter.ToTargetUnitShortString(building.BackWall.EaveHeight) + "/" + converter.ToTargetUnitShortString(building.FrontWall.EaveHeight);
			}
			else if (building.IsSingleSlope())
			{
				wallHeightText = converter.ToTargetUnitShortString(building.FrontWall.EaveHeight);
			}
			else
			{
				wallHeightText = converter.ToTargetUnitShortString(building.FrontWall.EaveHeight);
			}

            // A previous revision without buildings means OpenJobWindow added the default
            // building, and the title says so.
            string wasCreatedMessage;
            if (jobPresentation.JobPreviousRevision != null
                && jobPresentation.JobPreviousRevision.Buildings.Count == 0)
            {
                wasCreatedMessage = " (job had no defined building, building shown is added by DORVERIO.)";
            }
            else
            {
                wasCreatedMessage = string.Empty;
            }


			// Example: an unsaved 4:12 job shows "Quote #Unassigned - W x L x H  4:12 - DORVERIO", with
			// the dimensions in the job's distance units.
			Text = string.Format("Quote {0} - {1} x {2} x {3}  {4}:12 - DORVERIO{5}", jobNumber, converter.ToTargetUnitShortString(building.Width), converter.ToTargetUnitShortString(building.Length), wallHeightText, roofSlopeText, wasCreatedMessage);
		}
		#endregion


		/// <summary>
		/// Returns true when the job has no changes, or when it is read-only and no forced save is
		/// asked for. Otherwise it returns true only when the server gives back a saved job whose
		/// revision differs from the edited one. That saved job is then reloaded as the previous
		/// revision, with a new revision of it to edit.
		/// </summary>
		public bool SaveJob(bool forceSaveEvenIfReadOnly)
		{
			// If there's no reason to save, then skip the save (the default)
			bool jobSavedSuccessfully = true;

			if (jobPresentation.IsJobDirty())
			{
				if(forceSaveEvenIfReadOnly || !jobPresentation.IsJobReadOnly())
				{
					// From here on, every way out except the success branch returns false.
					jobSavedSuccessfully = false;

					Job savedJob = null;
					Exception exception = null;
					try
					{
						SessionUtil.PerformServerCall(jobPresentation, ServiceFactory.GetBusinessServer(), delegate
						{
							SaveJobInBackground(out savedJob);
						});
					}
					catch (Exception e)
					{
						exception = e;
					}

                    ServerException serverException = exception as ServerException;
					if (exception != null)
					{
						// Never throw an error on a certain save based on overridden error behaviour
						bool showErrorToUser = true;
						
						if (serverException != null)
						{
							// On a customer conflict, the server's latest customer is shown. No
							// error is reported, and the method returns false so the user saves
							// again with the updated customer.
							if (serverException.ServerError == ServerError.CustomersConflict)
							{
								// Ask the user if he's ok with the stuff we have changed
								Customer customer = (Customer) serverException.Data["LatestCustomer"];
								if (customer != null)
								{
									showErrorToUser = false;
									CustomerInfoForm form = new CustomerInfoForm(customer);
									if (form.ShowDialog() == DialogResult.OK)
									{
										// A new revision of the server's customer replaces the
										// job's customer, and also the site person when both were
										// the same object, so the two stay linked.
										customer = customer.CreateNewRevision();
										// Keep the site person pointing to the customer when they were the same
										if(jobPresentation.Job.Customer == jobPresentation.Job.SitePerson)
										{
											jobPresentation.Job.Customer = customer;
											jobPresentation.Job.SitePerson = customer;
										}
										else
										{						
											jobPresentation.Job.Customer = customer;
										}
									}
								}
							}
							else
							{
                                // Other server errors may carry the saved job. It is then loaded
                                // again as the base of a new revision, and the error is still
                                // shown.
                                savedJob = (Job)serverException.Data["Job"];
								if (savedJob != null)
									// If there was some kind of unhandled race condition, then simply reopen the job
									// again, but this time reload the already saved job from the server.
								{
                                    jobPresentation.SetJob(savedJob.CreateNewRevision(), savedJob, true);
								}
							}
						}

						if (showErrorToUser)
						{
							if (serverException != null)
							{
								ShowServerException(serverException);
							}
							else
							{
								FormUtil.ShowExceptionInfo(exception, jobPresentation);
							}
						}
					}
					else if (savedJob != null && savedJob.Revision != jobPresentation.Job.Revision)
					{
                        // A returned job with the same revision is not treated as a save, and the
                        // method returns false.
                        jobPresentation.SetJob(savedJob.CreateNewRevision(), savedJob, true);
						jobSavedSuccessfully = true;
					}
				}
			}
			// Else the job was not dirty, so we just return true
			return jobSavedSuccessfully;
		}

		/// <summary>
		/// Runs the save on a background worker behind a modal progress window, then returns the
		/// saved job. Root-company personnel get the ProgressBarNote variant, and everyone else a
		/// ProgressBarForm.
		/// </summary>
		private void SaveJobInBackground(out Job savedJob)
		{
			IProgressBar progressBar;
			IBusinessServer businessServer = ServiceFactory.GetBusinessServer();
			Job tmpSavedJob = null;
			Exception caughtException = null;
			if (UserIsRootPersonnel())
			{
				progressBar = new ProgressBarNote("Running job quote...", jobPresentation, businessServer);
			}
			else
			{
				progressBar = new ProgressBarForm("Running job quote...");
			}

			// File contents are unloaded before the job is sent, as the comment below says.
			BackgroundWorker worker = new BackgroundWorker();

			// Unload internal filecontents to prevent filenode copy problems
			UnloadFileContents(jobPresentation.Job);

			// Do work
			caughtException = null;
			worker.DoWork += delegate
			{
				try
				{
					tmpSavedJob = businessServer.SaveJob(jobPresentation.SessionId, jobPresentation.Job);
				}
				catch (Exception exception)
				{
					caughtException = exception;
				}
			};
			// Finish receives the saved job, or null on failure, and closes the progress window,
			// which ends ShowDialog.
			worker.RunWorkerCompleted += delegate
			{
				// Close the progress bar when the work is completed
				progressBar.Finish(tmpSavedJob);
			};

			// Start the work once the progress bar is shown
			progressBar.Shown += delegate { worker.RunWorkerAsync(); };

			// Show progress
			progressBar.ShowDialog();

			// ShowDialog blocks until Finish closes the window, so the result is ready here. An
			// exception from the worker thread is thrown again on the UI thread, where SaveJob
			// catches it.
			savedJob = tmpSavedJob;
			if (caughtException != null)
			{
				throw caughtException;
			}
		}

		#region Rendering type

		/// <summary>
		/// Unloads the purchase order and approval drawing files of the quote, when there is a
		/// quote, and those of each company info entry.
		/// </summary>
		private void UnloadFileContents(Job job)
		{
            if (job.JobQuote != null)
            {
                UnloadFileContents(job.JobQuote.PurchaseOrderDocFile);
                UnloadFileContents(job.JobQuote.ApprovalDrawingsDocFile);
            }
			foreach(JobCompanyInfo jobCompanyInfo in job.JobCompanyInfoCollection)
			{
				UnloadFileContents(jobCompanyInfo.PurchaseOrderDocFile);
				UnloadFileContents(jobCompanyInfo.ParentPurchaseOrderDocFile);
			}
		}

		private void UnloadFileContents(FileNode fileNode)
		{
			if (fileNode != null)
			{
				fileNode.UnloadContents();
			}
		}

		private void openGLToolStripMenuItem_Click(object sender, EventArgs e)
		{
			SetRenderType(RenderType.OpenGL);
		}

		private void wireframeRenderingToolStripMenuItem_Click(object sender, EventArgs e)
		{
			SetRenderType(RenderType.Gdi);
		}

		/// <summary>
		/// The choice is saved to the settings first, then applied to the view and shown on the
		/// status bar.
		/// </summary>
		private void SetRenderType(RenderType renderType)
		{
			DORVERIOSettings.Instance.RenderType = renderType;
			DORVERIOSettings.Instance.Save();
			viewControl.RenderType = renderType;
			UpdateRenderTypeLabel();
		}

		/// <summary>
		/// Render types other than Gdi and OpenGL leave the label text unchanged.
		/// </summary>
		private void UpdateRenderTypeLabel()
		{
			switch (DORVERIOSettings.Instance.RenderType)
			{
				case RenderType.Gdi:
					renderingTypeToolStripDropDownButton1.Text = "Wireframe (GDI+)";
					break;
				case RenderType.OpenGL:
					renderingTypeToolStripDropDownButton1.Text = "OpenGL";
					break;
			}
		}
		#endregion

		private void MainForm_ResizeEnd(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// Font size is 11 px times the height ratio against 701 (768 - 67). Above 1.1 the ratio is
		/// boosted by 1.25, and below 1 it is raised to 1, then the size is floored. For example,
		/// 900 px high gives 17 px, and 500 px gives 11 px. Going from 771 px to 772 px jumps from
		/// 12 px to 15 px.
		/// </summary>
		private void MainForm_Resize(object sender, EventArgs e)
		{
			// make fonts larger (or smaller) for docked windows
			float bigFactor = (float) ClientSize.Height / (768 - 67);
			if (bigFactor > 1.1)
			{
				bigFactor *= 1.25F;
			}
			if (bigFactor < 1)
			{
				bigFactor = 1;
			}
			float newFontSize = (float) System.Math.Floor(11 * bigFactor);
			Font newFont = new Font("Tahoma", newFontSize, FontStyle.Regular, GraphicsUnit.Pixel);
			dockPanel.Font = newFont;
			// wallDockContent gets the font directly as well, besides the dock panel.
			wallDockContent.Font = newFont;
		}

        private void menuStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {

        }

        /// <summary>
        /// Disposes the designer components, then all four wall controls. Only one of them is on
        /// the form at a time, so the form's own disposal would not reach the others.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            if (disposing)
            {
                // Only the selected side's wall control sits on the form. The others are disposed
                // here, since Mono's finalizer of their tool strip hosts fails off the UI thread.
                foreach (WallControl wallControl in new WallControl[] { leftWallControl, frontWallControl, rightWallControl, backWallControl })
                {
                    wallControl?.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer layout: a menu strip at the top, a status strip at the bottom and the dock
        /// panel in between. End-user docking is turned off. Ctrl+N, Ctrl+O and Ctrl+Q are the
        /// shortcuts for New, Open and Quote/Save. Both the "Duplicate job" and the same-customer
        /// items are wired to the same-customer handler.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MainForm));
            this.toolStripContainer = new ToolStripContainer();
            this.statusStrip = new StatusStrip();
            this.warningsLabel = new ToolStripStatusLabel();
            this.toolStripStatusLabel2 = new ToolStripStatusLabel();
            this.jobRevisionStatusLabel = new ToolStripStatusLabel();
            this.toolStripStatusLabel3 = new ToolStripStatusLabel();
            this.jobStatusStatusLabel = new ToolStripStatusLabel();
            this.toolStripStatusLabel4 = new ToolStripStatusLabel();
            this.userStatusLabel = new ToolStripStatusLabel();
            this.toolStripStatusLabel5 = new ToolStripStatusLabel();
            this.customerStatusLabel = new ToolStripStatusLabel();
            this.toolStripStatusLabel6 = new ToolStripStatusLabel();
            this.salesPersonStatusLabel = new ToolStripStatusLabel();
            this.toolStripStatusLabel7 = new ToolStripStatusLabel();
            this.dealerStatusLabel = new ToolStripStatusLabel();
            this.toolStripStatusLabel1 = new ToolStripStatusLabel();
            this.renderingTypeToolStripDropDownButton1 = new ToolStripDropDownButton();
            this.wireframeRenderingToolStripMenuItem = new ToolStripMenuItem();
            this.openGLToolStripMenuItem = new ToolStripMenuItem();
            this.dockPanel = new DockPanel();
            // DockPanelSuite 3.x shows no content without a theme; this is the stand-in of stubs/Docking.
            this.dockPanel.Theme = new ALTENOR.Stubs.Docking.PlainDockTheme();
            this.menuStrip = new MenuStrip();
            this.myJobsToolStripMenuItem = new ToolStripMenuItem();
            this.recentJobsToolStripMenuItem = new ToolStripMenuItem();
            this.newToolStripMenuItem = new ToolStripMenuItem();
            this.openJobToolStripMenuItem = new ToolStripMenuItem();
            this.saveJobToolStripMenuItem = new ToolStripMenuItem();
            this.reopenForQuotingToolStripMenuItem = new ToolStripMenuItem();
            this.searchJobToolStripMenuItem = new ToolStripMenuItem();
            this.cRMToolStripMenuItem = new ToolStripMenuItem();
            this.goToJobPageToolStripMenuItem = new ToolStripMenuItem();
            this.goToCustomerPageToolStripMenuItem = new ToolStripMenuItem();
            this.toolsToolStripMenuItem = new ToolStripMenuItem();
            this.settingsToolStripMenuItem = new ToolStripMenuItem();
            this.save3DRenderingToolStripMenuItem = new ToolStripMenuItem();
            this.print3DRenderingToolStripMenuItem = new ToolStripMenuItem();
            this.duplicateJobToolStripMenuItem = new ToolStripMenuItem();
            this.duplicateJobForSameCustomerToolStripMenuItem = new ToolStripMenuItem();
            this.duplicateJobForNewCustomerToolStripMenuItem = new ToolStripMenuItem();
            this.helpToolStripMenuItem = new ToolStripMenuItem();
            this.helpToolStripMenuItem1 = new ToolStripMenuItem();
            this.toolStripContainer.BottomToolStripPanel.SuspendLayout();
            this.toolStripContainer.ContentPanel.SuspendLayout();
            this.toolStripContainer.TopToolStripPanel.SuspendLayout();
            this.toolStripContainer.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.menuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripContainer
            // 
            this.toolStripContainer.BottomToolStripPanel.Controls.Add(this.statusStrip);
            this.toolStripContainer.ContentPanel.Controls.Add(this.dockPanel);
            this.toolStripContainer.ContentPanel.Size = new Size(1016, 655);
            this.toolStripContainer.Dock = DockStyle.Fill;
            this.toolStripContainer.Location = new Point(0, 0);
            this.toolStripContainer.Name = "toolStripContainer";
            this.toolStripContainer.Size = new Size(1016, 701);
            this.toolStripContainer.TabIndex = 0;
            this.toolStripContainer.Text = "toolStripContainer1";
            this.toolStripContainer.TopToolStripPanel.Controls.Add(this.menuStrip);
            // 
            // statusStrip
            // 
            this.statusStrip.Dock = DockStyle.None;
            this.statusStrip.Font = new Font("Tahoma", 11F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.statusStrip.Items.AddRange(new ToolStripItem[] {
                this.warningsLabel,
                this.toolStripStatusLabel2,
                this.jobRevisionStatusLabel,
                this.toolStripStatusLabel3,
                this.jobStatusStatusLabel,
                this.toolStripStatusLabel4,
                this.userStatusLabel,
                this.toolStripStatusLabel5,
                this.customerStatusLabel,
                this.toolStripStatusLabel6,
                this.salesPersonStatusLabel,
                this.toolStripStatusLabel7,
                this.dealerStatusLabel,
                this.toolStripStatusLabel1,
                this.renderingTypeToolStripDropDownButton1});
            this.statusStrip.Location = new Point(0, 0);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new Size(1016, 22);
            this.statusStrip.TabIndex = 1;
            this.statusStrip.Text = "Rendering type";
            // 
            // warningsLabel
            // 
            this.warningsLabel.BorderSides = ToolStripStatusLabelBorderSides.All;
            this.warningsLabel.BorderStyle = Border3DStyle.SunkenInner;
            this.warningsLabel.ForeColor = Color.FromArgb(192, 0, 0);
            this.warningsLabel.Name = "warningsLabel";
            this.warningsLabel.Size = new Size(57, 17);
            this.warningsLabel.Text = "[warning]";
            // 
            // toolStripStatusLabel2
            // 
            this.toolStripStatusLabel2.Name = "toolStripStatusLabel2";
            this.toolStripStatusLabel2.Size = new Size(51, 17);
            this.toolStripStatusLabel2.Text = "Revision:";
            // 
            // jobRevisionStatusLabel
            // 
            this.jobRevisionStatusLabel.ForeColor = Color.FromArgb(40, 80, 255);
            this.jobRevisionStatusLabel.Margin = new Padding(0, 3, 10, 2);
            this.jobRevisionStatusLabel.Name = "jobRevisionStatusLabel";
            this.jobRevisionStatusLabel.Size = new Size(55, 17);
            this.jobRevisionStatusLabel.Text = "[Revision]";
            // 
            // toolStripStatusLabel3
            // 
            this.toolStripStatusLabel3.Name = "toolStripStatusLabel3";
            this.toolStripStatusLabel3.Size = new Size(42, 17);
            this.toolStripStatusLabel3.Text = "Status:";
            // 
            // jobStatusStatusLabel
            // 
            this.jobStatusStatusLabel.ForeColor = Color.FromArgb(40, 80, 255);
            this.jobStatusStatusLabel.Margin = new Padding(0, 3, 10, 2);
            this.jobStatusStatusLabel.Name = "jobStatusStatusLabel";
            this.jobStatusStatusLabel.Size = new Size(46, 17);
            this.jobStatusStatusLabel.Text = "[Status]";
            // 
            // toolStripStatusLabel4
            // 
            this.toolStripStatusLabel4.Name = "toolStripStatusLabel4";
            this.toolStripStatusLabel4.Size = new Size(33, 17);
            this.toolStripStatusLabel4.Text = "User:";
            // 
            // userStatusLabel
            // 
            this.userStatusLabel.ForeColor = Color.FromArgb(200, 50, 200);
            this.userStatusLabel.Margin = new Padding(0, 3, 10, 2);
            this.userStatusLabel.Name = "userStatusLabel";
            this.userStatusLabel.Size = new Size(37, 17);
            this.userStatusLabel.Text = "[User]";
            // 
            // toolStripStatusLabel5
            // 
            this.toolStripStatusLabel5.Name = "toolStripStatusLabel5";
            this.toolStripStatusLabel5.Size = new Size(57, 17);
            this.toolStripStatusLabel5.Text = "Customer:";
            // 
            // customerStatusLabel
            // 
            this.customerStatusLabel.ForeColor = Color.FromArgb(10, 130, 20);
            this.customerStatusLabel.Margin = new Padding(0, 3, 10, 2);
            this.customerStatusLabel.Name = "customerStatusLabel";
            this.customerStatusLabel.Size = new Size(61, 17);
            this.customerStatusLabel.Text = "[Customer]";
            // 
            // toolStripStatusLabel6
            // 
            this.toolStripStatusLabel6.Name = "toolStripStatusLabel6";
            this.toolStripStatusLabel6.Size = new Size(72, 17);
            this.toolStripStatusLabel6.Text = "Sales person:";
            // 
            // salesPersonStatusLabel
            // 
            this.salesPersonStatusLabel.ForeColor = Color.FromArgb(130, 70, 30);
            this.salesPersonStatusLabel.Margin = new Padding(0, 3, 10, 2);
            this.salesPersonStatusLabel.Name = "salesPersonStatusLabel";
            this.salesPersonStatusLabel.Size = new Size(76, 17);
            this.salesPersonStatusLabel.Text = "[Sales person]";
            // 
            // toolStripStatusLabel7
            // 
            this.toolStripStatusLabel7.Name = "toolStripStatusLabel7";
            this.toolStripStatusLabel7.Size = new Size(42, 17);
            this.toolStripStatusLabel7.Text = "Dealer:";
            // 
            // dealerStatusLabel
            // 
            this.dealerStatusLabel.ForeColor = Color.FromArgb(130, 70, 30);
            this.dealerStatusLabel.Margin = new Padding(0, 3, 10, 2);
            this.dealerStatusLabel.Name = "dealerStatusLabel";
            this.dealerStatusLabel.Size = new Size(46, 17);
            this.dealerStatusLabel.Text = "[Dealer]";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new Size(60, 17);
            this.toolStripStatusLabel1.Text = "Rendering:";
            // 
            // renderingTypeToolStripDropDownButton1
            // 
            this.renderingTypeToolStripDropDownButton1.DisplayStyle = ToolStripItemDisplayStyle.Text;
            this.renderingTypeToolStripDropDownButton1.DropDownItems.AddRange(new ToolStripItem[] {
                this.wireframeRenderingToolStripMenuItem,
                this.openGLToolStripMenuItem});
            this.renderingTypeToolStripDropDownButton1.ForeColor = Color.FromArgb(10, 130, 20);
            this.renderingTypeToolStripDropDownButton1.Image = ((Image)(resources.GetObject("renderingTypeToolStripDropDownButton1.Image")));
            this.renderingTypeToolStripDropDownButton1.ImageTransparentColor = Color.Magenta;
            this.renderingTypeToolStripDropDownButton1.Name = "renderingTypeToolStripDropDownButton1";
            this.renderingTypeToolStripDropDownButton1.Size = new Size(94, 20);
            this.renderingTypeToolStripDropDownButton1.Text = "Rendering type";
            // 
            // wireframeRenderingToolStripMenuItem
            // 
            this.wireframeRenderingToolStripMenuItem.Name = "wireframeRenderingToolStripMenuItem";
            this.wireframeRenderingToolStripMenuItem.Size = new Size(180, 22);
            this.wireframeRenderingToolStripMenuItem.Text = "Wireframe rendering";
            this.wireframeRenderingToolStripMenuItem.Click += new EventHandler(this.wireframeRenderingToolStripMenuItem_Click);
            // 
            // openGLToolStripMenuItem
            // 
            this.openGLToolStripMenuItem.Name = "openGLToolStripMenuItem";
            this.openGLToolStripMenuItem.Size = new Size(180, 22);
            this.openGLToolStripMenuItem.Text = "OpenGL rendering";
            this.openGLToolStripMenuItem.Click += new EventHandler(this.openGLToolStripMenuItem_Click);
            // 
            // dockPanel
            // 
            this.dockPanel.ActiveAutoHideContent = null;
            this.dockPanel.AllowEndUserDocking = false;
            this.dockPanel.AllowEndUserNestedDocking = false;
            this.dockPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.dockPanel.DockBottomPortion = 0.5;
            this.dockPanel.DockLeftPortion = 0.5;
            this.dockPanel.DockRightPortion = 0.5;
            this.dockPanel.DockTopPortion = 0.5;
            this.dockPanel.DocumentStyle = DocumentStyle.DockingWindow;
            this.dockPanel.Font = new Font("Tahoma", 11F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.dockPanel.Location = new Point(0, 0);
            this.dockPanel.Name = "dockPanel";
            this.dockPanel.Size = new Size(1016, 654);
            this.dockPanel.TabIndex = 0;
            // 
            // menuStrip
            // 
            this.menuStrip.Dock = DockStyle.None;
            this.menuStrip.Font = new Font("Tahoma", 11F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.menuStrip.GripStyle = ToolStripGripStyle.Visible;
            this.menuStrip.Items.AddRange(new ToolStripItem[] {
                this.myJobsToolStripMenuItem,
                this.recentJobsToolStripMenuItem,
                this.newToolStripMenuItem,
                this.openJobToolStripMenuItem,
                this.saveJobToolStripMenuItem,
                this.reopenForQuotingToolStripMenuItem,
                this.searchJobToolStripMenuItem,
                this.cRMToolStripMenuItem,
                this.toolsToolStripMenuItem,
                this.helpToolStripMenuItem});
            this.menuStrip.Location = new Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.RenderMode = ToolStripRenderMode.Professional;
            this.menuStrip.Size = new Size(1016, 24);
            this.menuStrip.TabIndex = 0;
            this.menuStrip.Text = "menuStrip1";
            this.menuStrip.MenuActivate += new EventHandler(this.menuStrip_MenuActivate);
            this.menuStrip.ItemClicked += new ToolStripItemClickedEventHandler(this.menuStrip_ItemClicked);
            // 
            // myJobsToolStripMenuItem
            // 
            this.myJobsToolStripMenuItem.Image = ALTENOR.Properties.Resources.Folder16;
            this.myJobsToolStripMenuItem.Name = "myJobsToolStripMenuItem";
            this.myJobsToolStripMenuItem.Size = new Size(85, 20);
            this.myJobsToolStripMenuItem.Text = "My quotes";
            this.myJobsToolStripMenuItem.DropDownOpening += new EventHandler(this.myJobsToolStripMenuItem_DropDownOpening);
            // 
            // recentJobsToolStripMenuItem
            // 
            this.recentJobsToolStripMenuItem.Image = ALTENOR.Properties.Resources.Folder16;
            this.recentJobsToolStripMenuItem.Name = "recentJobsToolStripMenuItem";
            this.recentJobsToolStripMenuItem.Size = new Size(69, 20);
            this.recentJobsToolStripMenuItem.Text = "Recent";
            this.recentJobsToolStripMenuItem.DropDownOpening += new EventHandler(this.recentJobsToolStripMenuItem_DropDownOpening);
            // 
            // newToolStripMenuItem
            // 
            this.newToolStripMenuItem.Image = ALTENOR.Properties.Resources.NewDocument16;
            this.newToolStripMenuItem.Name = "newToolStripMenuItem";
            this.newToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.N;
            this.newToolStripMenuItem.Size = new Size(56, 20);
            this.newToolStripMenuItem.Text = "&New";
            this.newToolStripMenuItem.Click += new EventHandler(this.newToolStripMenuItem_Click);
            // 
            // openJobToolStripMenuItem
            // 
            this.openJobToolStripMenuItem.Image = ((Image)(resources.GetObject("openJobToolStripMenuItem.Image")));
            this.openJobToolStripMenuItem.Name = "openJobToolStripMenuItem";
            this.openJobToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.O;
            this.openJobToolStripMenuItem.Size = new Size(61, 20);
            this.openJobToolStripMenuItem.Text = "&Open";
            this.openJobToolStripMenuItem.Click += new EventHandler(this.openBuildingToolStripMenuItem_Click);
            // 
            // saveJobToolStripMenuItem
            // 
            this.saveJobToolStripMenuItem.Image = ((Image)(resources.GetObject("saveJobToolStripMenuItem.Image")));
            this.saveJobToolStripMenuItem.Name = "saveJobToolStripMenuItem";
            this.saveJobToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.Q;
            this.saveJobToolStripMenuItem.Size = new Size(93, 20);
            this.saveJobToolStripMenuItem.Text = "&Quote/Save";
            this.saveJobToolStripMenuItem.Click += new EventHandler(this.saveBuildingToolStripMenuItem_Click);
            // 
            // reopenForQuotingToolStripMenuItem
            // 
            this.reopenForQuotingToolStripMenuItem.Image = ALTENOR.Properties.Resources.Unlock16;
            this.reopenForQuotingToolStripMenuItem.Name = "reopenForQuotingToolStripMenuItem";
            this.reopenForQuotingToolStripMenuItem.Size = new Size(152, 20);
            this.reopenForQuotingToolStripMenuItem.Text = "Unlock to Make Changes";
            this.reopenForQuotingToolStripMenuItem.Click += new EventHandler(this.reopenForQuotingToolStripMenuItem_Click);
            // 
            // searchJobToolStripMenuItem
            // 
            this.searchJobToolStripMenuItem.Image = ALTENOR.Properties.Resources.Search16;
            this.searchJobToolStripMenuItem.Name = "searchJobToolStripMenuItem";
            this.searchJobToolStripMenuItem.Size = new Size(68, 20);
            this.searchJobToolStripMenuItem.Text = "&Search";
            this.searchJobToolStripMenuItem.Click += new EventHandler(this.searchJobToolStripMenuItem_Click);
            // 
            // cRMToolStripMenuItem
            // 
            this.cRMToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.goToJobPageToolStripMenuItem,
                this.goToCustomerPageToolStripMenuItem});
            this.cRMToolStripMenuItem.Image = Images.User16;
            this.cRMToolStripMenuItem.Name = "cRMToolStripMenuItem";
            this.cRMToolStripMenuItem.Size = new Size(57, 20);
            this.cRMToolStripMenuItem.Text = "&CRM";
            // 
            // goToJobPageToolStripMenuItem
            // 
            this.goToJobPageToolStripMenuItem.Name = "goToJobPageToolStripMenuItem";
            this.goToJobPageToolStripMenuItem.Size = new Size(176, 22);
            this.goToJobPageToolStripMenuItem.Text = "Go to &Job Page";
            this.goToJobPageToolStripMenuItem.Click += new EventHandler(this.goToJobPageToolStripMenuItem_Click);
            // 
            // goToCustomerPageToolStripMenuItem
            // 
            this.goToCustomerPageToolStripMenuItem.Name = "goToCustomerPageToolStripMenuItem";
            this.goToCustomerPageToolStripMenuItem.Size = new Size(176, 22);
            this.goToCustomerPageToolStripMenuItem.Text = "Go to &Customer Page";
            this.goToCustomerPageToolStripMenuItem.Click += new EventHandler(this.goToCustomerPageToolStripMenuItem_Click);
            // 
            // toolsToolStripMenuItem
            // 
            this.toolsToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.settingsToolStripMenuItem,
                this.save3DRenderingToolStripMenuItem,
                this.print3DRenderingToolStripMenuItem,
                this.duplicateJobToolStripMenuItem,
                this.duplicateJobForSameCustomerToolStripMenuItem,
                this.duplicateJobForNewCustomerToolStripMenuItem});
            this.toolsToolStripMenuItem.Image = ALTENOR.Properties.Resources.Tools16;
            this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
            this.toolsToolStripMenuItem.Size = new Size(60, 20);
            this.toolsToolStripMenuItem.Text = "&Tools";
            // 
            // settingsToolStripMenuItem
            // 
            this.settingsToolStripMenuItem.Name = "settingsToolStripMenuItem";
            this.settingsToolStripMenuItem.Size = new Size(228, 22);
            this.settingsToolStripMenuItem.Text = "Settings";
            this.settingsToolStripMenuItem.Click += new EventHandler(this.settingsToolStripMenuItem_Click);
            // 
            // save3DRenderingToolStripMenuItem
            // 
            this.save3DRenderingToolStripMenuItem.Name = "save3DRenderingToolStripMenuItem";
            this.save3DRenderingToolStripMenuItem.Size = new Size(228, 22);
            this.save3DRenderingToolStripMenuItem.Text = "Save 3D rendering";
            this.save3DRenderingToolStripMenuItem.Click += new EventHandler(this.save3DRenderingToolStripMenuItem_Click);
            // 
            // print3DRenderingToolStripMenuItem
            // 
            this.print3DRenderingToolStripMenuItem.Name = "print3DRenderingToolStripMenuItem";
            this.print3DRenderingToolStripMenuItem.Size = new Size(228, 22);
            this.print3DRenderingToolStripMenuItem.Text = "Print 3D rendering";
            this.print3DRenderingToolStripMenuItem.Click += new EventHandler(this.print3DRenderingToolStripMenuItem_Click);
            // 
            // duplicateJobToolStripMenuItem
            // 
            this.duplicateJobToolStripMenuItem.Name = "duplicateJobToolStripMenuItem";
            this.duplicateJobToolStripMenuItem.Size = new Size(228, 22);
            this.duplicateJobToolStripMenuItem.Text = "Duplicate job";
            this.duplicateJobToolStripMenuItem.Click += new EventHandler(this.duplicateJobForSameCustomerToolStripMenuItem_Click);
            // 
            // duplicateJobForSameCustomerToolStripMenuItem
            // 
            this.duplicateJobForSameCustomerToolStripMenuItem.Name = "duplicateJobForSameCustomerToolStripMenuItem";
            this.duplicateJobForSameCustomerToolStripMenuItem.Size = new Size(228, 22);
            this.duplicateJobForSameCustomerToolStripMenuItem.Text = "Duplicate job for same customer";
            this.duplicateJobForSameCustomerToolStripMenuItem.Click += new EventHandler(this.duplicateJobForSameCustomerToolStripMenuItem_Click);
            // 
            // duplicateJobForNewCustomerToolStripMenuItem
            // 
            this.duplicateJobForNewCustomerToolStripMenuItem.Name = "duplicateJobForNewCustomerToolStripMenuItem";
            this.duplicateJobForNewCustomerToolStripMenuItem.Size = new Size(228, 22);
            this.duplicateJobForNewCustomerToolStripMenuItem.Text = "Duplicate job for new customer";
            this.duplicateJobForNewCustomerToolStripMenuItem.Click += new EventHandler(this.duplicateJobForNewCustomerToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.helpToolStripMenuItem1});
            this.helpToolStripMenuItem.Image = ALTENOR.Properties.Resources.Help16;
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new Size(56, 20);
            this.helpToolStripMenuItem.Text = "&Help";
            // 
            // helpToolStripMenuItem1
            // 
            this.helpToolStripMenuItem1.Image = ALTENOR.Properties.Resources.Help16;
            this.helpToolStripMenuItem1.Name = "helpToolStripMenuItem1";
            this.helpToolStripMenuItem1.Size = new Size(95, 22);
            this.helpToolStripMenuItem1.Text = "&Help";
            this.helpToolStripMenuItem1.Click += new EventHandler(this.helpToolStripMenuItem_Click);
            // 
            // MainForm
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(1016, 701);
            this.Controls.Add(this.toolStripContainer);
            this.Font = new Font("Tahoma", 11F, FontStyle.Regular, GraphicsUnit.Pixel);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip;
            this.Name = "MainForm";
            this.Text = "ICON Quote System";
            this.ResizeEnd += new EventHandler(this.MainForm_ResizeEnd);
            this.Resize += new EventHandler(this.MainForm_Resize);
            this.toolStripContainer.BottomToolStripPanel.ResumeLayout(false);
            this.toolStripContainer.BottomToolStripPanel.PerformLayout();
            this.toolStripContainer.ContentPanel.ResumeLayout(false);
            this.toolStripContainer.TopToolStripPanel.ResumeLayout(false);
            this.toolStripContainer.TopToolStripPanel.PerformLayout();
            this.toolStripContainer.ResumeLayout(false);
            this.toolStripContainer.PerformLayout();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
	}
}
