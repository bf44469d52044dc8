/*
 * Adapts the scheduler host to the hostable-service lifecycle and registers the schedule engine it
 * depends on. The host is created once under a lock. Start tags log4net's global context and
 * queues the host's Start on the thread pool. Stop extends the control manager's wait and closes
 * the host. Dispose uses the same lookup to dispose the host.
 */
using System;
using Mivotor.Chromeleon.Common.Scheduler;

namespace Mivotor.Chromeleon.ServiceHost
{
    using log4net;
    using System.Threading;
    using Mivotor.Chromeleon.AdminServices.Scheduler;
    using Brimerel.Chromeleon.FrameworkExtensions.Log;
    using Mivotor.Chromeleon.Common;

    internal class SchedulerService : HostableService
    {
        private object m_ServiceHost;
        private readonly object m_Sync = new object();

        /// <summary>
        /// Constructor
        /// </summary>
        public SchedulerService()
            : base()
        {
            ServiceName = "ChromeleonSchedulerServer";
        }

        internal override void StartUpImplementation(bool asService, string[] args)
        {
            CmSchedulerServiceHost host = GetServiceHost();

            GlobalContext.Properties["ServiceName"] = "SchedulerService";

            // Prepare the task to be executed later
            ThreadPool.QueueUserWorkItem(call => host.Start());
        }

        internal override void ShutdownImplementation(bool asService)
        {
            CmSchedulerServiceHost host = GetServiceHost();
            TimeSpan stopTimeout = host.GetStopTimeout();
            // Extra time is requested only in service mode with a non-zero timeout; both operands
            // of & are evaluated.
            if (stopTimeout != TimeSpan.Zero & asService)
            {
                RequestAdditionalTime((int)stopTimeout.TotalMilliseconds);
            }

            host.Close();
        }

        internal override void RegisterServices(IServiceRegistration registration)
        {
            // Registered as a singleton, so everything that resolves IInstrumentTaskScheduleEngine
            // shares one TaskEngine.
            registration.RegisterSingleton<IInstrumentTaskScheduleEngine, TaskEngine>();

            base.RegisterServices(registration);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // GetServiceHost creates a host if none exists yet, so disposing a service that
                // never ran constructs a host just to dispose it.
                GetServiceHost().Dispose();
            }
            base.Dispose(disposing);
        }

        private CmSchedulerServiceHost GetServiceHost()
        {
            CmSchedulerServiceHost host = null;
            lock (m_Sync)
            {
                if (m_ServiceHost == null)
                {
                    m_ServiceHost = new CmSchedulerServiceHost();
                }

                host = m_ServiceHost as CmSchedulerServiceHost;
            }

            return host;
        }
    }
}
