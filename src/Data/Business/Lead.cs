/*
 * Records which lead source a customer came through; a new lead starts at LeadSource.Empty rather
 * than null.
 */
using System;

namespace ALTENOR.Data.Business
{
    /// <summary>The lead a customer came through.</summary>
    [Serializable]
    public class Lead
    {
        private LeadSource leadSource = LeadSource.Empty;

        public LeadSource LeadSource
        {
            get { return this.leadSource; }
            set { this.leadSource = value; }
        }
    }
}
