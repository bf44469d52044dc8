using Mivotor.Chromeleon.Common;         // IServiceRegistration
using Mivotor.Chromeleon.Data.Server;    // DataVaultServiceRegistrationModule, DataVaultServerServiceWorker
using Mivotor.Chromeleon.Discovery.Client; // DiscoveryAccess singleton
using Mivotor.RawData.IO;                // AssemblyResolver
using log4net;                          // GlobalContext properties
using System;
using System.Diagnostics;               // Stopwatch
using System.Threading;                 // Thread
using Brimerel.Chromeleon.ServiceHost64;

namespace Mivotor.Chromeleon.ServiceHost
{
    /// <summary>
    /// Service class to be hosted.
    /// </summary>
    internal class DataVaultServerService : HostableService
    {
        /// <summary>
        /// Fields are typed object and cast with "as" on each read; a null result means the
        /// instance was never created.
        /// </summary>
        private object m_DataVaultServerServiceHostContainer;
        private object m_DataVaultServerDiscoveryPersistThreadUpdater;

        /// <summary>
        /// Lock order is m_SyncDiscoveryUpdater, then m_SyncServiceHostContainer, as in
        /// ShutdownImplementation. Taking them the other way round anywhere can deadlock.
        /// </summary>
        private readonly object m_SyncDiscoveryUpdater = new object();
        private readonly object m_SyncServiceHostContainer = new object();

        /// <summary>
        /// Constructor
        /// </summary>
        public DataVaultServerService()
        {
            // Identifies this service to the service control manager, so it must match the name
            // the service is installed under.
            ServiceName = "ChromeleonDataVaultServer";
            CanStop = true;
            CanShutdown = true;
        }

        /// <summary>
        /// StartUp implementation
        /// </summary>
        /// <param name="asService"><c>true</c> if running as service; <c>false</c> otherwise.</param>
        /// <param name="args">If running as service, then args[0] contains the log file name.</param>
        internal override void StartUpImplementation(bool asService, string[] args)
        {
            // Measures only the resolver setup and thread launch, not the discovery work the
            // thread does.
            Stopwatch discoveryPersistThreadWatch = new Stopwatch();

            discoveryPersistThreadWatch.Start();

            // To make sure the assembly resolver has been initialized before the thread below is retrieving the persistent data
            AssemblyResolver.Initialize();

            // Initialize the logging context properties :
            //   ' ServiceName = DataVaultServer '
            // Thereby all member services can reference the property instead of creating a new context all over the places.
            GlobalContext.Properties["ServiceName"] = "DataVaultServer";

            // Assigned under the lock before the thread starts, so the thread always finds the
            // updater set.
            lock (m_SyncDiscoveryUpdater)
            {
                m_DataVaultServerDiscoveryPersistThreadUpdater =
                    new DataVaultServerDiscoveryPersistThreadUpdater();
            }

            // Without waiting, trigger DiscoveryPersistThreadUpdater creation of DiscoveryAccess instance (thread-safety) 
            Thread discoveryPersistThreadUpdater = new Thread(() =>
            {
                // Runs in the background and is never joined; startup continues without waiting
                // for it.
                InitializeDataVaultDiscoveryPersistThreadUpdater();
            });

            discoveryPersistThreadUpdater.Start();

            discoveryPersistThreadWatch.Stop();
            Program.LogInfo(string.Format("Initialize and trigger Discovery Access Persistent Thread of Data Vault Server took {0} seconds.",
                discoveryPersistThreadWatch.Elapsed.TotalSeconds));
            // Reset is needed only if this stopwatch is reused; a new one times the service host
            // below.
            discoveryPersistThreadWatch.Reset();

            Stopwatch serviceHostWatch = new Stopwatch();
            serviceHostWatch.Start();

            // Do the startup also for the Data Vault Server
            lock (m_SyncServiceHostContainer)
            {
                // Held under m_SyncServiceHostContainer so ShutdownImplementation, which needs the
                // same lock, waits until StartUp returns.
                GetServiceHost().StartUp(asService, args);

                serviceHostWatch.Stop();
            }

            Program.LogInfo(string.Format("Startup of Data Vault Server Service Host took {0} seconds.", serviceHostWatch.Elapsed.TotalSeconds));
        }


        /// <summary>
        /// Initializes Data Vault DiscoveryPersistThread for the current application domain.
        /// </summary>
        private void InitializeDataVaultDiscoveryPersistThreadUpdater()
        {
            // Lock is re-entrant, so the nested lock in GetDiscoveryPersistThreadUpdater on this
            // thread does not block.
            lock (m_SyncDiscoveryUpdater)
            {
                GetDiscoveryPersistThreadUpdater().TriggerDiscoveryPersistThreadStartup(isAsync: true);
            }
        }


