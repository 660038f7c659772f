using System;
using System.Configuration;
using System.Reflection;
using ALTENOR.Data.Business;

namespace ALTENOR.Client
{
    /// <summary>
    /// The business server: the type that the appSetting "businessServerType" names, created once
    /// per process and shared by all windows, so the program picks its server by setting.
    /// </summary>
    public static class ServiceFactory
    {
        private static readonly object syncRoot = new object();
        private static IBusinessServer businessServer;

        public static IBusinessServer GetBusinessServer()
        {
            lock (syncRoot)
            {
                if (businessServer == null)
                {
                    string typeName = ConfigurationManager.AppSettings["businessServerType"];
                    if (string.IsNullOrEmpty(typeName))
                    {
                        throw new ConfigurationErrorsException("The appSetting \"businessServerType\" is not set.");
                    }
                    Type type = Type.GetType(typeName, false);
                    if (type == null)
                    {
                        type = Assembly.GetExecutingAssembly().GetType(typeName, true);
                    }
                    businessServer = (IBusinessServer)Activator.CreateInstance(type);
                }
                return businessServer;
            }
        }
    }
}
