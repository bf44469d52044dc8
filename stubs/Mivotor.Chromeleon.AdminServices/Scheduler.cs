// Stand-in for the host system's scheduler server (Mivotor.Chromeleon.AdminServices.Scheduler): its service host and task engine.
// The scheduler is not rebuilt: the host records start, close and disposal.
using System;
using log4net;
using Mivotor.Chromeleon.Common.Scheduler;

namespace Mivotor.Chromeleon.AdminServices.Scheduler
{
    public partial class CmSchedulerServiceHost : IDisposable
    {
        private static readonly ILog s_Log = LogManager.GetLogger(typeof(CmSchedulerServiceHost));
        // The stand-in stops at once, so it asks for no extra stop time.
        private static readonly TimeSpan s_StopTimeout = TimeSpan.Zero;
        private bool m_Disposed;

        public void Start()
        {
            if (m_Disposed) throw new ObjectDisposedException(nameof(CmSchedulerServiceHost));
            s_Log.Info("Scheduler server started");
        }

        public TimeSpan GetStopTimeout()
        {
            return s_StopTimeout;
        }

        public void Close()
        {
            s_Log.Info("Scheduler server closed");
        }

        public void Dispose()
        {
            m_Disposed = true;
        }
    }

    /// <summary>The scheduler's instrument task engine; the scheduler that would run it is not rebuilt.</summary>
    public partial class TaskEngine : IInstrumentTaskScheduleEngine
    {
    }
}
