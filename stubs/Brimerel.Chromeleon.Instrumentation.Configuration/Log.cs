// Stand-in for the host system's log4net extensions (Brimerel.Chromeleon.FrameworkExtensions.Log): imported by ServiceHost, nothing in it is used.
namespace Brimerel.Chromeleon.FrameworkExtensions.Log
{
    internal static partial class NamespaceMarker
    {
    }
}
