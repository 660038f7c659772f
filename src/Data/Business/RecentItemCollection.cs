using System;
using System.Collections.Generic;

namespace ALTENOR.Data.Business
{
    /// <summary>
    /// A person's recent items, newest first. It knows whose it is, so that saving it back
    /// (IBusinessServer.SaveRecentItemCollection) needs no other key.
    /// </summary>
    [Serializable]
    public class RecentItemCollection : List<RecentItem>
    {
        private Guid personLogicalId;

        public RecentItemCollection(Guid personLogicalId)
        {
            this.personLogicalId = personLogicalId;
        }

        public Guid PersonLogicalId
        {
            get { return this.personLogicalId; }
        }
    }
}
