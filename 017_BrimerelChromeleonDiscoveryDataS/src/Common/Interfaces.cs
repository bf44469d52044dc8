// The provider interfaces are in Brimerel.Chromeleon.Discovery.Data (project
// Brimerel.Chromeleon.Discovery.Common); RegionalProxyDataProvider.cs also names this namespace.
namespace Brimerel.Chromeleon.Discovery.Data.Interfaces
{
}
