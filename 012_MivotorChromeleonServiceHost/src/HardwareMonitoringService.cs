/*
 * Adapts a hardware-monitoring worker to the hostable-service lifecycle. The worker is created
 * once, on the first start or stop, under a lock. It is kept in an object-typed field and read
 * back through a cast. Start tags log4net's global context and passes the service-mode flag
 * through. Stop asks the service control manager for extra time before stopping the worker.
 */
using Brimerel.Chromeleon.Instruments.AutoConfiguration;

namespace Mivotor.Chromeleon.ServiceHost
{
    using System;
    using log4net;
    using Brimerel.Chromeleon.FrameworkExtensions.Log;

    internal class HardwareMonitoringService : HostableService
    {
        private object m_HardwareMonitoringImpl;
        private object m_sync = new object();

        public HardwareMonitoringService()
            : base()
        {
            ServiceName = "ChromeleonHardwareMonitoringService";

            CanStop = true;
            CanShutdown = true;
        }

        internal override void StartUpImplementation(bool asService, string[] args)
        {
            HardwareMonitoringServiceWorker hardwareMonitoringService = GetServiceHost();

            // log4net GlobalContext properties are process-wide, so when several services run in
            // one process, the last one started sets this value for all log output.
            GlobalContext.Properties["ServiceName"] = "HardwareMonitoring";

            hardwareMonitoringService.StartUp(asService);
        }

        internal override void ShutdownImplementation(bool asService)
        {
            HardwareMonitoringServiceWorker hardwareMonitoringService = GetServiceHost();
            TimeSpan stopTimeout = hardwareMonitoringService.GetStopTimeout();
            // Extra time is requested only in service mode, where a control manager exists, and
            // only for a non-zero timeout. A 30-second timeout becomes a request of 30000 ms.
            if (asService && (stopTimeout != TimeSpan.Zero))
            {
                RequestAdditionalTime((int)stopTimeout.TotalMilliseconds);
            }

            hardwareMonitoringService.Stop();
        }

        internal override void RegisterServices(Mivotor.Chromeleon.Common.IServiceRegistration registration)
        {
            base.RegisterServices(registration);
        }

        private HardwareMonitoringServiceWorker GetServiceHost()
        {
            HardwareMonitoringServiceWorker hardwareMonitoringService = null;

            lock (m_sync)
            {
                if (m_HardwareMonitoringImpl == null)
                {
                    m_HardwareMonitoringImpl = new Brimerel.Chromeleon.Instruments.AutoConfiguration.HardwareMonitoringServiceWorker();
                }

                hardwareMonitoringService = m_HardwareMonitoringImpl as HardwareMonitoringServiceWorker;
            }

            return hardwareMonitoringService;
        }
    }
}
