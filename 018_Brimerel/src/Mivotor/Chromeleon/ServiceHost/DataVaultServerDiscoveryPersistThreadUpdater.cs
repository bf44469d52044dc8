using Mivotor.Chromeleon.Common; // ServiceLocatorScope
using Mivotor.Chromeleon.Discovery.Client; // DiscoveryAccess instance
using System.Diagnostics;
using Brimerel.Chromeleon.ServiceHost64;

namespace Mivotor.Chromeleon.ServiceHost
{
    /// <summary>
    /// Wrapper class for DiscoveryPersistThreadUpdater
    /// </summary>
    internal class DataVaultServerDiscoveryPersistThreadUpdater
    {
        #region Member Variables

        /// <summary>
        /// Guards m_ServiceScope; the trigger and Dispose both take it, so Dispose cannot null the
        /// scope while a trigger is using it.
        /// </summary>
        private readonly object m_Sync = new object();

        // DiscoveryPersistThreadUpdater is not singleton.
        // ServiceLocatorScope is added to avoid duplicated instances of DiscoveryAccess.
        private ServiceLocatorScope m_ServiceScope;

        #endregion


        /// <summary>
        /// Opens the service scope with the initialized <see cref="IDiscoveryAccess"/> registered.
        /// </summary>
        internal DataVaultServerDiscoveryPersistThreadUpdater()
        {
            m_ServiceScope = new ServiceLocatorScope(new ServiceSetup(reg => reg.RegisterSingleton<IDiscoveryAccess>(GetInitializedDiscoveryAccess())));
        }


        #region Methods

        /// <summary>
        /// Get an initialized instance of DiscoveryAccess.
        /// </summary>
        /// <returns>Initialized instance of <see cref="IDiscoveryAccess"/></returns>
        private static IDiscoveryAccess GetInitializedDiscoveryAccess()
        {
            // Initialize(true) runs on the process-wide DiscoveryAccess.Instance, so every caller
            // gets the same object.
            DiscoveryAccess discoveryAccess = DiscoveryAccess.Instance;
            discoveryAccess.Initialize(true);

            return discoveryAccess;
        }

        /// <summary>
        /// Triggers immediate start of Discovery Persist thread.
        /// Does only get an instance, no other activities like connect, no blocking calls.
        /// </summary>
        /// <param name="isAsync">If true then the elapsed time is not logged</param>
        internal void TriggerDiscoveryPersistThreadStartup(bool isAsync)
        {
            // Returns without doing anything while m_ServiceScope is null, which includes any call
            // after Dispose.
            lock (m_Sync)
            {
                if (m_ServiceScope == null) return;

                // Times only the GetService call, not any work that DiscoveryAccess starts
                // afterwards.
                Stopwatch stopwatch = new Stopwatch();

                stopwatch.Start();

                // get instance of IDiscoveryAccess (only gets the instance, cheap activity)
                IDiscoveryAccess discoveryAccess = m_ServiceScope.GetService<IDiscoveryAccess>();

                stopwatch.Stop();

                // The startup thread passes true and shutdown passes false, so only the
                // shutdown-time call writes a log entry.
                if (!isAsync)
                {
                    Program.LogInfo(string.Format("Getting instance of IDiscoveryAccess took {0} seconds.", stopwatch.Elapsed.TotalSeconds));
                }
            }
        }

        /// <summary>
        /// Disposes the service scope to avoid duplicated discovery access instances.
        /// </summary>
        internal void Dispose()
        {
            // Can be called more than once; a second call finds the scope null and does nothing.
            lock (m_Sync)
            {
                if (m_ServiceScope != null)
                {
                    m_ServiceScope.Dispose();
                    m_ServiceScope = null;
                }
            }
        }

        #endregion
    }
}
