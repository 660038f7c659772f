using System;
using System.Runtime.Serialization;

namespace ALTENOR.Data.Business
{
    /// <summary>
    /// An error reported by the business server. Data may carry what the client needs to
    /// recover: "LatestCustomer" (a Customer) for CustomersConflict, "Job" (the job as saved)
    /// for other errors.
    /// </summary>
    [Serializable]
    public class ServerException : Exception
    {
        private ServerError serverError;

        public ServerException(ServerError serverError, string message)
            : base(message)
        {
            this.serverError = serverError;
        }

        protected ServerException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            this.serverError = (ServerError)info.GetValue("ServerError", typeof(ServerError));
        }

        public ServerError ServerError
        {
            get { return this.serverError; }
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("ServerError", this.serverError);
        }
    }
}