        /// <summary>
        /// Gets the <see cref=" DataVaultServerDiscoveryPersistThreadUpdater"/>.
        /// </summary>
        /// <returns>
        /// The <see cref=" DataVaultServerDiscoveryPersistThreadUpdater"/> if available; <c>null</c> otherwise.
        /// </returns>
        private DataVaultServerDiscoveryPersistThreadUpdater GetDiscoveryPersistThreadUpdater()
        {
            lock (m_SyncDiscoveryUpdater)
            {
                // Returns null if called before StartUpImplementation has created the updater.
                return m_DataVaultServerDiscoveryPersistThreadUpdater as DataVaultServerDiscoveryPersistThreadUpdater;
            }
        }


        /// <summary>
        /// Shut down the service
        /// </summary>
        /// <param name="asService"><c>true</c> if running as service; <c>false</c> otherwise.</param>
        internal override void ShutdownImplementation(bool asService)
        {
            // Both locks are held for the whole shutdown, so a startup or discovery trigger still
            // in progress finishes first.
            lock (m_SyncDiscoveryUpdater)
            {
                lock (m_SyncServiceHostContainer)
                {
                    DataVaultServerDiscoveryPersistThreadUpdater discoveryUpdater = null;
                    try
                    {
                        Stopwatch discoveryUpdaterWatch = new Stopwatch();
                        discoveryUpdaterWatch.Start();

                        discoveryUpdater = GetDiscoveryPersistThreadUpdater();
                        if (discoveryUpdater != null)
                        {
                            discoveryUpdater.TriggerDiscoveryPersistThreadStartup(isAsync: false);
                        }

                        discoveryUpdaterWatch.Stop();
                        Program.LogInfo(String.Format("Shutdown TriggerDiscoveryPersistThreadStartup() of Data Vault Server Service Host took {0} seconds.", discoveryUpdaterWatch.Elapsed.TotalSeconds));

                        var dataVaultServiceWorker = GetServiceHost();
                        var timespan = dataVaultServiceWorker.GetStopTimeout();
                        // More time is requested only under the service control manager; in
                        // console mode there is nobody to ask. The int cast limits the timeout to
                        // about 24.8 days of milliseconds.
                        if (timespan != TimeSpan.Zero && asService)
                        {
                            RequestAdditionalTime((int)timespan.TotalMilliseconds);
                            Program.LogInfo("Shutdown requested addtional time for Data Vault Server Service Host");
                        }

                        // Stop runs after the discovery trigger and the extra-time request, so the
                        // extra time covers the stop.
                        dataVaultServiceWorker.Stop();
                    }
                    finally
                    {
                        // Runs even if Stop throws, so the scope is released on every shutdown
                        // path.
                        if (discoveryUpdater != null)
                        {
                            // Need to dispose the DiscoveryAccess instance of DataVaultServerDiscoveryPersistThreadUpdater to avoid duplicated instances
                            discoveryUpdater.Dispose();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hosting code
        /// </summary>
        protected override void OnShutdown()
        {
            // Stop() then calls OnStop, which runs ShutdownImplementation, so the worker gets
            // ShutDown followed by Stop. If nothing was started, GetServiceHost creates a worker
            // here.
            GetServiceHost().ShutDown();
            Stop();
        }


        /// <summary>
        /// Registers all services provided by the DataVaultServer. 
        /// </summary>
        /// <param name="registration"></param>
        internal override void RegisterServices(IServiceRegistration registration)
        {
            // pre-initialize singleton too - even if it is bad practice - just to make sure that there never will be more than one instance inside the Data Vault Server application domain
            DiscoveryAccess discoveryAccess = DiscoveryAccess.Instance;
            // Registered as a singleton, so anything resolving IDiscoveryAccess through the
            // locator gets this same Instance.
            discoveryAccess.Initialize(true);
            registration.RegisterSingleton<IDiscoveryAccess>(discoveryAccess);

            DataVaultServiceRegistrationModule.Register(registration);
            // Base registrations run after this server's own module.
            base.RegisterServices(registration);
        }

        private DataVaultServerServiceWorker GetServiceHost()
        {
            DataVaultServerServiceWorker container;

            // Adding a thread-safe locking mechanism when get the service container to avoid creating multiple worker container instances
            lock (m_SyncServiceHostContainer)
            {
                // Initialize worker container if it not yet created
                if (m_DataVaultServerServiceHostContainer == null)
                {
                    // Created lazily on first use, under the lock, so concurrent callers share one
                    // worker.
                    m_DataVaultServerServiceHostContainer = new DataVaultServerServiceWorker();
                }

                container = m_DataVaultServerServiceHostContainer as DataVaultServerServiceWorker;
            }

            return container;
        }

    }
}
