// Stand-in for the host system's licence server host (Mivotor.Chromeleon.AdminServices.LicenseManagement.LicenseServiceHost).
// The licence server is not rebuilt: the host records the address it was started at and its shutdown; it grants no licence.
using System;
using log4net;

namespace Mivotor.Chromeleon.AdminServices.LicenseManagement
{
    public partial class LicenseServiceHost
    {
        private static readonly ILog s_Log = LogManager.GetLogger(typeof(LicenseServiceHost));
        private Uri m_Address;

        public void StartUp(string uri)
        {
            m_Address = new Uri(uri);
            s_Log.InfoFormat("Licence server started at {0}", m_Address);
        }

        public void ShutDown()
        {
            if (m_Address != null)
            {
                s_Log.InfoFormat("Licence server at {0} shut down", m_Address);
                m_Address = null;
            }
        }
    }
}
