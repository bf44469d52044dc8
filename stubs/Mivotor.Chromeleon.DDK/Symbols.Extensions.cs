// Stand-in for the host system's DDK V1 symbol helpers (Mivotor.Chromeleon.Symbols.Extensions).
using Mivotor.Chromeleon.DDK.Implementation;

namespace Mivotor.Chromeleon.Symbols.Extensions
{
    public static partial class SymbolExtensions
    {
        /// <summary>The property's value as the controller shows it (named value, unit).</summary>
        public static string ValueText(this IProperty property)
        {
            HostProperty p = property as HostProperty;
            return p != null ? p.ValueText : string.Empty;
        }
    }
}
