// Stand-in for ClickOnce's System.Deployment.Application.ApplicationDeployment (System.Deployment.dll).
// Mono's System.Deployment holds no types, so Program.CheckForShortcut would not load. The program
// is never network deployed here, so IsNetworkDeployed is false; only what Program calls is present.
using System;

namespace System.Deployment.Application
{
    public sealed class ApplicationDeployment
    {
        private ApplicationDeployment()
        {
        }

        /// <summary>False: the program was not installed by ClickOnce.</summary>
        public static bool IsNetworkDeployed
        {
            get { return false; }
        }

        /// <summary>
        /// Like ClickOnce, this throws when the program is not network deployed, which is
        /// always the case here.
        /// </summary>
        public static ApplicationDeployment CurrentDeployment
        {
            get { throw new InvalidOperationException("Application identity is not set: the application is not network deployed."); }
        }

        public bool IsFirstRun
        {
            get { return false; }
        }
    }
}
