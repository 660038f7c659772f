/*
 * Starts the desktop client. It first installs a handler for UI-thread exceptions, then either
 * hands over to a new deployment URL and exits, or copies a desktop shortcut on a first
 * network-deployed run and signs the user in. Login reads encrypted remembered values from the
 * current user's registry, runs the login through SessionUtil, and rewrites or removes those
 * values afterwards. With a session, Main fetches the principal and server data, loads two
 * optional plug-in assemblies by strong name and runs MainForm with all of it. A failed or
 * cancelled login, or a failed server call, ends Main without opening the main window.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Reflection;
using Microsoft.Win32;
using System.Configuration;
using System.Deployment.Application;
using System.IO;
using WeifenLuo.WinFormsUI.Docking;
using ALTENOR.Data;
using ALTENOR.Data.Business;
using ALTENOR.Forms;
using ALTENOR.Client;
using ALTENOR.Security;

namespace ALTENOR
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Exceptions on the UI thread reach this handler instead of ending the process,
            // because CatchException is set on the next line; that mode must be set before any
            // window is created.
            Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // When a new deployment URL is configured, the update starts and this process exits
            // before any login.
            if (CheckForNewDeploymentUrl())
            {
                Application.Exit();
                return;
            }

            CheckForShortcut();
            string dealerCode;
            string userName;
            byte[] sessionId;
            DateTime sessionExpirationTime;
            Login(out dealerCode, out userName, out sessionId, out sessionExpirationTime);
            // A null session id means no session was obtained, so Main returns and the application
            // ends.
            if (sessionId != null)
            {
                // services need to be retrieved after login!
                IBusinessServer bServer = ServiceFactory.GetBusinessServer();
                Person principal = null;
                ServerData serverData = null;
                UserServerData userServerData = null;
                try
                {
                    bServer.GetUserServerData(sessionId, out principal, out serverData, out userServerData);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(
                        "Error getting data from the server. Application will exit." + Environment.NewLine
                        + "Error details: " + ex.ToString(),
                        "Application startup error",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Returning here ends the application, because no message loop has started
                    // yet.
                    return;
                }
                IDorverioPlugin commonPlugin = new DorverioPlugin();
                // The plug-in assemblies are requested with exactly this executable's version, so
                // they must carry the same version number to load.
                string versionString = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                IDorverioPlugin internalPlugin = LoadPlugIn("DORVERIO.Internal, Version=" + versionString + ", Culture=neutral, PublicKeyToken=1917df1ec020fe04", "DORVERIO.Internal.DorverioPlugin");
                IDorverioPlugin dealerPlugin = LoadPlugIn("DORVERIO.Dealer, Version=" + versionString + ", Culture=neutral, PublicKeyToken=1917df1ec020fe04", "DORVERIO.Dealer.DorverioPlugin");
                // Either plug-in may be null when its assembly could not be loaded.
                Application.Run(new MainForm(null, null, true, commonPlugin, dealerPlugin, internalPlugin, principal,
                    new UserLogin(dealerCode, userName), new SessionKey(sessionId, sessionExpirationTime), serverData, userServerData));
            }
        }

        /// <summary>
        /// Returns true only when the newDeploymentUrl app setting is non-empty, after telling the
        /// user and calling DeploymentUtils.ChangeToUrl; the caller then exits.
        /// </summary>
        private static bool CheckForNewDeploymentUrl()
        {
            string newDeploymentUrl = ConfigurationManager.AppSettings["newDeploymentUrl"];
            if (!string.IsNullOrEmpty(newDeploymentUrl))
            {
                MessageBox.Show("A new version of DORVERIO is available. It will now be installed automatically." + Environment.NewLine +
                    "Press OK to begin.",
                    "DORVERIO Update",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information);
                DeploymentUtils.ChangeToUrl(newDeploymentUrl);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Fills the out values from a login. The dealer code comes first from the
        /// defaultDealerCode app setting, and a stored "rtg" value replaces it when present. Stored
        /// values are decrypted with CryptoCore, and "tgb" must decrypt to text that bool.Parse
        /// accepts, or this throws. SessionUtil may change dealerCode and userName through ref, and
        /// reports through rememberLogin whether to keep them.
        /// </summary>
        private static void Login(out string dealerCode, out string userName, out byte[] sessionId, out DateTime sessionExpirationTime)
        {
            // get application key
            RegistryKey swKey = Registry.CurrentUser.OpenSubKey("SOFTWARE", true);
            // Stays null when either the SOFTWARE or the DORVERIO subkey is missing; both are
            // opened writable for the updates after login.
            RegistryKey key = null;
            if (swKey != null)
            {
                key = swKey.OpenSubKey("DORVERIO", true);
            }
            dealerCode = null;
            userName = null;
            bool remember = false;
            string appDealerCode = ConfigurationManager.AppSettings["defaultDealerCode"];
            if (!string.IsNullOrEmpty(appDealerCode))
            {
                dealerCode = appDealerCode;
            }
            CryptoCore cryptoCore = new CryptoCore();
            if (key != null)
            {
                string storedDealerCode = (string)key.GetValue("rtg");
                if (storedDealerCode != null)
                {
                    dealerCode = new string(cryptoCore.DecryptString(storedDealerCode));
                }
                string storedUserName = (string)key.GetValue("asl");
                if (storedUserName != null)
                {
                    userName = new string(cryptoCore.DecryptString(storedUserName));
                }
                string storedRemember = (string)key.GetValue("tgb");
                if (storedRemember != null)
                {
                    remember = bool.Parse(new string(cryptoCore.DecryptString(storedRemember)));
                }
            }
            bool rememberLogin;
            // sessionId comes back null when the login did not yield a session.
            SessionUtil.Login(ServiceFactory.GetBusinessServer(), ref dealerCode, ref userName, remember, null, true, out sessionId, out sessionExpirationTime, out rememberLogin);
            if (sessionId != null)
            {
                // set remember to true so login info can be passed to the login window next time
                remember = true;
                // The DORVERIO subkey is created on the first successful login if it did not
                // exist.
                if (key == null)
                {
                    key = swKey.CreateSubKey("DORVERIO");
                }
                if (key != null)
                {
                    if (rememberLogin)
                    {
                        // Values are written encrypted, and "tgb" always stores True at this
                        // point.
                        key.SetValue("rtg", cryptoCore.EncryptString(dealerCode.ToCharArray()));
                        key.SetValue("asl", cryptoCore.EncryptString(userName.ToCharArray()));
                        key.SetValue("tgb", cryptoCore.EncryptString(remember.ToString().ToCharArray()));
                    }
                    else
                    {
                        // RegistryKey.DeleteValue throws ArgumentException when the value is
                        // absent, so each delete is tried on its own and a missing value is
                        // ignored.
                        try
                        {
                            key.DeleteValue("rtg");
                        }
                        catch (ArgumentException)
                        {
                        }
                        try
                        {
                            key.DeleteValue("asl");
                        }
                        catch (ArgumentException)
                        {
                        }
                        try
                        {
                            key.DeleteValue("tgb");
                        }
                        catch (ArgumentException)
                        {
                        }
                    }
                    try
                    {
                        // The "jiw" value is removed after every successful login, whether or not
                        // the login is remembered.
                        if (key.GetValue("jiw") != null)
                        {
                            key.DeleteValue("jiw");
                        }
                    }
                    catch (ArgumentException)
                    {
                    }
                }
            }
            // Both keys are closed on every path, including a failed login.
            if (key != null)
                key.Close();
            if (swKey != null)
                swKey.Close();
        }

        /// <summary>
        /// Creates a plug-in through the type's parameterless constructor. A failure to load the
        /// assembly is swallowed and yields null. Once the assembly loads, a missing type throws,
        /// because GetType is called with throwOnError set to true.
        /// </summary>
        private static IDorverioPlugin LoadPlugIn(string assemblyString, string typeString)
        {
            IDorverioPlugin plugin = null;
            Assembly assembly = null;
            try
            {
                assembly = Assembly.Load(assemblyString);
            }
            catch (Exception)
            {
            }
            if (assembly != null)
            {
                plugin = (IDorverioPlugin)assembly.GetType(typeString, true).GetConstructor(new Type[0]).Invoke(null);
            }
            return plugin;
        }

        private static void CheckForShortcut()
        {
            if (ApplicationDeployment.IsNetworkDeployed && ApplicationDeployment.CurrentDeployment.IsFirstRun) // adds DORVERIO shortcut on Desktop for clickonce installations
            {
                string productName = "DORVERIO";

                string shortcutName = "DORVERIO";

                // Copies the .appref-ms shortcut from the Start Menu's DORVERIO folder to the
                // desktop, overwriting any existing one; any copy failure is ignored.
                string desktopPath = string.Concat(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "\\", shortcutName, ".appref-ms");
                string shortcutPath = string.Concat(Environment.GetFolderPath(
                    Environment.SpecialFolder.Programs), "\\", productName, "\\", shortcutName, ".appref-ms");
                try
                {
                    File.Copy(shortcutPath, desktopPath, true);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Shows the full exception text, stack trace included, and returns, so the application
        /// keeps running after the error.
        /// </summary>
        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            MessageBox.Show("An error occurred: caught exception: " + e.Exception.ToString(), "An error occurred", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
