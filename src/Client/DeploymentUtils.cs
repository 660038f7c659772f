using System.Diagnostics;

namespace ALTENOR.Client
{
    public static class DeploymentUtils
    {
        /// <summary>
        /// Switches to the deployment at the given address: opening it lets ClickOnce install
        /// the program from there. The caller exits afterwards.
        /// </summary>
        public static void ChangeToUrl(string newDeploymentUrl)
        {
            Process.Start(newDeploymentUrl);
        }
    }
}
