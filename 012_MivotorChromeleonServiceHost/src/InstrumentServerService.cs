/*
 * Adapts an instrument-server worker to the hostable-service lifecycle and adds its dependencies
 * to the service registry. The worker is built lazily under a lock the first time start or stop
 * needs it. It is kept in an object field and read back through a cast. Start tags log4net's
 * global context before passing the service-mode flag to the worker. Stop extends the control
 * manager's wait by the worker's stop timeout.
 */
using Mivotor.Chromeleon.Common;
using Mivotor.Chromeleon.Common.Audit;
using System;
using System.Security.Principal;

namespace Mivotor.Chromeleon.ServiceHost
{
    using log4net;
    using Brimerel.Chromeleon.FrameworkExtensions.Log;

    internal class InstrumentServerService : HostableService
    {
        private object m_InstrumentServerImpl;
        private object m_sync = new object();

        public InstrumentServerService()
        : base()
        {
            ServiceName = "ChromeleonInstrumentServer";

            CanStop = true;
            CanShutdown = true;
        }

        internal override void StartUpImplementation(bool asService, string[] args)
        {
            Mivotor.Chromeleon.Instruments.Server.InstrumentServerServiceWorker instrumentServerService = GetServiceHost();

            GlobalContext.Properties["ServiceName"] = "InstrumentServer";
            
            instrumentServerService.StartUp(asService);
        }

        internal override void ShutdownImplementation(bool asService)
        {
            Mivotor.Chromeleon.Instruments.Server.InstrumentServerServiceWorker instrumentServerService = GetServiceHost();
            TimeSpan stopTimeout = instrumentServerService.GetStopTimeout();
            // Extra time is requested only in service mode and only for a non-zero timeout;
            // console runs have no control manager to ask.
            if (asService && (stopTimeout != TimeSpan.Zero))
            {
                RequestAdditionalTime((int)stopTimeout.TotalMilliseconds);
            }

            instrumentServerService.Stop();
        }

        /// <summary>
        /// Program passes this into the registration it builds for the selected services. The
        /// worker's module registers first, then the base adds nothing further.
        /// </summary>
        internal override void RegisterServices(Common.IServiceRegistration registration)
        {
            Mivotor.Chromeleon.Instruments.Server.InstrumentServerServiceRegistrationModule.Register(registration);
            base.RegisterServices(registration);
        }

        private Mivotor.Chromeleon.Instruments.Server.InstrumentServerServiceWorker GetServiceHost()
        {
            Mivotor.Chromeleon.Instruments.Server.InstrumentServerServiceWorker instrumentServerService = null;

            lock (m_sync)
            {
                if (m_InstrumentServerImpl == null)
                {
                    m_InstrumentServerImpl = new Mivotor.Chromeleon.Instruments.Server.InstrumentServerServiceWorker();
                }

                instrumentServerService = m_InstrumentServerImpl as Mivotor.Chromeleon.Instruments.Server.InstrumentServerServiceWorker;
            }

            return instrumentServerService;
        }
    }
}
