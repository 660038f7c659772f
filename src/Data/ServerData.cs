using System;
using System.Collections.Generic;
using ALTENOR.Data.Business;

namespace ALTENOR.Data
{
    /// <summary>
    /// Data the server hands every user at login, whoever they are.
    /// </summary>
    [Serializable]
    public class ServerData
    {
        private List<LeadSource> leadSources = new List<LeadSource>();

        /// <summary>Where customers come from; a new job's customer takes the OurWebsite one.</summary>
        public List<LeadSource> LeadSources
        {
            get { return this.leadSources; }
            set { this.leadSources = value; }
        }
    }
}
