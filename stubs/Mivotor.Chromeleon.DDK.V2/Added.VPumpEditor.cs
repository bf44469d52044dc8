// Stand-in for members of the host system's DDK V2 API that the VPump editor plug-in (006) calls: the common base
// of method steps (IStep), channels as devices (a pump's pressure channel is mapped like its other devices),
// and the plug-in tools namespace that 006 imports without using a type of it.
namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor
{
    /// <summary>Any step of a method.</summary>
    public partial interface IStep
    {
    }

    public partial interface ISymbolStep : IStep
    {
    }
}

namespace Mivotor.Chromeleon.DDK.V2.Symbols.Client
{
    public partial interface IChannel : IDevice
    {
    }
}

namespace Mivotor.DDK.Common.PlugInTools
{
    internal static partial class NamespacePlaceholder { }
}
