// Stand-in for the host system's instrument server (Mivotor.Chromeleon.Instruments.Server): its service worker and registration module.
// No instrument is controlled: the worker records its start and stop.
using System;
using log4net;
using Mivotor.Chromeleon.Common;

namespace Mivotor.Chromeleon.Instruments.Server
{
    public partial class InstrumentServerServiceWorker
    {
        private static readonly ILog s_Log = LogManager.GetLogger(typeof(InstrumentServerServiceWorker));
        // The stand-in stops at once, so it asks for no extra stop time.
        private static readonly TimeSpan s_StopTimeout = TimeSpan.Zero;

        public void StartUp(bool asService)
        {
            s_Log.InfoFormat("Instrument server started (as service: {0})", asService);
        }

        public TimeSpan GetStopTimeout()
        {
            return s_StopTimeout;
        }

        public void Stop()
        {
            s_Log.Info("Instrument server stopped");
        }
    }

    public static partial class InstrumentServerServiceRegistrationModule
    {
        /// <summary>Registers the instrument server's worker as the scope's single instance.</summary>
        public static void Register(IServiceRegistration registration)
        {
            registration.RegisterSingleton<InstrumentServerServiceWorker, InstrumentServerServiceWorker>();
        }
    }
}
