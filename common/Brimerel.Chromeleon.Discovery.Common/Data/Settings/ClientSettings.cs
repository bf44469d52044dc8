using System;
using System.Collections.Generic;

namespace Brimerel.Chromeleon.Discovery.Data.Settings
{
    /// <summary>
    /// Settings that the server hands to its clients; null leaves the client's own default.
    /// </summary>
    public class ClientSettings
    {
        public int? MaxChannelsCount { get; set; }

        public int? MaxStreamingCallDeadlineSeconds { get; set; }

        public int? MaxUnaryCallDeadlineSeconds { get; set; }

        public int? PortNumber { get; set; }

        public RetryPolicyConfig RetryPolicy { get; set; }
    }

    /// <summary>
    /// Client-side retry policy of gRPC calls.
    /// </summary>
    public class RetryPolicyConfig
    {
        public int? MaxAttempts { get; set; }

        public TimeSpan? InitialBackoff { get; set; }

        public TimeSpan? MaxBackoff { get; set; }

        public double? BackoffMultiplier { get; set; }

        /// <summary>
        /// Names of the gRPC status codes that are retried, e.g. "Unavailable".
        /// </summary>
        public List<string> RetryableStatusCodes { get; set; }
    }
}
