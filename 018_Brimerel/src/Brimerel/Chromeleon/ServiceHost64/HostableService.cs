using Mivotor.Chromeleon.Common;
using System;
using System.ServiceProcess;

namespace Brimerel.Chromeleon.ServiceHost64
{
    /// <summary>
    /// The abstraction of a hostable service.
    /// </summary>
    internal class HostableService : ServiceBase
    {
        /// <summary>
        /// Five minutes, requested as 300000 ms in OnStart.
        /// </summary>
        protected readonly TimeSpan MaxStartDuration = TimeSpan.FromMinutes(5); // very generic timeout value

        /// <summary>
        /// Starts this service. If running as a Windows Service then the external interface method is called.
        /// </summary>
        protected override void OnStart(string[] args)
        {
            // Requested before StartUpImplementation so the service control manager does not time
            // out a slow start.
            // Under Mono (mono-service) there is no service control manager to ask: the request throws NotImplementedException.
            try { RequestAdditionalTime((int)MaxStartDuration.TotalMilliseconds); } catch (NotImplementedException) { }
            Program.LogInfo(string.Format("{0} starting", ServiceName));
            StartUpImplementation(true, args);
            Program.LogInfo(string.Format("{0} started", ServiceName));
        }

        /// <summary>
        /// Stops this service. If running as a Windows Service then the external interface method is called.
        /// </summary>
        protected override void OnStop()
        {
            Program.LogInfo(string.Format("{0} stopping", ServiceName));
            ShutdownImplementation(true);
            Program.LogInfo(string.Format("{0} stopped", ServiceName));
        }

        /// <summary>
        /// Starts this service in non-service mode.
        /// </summary>
        internal void StartService()
        {
            Program.LogInfo(string.Format("{0} starting in non-service mode", ServiceName));
            // Passes null args, so StartUpImplementation overrides must not index args in console
            // mode.
            StartUpImplementation(false, null);
            // Says "queued" because some overrides hand StartUp to a background task and return
            // before it completes.
            Program.LogInfo(string.Format("{0} StartUp queued", ServiceName));
        }

        /// <summary>
        /// Stops this service.
        /// </summary>
        internal void StopService()
        {
            Program.LogInfo(string.Format("{0} stopping", ServiceName));
            ShutdownImplementation(false);
            Program.LogInfo(string.Format("{0} stopped", ServiceName));
        }

        /// <summary>
        /// Registers the service intances handled by this service.
        /// </summary>
        /// <param name="registration">Service registration interface.</param>
        internal virtual void RegisterServices(IServiceRegistration registration)
        {
        }

        /// <summary>
        /// The implementation that starts the service.
        /// </summary>
        /// <param name="asService"><c>true</c> if running as a service.</param>
        /// <param name="args">The arguments.</param>
        internal virtual void StartUpImplementation(bool asService, string[] args)
        {
        }

        /// <summary>
        /// The implementation that stops the service.
        /// </summary>
        /// <param name="asService"><c>true</c> if running as a service.</param>
        internal virtual void ShutdownImplementation(bool asService)
        {
        }
    }
}
