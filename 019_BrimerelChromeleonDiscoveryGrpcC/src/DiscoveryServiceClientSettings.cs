using System;

using Grpc.Net.Client.Configuration;

namespace Brimerel.Chromeleon.Discovery.Grpc.Client
{
    /// <summary> Represents the client-side configuration settings necessary to configure the connection and API with Discovery service. </summary>
    public class DiscoveryServiceClientSettings
    {
        /// <summary> Default section name as expected to be in the configuration json. </summary>
        public const string SectionName = "DiscoveryClientSettings";

        /// <summary> Discovery service gRPC port number. </summary>
        public int PortNumber { get; set; }

        /// <summary> Discovery service base URL. </summary>
        public string UrlBase { get; set; }

        /// <summary> Path to a certificate file (.pfx with private key). </summary>
        public string CertPath { get; set; }

        /// <summary> Password for the certificate loaded from <see cref="CertPath"/></summary>
        public string CertPassword { get; set; }
        /// <summary> If <see langword="true"/>, the certificate errors as well as hostname mismatch will be ignored when validating the remote server certificate. </summary>
        public bool IgnoreCertificateErrors { get; set; }

        /// <summary> Maximum number of gRPC channels that may be used. Minimum value: 1. </summary>
        public int MaxChannelsCount { get; set; } = 3;

        /// <summary> Optional. gRPC streaming call deadline in seconds. Fired independently of actual traffic. <see langword="null"/> disables the deadline. <seealso href="https://grpc.io/blog/deadlines/"> See also. </seealso> </summary>
        public int? MaxStreamingCallDeadlineSeconds { get; set; } = null;

        /// <summary> Optional. gRPC unary call deadline in seconds. Fired independently of actual traffic. <see langword="null"/> disables the deadline. <seealso href="https://grpc.io/blog/deadlines/"> See also. </seealso>  </summary>
        public int? MaxUnaryCallDeadlineSeconds { get; set; } = null;

        /// <summary> The page size in server's response to subscription requests. </summary>
        public int StreamPageSize { get; set; } = 500;

        /// <summary> Optional client authorization key to be used in services/regions Get() methods as well as in Subscribe. If specified, only the services/members associated with the provided key will be reported back. Should be in accordance with server-side AuthorizationPolicyOption. </summary>
        public string ClientAuthKey { get; set; }

        // https://grpc.github.io/grpc/csharp/api/Grpc.Net.Client.Configuration.RetryPolicy.html
        /// <summary>Optional <see cref="RetryPolicy"/> instance to design to define a client-side retry policy for each individual outbound gRPC call. If specified, the gRPC client with take care of making the server-retries before exposing any results to the caller. All unary methods, including <code>Subscribe</code> and <code>PublishServices</code> will be equipped with this retry configuration.</summary>
        /// <remarks>Example: To retry most conditions within 30 seconds: <code>new RetryPolicy{ MaxAttempts = 5, InitialBackoff = TimeSpan.FromSeconds(2), MaxBackoff = TimeSpan.FromSeconds(30), BackoffMultiplier = 1.5,  RetryableStatusCodes =  { StatusCode.Unavailable, StatusCode.DeadlineExceeded, StatusCode.Unknown  }; </code></remarks>
        public RetryPolicy RetryPolicy { get; set; }

        /// <summary> Composed of <see cref="UrlBase"/> and <see cref="PortNumber"/> as {<see cref="UrlBase"/>}:{<see cref="PortNumber"/>}/ </summary>
        public string Url { get => $"{UrlBase}:{PortNumber}/"; }
        /// <summary> Creates a new <see cref="DiscoveryServiceClientSettings"/> instance with default values. </summary>
        /// <param name="portNumber"> Optional port number override. If not specified or out of range, Discovery default port 1326 will be used. See also <see cref="DiscoveryServiceClientSettings()"/></param>
        /// <param name="urlBase"> Optional server URL base override. Discovery is origin-agnostic and may be deployed to any (internal or hosted) location. If not sure, specify an empty string. If not specified, the default value is <c>"https://localhost"</c>. See also <see cref="DiscoveryServiceClientSettings()"/></param>
        public DiscoveryServiceClientSettings(int? portNumber = 1326, string urlBase = "https://localhost")
        {
            // A port that is null, negative or above 65535 falls back to 1326, so any value read
            // from configuration is always in ushort range. For example, 70000 or -1 both become
            // 1326, while 0 is kept. The parameterless constructor passes null explicitly, so it
            // always ends up with 1326 rather than a caller's value.
            PortNumber = portNumber.HasValue && portNumber.Value >= 0 && portNumber.Value <= ushort.MaxValue ? portNumber.Value : 1326;
            UrlBase = urlBase;
        }

        /// <summary>  Creates a new <see cref="DiscoveryServiceClientSettings"/> instance with default values.</summary>
        public DiscoveryServiceClientSettings() : this(null, "https://localhost") { }
    }
}
