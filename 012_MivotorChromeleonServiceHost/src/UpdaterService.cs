/*
 * Runs the updater worker as a service. The worker is created once under a lock, and its startup
 * is queued on the thread pool so the start request returns at once. Stop extends the control
 * manager's wait by the worker's timeout before stopping it.
 */
using Mivotor.Chromeleon.Updater.Service;
using System;

namespace Mivotor.Chromeleon.ServiceHost
{
    internal class UpdaterService : HostableService
    {
        private object m_ServiceHost;
        private readonly object m_Sync = new object();

        /// <summary>
        /// Constructor
        /// </summary>
        public UpdaterService()
            : base()
        {
            ServiceName = "ChromeleonUpdaterService";

            // CanShutdown lets the control manager deliver the system-shutdown notice; this class
            // keeps ServiceBase's default handling of it.
            CanStop = true;
            CanShutdown = true;
        }

        internal override void StartUpImplementation(bool asService, string[] args)
        {
            UpdaterServiceWorker host = GetServiceHost();

            // Prepare the task to be executed later
            System.Threading.ThreadPool.QueueUserWorkItem(call => host.StartService());
        }

        internal override void ShutdownImplementation(bool asService)
        {
            UpdaterServiceWorker host = GetServiceHost();
            TimeSpan stopTimeout = host.GetStopTimeout();
            if (stopTimeout != TimeSpan.Zero & asService)
            {
                // Only reached in service mode with a non-zero timeout: a 20-second timeout asks
                // for 20000 ms.
                RequestAdditionalTime((int)stopTimeout.TotalMilliseconds);
            }

            host.StopService();
        }

        private UpdaterServiceWorker GetServiceHost()
        {
            UpdaterServiceWorker host = null;
            lock (m_Sync)
            {
                if (m_ServiceHost == null)
                {
                    m_ServiceHost = new UpdaterServiceWorker();
                }

                host = m_ServiceHost as UpdaterServiceWorker;
            }

            return host;
        }
    }
}
