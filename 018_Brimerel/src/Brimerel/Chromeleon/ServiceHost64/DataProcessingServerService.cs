using Brimerel.Chromeleon.Data.DataProcessingServer;
using System;
using System.Threading.Tasks;
using Mivotor.Chromeleon.Common;

namespace Brimerel.Chromeleon.ServiceHost64
{
    /// <summary>
    /// Service class to be hosted.
    /// </summary>
    internal class DataProcessingServerService : HostableService
    {
        /// <summary>
        /// Lazy defaults to thread-safe creation, so only one host is ever built.
        /// </summary>
        private readonly Lazy<DataProcessingServiceHost> m_ServiceHost = new Lazy<DataProcessingServiceHost>(() => new DataProcessingServiceHost());

        /// <summary>
        /// Constructor
        /// </summary>
        public DataProcessingServerService()
        {
            ServiceName = "ChromeleonDataProcessingServer";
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
            // The host is constructed on the calling thread; only StartUp is moved to the
            // background.
            var dataProcessingServiceHost = m_ServiceHost.Value;

            // Task in a separate thread is used to prevent main thread from blocking by starting up the Data Processing Server
            Task.Run(() => dataProcessingServiceHost.StartUp());
        }

        /// <summary>
        /// Shut down the service
        /// </summary>
        /// <param name="asService"><c>true</c> if running as service; <c>false</c> otherwise.</param>
        internal override void ShutdownImplementation(bool asService)
        {
            // Checked first so a service that never started does not build a host just to shut it
            // down. ShutDown may run while StartUp is still running on its task.
            if (m_ServiceHost.IsValueCreated)
            {
                m_ServiceHost.Value.ShutDown();
            }
        }

        /// <summary>
        /// Registers all services provided by the Data Processing Server. 
        /// </summary>
        /// <param name="registration"></param>
        internal override void RegisterServices(IServiceRegistration registration)
        {
            DataProcessingServiceRegistrationModule.Register(registration);
            base.RegisterServices(registration);
        }

        /// <summary>
        /// Hosting code
        /// </summary>
        protected override void OnShutdown()
        {
            if (m_ServiceHost.IsValueCreated)
            {
                m_ServiceHost.Value.ShutDown();
            }

            // Stop() leads through OnStop to ShutdownImplementation, so ShutDown runs a second
            // time during system shutdown.
            Stop();
        }
    }
}
