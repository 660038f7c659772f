using System.Windows.Forms;
using ALTENOR.Data;
using ALTENOR.Data.Business;
using ALTENOR.Presentation;

namespace ALTENOR
{
    /// <summary>
    /// Each window makes its own instances (public parameterless constructor), since Init binds a plugin to one window.
    /// </summary>
    public interface IDorverioPlugin
    {
        void Init(IBusinessServer businessServer, IJobSaver jobSaver, JobPresentation jobPresentation, Person user, UserServerData userServerData);

        /// <summary>
        /// For the window's menu bar, in this order; null for none.
        /// </summary>
        ToolStripItem[] GetAdditionalMenuItems();

        void ShowJobPricesDialog();
    }
}
