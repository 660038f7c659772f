using System;

namespace ALTENOR.Data
{
    /// <summary>The change order of a job: the text that tells what changed after a job was sold.</summary>
    [Serializable]
    public class ChangeOrderCollection
    {
        private string changeOrder;

        [field: NonSerialized]
        public event EventHandler ChangeOrderChanged;

        public string ChangeOrder
        {
            get { return this.changeOrder; }
            set { PropertyUtil.Set(ref this.changeOrder, value, this.OnChangeOrderChanged, null); }
        }

        protected virtual void OnChangeOrderChanged(EventArgs e)
        {
            if (ChangeOrderChanged != null)
            {
                ChangeOrderChanged(this, e);
            }
        }
    }
}
