using System;

namespace ALTENOR.Data
{
    /// <summary>
    /// One building of a job. A job holds a list of them; the first is the main building that
    /// the title bar and the summaries describe.
    /// </summary>
    [Serializable]
    public class JobBuilding
    {
        private Building building;

        public JobBuilding(Building building)
        {
            this.building = building;
        }

        public Building Building
        {
            get { return this.building; }
        }
    }
}
