using System;
using System.Collections.Generic;
using Brimerel.Chromeleon.Discovery.Data.Shared;

namespace Brimerel.Chromeleon.Discovery.Data.Entities
{
    /// <summary>
    /// A computer known to the discovery server, by its unique id and the names it reported.
    /// </summary>
    public class Computer : IEntity
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Version { get; set; }

        public DateTimeOffset LastUpdate { get; set; }

        public List<string> Aliases { get; set; } = new List<string>();

        public override string ToString() => $"{Name} ({Id})";
    }
}
