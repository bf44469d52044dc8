using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Brimerel.Chromeleon.Discovery.Common.Auth
{
    /// <summary>
    /// The headers by which a discovery client authenticates itself and names its computer, and
    /// the check of the server certificate. The auth header carries the shared client key or,
    /// without one, the SHA-256 thumbprint of the shared client certificate (.pfx).
    /// </summary>
    public static class DiscoveryHttpMessageHandler
    {
        public const string AuthHeaderName = "discovery-auth";
        public const string CallerHeaderName = "discovery-caller";

        /// <summary>
        /// Errors that are ignored when the client is set to ignore certificate errors.
        /// </summary>
        public const SslPolicyErrors DefaultCertIgnorredErrors = SslPolicyErrors.RemoteCertificateNameMismatch | SslPolicyErrors.RemoteCertificateChainErrors;

        public static KeyValuePair<string, string> GetAuthHeader(string clientAuthKey, string certPath, string certPassword) =>
            new KeyValuePair<string, string>(AuthHeaderName, GetAuthValue(clientAuthKey, certPath, certPassword) ?? string.Empty);

        public static KeyValuePair<string, string> GetCallerHeader() =>
            new KeyValuePair<string, string>(CallerHeaderName, IdentificationHelper.GetComputerName());

        /// <summary>
        /// The caller's computer name, or null when the request carries none.
        /// </summary>
        public static string GetCallerHeaderValue<TValue>(IEnumerable<KeyValuePair<string, TValue>> headers) => GetHeaderValue(headers, CallerHeaderName);

        /// <summary>
        /// True when the auth header holds the configured key or the thumbprint of the configured
        /// certificate. With neither configured no request passes.
        /// </summary>
        public static bool IsValidAuthHeaderValue<TValue>(IEnumerable<KeyValuePair<string, TValue>> headers, string clientAuthKey, string certPath, string certPassword)
        {
            var value = GetHeaderValue(headers, AuthHeaderName);
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }
            return value == clientAuthKey || (!string.IsNullOrEmpty(certPath) && value == GetAuthValue(null, certPath, certPassword));
        }

        /// <summary>
        /// Accepts the server certificate when it has no errors other than the ignored ones.
        /// </summary>
        public static bool CertificateCustomValidationCallbackHandler(HttpRequestMessage message, X509Certificate2 certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors, SslPolicyErrors ignorredErrors) =>
            (sslPolicyErrors & ~ignorredErrors) == SslPolicyErrors.None;

        private static string GetAuthValue(string clientAuthKey, string certPath, string certPassword)
        {
            if (!string.IsNullOrEmpty(clientAuthKey))
            {
                return clientAuthKey;
            }
            if (string.IsNullOrEmpty(certPath))
            {
                return null;
            }
            using (var certificate = X509CertificateLoader.LoadPkcs12FromFile(certPath, certPassword))
            {
                return certificate.GetCertHashString(HashAlgorithmName.SHA256);
            }
        }

        private static string GetHeaderValue<TValue>(IEnumerable<KeyValuePair<string, TValue>> headers, string name)
        {
            var value = headers?.FirstOrDefault(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase)).Value?.ToString();
            return string.IsNullOrEmpty(value) ? null : value;
        }
    }
}
