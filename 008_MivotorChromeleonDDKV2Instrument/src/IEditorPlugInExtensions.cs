/*
 * Gives an editor plug-in the shared ICommonPlugInData store, through which plug-ins exchange data
 * by key.
 */
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions.CommonPlugInData;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions
{
    public interface IEditorPlugInExtensions
    {
        ICommonPlugInData PlugInData { get; }
    }
}
