namespace ALTENOR.Forms
{
    /// <summary>
    /// A value with a display name, for combo boxes and lists that show the name and hand back
    /// the value.
    /// </summary>
    public class NamedObject<T>
    {
        private T value;
        private string name;

        public NamedObject(T value, string name)
        {
            this.value = value;
            this.name = name;
        }

        public T Value
        {
            get { return this.value; }
        }

        public string Name
        {
            get { return this.name; }
        }

        public override string ToString()
        {
            return this.name;
        }

        /// <summary>
        /// A raw T equals the NamedObject that holds it, so a list of named objects can be
        /// searched (or a combo's SelectedItem set) with the plain value.
        /// </summary>
        public override bool Equals(object obj)
        {
            NamedObject<T> other = obj as NamedObject<T>;
            if (other != null)
            {
                return object.Equals(this.value, other.value);
            }
            if (obj is T)
            {
                return object.Equals(this.value, obj);
            }
            return false;
        }

        public override int GetHashCode()
        {
            return this.value == null ? 0 : this.value.GetHashCode();
        }
    }
}
