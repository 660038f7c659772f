using System;

namespace ALTENOR.Security
{
    /// <summary>The dealer code and user name a session was opened with.</summary>
    [Serializable]
    public class UserLogin
    {
        private string dealerCode;

        public UserLogin(string dealerCode, string userName)
        {
            this.dealerCode = dealerCode;
        }

        public string DealerCode
        {
            get { return this.dealerCode; }
        }
    }
}
