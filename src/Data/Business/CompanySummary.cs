using System;

namespace ALTENOR.Data.Business
{
    /// <summary>A company as the pick lists show it: its name and dealer code.</summary>
    [Serializable]
    public class CompanySummary
    {
        private string name;
        private string code;

        public CompanySummary(string name, string code)
        {
            this.name = name;
            this.code = code;
        }

        public string Name
        {
            get { return this.name; }
        }

        public string Code
        {
            get { return this.code; }
        }
    }
}
