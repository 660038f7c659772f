using System;
using System.Windows.Forms;
using ALTENOR.Data.Business;
using ALTENOR.Presentation;

namespace ALTENOR.Client
{
    public static class SessionUtil
    {
        /// <summary>Makes one server call, synchronously on the calling thread (it may show dialogs); its exceptions reach the caller.</summary>
        public static void PerformServerCall(JobPresentation jobPresentation, IBusinessServer businessServer, MethodInvoker call)
        {
            call();
        }

        /// <summary>
        /// Shows the login window until the user logs in or cancels (null session id). The values
        /// entered come back in dealerCode, userName and rememberLogin; the caller handles exitOnCancel.
        /// </summary>
        public static void Login(IBusinessServer server, ref string dealerCode, ref string userName, bool remember, IWin32Window owner, bool exitOnCancel, out byte[] sessionId, out DateTime sessionExpirationTime, out bool rememberLogin)
        {
            sessionId = null;
            sessionExpirationTime = DateTime.MinValue;
            rememberLogin = remember;
            using (LoginForm loginForm = new LoginForm(server, dealerCode, userName, remember))
            {
                if (loginForm.ShowDialog(owner) == DialogResult.OK)
                {
                    sessionId = loginForm.SessionId;
                    sessionExpirationTime = loginForm.SessionExpirationTime;
                    dealerCode = loginForm.DealerCode;
                    userName = loginForm.UserName;
                    rememberLogin = loginForm.RememberLogin;
                }
            }
        }
    }
}
