using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using ALTENOR.Data;
using ALTENOR.Data.Business;
using ALTENOR.Security;

namespace ALTENOR.Presentation
{
    /// <summary>
    /// One window's job with its session, user, selection and units; SetJob swaps the job so the controls follow without being rebuilt.
    /// </summary>
    public class JobPresentation : UnitConverterProvider
    {
        private Job job;
        private Job jobPreviousRevision;
        private bool isLatestRevision;
        private Person user;
        private UserLogin userLogin;
        private SessionKey sessionKey;
        private Side selectedBuildingSide = Side.Left;
        private UnitConverter distanceUnitConverter;
        private Bitmap drawing3D;

        // What the listeners were last told. The job raises only one Modified event for any
        // change, so each change is compared with these to raise just the events whose state
        // really changed.
        private Building lastSelectedBuilding;
        private MeasurementsSystem lastMeasurementsSystem;
        private bool lastReadOnly;
        private JobStatus lastJobStatus;
        private bool lastLocked;
        private bool lastHasJobCompanyVarOverrides;

        public event EventHandler Modified;
        public event EventHandler MeasurementsSystemChanged;
        public event EventHandler SelectedBuildingChanged;
        public event EventHandler SelectedBuildingSideChanged;
        public event JobChangedEventHandler JobInstanceChanged;
        /// <summary>
        /// Raised when the job's status or its lock changes.
        /// </summary>
        public event EventHandler JobStatusChanged;
        public event EventHandler ReadOnlyChanged;
        public event EventHandler JobCompanyVarOverridesChanged;

        /// <summary>
        /// jobPreviousRevision is the job as saved (null when never saved); an older revision (isLatestRevision false) stays read-only.
        /// </summary>
        public JobPresentation(Job job, Job jobPreviousRevision, bool isLatestRevision, Person user, UserLogin userLogin, SessionKey sessionKey)
        {
            this.user = user;
            this.userLogin = userLogin;
            this.sessionKey = sessionKey;
            this.job = job;
            this.jobPreviousRevision = jobPreviousRevision;
            this.isLatestRevision = isLatestRevision;
            AttachToJob(job);
            this.distanceUnitConverter = new UnitConverter(job.MeasurementsSystem);
            RememberState();
        }

        public JobPresentation(Job job, Job jobPreviousRevision, Person user, UserLogin userLogin, SessionKey sessionKey)
            : this(job, jobPreviousRevision, true, user, userLogin, sessionKey)
        {
        }

        #region Job

        public Job Job
        {
            get { return this.job; }
        }

        public Job JobPreviousRevision
        {
            get { return this.jobPreviousRevision; }
        }

        public void SetJob(Job job, Job jobPreviousRevision, bool isLatestRevision)
        {
            DetachFromJob(this.job);
            this.job = job;
            this.jobPreviousRevision = jobPreviousRevision;
            this.isLatestRevision = isLatestRevision;
            AttachToJob(job);
            // The converter is replaced before anyone hears of the new job, so the handlers of
            // JobInstanceChanged already show the new job's units.
            UpdateUnitConverter();

            OnJobInstanceChanged(new JobChangedEventArgs());
            RaiseStateChanges();
            OnModified(EventArgs.Empty);
        }

        /// <summary>
        /// A never saved job is always dirty. Revision, Id and ValidEnd are ignored: a new revision differs from its source in those alone.
        /// </summary>
        public bool IsJobDirty()
        {
            return this.jobPreviousRevision == null || !SerializeForComparison(this.job).SequenceEqual(SerializeForComparison(this.jobPreviousRevision));
        }

