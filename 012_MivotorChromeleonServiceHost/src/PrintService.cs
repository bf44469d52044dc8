/*
 * Runs a print-service host whose startup is queued on the thread pool, so the start request
 * returns before the host is running. The host is created once under a lock and reused by stop.
 */
using Mivotor.Chromeleon.UserInterface.VisualComponents.BatchReporting.PrintService.Server;
using System;

namespace Mivotor.Chromeleon.ServiceHost
{
    internal class PrintService : HostableService
    {
        private PrintServiceHost m_ServiceHost;
        private readonly object m_Sync = new object();

        /// <summary>
        /// Constructor
        /// </summary>
        public PrintService()
            : base()
        {
            ServiceName = "ChromeleonPrintService";
        }

        internal override void StartUpImplementation(bool asService, string[] args)
        {
            PrintServiceHost host = GetServiceHost();

            // Prepare the task to be executed later
            System.Threading.ThreadPool.QueueUserWorkItem(call => host.StartService());
        }

        internal override void ShutdownImplementation(bool asService)
        {
            PrintServiceHost host = GetServiceHost();
            TimeSpan stopTimeout = host.GetStopTimeout();
            // The single & gives the same result as && here, though both operands are evaluated.
            // Extra time is requested only in service mode with a non-zero timeout: 15 s becomes
            // 15000 ms.
            if (stopTimeout != TimeSpan.Zero & asService)
            {
                RequestAdditionalTime((int)stopTimeout.TotalMilliseconds);
            }

            host.StopService();
        }

        private PrintServiceHost GetServiceHost()
        {
            PrintServiceHost host = null;
            lock (m_Sync)
            {
                if (m_ServiceHost == null)
                {
                    m_ServiceHost = new PrintServiceHost();
                }

                host = m_ServiceHost;
            }

            return host;
        }
    }
}
