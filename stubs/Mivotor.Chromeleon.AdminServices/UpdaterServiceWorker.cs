// Stand-in for the host system's updater service (Mivotor.Chromeleon.Updater.Service.UpdaterServiceWorker).
// No updates are fetched or installed: the worker records its start and stop.
using System;
using log4net;

namespace Mivotor.Chromeleon.Updater.Service
{
    public partial class UpdaterServiceWorker
    {
        private static readonly ILog s_Log = LogManager.GetLogger(typeof(UpdaterServiceWorker));
        // The stand-in stops at once, so it asks for no extra stop time.
        private static readonly TimeSpan s_StopTimeout = TimeSpan.Zero;

        public void StartService()
        {
            s_Log.Info("Updater service started");
        }

        public TimeSpan GetStopTimeout()
        {
            return s_StopTimeout;
        }

        public void StopService()
        {
            s_Log.Info("Updater service stopped");
        }
    }
}
