/*
 * Starts the application the way Program.Main does and checks what a fresh window and the login
 * leave behind. Start logs in through SessionUtil.Login while a LoginDriver is alive, fetches the
 * user's server data with the new session and shows a MainForm. TabTests and ViewTests call Start
 * too, so each of their tests gets its own logged-in window. The login test works on the current
 * user's registry key SOFTWARE\DORVERIO and calls the private Program.Login by reflection, reading
 * its results back from the argument array. Its steps depend on order: the first login stores
 * values that the second one shows and then removes.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ALTENOR.Client;
using ALTENOR.Data;
using ALTENOR.Data.Business;
using ALTENOR.Presentation;
using ALTENOR.Security;
using Microsoft.Win32;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace ALTENOR.Tests
{
    public class StartTests
    {
        /// <summary>Logs in through the login window and opens the main window as Program.Main does.</summary>
        internal static MainForm Start(string userName, string password)
        {
            // dealerCode and shownUserName go in by ref, so Login can replace them with what the
            // window ended with; both are passed on into the UserLogin below.
            IBusinessServer server = ServiceFactory.GetBusinessServer();
            string dealerCode = "DEMO";
            string shownUserName = null;
            byte[] sessionId;
            DateTime expiration;
            bool rememberLogin;
            // The driver is created just before Login and disposed right after it, so it spans
            // only that call.
            using (new LoginDriver(userName, password, false))
            {
                SessionUtil.Login(server, ref dealerCode, ref shownUserName, false, null, true, out sessionId, out expiration, out rememberLogin);
            }
            // A null session means no login took place, and nothing after this could work, so the
            // test stops here.
            Assert.NotNull(sessionId);
            Person principal;
            ServerData serverData;
            UserServerData userServerData;
            // The principal and both server data objects belong to this session and go straight
            // into the MainForm constructor.
            ServiceFactory.GetBusinessServer().GetUserServerData(sessionId, out principal, out serverData, out userServerData);
            MainForm form = new MainForm(null, null, true, new DorverioPlugin(), null, null, principal,
                new UserLogin(dealerCode, shownUserName), new SessionKey(sessionId, expiration), serverData, userServerData);
            // Show only queues the window's load and layout messages; DoEvents runs them, so the
            // caller gets a form whose tabs and status bar are already filled.
            form.Show();
            Application.DoEvents();
            return form;
        }

        [Fact]
        public void StartOpensTheMainWindowWithANewDefaultJob()
        {
            using (MainForm form = Start("sales", "sales"))
            {
                // A new job has no number yet, and the title gives the default 30 by 40 foot
                // building with 10-foot eaves on both sides and a 3:12 roof.
                Assert.Equal("Quote #Unassigned - 30' x 40' x 10'/10'  3:12 - DORVERIO", form.Text);
                Building building = LoginDriver.Field<JobPresentation>(form, "jobPresentation").SelectedBuilding;
                Assert.Equal(4, building.Walls.Length);
                Assert.All(building.Walls, wall => Assert.True(wall.Bays.Count >= 2));

                // Every tab that the constructor docks is there and can be selected.
                DockPanel dockPanel = LoginDriver.Field<DockPanel>(form, "dockPanel");
                // In a WinForms Text, && stands for one literal ampersand, so this tab reads "Bays
                // & openings" on screen.
                string[] expected = { "Customer", "Site", "Job", "Building", "Options", "Openings", "Colors", "Accessories",
                    "Bays && openings", "Canopies", "3D view", "Elevation" };
                DockContent[] contents = dockPanel.Contents.Cast<DockContent>().ToArray();
                // Both lists are sorted because Contents follows docking order and only the set of
                // titles matters here.
                Assert.Equal(expected.OrderBy(t => t), contents.Select(c => c.Text).OrderBy(t => t));
                foreach (DockContent content in contents)
                {
                    // Each tab is activated and the queued messages run before its pane is asked
                    // for its active content.
                    content.Activate();
                    Application.DoEvents();
                    Assert.Same(content, content.Pane.ActiveContent);
                }

                Assert.Equal("1", LoginDriver.Field<ToolStripStatusLabel>(form, "jobRevisionStatusLabel").Text);
                Assert.Equal("Open", LoginDriver.Field<ToolStripStatusLabel>(form, "jobStatusStatusLabel").Text);
                Assert.Equal("Sam Sales", LoginDriver.Field<ToolStripStatusLabel>(form, "userStatusLabel").Text);
                Assert.Equal("Sam Sales (555-0123 Ext. 12)", LoginDriver.Field<ToolStripStatusLabel>(form, "salesPersonStatusLabel").Text);
                Assert.Equal("Demo Steel Buildings", LoginDriver.Field<ToolStripStatusLabel>(form, "dealerStatusLabel").Text);
                Assert.Equal("Wireframe (GDI+)", LoginDriver.Field<ToolStripDropDownButton>(form, "renderingTypeToolStripDropDownButton1").Text);
                // The sales user gets the recent jobs menu but not the single duplicate item.
                Assert.True(LoginDriver.Field<ToolStripMenuItem>(form, "recentJobsToolStripMenuItem").Available);
                Assert.False(LoginDriver.Field<ToolStripMenuItem>(form, "duplicateJobToolStripMenuItem").Available);
            }
        }

        [Fact]
        public void CustomerUserGetsNoRecentMenuAndOneDuplicateItem()
        {
            using (MainForm form = Start("customer", "customer"))
            {
                // A customer user gets the reverse: no recent jobs, the single duplicate item and
                // neither duplicate variant; the "&" in "&My Quotes" marks the access key.
                Assert.False(LoginDriver.Field<ToolStripMenuItem>(form, "recentJobsToolStripMenuItem").Available);
                Assert.True(LoginDriver.Field<ToolStripMenuItem>(form, "duplicateJobToolStripMenuItem").Available);
                Assert.False(LoginDriver.Field<ToolStripMenuItem>(form, "duplicateJobForSameCustomerToolStripMenuItem").Available);
                Assert.False(LoginDriver.Field<ToolStripMenuItem>(form, "duplicateJobForNewCustomerToolStripMenuItem").Available);
                Assert.Equal("&My Quotes", LoginDriver.Field<ToolStripMenuItem>(form, "myJobsToolStripMenuItem").Text);
            }
        }

        private static object[] ProgramLogin()
        {
            // Program.Login is private and static; Invoke writes its ref and out results back into
            // the array, so the array serves as its outputs, and slot 2 is what the tests treat as
            // the session.
            MethodInfo login = typeof(MainForm).Assembly.GetType("ALTENOR.Program").GetMethod("Login", BindingFlags.Static | BindingFlags.NonPublic);
            object[] arguments = new object[4];
            login.Invoke(null, arguments);
            return arguments;
        }

        private static string Stored(string name)
        {
            // Reads one value of SOFTWARE\DORVERIO for the current user and decrypts it with
            // CryptoCore; a missing value gives null.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\DORVERIO"))
            {
                string value = (string)key.GetValue(name);
                return value == null ? null : new string(new CryptoCore().DecryptString(value));
            }
        }

        [Fact]
        public void LoginRemembersOrForgetsTheUserAsAsked()
        {
            // Starts from an emptied key that holds only "jiw" with an unencrypted value, so the
            // first login is checked for removing it.
            using (RegistryKey software = Registry.CurrentUser.CreateSubKey("SOFTWARE"))
            {
                software.DeleteSubKeyTree("DORVERIO", false);
                software.CreateSubKey("DORVERIO").SetValue("jiw", "stale");
            }

            // A first start shows the configured dealer code and nothing else.
            LoginDriver driver = new LoginDriver("sales", "sales", true);
            using (driver)
            {
                // After a login with true as the driver's third argument, rtg, asl and tgb must
                // decrypt to the dealer code, the user name and "True".
                Assert.NotNull(ProgramLogin()[2]);
            }
            // On this first start the window showed only the configured dealer code: an empty user
            // name and an unticked box.
            Assert.Equal("DEMO", driver.ShownDealerCode);
            Assert.Equal("", driver.ShownUserName);
            Assert.False(driver.ShownRemember);
            Assert.Equal("DEMO", Stored("rtg"));
            Assert.Equal("sales", Stored("asl"));
            Assert.Equal("True", Stored("tgb"));
            Assert.Null(Stored("jiw"));

            // The next start fills the window with the remembered values; unticking forgets them.
            driver = new LoginDriver("sales", "sales", false);
            using (driver)
            {
                Assert.NotNull(ProgramLogin()[2]);
            }
            // The second start shows the stored user name with the box ticked, and after a login
            // with false as third argument all three values are gone.
            Assert.Equal("sales", driver.ShownUserName);
            Assert.True(driver.ShownRemember);
            Assert.Null(Stored("rtg"));
            Assert.Null(Stored("asl"));
            Assert.Null(Stored("tgb"));

            // Cancel opens no session, so Main shows no window.
            using (new LoginDriver(null, null, false, true))
            {
                Assert.Null(ProgramLogin()[2]);
            }
        }
    }
}
