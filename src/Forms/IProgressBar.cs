using System;
using System.Windows.Forms;
using ALTENOR.Data;

namespace ALTENOR.Forms
{
    /// <summary>
    /// A modal progress dialog for work done in the background: the caller starts the work on
    /// Shown and calls Finish, on the UI thread, when the work is done, which closes the dialog.
    /// Forms implement Shown and ShowDialog already.
    /// </summary>
    public interface IProgressBar
    {
        event EventHandler Shown;

        DialogResult ShowDialog();

        /// <summary>
        /// Closes the dialog. savedJob is the job the work produced, or null when it failed.
        /// </summary>
        void Finish(Job savedJob);
    }
}
