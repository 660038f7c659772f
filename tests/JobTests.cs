/*
 * Drives the main window's job menus against the server from ServiceFactory, reaching private
 * handlers and fields by reflection and through the LoginDriver helpers. Each test starts a window
 * and runs a handler inside Answering. It then checks the window title, status labels and
 * JobPresentation state against jobs read back from the same server. Answering relies on a Windows
 * Forms timer that keeps ticking inside modal dialog loops: every 50 ms it hands the next visible
 * modal form on the test thread to the next step, and it cancels and counts any form no step
 * accepts. A handler that opens a second window on another thread is followed with OtherWindow and
 * shut with CloseOther, and that window is touched only through Invoke or BeginInvoke.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ALTENOR.Client;
using ALTENOR.Data;
using ALTENOR.Data.Business;
using ALTENOR.Forms;
using ALTENOR.Forms.Validation;
using ALTENOR.Presentation;
using ALTENOR.Query;
using ALTENOR.Security;
using ALTENOR.Validation;
using ALTENOR.Validation.Business;
using Xunit;
using static ALTENOR.Tests.LoginDriver;
using static ALTENOR.Validation.ValidationErrorCode;
using static ALTENOR.Validation.ValidationErrorLevel;

namespace ALTENOR.Tests
{
    /// <summary>The job's menus, with the stand-in server behind them.</summary>
    public class JobTests
    {
        /// <summary>
        /// Shared by every test in the class: it logs the administrator in, and the tests read and
        /// save jobs through it to set up cases and build expected values.
        /// </summary>
        private static readonly IBusinessServer Server = ServiceFactory.GetBusinessServer();

        /// <summary>As StartTests.Start; the administrator logs in at ROOT.</summary>
        private static MainForm Start(string user)
        {
            // Any user but admin goes through StartTests.Start with the name passed twice; admin
            // is logged in here at "ROOT", and the window is built from the returned session id,
            // expiration and server data.
            if (user != "admin")
            {
                return StartTests.Start(user, user);
            }
            DateTime expiration; Person principal; ServerData data; UserServerData userData;
            byte[] id = Server.Login("ROOT", user, user, out expiration);
            Server.GetUserServerData(id, out principal, out data, out userData);
            MainForm form = new MainForm(null, null, true, new DorverioPlugin(), null, null, principal, new UserLogin("ROOT", user), new SessionKey(id, expiration), data, userData);
            // Shown before returning, since the tests check Visible, read the title and call Close
            // on it.
            form.Show();
            return form;
        }

        /// <summary>
        /// Reads the window's private jobPresentation field; for a window on another thread the
        /// tests call it through that window's Invoke.
        /// </summary>
        private static JobPresentation Jp(MainForm form) => Field<JobPresentation>(form, "jobPresentation");

        /// <summary>
        /// Calls a private MainForm instance method by name with a null sender and EventArgs.Empty.
        /// A misspelt name makes GetMethod return null, so Invoke throws a NullReferenceException,
        /// and an exception inside the handler arrives wrapped in a TargetInvocationException.
        /// </summary>
        private static void Handler(MainForm form, string name) =>
            typeof(MainForm).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });

        private static Form[] OpenForms()
        {
            // Enumerating Application.OpenForms while a form opens or closes, on this or another
            // thread, can throw InvalidOperationException; the empty array makes that tick or poll
            // do nothing, and the next one tries again.
            try { return Application.OpenForms.Cast<Form>().ToArray(); } catch (InvalidOperationException) { return new Form[0]; }
        }

        /// <summary>
        /// Runs the handler while a timer answers its modal windows in turn; an unexpected one is cancelled
        /// and counted, so a fault fails the test instead of hanging it.
        /// </summary>
        private static void Answering(Action run, params Func<Form, bool>[] steps)
        {
            // Counts the steps answered plus the forms cancelled; the tick handler changes it, and
            // it is checked after run returns.
            int next = 0;
            // A Windows Forms timer ticks through the message loop of the thread that started it,
            // and a modal ShowDialog loop keeps pumping those messages, so ticks keep coming while
            // run is blocked in a dialog; leaving the using block disposes the timer and stops it.
            using (Timer timer = new Timer { Interval = 50 })
            {
                timer.Tick += delegate
                {
                    // Any stops at the first form that passes, so each tick handles at most one
                    // form. A form qualifies only when it is visible, modal, on this thread and
                    // not an IProgressBar. If steps remain and the next one accepts the form, that
                    // step is counted; otherwise the form's DialogResult becomes Cancel, which is
                    // nonzero, so the comparison is true and the cancelled form is counted too.
                    // Example: two steps plus one unexpected box leave next at 3, and the
                    // assertion below fails.
                    next += OpenForms().Any(f => f.Visible && f.Modal && !f.InvokeRequired && !(f is IProgressBar)
                        && (next < steps.Length && steps[next](f) || (f.DialogResult = DialogResult.Cancel) > 0)) ? 1 : 0;
                };
                timer.Start();
                // Runs on this thread and returns only when the handler does, after every dialog
                // it showed modally has closed.
                run();
            }
            // Holds only when every step matched a form and no extra form was cancelled; a step
            // that never saw its form leaves next short.
            Assert.Equal(steps.Length, next);
        }

        /// <summary>On Mono a message box is a form named by its caption.</summary>
        private static Func<Form, bool> Reply(string caption, DialogResult result) => f => f.Text == caption && (f.DialogResult = result) == result;

        /// <summary>
        /// Accepts only forms of type T: before fills the form's controls, the named button is
        /// clicked, and true tells Answering to count the step. A form of another type gets false
        /// and is then cancelled by Answering.
        /// </summary>
        private static Func<Form, bool> Press<T>(string button, Action<T> before = null) where T : Form
        {
            return f =>
            {
                if (!(f is T)) return false;
                before?.Invoke((T)f);
                Find<Button>(f, button).PerformClick();
                return true;
            };
        }

        /// <summary>The window the handler opened on its own thread, once shown.</summary>
        private static MainForm OtherWindow(MainForm form)
        {
            MainForm other = null;
            // Polls every 50 ms, up to 400 tries (about 20 seconds), for a visible MainForm other
            // than form whose handle exists and whose InvokeRequired is true, as for a window
            // created on another thread. After the last try it returns null, and the caller's
            // first use of it fails.
            for (int i = 0; i < 400 && other == null; i++, System.Threading.Thread.Sleep(50))
            {
                other = OpenForms().OfType<MainForm>().FirstOrDefault(f => f != form && f.IsHandleCreated && f.Visible && f.InvokeRequired);
            }
            return other;
        }

        /// <summary>Closes the other window on its thread, confirming any loss of changes.</summary>
        private static void CloseOther(MainForm other)
        {
            // Close must run on the thread that owns the window, so it is queued there. The loop
            // then waits up to about 20 seconds for disposal, and every 50 ms it answers any open
            // loss-of-changes box with OK on that box's own thread.
            other.BeginInvoke((MethodInvoker)other.Close);
            for (int i = 0; i < 400 && !other.IsDisposed; i++, System.Threading.Thread.Sleep(50))
            {
                Form box = OpenForms().FirstOrDefault(f => f.Text == "Confirm losing unsaved changes");
                box?.BeginInvoke((MethodInvoker)delegate { box.DialogResult = DialogResult.OK; });
            }
            // Fails the test if the window was not disposed within the wait.
            Assert.True(other.IsDisposed);
        }

        /// <summary>
        /// The smallest job the tests build: a blank customer who is also the site person (the same
        /// object), plus one default building from BuildingFactory.
        /// </summary>
        private static Job NewJob()
        {
            Job job = new Job { Customer = new Customer() };
            job.SitePerson = job.Customer;
            job.Buildings.Add(new JobBuilding(BuildingFactory.CreateDefaultBuilding()));
            return job;
        }

        [Fact]
        public void NewOpensASecondWindowOnItsOwnThread()
        {
            using (MainForm form = Start("sales"))
            {
                // The handler returns once the other window is started; OtherWindow then waits for
                // it to be shown.
                Handler(form, "newToolStripMenuItem_Click");
                MainForm other = OtherWindow(form);
                // The job is read on the other window's thread through Invoke; revision 1 with a
                // null job number is the new, unsaved job.
                Job job = (Job)other.Invoke((Func<Job>)(() => Jp(other).Job));
                Assert.Equal(new object[] { 1, null }, new object[] { job.Revision, job.JobNumber });
                CloseOther(other);
                // Closing the second window leaves this one open.
                Assert.True(form.Visible);
            }
        }

        /// <summary>
        /// Each case types a job number into the enter-number dialog. The steps list grows with the
        /// boxes the case expects, in the order they should appear: the dialog, then the
        /// no-building notice, then the failure box.
        /// </summary>
        [Theory]
        [InlineData("10001", 0)]
        [InlineData("10001", 1)] // not the latest (ValidEnd closed): read-only
        [InlineData("99999", 0)]
        [InlineData(null, 0)] // a saved job without a building
        [InlineData("10001", 0, "Nobody")] // an administrator's typed dealer: the job number alone
        public void OpenShowsTheJobInThisUnchangedWindow(string jobNumber, int revision, string dealerText = null)
        {
            // Only the typed-dealer case logs in as admin.
            using (MainForm form = Start(dealerText == null ? "sales" : "admin"))
            {
                JobPresentation jp = Jp(form);
                List<Func<Form, bool>> steps = new List<Func<Form, bool>> { Press<EnterBuildingIDForm>("okButton", d =>
                {
                    Find<TextBox>(d, "textBox").Text = jobNumber;
                    if (dealerText != null) // typed text that names no dealer leaves none selected
                    {
                        // Clearing the selection first leaves only the typed text in the dealer
                        // box.
                        Find<ComboBox>(d, "dealerCodeComboBox").SelectedIndex = -1;
                        Find<ComboBox>(d, "dealerCodeComboBox").Text = dealerText;
                    }
                    // Revision 0 ticks the latest-revision box and still puts 1 in the up-down
                    // through Math.Max; a positive revision unticks it and is entered as it is.
                    Find<CheckBox>(d, "openLatestRevisionCheckBox").Checked = revision == 0;
                    Find<NumericUpDown>(d, "revisionUpDown").Value = Math.Max(revision, 1);
                }) };
                if (jobNumber == null)
                {
                    // The job saved here has no building and takes its sales person from the
                    // window's current job. Its number comes from the saved copy the server
                    // returns, and opening it should show the notice first.
                    Job empty = NewJob();
                    empty.Buildings.Clear();
                    empty.SalesPerson = jp.Job.SalesPerson;
                    jobNumber = Server.SaveJob(jp.SessionId, empty).JobNumber;
                    steps.Add(Reply("Job has no defined building yet", DialogResult.OK));
                }
                // The expected job comes straight from the server under "DEMO": the latest
                // revision for 0, otherwise the revision asked for. Null means the window should
                // report that it cannot open the job.
                Job expected = revision == 0 ? Server.GetJobByJobNumber(jp.SessionId, "DEMO", jobNumber) : Server.GetJobByJobNumber(jp.SessionId, "DEMO", jobNumber, revision);
                if (expected == null)
                {
                    steps.Add(Reply("Unable to open job", DialogResult.OK));
                }
                Answering(() => Handler(form, "openBuildingToolStripMenuItem_Click"), steps.ToArray());
                // When nothing opens, the window keeps its unassigned new job; otherwise the title
                // starts with the job number followed by a space, so a longer number that begins
                // the same way cannot match.
                Assert.StartsWith(expected == null ? "Quote #Unassigned" : "Quote " + jobNumber + " ", form.Text);
                // The title mentions the missing building exactly when the opened job has none.
                Assert.Equal(expected != null && expected.Buildings.Count == 0, form.Text.Contains("no defined building"));
                if (expected != null)
                {
                    // Opening makes the stored job the previous revision and gives the window a
                    // fresh revision, one higher, to edit; only a revision asked for by number
                    // opens read-only.
                    Assert.Equal(expected.Id, jp.JobPreviousRevision.Id);
                    Assert.Equal(expected.Revision + 1, jp.Job.Revision);
                    Assert.Equal(revision > 0, jp.IsJobReadOnly());
                }
            }
        }

        [Fact]
        public void QuoteSavesPricesAndReloadsTheJobAsItsNextRevision()
        {
            using (MainForm form = Start("sales"))
            {
                JobPresentation jp = Jp(form);
                // Filled by the second step from the price window's final-price label; the
                // assignment sits inside the condition, so the step records the text and then
                // presses OK, and a null label text would make the step refuse the window.
                string finalPrice = null;
                // No customer name: an error, which does not stop the quote.
                Answering(() => Handler(form, "saveBuildingToolStripMenuItem_Click"),
                    Press<ValidationMessagesDialog>("okButton"),
                    f => f.Text.StartsWith("Prices of quote") && (finalPrice = Find<Label>(f, "finalPriceValueLabel").Text) != null
                        && Press<Form>("okButton")(f));
                // After the quote, the job just saved is the previous revision and the window
                // edits the next one.
                Job saved = jp.JobPreviousRevision;
                Assert.StartsWith("Quote " + saved.JobNumber + " ", form.Text);
                Assert.Equal(saved.Revision + 1, jp.Job.Revision);
                Assert.Equal(jp.Job.Revision.ToString(), Field<ToolStripStatusLabel>(form, "jobRevisionStatusLabel").Text);
                Assert.Equal("Quote pending review", Field<ToolStripStatusLabel>(form, "jobStatusStatusLabel").Text);
                Assert.False(jp.IsJobDirty() || jp.IsJobReadOnly());
                // The saved job must be the first of the user's recent items, looked up by the
                // private user field's LogicalId.
                Assert.Equal(saved.LogicalId, Server.GetRecentItemCollection(Field<Person>(form, "user").LogicalId)[0].ItemLogicalId);
                Assert.NotNull(jp.Drawing3D);
                // Dealer's outgoing, sales person's outgoing and incoming markup, each on the layer before.
                JobQuote quote = saved.JobQuote;
                Assert.Equal(new[] { 0.10, 0.08, 0.05 }, quote.JobPricesLayers.Select(l => l.JobMarkup.BuildingFraction));
                decimal building = quote.BuildingCost, doors = quote.DoorsCost;
                // Rebuilds each layer's price from the quote's costs. The building and doors
                // totals are each multiplied by one plus that layer's fraction and rounded to
                // cents, carrying on from the layer before, and the layer's price is their sum.
                // Example for the building part: 1000 becomes 1100.00, then 1188.00, then 1247.40.
                // Math.Round on decimals rounds halves to even.
                foreach (JobPrices layer in quote.JobPricesLayers)
                {
                    building = Math.Round(building * (decimal)(1 + layer.JobMarkup.BuildingFraction), 2);
                    doors = Math.Round(doors * (decimal)(1 + layer.JobMarkup.DoorsFraction), 2);
                    Assert.Equal(building + doors, layer.Price);
                }
                // The window shows the last layer's total, formatted by StringUtil.GetPriceString.
                Assert.Equal(StringUtil.GetPriceString(building + doors), finalPrice);
            }
        }

        [Theory]
        [InlineData("sales", "fatal")]
        [InlineData("sales", "status")]
        [InlineData("sales", "server")]
        [InlineData("customer", "conflict")]
        public void QuoteStopsOnFaultsAndSaysWhy(string user, string fault)
        {
            // Each case expects exactly one modal window, so any other, such as a validation list,
            // is cancelled and fails the count.
            using (MainForm form = Start(user))
            {
                JobPresentation jp = Jp(form);
                Job job = jp.Job;
                Func<Form, bool> answer;
                if (fault == "fatal")
                {
                    // An opening with no width, which the validator ranks as a fatal error; the
                    // messages dialog is cancelled, so the quote stops there.
                    job.Buildings[0].Building.FrontWall.Bays[1].FramedOpenings.Add(new FramedOpening { Offset = 1 });
                    answer = Press<ValidationMessagesDialog>("cancelButton");
                }
                else if (fault == "status")
                {
                    job.JobStatus = JobStatus.Error;
                    answer = Reply("Cannot quote job", DialogResult.OK);
                }
                else if (fault == "server")
                {
                    // A first name keeps the customer-name error and its messages dialog out of
                    // this case, so the only window expected is the server error after the private
                    // session key is replaced.
                    job.Customer.FirstName = "Ivy";
                    typeof(JobPresentation).GetField("sessionKey", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(jp, new SessionKey(new byte[16], DateTime.MaxValue));
                    answer = Reply("Server error", DialogResult.OK);
                }
                else
                {
                    // Someone else changes the customer first.
                    Job other = job.CreateNewRevision();
                    other.Customer.Phone = "555-0199";
                    Server.SaveJob(jp.SessionId, other);
                    // The customer form is expected when the quote runs, and it is accepted with
                    // OK.
                    answer = Press<CustomerInfoForm>("okButton");
                }
                Answering(() => Handler(form, "saveBuildingToolStripMenuItem_Click"), answer);
                // In every case nothing is saved from this window, so the job keeps its null
                // number.
                Assert.Null(jp.Job.JobNumber);
                if (fault == "conflict")
                {
                    // After the conflict the window holds the server's customer, phone included,
                    // and the site person is still the same object as the customer.
                    Assert.Equal("555-0199", jp.Job.Customer.Phone);
                    Assert.Same(jp.Job.Customer, jp.Job.SitePerson);
                }
            }
        }

        [Theory]
        [InlineData("sales", "10002", "Confirm unlock")]
        [InlineData("sales", "10003", "Cannot unlock job")] // booked in accounting
        [InlineData("admin", "10003", "Confirm unlock")]
        public void UnlockAsksOrIsRefused(string user, string jobNumber, string caption)
        {
            using (MainForm form = Start(user))
            {
                JobPresentation jp = Jp(form);
                Job sold = Server.GetJobByJobNumber(jp.SessionId, "DEMO", jobNumber);
                // The test then expects the presentation read before this call to be read-only,
                // with the unlock item available.
                form.OpenNewWindowInNewAppDomain(sold.CreateNewRevision(), sold, true);
                ToolStripMenuItem unlock = Field<ToolStripMenuItem>(form, "reopenForQuotingToolStripMenuItem");
                Assert.True(jp.IsJobReadOnly() && unlock.Available);
                int changes = 0;
                // Counts ReadOnlyChanged: one raise when the job unlocks, none when the unlock is
                // refused.
                jp.ReadOnlyChanged += delegate { changes++; };
                bool unlocked = caption == "Confirm unlock";
                // Yes confirms the unlock; the refusal box is dismissed with OK.
                Answering(unlock.PerformClick, Reply(caption, unlocked ? DialogResult.Yes : DialogResult.OK));
                // Unlocking puts the job back to pending review and drops both read-only and the
                // menu item; a refusal leaves the job sold and read-only.
                Assert.Equal(unlocked ? JobStatus.QuotePendingReview : JobStatus.Sold, jp.Job.JobStatus);
                Assert.Equal(unlocked ? 1 : 0, changes);
                Assert.Equal(!unlocked, jp.IsJobReadOnly());
                Assert.Equal(!unlocked, unlock.Available);
            }
        }

        /// <summary>
        /// An empty found means the search listed nothing and the window kept its unassigned job.
        /// </summary>
        [Theory]
        [InlineData("sales", "10001", "", null, "10001")]
        [InlineData("sales", "", "builder", null, "10003")]
        [InlineData("admin", "", "builder", "DEMO", "10003")]
        [InlineData("admin", "", "builder", "ROOT", "")]
        [InlineData("customer", "", "builder", null, "")] // sees only own jobs
        public void SearchFindsByItsCriteriaAndOpensThePick(string user, string jobNumber, string customerName, string dealerCode, string found)
        {
            using (MainForm form = Start(user))
            {
                string shown = null;
                // The same search window takes both steps: one tick types the criteria and clicks
                // Search, and a later tick, with the window still open, reads the results.
                Answering(() => Handler(form, "searchJobToolStripMenuItem_Click"),
                    Press<JobSearchForm>("searchButton", d =>
                    {
                        Find<TextBox>(d, "jobNumberTextBox").Text = jobNumber;
                        Find<TextBox>(d, "customerNameTextBox").Text = customerName;
                        ComboBox dealers = Find<ComboBox>(d, "dealerComboBox");
                        // Picks the dealer whose text ends in the code in parentheses. With no
                        // code the text sought is "()", which is expected to match nothing and
                        // leave the selection unchanged; SingleOrDefault would throw if two
                        // dealers matched.
                        dealers.SelectedItem = dealers.Items.Cast<object>().SingleOrDefault(i => i.ToString().EndsWith("(" + dealerCode + ")")) ?? dealers.SelectedItem;
                    }),
                    f =>
                    {
                        // Any other window is refused here and then cancelled by Answering.
                        ListView results = f is JobSearchForm ? Find<ListView>(f, "resultsListView") : null;
                        if (results == null) return false;
                        ListViewItem[] items = results.Items.Cast<ListViewItem>().ToArray();
                        // Records the listed job numbers, comma-joined, in list order.
                        shown = string.Join(",", items.Select(i => i.Text));
                        Array.ForEach(items, i => i.Selected = i == items[0]);
                        // Opens the first result with OK, or cancels when the list is empty.
                        Find<Button>(f, items.Length > 0 ? "okButton" : "cancelButton").PerformClick();
                        return true;
                    });

                Assert.Equal(found, shown);
                Assert.StartsWith(found == "" ? "Quote #Unassigned" : "Quote " + found + " ", form.Text);
            }
        }

        [Fact]
        public void SearchWhoseListsFailToLoadOnlySaysWhy()
        {
            using (MainForm form = Start("sales"))
            {
                // With the private session key replaced, the handler should show one box captioned
                // "Error" and no search window, since Answering would cancel and count any other
                // window.
                typeof(JobPresentation).GetField("sessionKey", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Jp(form), new SessionKey(new byte[16], DateTime.MaxValue));
                Answering(() => Handler(form, "searchJobToolStripMenuItem_Click"), Reply("Error", DialogResult.OK));
            }
        }

        [Theory]
        [InlineData("customer")]
        [InlineData("sales")] // a new customer: none
        public void MyQuotesListsTheCustomersOtherJobs(string user)
        {
            using (MainForm form = Start(user))
            {
                ToolStripMenuItem menu = Field<ToolStripMenuItem>(form, "myJobsToolStripMenuItem");
                // The drop-down's items are built when it opens, so the handler runs before they
                // are read.
                Handler(form, "myJobsToolStripMenuItem_DropDownOpening");
                ToolStripItem[] items = menu.DropDownItems.Cast<ToolStripItem>().ToArray();
                if (user == "sales")
                {
                    // A sales user sees the menu as customer quotes; with a new customer the list
                    // is the single "None" entry.
                    Assert.Equal("&Customer Quotes", menu.Text);
                    Assert.Equal("None", items.Single().Text);
                    return;
                }
                Assert.Equal("&My Quotes", menu.Text);
                // Each item's Tag is the JobSummary it opens; the item's text gives the number,
                // description, local creation date and time in short form, and status.
                ToolStripItem barn = items.Single(i => ((JobSummary)i.Tag).JobNumber == "10002");
                DateTime date = ((JobSummary)barn.Tag).CreateDate.ToLocalTime();
                Assert.Equal("10002 (Storage barn, A-gable, 30' x 40' x 10'/10' - 3 : 12, " + date.ToShortDateString() + " " + date.ToShortTimeString() + ", Sold)", barn.Text);
                // Clicking loads that job into this same window.
                barn.PerformClick();
                Assert.StartsWith("Quote 10002 ", form.Text);
            }
        }

        [Theory]
        [InlineData("sales", "Ada Builder - 10003")]
        [InlineData("admin", "None")]
        public void RecentListsTheUsersJobs(string user, string text)
        {
            using (MainForm form = Start(user))
            {
                Handler(form, "recentJobsToolStripMenuItem_DropDownOpening");
                ToolStripItem item = Field<ToolStripMenuItem>(form, "recentJobsToolStripMenuItem").DropDownItems.Cast<ToolStripItem>().First(i => i.Text == text);
                item.PerformClick();
                // The "None" entry has no Tag and leaves the unassigned job; any other entry opens
                // its job here.
                Assert.StartsWith(item.Tag == null ? "Quote #Unassigned" : "Quote 10003 ", form.Text);
            }
        }

        [Theory]
        [InlineData("customer", "duplicateJobToolStripMenuItem")]
        [InlineData("sales", "duplicateJobForSameCustomerToolStripMenuItem")]
        [InlineData("sales", "duplicateJobForNewCustomerToolStripMenuItem")]
        public void DuplicateOpensAnUnsavedCopyInANewWindow(string user, string item)
        {
            using (MainForm form = Start(user))
            {
                // Loads job 10001 into this window first, so each duplicate has a saved job to
                // copy.
                Job saved = Server.GetJobByJobNumber(Jp(form).SessionId, "DEMO", "10001");
                form.OpenNewWindowInNewAppDomain(saved.CreateNewRevision(), saved, true);
                // The copy opens in another window, found by OtherWindow.
                Field<ToolStripMenuItem>(form, item).PerformClick();
                MainForm other = OtherWindow(form);
                JobPresentation copy = (JobPresentation)other.Invoke((Func<JobPresentation>)(() => Jp(other)));
                Job job = copy.Job;
                // The copy is a fresh unsaved job: no previous revision, an empty number, revision
                // 0, open status, an empty logical id and no notes to the administrator, but the
                // same project name.
                Assert.Null(copy.JobPreviousRevision);
                Assert.Equal(new object[] { "", 0, JobStatus.Open, Guid.Empty, saved.ProjectName, null },
                    new object[] { job.JobNumber, job.Revision, job.JobStatus, job.LogicalId, job.ProjectName, job.NotesToAdmin });
                // Only the new-customer duplicate drops the customer's logical id; the others keep
                // the saved customer.
                Assert.Equal(item.Contains("New") ? Guid.Empty : saved.Customer.LogicalId, job.Customer.LogicalId);
                CloseOther(other);
            }
        }

        [Fact]
        public void ClosingAJobWithUnsavedChangesAsksFirst()
        {
            // Closing validates the text boxes, which write "" over the texts that were null: no change.
            MainForm unchanged = Start("sales");
            // With no steps, any box shown while closing the unchanged window would be cancelled
            // and fail the count.
            Answering(unchanged.Close);
            Assert.True(unchanged.IsDisposed);
            MainForm form = Start("sales");
            Jp(form).Job.ProjectName = "Changed";
            // Cancelling the confirmation keeps the changed window open; OK lets it close.
            Answering(form.Close, Reply("Confirm losing unsaved changes", DialogResult.Cancel));
            Assert.True(form.Visible);
            Answering(form.Close, Reply("Confirm losing unsaved changes", DialogResult.OK));
            Assert.True(form.IsDisposed);
        }

        [Theory]
        [InlineData(JobStatus.Open, false, true, false)]
        [InlineData(JobStatus.Sold, false, true, true)]
        [InlineData(JobStatus.Open, true, true, true)]
        [InlineData(JobStatus.Open, false, false, true)]
        public void ReadOnlyAndDirtyFollowTheJob(JobStatus status, bool locked, bool latest, bool readOnly)
        {
            Job saved = NewJob();
            JobPresentation jp = new JobPresentation(saved.CreateNewRevision(), saved, latest, null, null, null);
            int changes = 0;
            jp.ReadOnlyChanged += delegate { changes++; };
            jp.Job.Id = Guid.NewGuid();
            jp.Job.ValidEnd = DateTime.Now;
            jp.Job.JobStatus = status;
            jp.Job.Locked = locked;

            // Read-only is expected when the job is not open, is locked, or was not the latest
            // revision.
            Assert.Equal(readOnly, jp.IsJobReadOnly());
            // ReadOnlyChanged should fire once only when the job was the latest at construction.
            // Example: the fourth row (open, unlocked, not latest) is read-only and should raise
            // nothing.
            Assert.Equal(readOnly && latest ? 1 : 0, changes);
            // Revision, Id and ValidEnd alone make no change.
            Assert.Equal(status != JobStatus.Open || locked, jp.IsJobDirty());
        }

        [Theory]
        [InlineData("", null, null)]
        [InlineData("no customer name", CustomerNameEmpty, Error)]
        [InlineData("open end bay", LeftmostAndRightmostBayMayNotBeOpen, Error)]
        [InlineData("open wall", null, null)]
        [InlineData("opening without size", OpeningHasNoDimensions, FatalError)]
        [InlineData("opening in open bay", BayCannotBeOpenBecauseOfOpenings, Error)]
        [InlineData("opening at corner", OpeningTooCloseToLeftOrRightWall, Error)]
        [InlineData("zip not served", NotYetServiceableZipCode, Error)]
        public void ValidationFindsTheJobsProblems(string change, ValidationErrorCode? code, ValidationErrorLevel? level)
        {
            Job job = NewJob();
            job.Customer.FirstName = change == "no customer name" ? "" : "Val";
            Building building = job.Buildings[0].Building;
            // The change text steers the setup: "corner" picks the left wall's first bay, the
            // other "opening" cases the front wall's second bay, and the rest the front wall's
            // first bay. "open " with a trailing space opens that bay, which "opening" alone does
            // not.
            Bay bay = change.EndsWith("corner") ? building.LeftWall.Bays[0] : building.FrontWall.Bays[change.StartsWith("opening") ? 1 : 0];
            bay.IsOpen = change.Contains("open ");
            // "open wall" also opens the bay and then the whole front wall, and is expected to
            // pass.
            if (change == "open wall")
            {
                building.SetWallOpen(building.FrontWall, true);
            }
            if (change.StartsWith("opening"))
            {
                // Openings are 0.9 wide and 2.1 high, or 0 wide in the no-size case; the corner
                // case uses an offset of 0.1 instead of 1.
                bay.FramedOpenings.Add(new FramedOpening { Offset = change.EndsWith("corner") ? 0.1 : 1, Width = change.EndsWith("size") ? 0 : 0.9, Top = 2.1 });
            }
            List<ValidationError> errors = new List<ValidationError>();
            JobValidator.Validate(new ValidationContext(job, null), job, errors);
            if (change == "zip not served")
            {
                // The zip-code check runs apart from JobValidator, on the server's record for the
                // zip code this case looks up.
                errors.AddRange(FormValidateZipCode.Validate(Server.GetZipCode("99501"), null, Server));
            }

            // A case with no code expects no error at all; otherwise the given code and level must
            // be among the errors, and other errors may appear too.
            if (code == null)
            {
                Assert.Empty(errors);
            }
            else
            {
                Assert.Contains(errors, e => e.ErrorCode == code && e.Level == level);
            }
        }
    }
}
