// Stand-in for the host SDK's fraction collection component library: the context that the fraction collection
// pages of one device share (the sub-device, its device model and the pages added for it).
using System.Collections.Generic;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.DDK.V2.FractionCollection.Components
{
    public partial class FractionCollectionContext
    {
        public FractionCollectionContext(ISymbol fractionCollector, IDeviceModel deviceModel)
        {
            FractionCollector = fractionCollector;
            DeviceModel = deviceModel;
            Pages = new List<IPage>();
        }

        public ISymbol FractionCollector { get; private set; }
        public IDeviceModel DeviceModel { get; private set; }

        /// <summary>The fraction collection pages added for the sub-device.</summary>
        public IList<IPage> Pages { get; private set; }
    }
}
