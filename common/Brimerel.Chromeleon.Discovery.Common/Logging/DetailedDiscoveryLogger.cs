namespace Brimerel.Chromeleon.Discovery.Common.Logging
{
    /// <summary>
    /// Log category of the detailed discovery log (services added and removed, remote retrieval
    /// failures), so that it can be switched on apart from the rest of the logging.
    /// </summary>
    public sealed class DetailedDiscoveryLogger
    {
    }
}
