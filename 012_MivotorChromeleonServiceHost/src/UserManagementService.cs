/*
 * Hosts the user server as a service, creating the host lazily under a lock and forwarding start
 * and stop to it.
 */
using Mivotor.Chromeleon.AdminServices.UserManagement;
using Mivotor.Chromeleon.Common.UserManagement.Service;

namespace Mivotor.Chromeleon.ServiceHost
{
    internal class UserManagementService : HostableService
    {
        private object m_UserServiceHost;
        private object m_sync = new object();

        public UserManagementService()
            : base()
        {
            ServiceName = "ChromeleonUserServer";
        }

        internal override void StartUpImplementation(bool asService, string[] args)
        {
            // The cast gives the null argument a type, which picks the StartUp overload that takes
            // an ICmUserModule; no module is supplied.
            this.GetServiceHost().StartUp((ICmUserModule)null);
        }

        internal override void ShutdownImplementation(bool asService)
        {
            this.GetServiceHost().ShutDown();
        }

        private CmUserServiceHost GetServiceHost()
        {
            CmUserServiceHost host = null;

            lock (m_sync)
            {
                if (m_UserServiceHost == null)
                {
                    // Stopping before any start still creates a host here and then shuts it down.
                    m_UserServiceHost = new CmUserServiceHost();
                }

                host = m_UserServiceHost as CmUserServiceHost;
            }

            return host;
        }
    }
}
