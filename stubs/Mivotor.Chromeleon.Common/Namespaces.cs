// Stand-in for the host system's contracts in the Mivotor.Chromeleon.Common.* namespaces that ServiceHost imports.
namespace Mivotor.Chromeleon.Common.Scheduler
{
    /// <summary>The engine that runs scheduled instrument tasks.</summary>
    public partial interface IInstrumentTaskScheduleEngine
    {
    }
}

namespace Mivotor.Chromeleon.Common.UserManagement.Service
{
    /// <summary>A user module that the user server can be started with.</summary>
    public partial interface ICmUserModule
    {
    }
}

namespace Mivotor.Chromeleon.Common.Audit
{
    // Imported by ServiceHost, nothing in it is used.
    internal static partial class NamespaceMarker
    {
    }
}
