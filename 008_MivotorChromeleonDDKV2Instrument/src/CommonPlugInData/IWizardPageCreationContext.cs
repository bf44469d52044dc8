using System.Collections.Generic;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.Symbols;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions.CommonPlugInData
{
    /// <summary>
    /// Holds information used when creating wizard pages
    /// </summary>
    public interface IWizardPageCreationContext
    {
        /// <summary>
        /// Gets the device order.
        /// </summary>
        /// <value>
        /// The device order in the flow path used to order wizard pages correctly.
        /// </value>
        IEnumerable<ISymbol> GetDeviceOrder();
    }
}
