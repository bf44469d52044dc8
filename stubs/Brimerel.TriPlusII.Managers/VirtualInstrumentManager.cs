// Stand-in for the TriPlus II managers library: the virtual instrument manager that joins a driver to the
// virtual instrument service's instrument for its instrument id.
using Brimerel.GCMS.Xcalibur;
using Brimerel.TriPlusII.DataObjects;
using Brimerel.TriPlusII.Services;

namespace Brimerel.TriPlusII.Managers
{
    public partial class VirtualInstrumentManager
    {
        public VirtualInstrumentManager(AppEnvironment appEnvironment)
        {
            AppEnvironment = appEnvironment;
            TriPlusIIVirtualInstrumentService service = VirtualInstrumentServer.GetInstrument(appEnvironment.InstID);
            TriPlusIIVirtualInstrumentServiceProxy = new TriPlusIIVirtualInstrumentServiceProxy(service);
            VirInstService = new VirInstService(service);
        }

        public AppEnvironment AppEnvironment { get; private set; }
        public TriPlusIIVirtualInstrumentServiceProxy TriPlusIIVirtualInstrumentServiceProxy { get; private set; }
        public VirInstService VirInstService { get; private set; }

        /// <summary>The instrument's status now.</summary>
        public TriPlusIIStatusData TriPlusIIStatusData { get { return TriPlusIIVirtualInstrumentServiceProxy.GetStatus(); } }

        public bool IsInstrumentAlive() { return TriPlusIIStatusData.IsAlive; }
    }
}
