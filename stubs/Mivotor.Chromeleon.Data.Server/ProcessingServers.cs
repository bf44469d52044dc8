// Stand-in for the host system's application processing and data processing servers
// (Brimerel.Chromeleon.Data.ApplicationProcessingServer, Brimerel.Chromeleon.Data.DataProcessingServer): hosts and registration modules.
// Nothing is processed: each host records its start and shutdown.
using log4net;
using Mivotor.Chromeleon.Common;

namespace Brimerel.Chromeleon.Data.ApplicationProcessingServer
{
    public partial class ApplicationProcessingServiceHost
    {
        private static readonly ILog s_Log = LogManager.GetLogger(typeof(ApplicationProcessingServiceHost));

        public void StartUp()
        {
            s_Log.Info("Application processing server started");
        }

        public void ShutDown()
        {
            s_Log.Info("Application processing server shut down");
        }
    }

    public static partial class ApplicationProcessingServiceRegistrationModule
    {
        /// <summary>Registers the application processing host as the scope's single instance.</summary>
        public static void Register(IServiceRegistration registration)
        {
            registration.RegisterSingleton<ApplicationProcessingServiceHost, ApplicationProcessingServiceHost>();
        }
    }
}

namespace Brimerel.Chromeleon.Data.DataProcessingServer
{
    public partial class DataProcessingServiceHost
    {
        private static readonly ILog s_Log = LogManager.GetLogger(typeof(DataProcessingServiceHost));

        public void StartUp()
        {
            s_Log.Info("Data processing server started");
        }

        public void ShutDown()
        {
            s_Log.Info("Data processing server shut down");
        }
    }

    public static partial class DataProcessingServiceRegistrationModule
    {
        /// <summary>Registers the data processing host as the scope's single instance.</summary>
        public static void Register(IServiceRegistration registration)
        {
            registration.RegisterSingleton<DataProcessingServiceHost, DataProcessingServiceHost>();
        }
    }
}
