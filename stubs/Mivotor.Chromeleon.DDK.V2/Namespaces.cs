// Stand-in for namespaces of the host system's DDK V2 that the plug-ins import but whose types they do not use.
namespace Mivotor.Chromeleon.DDK.V2.Global
{
    internal static partial class NamespacePlaceholder { }
}

namespace Mivotor.Chromeleon.DDK.V2.Diagnostics
{
    internal static partial class NamespacePlaceholder { }
}

namespace Mivotor.Chromeleon.DDK.V2.Symbols.Client.Interaction
{
    internal static partial class NamespacePlaceholder { }
}

namespace Mivotor.Chromeleon.DDK.V2.Symbols.Client.Descriptions
{
    internal static partial class NamespacePlaceholder { }
}
