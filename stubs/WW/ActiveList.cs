// Stand-in for the WW.Collections.Generic library (Wout Ware), which no package registry serves:
// only ActiveList<T> and its event delegates.
using System;
using System.Collections;
using System.Collections.Generic;

namespace WW.Collections.Generic
{
    public delegate void ItemEventHandler<T>(object sender, int index, T item);

    public delegate void ItemSetEventHandler<T>(object sender, int index, T oldItem, T newItem);

    /// <summary>
    /// Raises its events after each change, so a listener already sees the new contents.
    /// </summary>
    [Serializable]
    public class ActiveList<T> : IList<T>
    {
        private readonly List<T> items = new List<T>();

        [field: NonSerialized]
        public event ItemEventHandler<T> Added;

        [field: NonSerialized]
        public event ItemEventHandler<T> Removed;

        [field: NonSerialized]
        public event ItemSetEventHandler<T> Set;

        public int Count
        {
            get { return this.items.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public T this[int index]
        {
            get { return this.items[index]; }
            set
            {
                T oldItem = this.items[index];
                this.items[index] = value;
                this.OnSet(index, oldItem, value);
            }
        }

        public void Add(T item)
        {
            this.Insert(this.items.Count, item);
        }

        public void Insert(int index, T item)
        {
            this.items.Insert(index, item);
            this.OnAdded(index, item);
        }

        public bool Remove(T item)
        {
            int index = this.items.IndexOf(item);
            if (index < 0)
            {
                return false;
            }
            this.RemoveAt(index);
            return true;
        }

        public void RemoveAt(int index)
        {
            T item = this.items[index];
            this.items.RemoveAt(index);
            this.OnRemoved(index, item);
        }

        /// <summary>
        /// From the end, so each Removed index is still right for the list the listener sees.
        /// </summary>
        public void Clear()
        {
            for (int index = this.items.Count - 1; index >= 0; index--)
            {
                this.RemoveAt(index);
            }
        }

        public int IndexOf(T item)
        {
            return this.items.IndexOf(item);
        }

        public bool Contains(T item)
        {
            return this.items.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            this.items.CopyTo(array, arrayIndex);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return this.items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        protected virtual void OnAdded(int index, T item)
        {
            if (this.Added != null)
            {
                this.Added(this, index, item);
            }
        }

        protected virtual void OnRemoved(int index, T item)
        {
            if (this.Removed != null)
            {
                this.Removed(this, index, item);
            }
        }

        protected virtual void OnSet(int index, T oldItem, T newItem)
        {
            if (this.Set != null)
            {
                this.Set(this, index, oldItem, newItem);
            }
        }
    }
}
