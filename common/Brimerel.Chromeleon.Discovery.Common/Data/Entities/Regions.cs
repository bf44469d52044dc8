using System;
using System.Collections.Generic;
using System.Linq;
using Brimerel.Chromeleon.Discovery.Data.Shared;

namespace Brimerel.Chromeleon.Discovery.Data.Entities
{
    /// <summary>
    /// What a region member needs to know of its region: the region and its active proxy.
    /// </summary>
    public class RegionConfiguration
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string ActiveProxyId { get; set; }

        public string ActiveProxyName { get; set; }

        /// <summary>
        /// All names of the active proxy.
        /// </summary>
        public List<string> Aliases { get; set; }

        /// <summary>
        /// Seconds.
        /// </summary>
        public int? ProxyPollingInterval { get; set; }

        /// <summary>
        /// Seconds.
        /// </summary>
        public int? ProxyPublishingInterval { get; set; }

        public bool NotificationsEnabled { get; set; }

        public List<RegionalProxyServer> ProxyServers { get; set; }

        /// <summary>
        /// True when both configurations have the same values (names compared ignoring case).
        /// </summary>
        public bool ConfigurationEquals(RegionConfiguration other) =>
            other != null &&
            string.Equals(Id, other.Id, StringComparison.OrdinalIgnoreCase) &&
            string.Equals(Name, other.Name, StringComparison.OrdinalIgnoreCase) &&
            string.Equals(Description, other.Description) &&
            string.Equals(ActiveProxyId, other.ActiveProxyId, StringComparison.OrdinalIgnoreCase) &&
            string.Equals(ActiveProxyName, other.ActiveProxyName, StringComparison.OrdinalIgnoreCase) &&
            ProxyPollingInterval == other.ProxyPollingInterval &&
            ProxyPublishingInterval == other.ProxyPublishingInterval &&
            NotificationsEnabled == other.NotificationsEnabled &&
            (Aliases ?? new List<string>()).SequenceEqual(other.Aliases ?? new List<string>(), StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>
    /// A region as listed: its configuration and the state of its members and proxy.
    /// </summary>
    public class RegionInfo : RegionConfiguration, IEntity
    {
        public int NumberOfMembers { get; set; }

        public int NumberOfActiveMembers { get; set; }

        public string ProxyVersion { get; set; }

        public DateTimeOffset LastUpdate { get; set; }

        public DateTimeOffset LastChange { get; set; }

        public override string ToString() => $"{Name} ({Id})";
    }

    /// <summary>
    /// A computer that serves a region as its proxy.
    /// </summary>
    public class RegionalProxyServer
    {
        public string Id { get; set; }

        public string Name { get; set; }
    }

    public class RegionMember : IEntity
    {
        public int? Id { get; set; }

        public string ComputerId { get; set; }

        public string Name { get; set; }

        public string RegionId { get; set; }

        public bool IsProxy { get; set; }

        public bool IsConnected { get; set; }

        public bool IsDeleted { get; set; }

        public DateTimeOffset LastUpdate { get; set; }

        public override string ToString() => $"{Name ?? ComputerId} (region {RegionId})";
    }

    /// <summary>
    /// What a client gets at start: its region, if any, and the client settings.
    /// </summary>
    public class ClientConfiguration
    {
        public RegionConfiguration RegionConfiguration { get; set; }

        public Settings.ClientSettings ClientSettings { get; set; }
    }
}
