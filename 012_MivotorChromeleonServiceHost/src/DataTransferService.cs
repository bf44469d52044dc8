/*
 * Wraps a data-transfer host created in the constructor, so the host exists as soon as Main
 * registers the service, even if it is never started. Start and stop forward to that host.
 */
using Brimerel.Chromeleon.DataTransfer.Server;

namespace Mivotor.Chromeleon.ServiceHost
{
    internal class DataTransferService : HostableService
    {
        private DataTransferServiceHost m_DataTransferServiceHost;

        /// <summary>
        /// Constructor
        /// </summary>
        public DataTransferService()
            : base()
        {
            ServiceName = "ChromeleonDataTransferService";
            m_DataTransferServiceHost = new DataTransferServiceHost();
        }

        internal override void StartUpImplementation(bool asService, string[] args)
        {
             m_DataTransferServiceHost.StartService();
        }


        internal override void ShutdownImplementation(bool asService)
        {
            m_DataTransferServiceHost.StopService();
            // The host is disposed right after it stops, which ends its use with this shutdown.
            m_DataTransferServiceHost.Dispose();
        }

    }
}
