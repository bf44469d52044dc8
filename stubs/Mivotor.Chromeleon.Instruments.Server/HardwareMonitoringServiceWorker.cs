// Stand-in for the host system's hardware monitoring (Brimerel.Chromeleon.Instruments.AutoConfiguration.HardwareMonitoringServiceWorker).
// No hardware is watched: the worker records its start and stop.
using System;
using log4net;

namespace Brimerel.Chromeleon.Instruments.AutoConfiguration
{
    public partial class HardwareMonitoringServiceWorker
    {
        private static readonly ILog s_Log = LogManager.GetLogger(typeof(HardwareMonitoringServiceWorker));
        // The stand-in stops at once, so it asks for no extra stop time.
        private static readonly TimeSpan s_StopTimeout = TimeSpan.Zero;

        public void StartUp(bool asService)
        {
            s_Log.InfoFormat("Hardware monitoring started (as service: {0})", asService);
        }

        public TimeSpan GetStopTimeout()
        {
            return s_StopTimeout;
        }

        public void Stop()
        {
            s_Log.Info("Hardware monitoring stopped");
        }
    }
}
