using System;

namespace ALTENOR.Data.Business
{
    /// <summary>An entry of a user's recent list: what was opened, and its menu text.</summary>
    [Serializable]
    public class RecentItem
    {
        private Guid itemLogicalId;
        private string itemText;
        private NoteParentType itemType;

        public Guid ItemLogicalId
        {
            get { return this.itemLogicalId; }
            set { this.itemLogicalId = value; }
        }

        /// <summary>The shown text; stored texts may hold "&lt;br /&gt;" between their parts.</summary>
        public string ItemText
        {
            get { return this.itemText; }
            set { this.itemText = value; }
        }

        public NoteParentType ItemType
        {
            get { return this.itemType; }
            set { this.itemType = value; }
        }
    }
}
