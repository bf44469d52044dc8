/*
 * Hosts a raw-file server host as a Windows service. The host is built lazily with the X86Core
 * parameters the first time it is needed. Startup hands the host's StartUp to a task, so the start
 * request returns at once. Both shutdown paths touch the host only if it already exists.
 */
using Mivotor.Chromeleon.Data.RawFileServer.Server;
using System;
using System.Threading.Tasks;

namespace Brimerel.Chromeleon.ServiceHost
{
    internal class RawFileServerOutOfProcx86Service : Mivotor.Chromeleon.ServiceHost.HostableService
    {
        private readonly Lazy<RawFileServerHost> m_ServiceHost = new Lazy<RawFileServerHost>(
            () => new Mivotor.Chromeleon.Data.RawFileServer.Server.RawFileServerHost(Mivotor.Chromeleon.Data.RawFileServer.Server.RawFileServerHostParams.X86Core));

        public RawFileServerOutOfProcx86Service()
        : base()
        {
            this.ServiceName = "ChromeleonRawFileServerOutOfProcx86";

            this.CanStop = true;
            this.CanShutdown = true;
        }

        internal override void StartUpImplementation(bool asService, string[] args)
        {
            RawFileServerHost host = null;
            host = m_ServiceHost.Value;


            // Fire and Forget
            Task.Run(() =>
            {
                host.StartUp();
            });
        }

        internal override void ShutdownImplementation(bool asService)
        {
            if(m_ServiceHost.IsValueCreated)
            {
                m_ServiceHost.Value.ShutDown();
            }
        }

        protected override void OnShutdown()
        {
            if (m_ServiceHost.IsValueCreated)
            {
                m_ServiceHost.Value.ShutDown();
            }
            // Stop runs OnStop, which reaches ShutdownImplementation and so calls ShutDown on the
            // same host a second time.
            Stop();

        }
    }
}
