// Stand-in for the host system's data transfer server host (Brimerel.Chromeleon.DataTransfer.Server.DataTransferServiceHost).
// Nothing is transferred: the host records its start and stop and refuses use after disposal.
using System;
using log4net;

namespace Brimerel.Chromeleon.DataTransfer.Server
{
    public partial class DataTransferServiceHost : IDisposable
    {
        private static readonly ILog s_Log = LogManager.GetLogger(typeof(DataTransferServiceHost));
        private bool m_Disposed;

        public void StartService()
        {
            if (m_Disposed) throw new ObjectDisposedException(nameof(DataTransferServiceHost));
            s_Log.Info("Data transfer server started");
        }

        public void StopService()
        {
            if (m_Disposed) throw new ObjectDisposedException(nameof(DataTransferServiceHost));
            s_Log.Info("Data transfer server stopped");
        }

        public void Dispose()
        {
            if (!m_Disposed)
            {
                m_Disposed = true;
                s_Log.Info("Data transfer server disposed");
            }
        }
    }
}
