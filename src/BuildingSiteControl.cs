using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ALTENOR.Client;
using ALTENOR.Data;
using ALTENOR.Data.Business;
using ALTENOR.Forms;
using ALTENOR.Presentation;
using ALTENOR.Validation;

namespace ALTENOR {
	/// <summary>
	/// The "Site" tab: where the building goes up. The site is either the customer (the same
	/// object, as MainForm's reference comparisons expect) or a site person of its own. The site
	/// zip code is looked up on the server whenever it changes, and the result is kept on the job.
	/// </summary>
	public class BuildingSiteControl : UserControl {
		private JobPresentation jobPresentation;
		private IBusinessServer businessServer;
		private Job job;
		// The site zip code that the zip code data on the job belongs to, so the server is asked
		// only when the code really changed.
		private string lookedUpZipCode;
		// Set while the check box is set from the job, so that is not taken for a user choice.
		private bool updating;

		/// <remarks>
		/// The server data (lead sources) is not shown on this plain tab.
		/// </remarks>
		public BuildingSiteControl(JobPresentation jobPresentation, IBusinessServer businessServer, ServerData serverData) {
			this.InitializeComponent();

			this.jobPresentation = jobPresentation;
			this.businessServer = businessServer;
			this.SetJob();

			this.jobPresentation.JobInstanceChanged += delegate { this.SetJob(); };
			this.jobPresentation.ReadOnlyChanged += delegate { this.EnableControlsIfAppropriate(); };
			// The customer tab edits the site person too while the customer is the site person, and
			// any edit reaches the job's Modified event. Mono's BindingSource does not hear the
			// item's XxxChanged events as .NET's does, so the boxes are read again.
			this.jobPresentation.Modified += delegate {
				this.sitePersonBindingSource.ResetBindings(false);
				this.addressBindingSource.ResetBindings(false);
				this.UpdateSiteZipCodeData();
			};
		}

		public void FocusOnControl(ValidationError error) {
			Control control = this.firstNameTextBox;
			if (error.ErrorCode == ValidationErrorCode.NotYetServiceableZipCode) {
				control = this.zipCodeTextBox;
			}
			control.Select();
			control.Focus();
		}

		private void SetJob() {
			if (this.job != null) {
				this.job.CustomerChanged -= new EventHandler(job_PersonChanged);
				this.job.SitePersonChanged -= new EventHandler(job_PersonChanged);
			}
			this.job = this.jobPresentation.Job;
			this.job.CustomerChanged += new EventHandler(job_PersonChanged);
			this.job.SitePersonChanged += new EventHandler(job_PersonChanged);

			// The zip code data saved with the job is trusted; without any, the code is looked up.
			this.lookedUpZipCode = null;
			if (this.job.SiteZipCodeData != null) {
				this.lookedUpZipCode = this.job.SitePerson.Address.ZipCode;
			}
			this.SetupDataBindings();
		}

		private void SetupDataBindings() {
			this.updating = true;
			this.sameAsCustomerCheckBox.Checked = (this.job.SitePerson == this.job.Customer);
			this.updating = false;

			FormUtil.SetDataSource(this.sitePersonBindingSource, this.job.SitePerson);
			FormUtil.SetDataSource(this.addressBindingSource, this.job.SitePerson.Address);
			this.EnableControlsIfAppropriate();
			this.UpdateSiteZipCodeData();
		}

		/// <summary>
		/// Looks the site zip code up on the server when it differs from the one last looked up,
		/// and hands the result (null for a code the server does not know) to the job.
		/// </summary>
		private void UpdateSiteZipCodeData() {
			string code = this.job.SitePerson.Address.ZipCode;
			if (code != this.lookedUpZipCode) {
				// Set first: handing the data to the job raises Modified, which comes back here.
				this.lookedUpZipCode = code;
				ZipCode zipCodeData = null;
				if (!string.IsNullOrEmpty(code)) {
					SessionUtil.PerformServerCall(this.jobPresentation, this.businessServer, delegate {
						zipCodeData = this.businessServer.GetZipCode(code);
					});
				}
				this.job.SetSiteZipCodeData(zipCodeData, false, true);
			}
			this.UpdateZipCodeInfoLabel();
		}

