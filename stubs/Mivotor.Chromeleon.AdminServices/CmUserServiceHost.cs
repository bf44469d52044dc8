// Stand-in for the host system's user server host (Mivotor.Chromeleon.AdminServices.UserManagement.CmUserServiceHost).
// The user server is not rebuilt: the host records its start (with or without a user module) and its shutdown.
using log4net;
using Mivotor.Chromeleon.Common.UserManagement.Service;

namespace Mivotor.Chromeleon.AdminServices.UserManagement
{
    public partial class CmUserServiceHost
    {
        private static readonly ILog s_Log = LogManager.GetLogger(typeof(CmUserServiceHost));
        private bool m_Running;

        /// <summary>Starts the user server; a null module means the server's own default module.</summary>
        public void StartUp(ICmUserModule module)
        {
            m_Running = true;
            s_Log.InfoFormat("User server started with {0}", module == null ? "the default user module" : module.GetType().Name);
        }

        public void ShutDown()
        {
            if (m_Running)
            {
                m_Running = false;
                s_Log.Info("User server shut down");
            }
        }
    }
}
