// Stand-in for the host system's raw-file server host (Mivotor.Chromeleon.Data.RawFileServer.Server).
// No raw files are served: the host records its start and shutdown; a repeated shutdown does nothing.
using log4net;

namespace Mivotor.Chromeleon.Data.RawFileServer.Server
{
    public sealed partial class RawFileServerHostParams
    {
        /// <summary>The server core that runs as a 32-bit process.</summary>
        public static readonly RawFileServerHostParams X86Core = new RawFileServerHostParams("x86");

        private RawFileServerHostParams(string platform)
        {
            Platform = platform;
        }

        public string Platform { get; }
    }

    public partial class RawFileServerHost
    {
        private static readonly ILog s_Log = LogManager.GetLogger(typeof(RawFileServerHost));
        private readonly RawFileServerHostParams m_Params;
        private bool m_Running;

        public RawFileServerHost(RawFileServerHostParams hostParams)
        {
            m_Params = hostParams;
        }

        public void StartUp()
        {
            lock (this)
            {
                m_Running = true;
                s_Log.InfoFormat("Raw file server ({0} core) started", m_Params.Platform);
            }
        }

        public void ShutDown()
        {
            lock (this)
            {
                if (!m_Running) return;
                m_Running = false;
                s_Log.InfoFormat("Raw file server ({0} core) shut down", m_Params.Platform);
            }
        }
    }
}
