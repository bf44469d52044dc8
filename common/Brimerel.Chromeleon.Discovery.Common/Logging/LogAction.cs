namespace Brimerel.Chromeleon.Discovery.Common.Logging
{
    /// <summary>
    /// What a detailed discovery log entry records.
    /// </summary>
    public enum LogAction
    {
        None = 0,
        DomainPublishedServiceAdded = 1,
        DomainPublishedServiceRemoved = 2,
        ProxyPublishedServiceAdded = 3,
        ProxyPublishedServiceRemoved = 4,
        RetrieveFromRemote = 5
    }
}
