// Stand-in for the host SDK's fraction collection component library (namespace
// Mivotor.DDK.V2.FractionCollection.Components), the part that editor plug-ins of devices with a fraction
// collector call: finding the fraction collection sub-device and adding its editor page.
using System.Linq;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.Symbols.Client;

namespace Mivotor.DDK.V2.FractionCollection.Components
{
    public static partial class PlugInHelpers
    {
        /// <summary>The name of the command that tells a fraction collection sub-device.</summary>
        public const string CollectCommandName = "Collect";

        /// <summary>The first device below the device that has a Collect command; null when there is none.</summary>
        public static ISymbol FractionCollectionSubDevice(ISymbol device)
        {
            if (device == null)
            {
                return null;
            }
            return device.ChildrenOfType(SymbolType.Device).FirstOrDefault(d => d.Child(CollectCommandName) is ICommand);
        }

        /// <summary>
        /// Adds the fraction collection page (the sub-device's settings) to the device model, its view and its
        /// wizard pages at order, and returns the context that the fractionation pages share.
        /// </summary>
        public static FractionCollectionContext AddFractionCollectionPages(ISymbol fractionCollector, IDeviceModel deviceModel,
            IEditorDeviceView view, WizardPageOrder order)
        {
            var context = new FractionCollectionContext(fractionCollector, deviceModel);
            IPage page = deviceModel.CreatePage(new FractionCollectionPage(context), "Fraction Collection", fractionCollector);
            page.Description = "Fraction Collection";
            view.Pages.Add(page);
            deviceModel.WizardPages.Add(page, order);
            context.Pages.Add(page);
            return context;
        }
    }
}
