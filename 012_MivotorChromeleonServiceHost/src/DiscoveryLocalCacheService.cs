/*
 * Runs a discovery client host as a service. The host is created on first use under a lock, so
 * concurrent start and stop calls share one instance.
 */
using Mivotor.Chromeleon.Discovery.ClientService;


namespace Mivotor.Chromeleon.ServiceHost
{
    internal class DiscoveryLocalCacheService : HostableService
    {
        private DiscoveryClientServiceHost m_serviceHost;
        private object m_sync = new object();

        public DiscoveryLocalCacheService()
            : base()
        {
            ServiceName = "ChromeleonDiscoveryLocalCache";
        }

        internal override void StartUpImplementation(bool asService, string[] args)
        {
            this.GetServiceHost().StartService();
        }

        internal override void ShutdownImplementation(bool asService)
        {
            this.GetServiceHost().StopService();
        }

        /// <summary>
        /// The lock guards only creation; the field is never cleared, so reading it after the lock
        /// returns the same host. Stopping a never-started service creates a fresh host just to
        /// stop it.
        /// </summary>
        private DiscoveryClientServiceHost GetServiceHost()
        {
            lock (m_sync)
            {
                if (m_serviceHost == null)
                {
                    m_serviceHost = new DiscoveryClientServiceHost();
                }
            }

            return m_serviceHost;
        }
    }
}