        // A copy is blanked, so the job's listeners never see its revision fields change.
        private static byte[] SerializeForComparison(Job job)
        {
            Job copy = CloneUtil.DeepCopy<Job>(job);
            copy.Revision = 0;
            copy.Id = Guid.Empty;
            copy.ValidEnd = DateTime.MinValue;
            using (MemoryStream stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, copy);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Unlocking a sold job sets it back to QuotePendingReview, which makes it editable again.
        /// </summary>
        public bool IsJobReadOnly()
        {
            return !this.isLatestRevision || this.job.JobStatus >= JobStatus.Sold || this.job.Locked;
        }

        /// <summary>
        /// The 3D picture taken at the last successful quote, for the prices dialog.
        /// </summary>
        public Bitmap Drawing3D
        {
            get { return this.drawing3D; }
            set { this.drawing3D = value; }
        }

        #endregion

        #region Session and user

        public SessionKey SessionKey
        {
            get { return this.sessionKey; }
        }

        public byte[] SessionId
        {
            get { return this.sessionKey.SessionId; }
        }

        public UserLogin UserLogin
        {
            get { return this.userLogin; }
        }

        /// <summary>
        /// A personnel's employer, or for a customer the employer of the customer's sales person.
        /// </summary>
        public CompanyT UserDealer
        {
            get
            {
                PersonnelT personnel = this.user as PersonnelT;
                if (personnel != null)
                {
                    return personnel.Employer;
                }
                Customer customer = this.user as Customer;
                if (customer != null && customer.SalesPerson != null)
                {
                    return customer.SalesPerson.Employer;
                }
                return null;
            }
        }

        #endregion

        #region Selection and units

        /// <summary>
        /// The job's first (main) building.
        /// </summary>
        public Building SelectedBuilding
        {
            get
            {
                if (this.job.Buildings.Count == 0)
                {
                    return null;
                }
                return this.job.Buildings[0].Building;
            }
        }

        /// <summary>
        /// Setting the same side again raises nothing, so a control that follows it can set it back without a loop.
        /// </summary>
        public Side SelectedBuildingSide
        {
            get { return this.selectedBuildingSide; }
            set
            {
                if (this.selectedBuildingSide != value)
                {
                    this.selectedBuildingSide = value;
                    OnSelectedBuildingSideChanged(EventArgs.Empty);
                }
            }
        }

        public UnitConverter DistanceUnitConverter
        {
            get { return this.distanceUnitConverter; }
        }

        #endregion

        #region Following the job

        private void AttachToJob(Job job)
        {
            job.Modified += new EventHandler(job_Modified);
        }

        private void DetachFromJob(Job job)
        {
            if (job != null)
            {
                job.Modified -= new EventHandler(job_Modified);
            }
        }

        private void job_Modified(object sender, EventArgs e)
        {
            UpdateUnitConverter();
            OnModified(EventArgs.Empty);
            RaiseStateChanges();
        }

        private void UpdateUnitConverter()
        {
            if (this.job.MeasurementsSystem != this.lastMeasurementsSystem)
            {
                this.distanceUnitConverter = new UnitConverter(this.job.MeasurementsSystem);
            }
        }

        private void RememberState()
        {
            this.lastSelectedBuilding = SelectedBuilding;
            this.lastMeasurementsSystem = this.job.MeasurementsSystem;
            this.lastReadOnly = IsJobReadOnly();
            this.lastJobStatus = this.job.JobStatus;
            this.lastLocked = this.job.Locked;
            this.lastHasJobCompanyVarOverrides = this.job.HasJobCompanyVarOverrides();
        }

        /// <summary>
        /// The state is remembered first, so a handler that changes the job again is compared with the new state.
        /// </summary>
        private void RaiseStateChanges()
        {
            bool selectedBuildingChanged = SelectedBuilding != this.lastSelectedBuilding;
            bool measurementsSystemChanged = this.job.MeasurementsSystem != this.lastMeasurementsSystem;
            bool readOnlyChanged = IsJobReadOnly() != this.lastReadOnly;
            bool jobStatusChanged = this.job.JobStatus != this.lastJobStatus || this.job.Locked != this.lastLocked;
            bool overridesChanged = this.job.HasJobCompanyVarOverrides() != this.lastHasJobCompanyVarOverrides;
            RememberState();

            if (selectedBuildingChanged)
            {
                OnSelectedBuildingChanged(EventArgs.Empty);
            }
            if (measurementsSystemChanged)
            {
                OnMeasurementsSystemChanged(EventArgs.Empty);
            }
            if (readOnlyChanged)
            {
                OnReadOnlyChanged(EventArgs.Empty);
            }
            if (jobStatusChanged)
            {
                OnJobStatusChanged(EventArgs.Empty);
            }
            if (overridesChanged)
            {
                OnJobCompanyVarOverridesChanged(EventArgs.Empty);
            }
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

        protected virtual void OnMeasurementsSystemChanged(EventArgs e)
        {
            if (MeasurementsSystemChanged != null)
            {
                MeasurementsSystemChanged(this, e);
            }
        }

        protected virtual void OnSelectedBuildingChanged(EventArgs e)
        {
            if (SelectedBuildingChanged != null)
            {
                SelectedBuildingChanged(this, e);
            }
        }

        protected virtual void OnSelectedBuildingSideChanged(EventArgs e)
        {
            if (SelectedBuildingSideChanged != null)
            {
                SelectedBuildingSideChanged(this, e);
            }
        }

        protected virtual void OnJobInstanceChanged(JobChangedEventArgs e)
        {
            if (JobInstanceChanged != null)
            {
                JobInstanceChanged(this, e);
            }
        }

        protected virtual void OnJobStatusChanged(EventArgs e)
        {
            if (JobStatusChanged != null)
            {
                JobStatusChanged(this, e);
            }
        }

        protected virtual void OnReadOnlyChanged(EventArgs e)
        {
            if (ReadOnlyChanged != null)
            {
                ReadOnlyChanged(this, e);
            }
        }

        protected virtual void OnJobCompanyVarOverridesChanged(EventArgs e)
        {
            if (JobCompanyVarOverridesChanged != null)
            {
                JobCompanyVarOverridesChanged(this, e);
            }
        }

        #endregion
    }
}
