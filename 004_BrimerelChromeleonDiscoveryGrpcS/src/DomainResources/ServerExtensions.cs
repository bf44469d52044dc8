using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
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
        public static async Task<bool> IsHostLocal(this string host)
        {
            if (string.IsNullOrWhiteSpace(host))
            {
                return false;
            }

            var name = host.Trim();
            if (name.Equals("localhost", StringComparison.OrdinalIgnoreCase) ||
                name.Equals(Environment.MachineName, StringComparison.OrdinalIgnoreCase) ||
                name.Equals(Dns.GetHostName(), StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            try
            {
                var hostAddresses = await Dns.GetHostAddressesAsync(name).ConfigureAwait(false);
                var localAddresses = await Dns.GetHostAddressesAsync(Dns.GetHostName()).ConfigureAwait(false);
                return hostAddresses.Any(a => IPAddress.IsLoopback(a) || localAddresses.Contains(a));
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
