/*
 * Authenticates incoming requests for an ASP.NET Core authentication scheme using the injected
 * ServerSettings. It reads the caller id from the request headers and checks the auth header with
 * the static helpers on DiscoveryHttpMessageHandler. When authentication is not required or the
 * header passes, it issues a ticket carrying the caller id; otherwise it fails with the caller id
 * and remote IP.
 */
using System.Security.Claims;
using System.Text.Encodings.Web;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Brimerel.Chromeleon.Discovery.Common.Auth;
using Brimerel.Chromeleon.Discovery.Grpc.Server.Services;

namespace Brimerel.Chromeleon.Discovery.Grpc.Server.Internals
{
    public class DiscoveryAuthSchemeOptions : AuthenticationSchemeOptions
    {

    }

    internal class DiscoveryAuthHandler : AuthenticationHandler<DiscoveryAuthSchemeOptions>
    {
        private readonly ServerSettings _serverSettings;

        public const string DefaultScheme = "DiscoveryAuthHandlerScheme";

        public DiscoveryAuthHandler(IOptionsMonitor<DiscoveryAuthSchemeOptions> options,
            ILoggerFactory logger, UrlEncoder encoder, ISystemClock clock, ServerSettings serverSettings) : base(options, logger, encoder, clock)
        {
            _serverSettings = serverSettings;
        }

        protected override Task<AuthenticateResult> HandleAuthenticateAsync()
        {
            var callerId = DiscoveryHttpMessageHandler.GetCallerHeaderValue(Request.Headers);


            // Short-circuit: when RequireAuthentication is false, the auth header is never checked
            // and every request succeeds.
            if (!_serverSettings.RequireAuthentication || DiscoveryHttpMessageHandler.IsValidAuthHeaderValue(Request.Headers, _serverSettings.ClientAuthKey, _serverSettings.ClientCertificatePath, _serverSettings.ClientCertificatePassword))
            {
                var claims = new[] {
                    new Claim(ClaimTypes.NameIdentifier, callerId ?? string.Empty),
                    new Claim(ClaimTypes.Email, "EmailAddress"),
                    new Claim(ClaimTypes.Name, "Name") };


                var identity = new ClaimsIdentity(claims, nameof(DiscoveryAuthHandler));
                // The identity's authentication type is the class name, while the ticket is issued
                // under DefaultScheme.
                var ticket = new AuthenticationTicket(new ClaimsPrincipal(identity), DefaultScheme);
                return Task.FromResult(AuthenticateResult.Success(ticket));
            }

            return Task.FromResult(AuthenticateResult.Fail($"Unauthorized caller: [{callerId}] ({Request.HttpContext.Connection.RemoteIpAddress})"));

        }
    }
}
