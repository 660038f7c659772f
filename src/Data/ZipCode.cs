using System;

namespace ALTENOR.Data
{
    /// <summary>
    /// What the server knows of a zip code. Serviceable tells whether buildings can be quoted
    /// and delivered there yet.
    /// </summary>
    [Serializable]
    public class ZipCode
    {
        private string code;
        private string city;
        private string state;
        private bool serviceable;

        public ZipCode(string code, string city, string state, bool serviceable)
        {
            this.code = code;
            this.city = city;
            this.state = state;
            this.serviceable = serviceable;
        }

        public string Code
        {
            get { return this.code; }
        }

        public string City
        {
            get { return this.city; }
        }

        public string State
        {
            get { return this.state; }
        }

        public bool Serviceable
        {
            get { return this.serviceable; }
        }
    }
}
