namespace Brimerel.Chromeleon.Discovery.Data.SQLiteProvider
{
    /// <summary>
    /// DomainResourcesDataProviderSettings
    /// </summary>
    public sealed class DomainResourcesDataProviderSettings
    {
        /// <summary>
        /// Gets or sets the resources connection string.
        /// </summary>
        public string ResourcesConnectionString { get; set; }

        /// <summary>
        /// Gets or sets the resources dat file path.
        /// </summary>
        public string ResourcesDatFilePath { get; set; }

        /// <summary>
        /// Gets or sets the subscriber file path.
        /// </summary>
        public string SubscriberFilePath { get; set; }

        /// <summary>
        /// Gets or sets the count of persistent action retries.
        /// </summary>
        public int PersistentActionMaxRetries { get; set; } = 5;
    }
}
