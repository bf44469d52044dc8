// Stand-in for the host system's batch report print server host
// (Mivotor.Chromeleon.UserInterface.VisualComponents.BatchReporting.PrintService.Server.PrintServiceHost).
// Nothing is printed: the host records its start and stop.
using System;
using log4net;

namespace Mivotor.Chromeleon.UserInterface.VisualComponents.BatchReporting.PrintService.Server
{
    public partial class PrintServiceHost
    {
        private static readonly ILog s_Log = LogManager.GetLogger(typeof(PrintServiceHost));
        // The stand-in stops at once, so it asks for no extra stop time.
        private static readonly TimeSpan s_StopTimeout = TimeSpan.Zero;

        public void StartService()
        {
            s_Log.Info("Print service started");
        }

        public TimeSpan GetStopTimeout()
        {
            return s_StopTimeout;
        }

        public void StopService()
        {
            s_Log.Info("Print service stopped");
        }
    }
}