		private void UpdateZipCodeInfoLabel() {
			ZipCode zipCodeData = this.job.SiteZipCodeData;
			if (string.IsNullOrEmpty(this.job.SitePerson.Address.ZipCode)) {
				this.zipCodeInfoLabel.Text = "";
			} else if (zipCodeData == null) {
				this.zipCodeInfoLabel.Text = "Unknown zip code";
			} else {
				this.zipCodeInfoLabel.Text = zipCodeData.City + ", " + zipCodeData.State;
				if (!zipCodeData.Serviceable) {
					this.zipCodeInfoLabel.Text += " (not yet serviceable)";
				}
			}
		}

		private void EnableControlsIfAppropriate() {
			bool readOnlyMode = this.jobPresentation.IsJobReadOnly();
			this.sameAsCustomerCheckBox.Enabled = !readOnlyMode;
			// The customer's own fields are edited on the customer tab.
			foreach (Control control in this.Controls) {
				if (control is TextBox) {
					((TextBox)control).ReadOnly = readOnlyMode || this.sameAsCustomerCheckBox.Checked;
				}
			}
		}

		private void sameAsCustomerCheckBox_CheckedChanged(object sender, EventArgs e) {
			if (!this.updating) {
				if (this.sameAsCustomerCheckBox.Checked) {
					this.job.SitePerson = this.job.Customer;
				} else {
					// A site of its own starts with a blank site person.
					this.job.SitePerson = new Person();
				}
				// Rebinds here as well in case the job raised no SitePersonChanged for it.
				this.SetupDataBindings();
			}
		}

		private void job_PersonChanged(object sender, EventArgs e) {
			this.SetupDataBindings();
		}

		#region Autogenerated code
		private IContainer components;
		private CheckBox sameAsCustomerCheckBox;
		private TextBox firstNameTextBox;
		private TextBox zipCodeTextBox;
		private Label zipCodeInfoLabel;
		private BindingSource sitePersonBindingSource;
		private BindingSource addressBindingSource;

		protected override void Dispose(bool disposing) {
			if (disposing && (this.components != null)) {
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private T Add<T>(T control, int x, int y) where T : Control {
			control.Location = new Point(x, y);
			control.TabIndex = this.Controls.Count;
			this.Controls.Add(control);
			return control;
		}

		/// <summary>
		/// Adds a label and, beside it, a text box bound to the source's member; returns the box.
		/// </summary>
		private TextBox AddTextBox(string text, int y, BindingSource source, string member, int width) {
			Label label = this.Add(new Label(), 8, y + 3);
			label.AutoSize = true;
			label.Text = text;
			TextBox box = new TextBox();
			box.DataBindings.Add(new Binding("Text", source, member, true));
			box.Width = width;
			return this.Add(box, 90, y);
		}

		private void InitializeComponent() {
			this.components = new Container();
			this.sitePersonBindingSource = new BindingSource(this.components);
			this.addressBindingSource = new BindingSource(this.components);
			((ISupportInitialize)(this.sitePersonBindingSource)).BeginInit();
			((ISupportInitialize)(this.addressBindingSource)).BeginInit();
			this.SuspendLayout();
			this.sitePersonBindingSource.DataSource = typeof(Person);
			this.addressBindingSource.DataSource = typeof(Address);
			this.sameAsCustomerCheckBox = this.Add(new CheckBox(), 11, 8);
			this.sameAsCustomerCheckBox.AutoSize = true;
			this.sameAsCustomerCheckBox.Text = "Site is same as customer";
			this.sameAsCustomerCheckBox.UseVisualStyleBackColor = true;
			this.sameAsCustomerCheckBox.CheckedChanged += new EventHandler(this.sameAsCustomerCheckBox_CheckedChanged);
			this.firstNameTextBox = this.AddTextBox("First name", 34, this.sitePersonBindingSource, "FirstName", 160);
			this.AddTextBox("Last name", 60, this.sitePersonBindingSource, "LastName", 160);
			this.AddTextBox("Phone", 86, this.sitePersonBindingSource, "Phone", 160);
			this.zipCodeTextBox = this.AddTextBox("Zip code", 112, this.addressBindingSource, "ZipCode", 80);
			this.zipCodeTextBox.Validated += delegate { this.UpdateSiteZipCodeData(); };
			this.zipCodeInfoLabel = this.Add(new Label(), 176, 115);
			this.zipCodeInfoLabel.AutoSize = true;
			this.zipCodeInfoLabel.ForeColor = Color.RoyalBlue;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Name = "BuildingSiteControl";
			this.Size = new Size(370, 142);
			((ISupportInitialize)(this.sitePersonBindingSource)).EndInit();
			((ISupportInitialize)(this.addressBindingSource)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
