using System;

namespace ALTENOR.Data
{
    /// <summary>
    /// A postal address of a person. The zip code is plain text as typed; the server looks it
    /// up (IBusinessServer.GetZipCode) for the site's zip code data.
    /// </summary>
    [Serializable]
    public class Address
    {
        private string city;
        private string zipCode;

        /// <summary>Raised after any property of the address changed, so the owning person can pass it on.</summary>
        [field: NonSerialized]
        public event EventHandler Changed;
        /// <summary>The zip code is data-bound, and binding listens to this event.</summary>
        [field: NonSerialized]
        public event EventHandler ZipCodeChanged;

        public string City
        {
            get { return this.city; }
            set { PropertyUtil.Set(ref this.city, value, this.OnChanged, null); }
        }

        public string ZipCode
        {
            get { return this.zipCode; }
            set { PropertyUtil.Set(ref this.zipCode, value, this.OnZipCodeChanged, null); }
        }

        protected virtual void OnZipCodeChanged(EventArgs e)
        {
            if (ZipCodeChanged != null)
            {
                ZipCodeChanged(this, e);
            }
            OnChanged(e);
        }

        protected virtual void OnChanged(EventArgs e)
        {
            if (Changed != null)
            {
                Changed(this, e);
            }
        }
    }
}
