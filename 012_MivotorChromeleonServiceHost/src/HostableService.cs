/*
 * Base class for every service the host runs; two entry paths lead to the same pair of virtual
 * hooks. The service control manager calls OnStart and OnStop, which pass asService true. Console
 * mode calls StartService and StopService, which pass false and a null argument array. Subclasses
 * override StartUpImplementation, ShutdownImplementation and RegisterServices. Each path logs
 * before and after the hook through Program's event-log helpers.
 */
using Mivotor.Chromeleon.Common;
using System;
using System.ServiceProcess;

namespace Mivotor.Chromeleon.ServiceHost
{
    internal class HostableService : ServiceBase
    {
        /// <summary>
        /// Five minutes, requested as 300000 ms when the service starts.
        /// </summary>
        protected readonly TimeSpan MaxStartDuration = TimeSpan.FromMinutes(5);

        #region Service Override Methods
        protected override void OnStart(string[] args)
        {
            // Under Mono (mono-service) there is no service control manager to ask: the request throws NotImplementedException.
            try { RequestAdditionalTime((int)this.MaxStartDuration.TotalMilliseconds); } catch (NotImplementedException) { }
            Program.LogInfo(string.Format("{0} starting", this.ServiceName));

            StartUpImplementation(true, args);

            Program.LogInfo(string.Format("{0} started", this.ServiceName));
        }

        protected override void OnStop()
        {
            Program.LogInfo(string.Format("{0} stopping", this.ServiceName));

            ShutdownImplementation(true);

            Program.LogInfo(string.Format("{0} stopped", this.ServiceName));
        }
        #endregion

        #region Non-Service Methods
        internal void StartService()
        {
            Program.LogInfo(string.Format("{0} starting in non-service mode", this.ServiceName));
            StartUpImplementation(false, null);

            // Logged as queued because several overrides hand the real startup to a worker thread
            // and return before it finishes.
            Program.LogInfo(string.Format("{0} StartUp queued", this.ServiceName));
        }

        internal void StopService()
        {
            Program.LogInfo(string.Format("{0} stopping", this.ServiceName));

            ShutdownImplementation(false);

            Program.LogInfo(string.Format("{0} stopped", this.ServiceName));
        }
        #endregion

        internal virtual void RegisterServices(IServiceRegistration registration) { }

        internal virtual void StartUpImplementation(bool asService, string[] args)
        {
        }

        internal virtual void ShutdownImplementation(bool asService)
        {
        }
    }
}
