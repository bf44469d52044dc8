// Stand-in for the host system's data vault server (Mivotor.Chromeleon.Data.Server): its service worker and registration module.
// No data vault is served: the worker records its start, stop and shutdown.
using System;
using log4net;
using Mivotor.Chromeleon.Common;

namespace Mivotor.Chromeleon.Data.Server
{
    public partial class DataVaultServerServiceWorker
    {
        private static readonly ILog s_Log = LogManager.GetLogger(typeof(DataVaultServerServiceWorker));
        // The stand-in stops at once, so it asks for no extra stop time.
        private static readonly TimeSpan s_StopTimeout = TimeSpan.Zero;

        public void StartUp(bool asService, string[] args)
        {
            s_Log.InfoFormat("Data vault server started (as service: {0}, arguments: {1})", asService, args == null ? 0 : args.Length);
        }

        public TimeSpan GetStopTimeout()
        {
            return s_StopTimeout;
        }

        public void Stop()
        {
            s_Log.Info("Data vault server stopped");
        }

        public void ShutDown()
        {
            s_Log.Info("Data vault server shut down");
        }
    }

    public static partial class DataVaultServiceRegistrationModule
    {
        /// <summary>Registers the data vault server's worker as the scope's single instance.</summary>
        public static void Register(IServiceRegistration registration)
        {
            registration.RegisterSingleton<DataVaultServerServiceWorker, DataVaultServerServiceWorker>();
        }
    }
}
