// Stand-in for the host system's discovery local cache host (Mivotor.Chromeleon.Discovery.ClientService.DiscoveryClientServiceHost).
// No cache is kept: the host records its start and stop.
using log4net;

namespace Mivotor.Chromeleon.Discovery.ClientService
{
    public partial class DiscoveryClientServiceHost
    {
        private static readonly ILog s_Log = LogManager.GetLogger(typeof(DiscoveryClientServiceHost));

        public void StartService()
        {
            s_Log.Info("Discovery local cache started");
        }

        public void StopService()
        {
            s_Log.Info("Discovery local cache stopped");
        }
    }
}
