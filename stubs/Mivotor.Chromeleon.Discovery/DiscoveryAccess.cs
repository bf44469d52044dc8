// Stand-in for the host system's discovery client (Mivotor.Chromeleon.Discovery.Client): the process-wide DiscoveryAccess and its interface.
// It reaches no discovery server: it only records that it was initialized.
using log4net;

namespace Mivotor.Chromeleon.Discovery.Client
{
    public partial interface IDiscoveryAccess
    {
    }

    public sealed partial class DiscoveryAccess : IDiscoveryAccess
    {
        private static readonly ILog s_Log = LogManager.GetLogger(typeof(DiscoveryAccess));
        private static readonly DiscoveryAccess s_Instance = new DiscoveryAccess();
        private readonly object m_Sync = new object();
        private bool m_Initialized;

        private DiscoveryAccess()
        {
        }

        public static DiscoveryAccess Instance
        {
            get { return s_Instance; }
        }

        /// <summary>Initializes the access once; later calls change nothing.</summary>
        public void Initialize(bool persist)
        {
            lock (m_Sync)
            {
                if (m_Initialized)
                {
                    return;
                }

                m_Initialized = true;
                s_Log.InfoFormat("Discovery access initialized (persist: {0})", persist);
            }
        }
    }
}
