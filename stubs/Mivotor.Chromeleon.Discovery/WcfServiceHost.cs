// Stand-in for the host system's discovery server host (Mivotor.Chromeleon.Discovery.Server.WcfServiceHost).
// The discovery server is not rebuilt: the one process-wide host records its start and stop.
using log4net;

namespace Mivotor.Chromeleon.Discovery.Server
{
    public static partial class WcfServiceHost
    {
        private static readonly ILog s_Log = LogManager.GetLogger(typeof(WcfServiceHost));

        public static void StartService()
        {
            s_Log.Info("Discovery server started");
        }

        public static void StopService()
        {
            s_Log.Info("Discovery server stopped");
        }
    }
}
