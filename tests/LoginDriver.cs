/*
 * Answers the login window from a WinForms timer on the UI thread: every 50 ms a tick looks for a
 * visible LoginForm, stops the timer, records what the form showed, then either clicks Cancel or
 * fills in the fields and clicks OK. The driver acts only on ticks after its constructor starts
 * the timer, so it answers at most one window. Find and Field let tests reach the form's named
 * controls and objects' private fields.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ALTENOR.Client;

namespace ALTENOR.Tests
{
    /// <summary>
    /// Answers the login window that SessionUtil.Login shows, as a user would: it reads what the
    /// window shows, types the user name and password, sets "Remember me" and presses OK or Cancel.
    /// </summary>
    internal sealed class LoginDriver : IDisposable
    {
        private readonly Timer timer = new Timer();

        public string ShownDealerCode { get; private set; }
        public string ShownUserName { get; private set; }
        public bool ShownRemember { get; private set; }

        public LoginDriver(string userName, string password, bool remember, bool cancel = false)
        {
            this.timer.Interval = 50;
            this.timer.Tick += delegate
            {
                LoginForm form = Application.OpenForms.OfType<LoginForm>().FirstOrDefault();
                // Until a visible login form exists, the tick returns and the timer keeps polling.
                if (form == null || !form.Visible)
                {
                    return;
                }
                // Stopping before acting keeps a later tick from answering the same form twice.
                this.timer.Stop();
                // These are read before any typing, so they hold what the form showed on opening.
                this.ShownDealerCode = Find<TextBox>(form, "dealerCodeTextBox").Text;
                this.ShownUserName = Find<TextBox>(form, "userNameTextBox").Text;
                this.ShownRemember = Find<CheckBox>(form, "rememberCheckBox").Checked;
                if (cancel)
                {
                    Find<Button>(form, "cancelButton").PerformClick();
                    return;
                }
                Find<TextBox>(form, "userNameTextBox").Text = userName;
                Find<TextBox>(form, "passwordTextBox").Text = password;
                Find<CheckBox>(form, "rememberCheckBox").Checked = remember;
                Find<Button>(form, "okButton").PerformClick();
            };
            this.timer.Start();
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            // The search covers nested containers, and Single throws unless exactly one control
            // has that name.
            return (T)parent.Controls.Find(name, true).Single();
        }

        /// <summary>Reads a private field of one of the program's objects.</summary>
        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        public void Dispose()
        {
            this.timer.Dispose();
        }
    }
}
