using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace Brimerel.Chromeleon.Discovery.Common
{
    public static class StringExtensions
    {
        /// <summary>
        /// The form names and ids are stored and compared in: trimmed and lower-cased
        /// (invariant culture). Null stays null.
        /// </summary>
        public static string GetInvariantValue(this string value) => value?.Trim().ToLowerInvariant();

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
