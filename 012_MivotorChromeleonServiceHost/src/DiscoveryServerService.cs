/*
 * Exposes the discovery server as a hostable service by calling static start and stop methods on
 * WcfServiceHost, so this class keeps no state of its own.
 */
using Mivotor.Chromeleon.Discovery.Server;

namespace Mivotor.Chromeleon.ServiceHost
{
    internal class DiscoveryServerService : HostableService
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DiscoveryServerService()
            : base()
        {
            ServiceName = "ChromeleonDiscoveryServer";
        }

        internal override void StartUpImplementation(bool asService, string[] args)
        {
            WcfServiceHost.StartService();
        }

        internal override void ShutdownImplementation(bool asService)
        {
            WcfServiceHost.StopService();
        }
    }
}
