using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions
{
    /// <summary>
    /// Holds extended methods for Injectors
    /// </summary>
    public interface IInjectorDeviceCollectionExtensions
    {
        /// <summary>
        /// Gets or sets the index of the currently selected injector.
        /// </summary>
        int SelectedInjectorIndex { get; set; }

        /// <summary>
        /// Sets the currently selected injector
        /// </summary>
        /// <param name="injector"></param>
        void SetSelectedInjector(IInjectorDevice injector);
    }
}
