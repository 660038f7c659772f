/*
 * Dialog that searches the server for jobs and lets the user pick one. The search button turns the
 * text boxes and combo choices into JobSearchParameters, runs the search through
 * SessionUtil.PerformServerCall, and fills the list view with one row per job, each row tagged
 * with its JobSummary. OK is enabled only while a row is selected, and SelectedJob and
 * SelectedJobRevision read that row back for the caller.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Windows.Forms;
using ALTENOR.Client;
using ALTENOR.Data;
using ALTENOR.Data.Business;
using ALTENOR.Forms;
using ALTENOR.Presentation;
using ALTENOR.Query;

namespace ALTENOR {
	/// <summary>
	/// Created once and shown again, so the criteria and the last results stay. Enter runs the search; OK opens the picked job.
	/// </summary>
	[ToolboxItem(false)]
	public class JobSearchForm : Form {
		private JobPresentation jobPresentation;
		private IBusinessServer businessServer;

		/// <summary>
		/// The lists are null for customer users, who then see neither the sales person nor the
		/// dealer choice.
		/// </summary>
		public JobSearchForm(JobPresentation jobPresentation, IBusinessServer businessServer, ServerData serverData, List<PersonSummary> salesPersons, List<CompanySummary> childCompanies) {
			// Must run first, because it creates the combo boxes and the list view used below.
			InitializeComponent();

			this.jobPresentation = jobPresentation;
			this.businessServer = businessServer;

			if(salesPersons != null) {
				// The first item carries a null value, which GetChosenValue returns and the search
				// treats as no filter.
				this.salesPersonComboBox.Items.Add(new Choice(null, AnyText));
				foreach(PersonSummary salesPerson in salesPersons) {
					this.salesPersonComboBox.Items.Add(new Choice(salesPerson, salesPerson.FullName));
				}
				this.salesPersonComboBox.SelectedIndex = 0;
			} else {
				this.salesPersonLabel.Visible = false;
				this.salesPersonComboBox.Visible = false;
			}

			if(childCompanies != null) {
				this.dealerComboBox.Items.Add(new Choice(null, AnyText));
				foreach(CompanySummary company in childCompanies) {
					this.dealerComboBox.Items.Add(new Choice(company, company.Name + " (" + company.Code + ")"));
				}
				this.dealerComboBox.SelectedIndex = 0;
			} else {
				this.dealerLabel.Visible = false;
				this.dealerComboBox.Visible = false;
			}

			// There are no results yet, so OK starts disabled.
			UpdateOkButton();
		}

		private const string AnyText = "(any)";

		public JobSummary SelectedJob {
			get {
				if(this.resultsListView.SelectedItems.Count == 0) {
					return null;
				}
				return (JobSummary)this.resultsListView.SelectedItems[0].Tag;
			}
		}

		/// <summary>
		/// The search lists only each job's latest revision, so this opens the job as it was found.
		/// </summary>
		public int SelectedJobRevision {
			// Valid only while a job is selected, as when OK is enabled; with no selection
			// SelectedJob is null and this throws.
			get { return SelectedJob.Revision; }
		}

		private void searchButton_Click(object sender, EventArgs e) {
			// Empty criteria are left unset (null), so they filter nothing.
			JobSearchParameters parameters = new JobSearchParameters();
			parameters.JobNumber = GetCriterion(this.jobNumberTextBox.Text);
			parameters.CustomerName = GetCriterion(this.customerNameTextBox.Text);
			// The as cast turns the "(any)" choice, with its null value, into no filter.
			PersonSummary salesPerson = GetChosenValue(this.salesPersonComboBox) as PersonSummary;
			if(salesPerson != null) {
				parameters.SalesPersonLogicalId = salesPerson.LogicalId;
			}
			CompanySummary dealer = GetChosenValue(this.dealerComboBox) as CompanySummary;
			if(dealer != null) {
				parameters.DealerCode = dealer.Code;
			}

			List<JobSummary> jobs = null;
			try {
				// The finally block restores the cursor after success and after both handled
				// errors.
				Cursor = Cursors.WaitCursor;
				SessionUtil.PerformServerCall(this.jobPresentation, this.businessServer, delegate {
					jobs = this.businessServer.SearchJobs(this.jobPresentation.SessionId, parameters);
				});
			} catch(ServerException ex) {
				FormUtil.ShowServerExceptionInfo(ex, this.jobPresentation);
				// Returning here leaves the previous results on screen.
				return;
			} catch(WebException ex) {
				FormUtil.ShowWebExceptionInfo(ex);
				return;
			} finally {
				Cursor = Cursors.Default;
			}

			// ShowResults also accepts null and then shows an empty list.
			ShowResults(jobs);
		}

		private static string GetCriterion(string text) {
			// Example: "  42 " becomes "42", and blank text becomes null.
			string criterion = text.Trim();
			return criterion.Length == 0 ? null : criterion;
		}

		private static object GetChosenValue(ComboBox comboBox) {
			// Null when nothing is selected or the item is not a Choice.
			Choice choice = comboBox.SelectedItem as Choice;
			return choice == null ? null : choice.Value;
		}

		private void ShowResults(List<JobSummary> jobs) {
			// BeginUpdate and EndUpdate keep the list from redrawing for every added row.
			this.resultsListView.BeginUpdate();
			this.resultsListView.Items.Clear();
			if(jobs != null) {
				foreach(JobSummary job in jobs) {
					ListViewItem item = new ListViewItem(job.JobNumber ?? string.Empty);
					item.SubItems.Add(job.ProjectName ?? string.Empty);
					item.SubItems.Add(job.CustomerName ?? string.Empty);
					item.SubItems.Add(job.Revision.ToString());
					item.SubItems.Add(StringUtil.GetEnumDescription(job.JobStatus));
					// The server stores the date in UTC.
					item.SubItems.Add(job.CreateDate.ToLocalTime().ToShortDateString());
					// SelectedJob reads this summary back from the row.
					item.Tag = job;
					this.resultsListView.Items.Add(item);
				}
			}
			this.resultsListView.EndUpdate();

			int count = this.resultsListView.Items.Count;
			// Example: 0 gives "No jobs found.", 1 gives "1 job found." and 7 gives "7 jobs
			// found.".
			this.resultCountLabel.Text = count == 0 ? "No jobs found." : (count == 1 ? "1 job found." : count + " jobs found.");
			// Clearing the rows also drops the selection, so OK stays disabled until a row is
			// picked.
			UpdateOkButton();
		}

		private void UpdateOkButton() {
			this.okButton.Enabled = this.resultsListView.SelectedItems.Count > 0;
		}

		private void resultsListView_SelectedIndexChanged(object sender, EventArgs e) {
			UpdateOkButton();
		}

		private void resultsListView_DoubleClick(object sender, EventArgs e) {
			// A double click on a row opens it, as OK does.
			if(this.resultsListView.SelectedItems.Count > 0) {
				// Setting DialogResult on a modal form closes it with OK.
				this.DialogResult = DialogResult.OK;
			}
		}

		#region Autogenerated code
		private TextBox jobNumberTextBox;
		private TextBox customerNameTextBox;
		private Label salesPersonLabel;
		private ComboBox salesPersonComboBox;
		private Label dealerLabel;
		private ComboBox dealerComboBox;
		private ListView resultsListView;
		private Label resultCountLabel;
		private Button okButton;

		private void InitializeComponent() {
			Label jobNumberLabel = DialogLayout.AutoLabel("jobNumberLabel", 12, 15, 63, 0, "Job number");
			this.jobNumberTextBox = DialogLayout.Place(new TextBox(), "jobNumberTextBox", 100, 12, 180, 21, 1, null);
			Label customerNameLabel = DialogLayout.AutoLabel("customerNameLabel", 12, 42, 82, 2, "Customer name");
			this.customerNameTextBox = DialogLayout.Place(new TextBox(), "customerNameTextBox", 100, 39, 180, 21, 3, null);
			this.salesPersonLabel = DialogLayout.AutoLabel("salesPersonLabel", 300, 15, 67, 4, "Sales person");
			this.salesPersonComboBox = DialogLayout.DropDownList("salesPersonComboBox", 380, 12, 200, 5);
			this.dealerLabel = DialogLayout.AutoLabel("dealerLabel", 300, 42, 38, 6, "Dealer");
			this.dealerComboBox = DialogLayout.DropDownList("dealerComboBox", 380, 39, 200, 7);
			Button searchButton = DialogLayout.DialogButton("searchButton", "Search", DialogResult.None, 597, 10, 8);
			searchButton.Click += new EventHandler(this.searchButton_Click);
			this.resultsListView = new ListView();
			this.resultsListView.Columns.Add("Job number", 90);
			this.resultsListView.Columns.Add("Project", 160);
			this.resultsListView.Columns.Add("Customer", 150);
			this.resultsListView.Columns.Add("Rev.", 40);
			this.resultsListView.Columns.Add("Status", 120);
			this.resultsListView.Columns.Add("Date", 80);
			this.resultsListView.FullRowSelect = true;
			this.resultsListView.HideSelection = false;
			this.resultsListView.MultiSelect = false;
			DialogLayout.Place(this.resultsListView, "resultsListView", 12, 72, 660, 260, 9, null);
			this.resultsListView.UseCompatibleStateImageBehavior = false;
			this.resultsListView.View = View.Details;
			this.resultsListView.SelectedIndexChanged += new EventHandler(this.resultsListView_SelectedIndexChanged);
			this.resultsListView.DoubleClick += new EventHandler(this.resultsListView_DoubleClick);
			this.resultCountLabel = DialogLayout.AutoLabel("resultCountLabel", 12, 341, 0, 10, null);
			this.okButton = DialogLayout.DialogButton("okButton", "Ok", DialogResult.OK, 516, 337, 12);
			Button cancelButton = DialogLayout.DialogButton("cancelButton", "Cancel", DialogResult.Cancel, 597, 337, 13);
			this.SuspendLayout();
			DialogLayout.Dialog(this, "JobSearchForm", "Search jobs", 684, 372, searchButton, cancelButton, cancelButton, this.okButton, this.resultCountLabel, this.resultsListView, searchButton,
				this.dealerComboBox, this.dealerLabel, this.salesPersonComboBox, this.salesPersonLabel, this.customerNameTextBox, customerNameLabel, this.jobNumberTextBox, jobNumberLabel);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
