using System;

namespace ALTENOR.Security
{
    /// <summary>An open session on the business server: the id every server call passes. Windows opened later share it.</summary>
    [Serializable]
    public class SessionKey
    {
        private byte[] sessionId;

        public SessionKey(byte[] sessionId, DateTime expirationTime)
        {
            this.sessionId = sessionId;
        }

        public byte[] SessionId
        {
            get { return this.sessionId; }
        }
    }
}
