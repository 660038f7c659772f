using System;
using System.Collections.Generic;

namespace ALTENOR.Data
{
    /// <summary>
    /// A List whose Add, Insert, Remove, RemoveAt and Clear raise ListChanged, so that a job hears
    /// about buildings and accessories added to it. They hide List's own, so notify only through this type.
    /// </summary>
    [Serializable]
    public class ChangeNotifyingList<T> : List<T>
    {
        [field: NonSerialized]
        public event EventHandler ListChanged;

        public new void Add(T item)
        {
            base.Add(item);
            OnListChanged(EventArgs.Empty);
        }

        public new void Insert(int index, T item)
        {
            base.Insert(index, item);
            OnListChanged(EventArgs.Empty);
        }

        public new bool Remove(T item)
        {
            bool removed = base.Remove(item);
            if (removed)
            {
                OnListChanged(EventArgs.Empty);
            }
            return removed;
        }

        public new void RemoveAt(int index)
        {
            base.RemoveAt(index);
            OnListChanged(EventArgs.Empty);
        }

        public new void Clear()
        {
            base.Clear();
            OnListChanged(EventArgs.Empty);
        }

        protected virtual void OnListChanged(EventArgs e)
        {
            if (ListChanged != null)
            {
                ListChanged(this, e);
            }
        }
    }
}
