using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Brimerel.Chromeleon.Discovery.Common;
using Brimerel.Chromeleon.Discovery.Data.Shared;

namespace Brimerel.Chromeleon.Discovery.DomainResources.Server
{
    public static class ServerExtensions
    {
        /// <summary>
        /// Types whose services a proxy hands on to its domain controller whatever computer they
        /// run on; services of the other types (Unknown) only when a region member runs them.
        /// </summary>
        public static readonly IReadOnlyCollection<ServiceType> SyncIncludeTypes = Enum.GetValues<ServiceType>().Where(t => t != ServiceType.Unknown).ToArray();

        /// <summary>
        /// True when the host name or address refers to this machine.
        /// </summary>
        public static Task<bool> IsHostLocal(this string host) => StringExtensions.IsHostLocal(host);
    }
}
