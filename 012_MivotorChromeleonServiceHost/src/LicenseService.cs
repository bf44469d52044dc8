/*
 * Hosts the license server as a service, creating its host lazily and starting it on a fixed local
 * TCP endpoint.
 */
using Mivotor.Chromeleon.AdminServices.LicenseManagement;

namespace Mivotor.Chromeleon.ServiceHost
{
    internal class LicenseService : HostableService
    {
        /// <summary>
        /// Static, so creation, startup and shutdown are serialized across every LicenseService
        /// instance, not just this one.
        /// </summary>
        private static readonly object s_Syn = new object();

        private object m_LicensingServiceHost;

        public LicenseService()
            : base()
        {
            ServiceName = "ChromeleonLicenseServer";
        }

        internal override void StartUpImplementation(bool asService, string[] args)
        {
            // GetServiceHost takes and releases the same lock before StartUp takes it again, so
            // creation and startup are two separate critical sections.
            LicenseServiceHost host = this.GetServiceHost();
            lock (s_Syn)
            {
                host.StartUp("net.tcp://localhost:1325/Chromeleon/Licensing/V2");
            }
        }

        internal override void ShutdownImplementation(bool asService)
        {
            LicenseServiceHost host = this.GetServiceHost();
            lock (s_Syn)
            {
                host.ShutDown();
            }
        }

        private LicenseServiceHost GetServiceHost()
        {
            LicenseServiceHost host = null;
            lock (s_Syn)
            {
                if (m_LicensingServiceHost == null)
                {
                    m_LicensingServiceHost = new LicenseServiceHost();
                }

                host = m_LicensingServiceHost as LicenseServiceHost;
            }

            return host;
        }
    }
}
