/*
 * Runs the discovery server as separate processes to test regional proxy synchronisation end to
 * end. The first test starts a controller on https with a freshly made self-signed certificate and
 * registers a proxy computer and a member computer in a region over gRPC. It then starts a second
 * server, which becomes that region's active proxy once ProxyConfiguration.json is written into
 * its folder, and polls each side for services published on the other. The second test points a
 * proxy at a socket that never answers and checks that the proxy process still stops promptly.
 * Publish and Arrives are the shared gRPC helpers, and both send the auth header.
 */
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Brimerel.Chromeleon.Discovery.Common;
using Brimerel.Chromeleon.Discovery.Common.Auth;
using Brimerel.Chromeleon.Discovery.Grpc.Common.V1;
using Brimerel.Chromeleon.Discovery.Grpc.Common.V1.Configuration;
using Brimerel.Chromeleon.Discovery.Grpc.Common.V1.DomainResources;
using Brimerel.Chromeleon.Discovery.Grpc.Common.V1.RegionalProxy;
using Brimerel.Chromeleon.Discovery.Grpc.Client;
using Grpc.Core;
using Microsoft.Extensions.Logging.Abstractions;
using Grpc.Net.Client;
using Xunit;

namespace Brimerel.Chromeleon.Discovery.Grpc.Tests;

/// <summary>
/// A second server acts as the domain controller (https, as ProxyServerService reaches it) and
/// this machine is named the active proxy of a region in the proxy server's ProxyConfiguration.json.
/// </summary>
public class ProxySyncTests
{
    /// <summary>
    /// Eight hex digits of a new GUID; xUnit builds a new instance per test, so the names built
    /// from it let the searches in Arrives and the log checks match only this test's items.
    /// </summary>
    private readonly string _suffix = Guid.NewGuid().ToString("N")[..8];
    /// <summary>
    /// Every call carries the server's auth key under the header name that the client handler uses.
    /// </summary>
    private readonly Metadata _headers = new() { { DiscoveryHttpMessageHandler.AuthHeaderName, ServerProcess.AuthKey } };

    [Fact]
    public async Task ProxySyncsWithTheDomainController()
    {
        var folder = Directory.CreateTempSubdirectory("discovery-cert-").FullName;
        try
        {
            // A 2048-bit RSA key signs a certificate for localhost; TLS host name checks match the
            // SAN entry, and the CA basic constraint lets the certificate serve as its own trusted
            // root.
            using var rsa = RSA.Create(2048);
            var request = new CertificateRequest("CN=localhost", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            var san = new SubjectAlternativeNameBuilder();
            san.AddDnsName("localhost");
            request.CertificateExtensions.Add(san.Build());
            request.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
            // Valid from a day back to a day ahead, so small clock differences between the
            // processes do not matter.
            using var certificate = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(1));
            var pfx = Path.Combine(folder, "server.pfx");
            var pem = Path.Combine(folder, "server.pem");
            // The servers load the PFX (password "pw") as their certificate; the PEM holds only
            // the public certificate and becomes the proxy's SSL_CERT_FILE.
            File.WriteAllBytes(pfx, certificate.Export(X509ContentType.Pfx, "pw"));
            File.WriteAllText(pem, certificate.ExportCertificatePem());
            // Both servers get these client certificate settings; only the controller also serves
            // https with the same certificate.
            var certificateSettings = new[] { $"--ServerSettings:ClientCertificatePath={pfx}", "--ServerSettings:ClientCertificatePassword=pw" };

            using var controller = new ServerProcess("https", settings: certificateSettings.Concat(new[] { $"--Kestrel:Endpoints:Http:Certificate:Path={pfx}", "--Kestrel:Endpoints:Http:Certificate:Password=pw" }).ToArray());
            // The test process does not trust the certificate, so the channel accepts exactly the
            // certificate made above by comparing thumbprints.
            var handler = new HttpClientHandler { ServerCertificateCustomValidationCallback = (_, c, _, _) => c.Thumbprint == certificate.Thumbprint };
            using var controllerChannel = GrpcChannel.ForAddress($"https://localhost:{controller.Port}", new GrpcChannelOptions { HttpHandler = handler });
            var configuration = new ConfigurationService.ConfigurationServiceClient(controllerChannel);
            var regions = new RegionalProxyService.RegionalProxyServiceClient(controllerChannel);
            // Introduces the proxy computer and the member computer to the controller by id and
            // name before the region refers to them by name.
            await configuration.GetMemberConfigurationAsync(new GetMemberConfigurationRequestProto { ComputerId = "proxy-" + _suffix, ComputerName = "PROXY-" + _suffix }, _headers);
            await configuration.GetMemberConfigurationAsync(new GetMemberConfigurationRequestProto { ComputerId = "member-" + _suffix, ComputerName = "MEMBER-" + _suffix }, _headers);
            // The region names PROXY as its active proxy; the member is added next, and the proxy
            // may forward only the services of member hosts.
            var region = await regions.CreateOrUpdateRegionAsync(new CreateOrUpdateRegionRequestProto { Region = new RegionInfoProto { RegionConfiguration = new RegionConfigurationProto { Name = "R-" + _suffix, ActiveProxyName = "PROXY-" + _suffix } } }, _headers);
            var add = new AddOrUpdateRegionMembersRequestProto { RegionId = region.Id };
            add.Members.Add(new RegionMemberProto { Name = "MEMBER-" + _suffix });
            Assert.True((await regions.AddOrUpdateRegionMembersAsync(add, _headers)).OperationResult.IsSuccessful);

            // A raw string with $$, so single braces stay literal JSON and {{...}} interpolates;
            // ActiveProxyId is this machine's unique id, the same machine the proxy process runs
            // on.
            string ProxyConfiguration(int port) => $$"""
                { "DomainControllerPath": "localhost", "DomainControllerPort": {{port}},
                  "RegionConfiguration": { "Id": "{{region.Id}}", "Name": "R-{{_suffix}}", "ActiveProxyId": "{{IdentificationHelper.GetComputerUniqueId()}}", "ProxyPollingInterval": 1, "ProxyPublishingInterval": 1 } }
                """;
            // The proxy starts as a domain controller of its own and turns proxy when the file
            // appears. The first file names a port where nothing listens; the second, of the same
            // region, the controller's port, which the proxy then has to use.
            using var proxy = new ServerProcess(environment: new Dictionary<string, string> { ["SSL_CERT_FILE"] = pem }, settings: certificateSettings);
            // The proxy serves plain http on loopback, so this channel needs no certificate
            // handling.
            using var proxyChannel = GrpcChannel.ForAddress($"http://127.0.0.1:{proxy.Port}");
            // The first configuration points at a port from FreePort where nothing listens, so the
            // proxy's first sync attempt cannot reach a controller.
            File.WriteAllText(Path.Combine(proxy.Folder, "ProxyConfiguration.json"), ProxyConfiguration(ServerProcess.FreePort()));
            // Polls the proxy's output every 500 ms, for up to 60 tries (about 30 s), until the
            // sync has started against the unreachable port; a timeout here does not fail the
            // test, the later asserts do.
            for (var i = 0; i < 60 && !proxy.AllOutput().Contains("Sync with Domain Controller started"); i++)
            {
                await Task.Delay(500);
            }
            // Rewritten with the same region but the controller's real port, which the proxy must
            // pick up while it is already syncing.
            File.WriteAllText(Path.Combine(proxy.Folder, "ProxyConfiguration.json"), ProxyConfiguration(controller.Port));

            // The controller's service reaches the proxy by polling; the member's service that the
            // proxy holds reaches the controller by publishing, but not the member's service of an
            // excluded type, nor a service of a host that is not a member.
            await Publish(controllerChannel, "on-controller-" + _suffix, "elsewhere-" + _suffix);
            // Published on the proxy for the member host but with the Unknown type, which the
            // proxy is expected not to forward.
            await Publish(proxyChannel, "unknown-type-" + _suffix, "MEMBER-" + _suffix, ServiceTypeProto.Unknown);
            // Published on the proxy for a host that is not a member of the region.
            await Publish(proxyChannel, "stranger-" + _suffix, "stranger-" + _suffix);
            await Publish(proxyChannel, "on-proxy-" + _suffix, "MEMBER-" + _suffix);
            // The proxy's output is the failure message, so a timeout shows what the proxy logged.
            Assert.True(await Arrives(proxyChannel, "on-controller-" + _suffix), proxy.AllOutput());
            Assert.True(await Arrives(controllerChannel, "on-proxy-" + _suffix), proxy.AllOutput());
            // A single try: the Unknown-type service was published on the proxy before on-proxy,
            // so it is checked only after a later-published service has already reached the
            // controller.
            Assert.False(await Arrives(controllerChannel, "unknown-type-" + _suffix, 1));
            // The controller keeps only members' services, but logs each service it is sent.
            Assert.DoesNotContain("stranger-" + _suffix, controller.AllOutput());

            // The self-signed certificate passes only when certificate errors are ignored.
            foreach (var ignoreErrors in new[] { true, false })
            {
                // The client is built from the controller's port; with IgnoreCertificateErrors
                // off, the test process's own trust store decides, and it does not hold the
                // self-signed certificate.
                using var client = new DiscoveryServiceClient(new DiscoveryServiceClientSettings(controller.Port) { ClientAuthKey = ServerProcess.AuthKey, IgnoreCertificateErrors = ignoreErrors }, NullLogger<DiscoveryServiceClient>.Instance);
                // The response is awaited in both branches; without ignoring errors, the TLS
                // failure surfaces there as an RpcException.
                var call = client.GetVersionInfo(new GetVersionInfoRequestProto());
                if (ignoreErrors)
                {
                    Assert.NotEmpty((await call).ServerId);
                }
                else
                {
                    await Assert.ThrowsAsync<RpcException>(() => call);
                }
            }
        }
        finally
        {
            // Runs after the using declarations inside the try block have disposed both server
            // processes and the channels, so the certificate files are no longer in use.
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public async Task AProxyStopsWithinSeconds_WhileItsControllerDoesNotAnswer()
    {
        // A controller that takes connections and never answers keeps the proxy's sync waiting.
        var controller = new TcpListener(IPAddress.Loopback, 0);
        controller.Start();
        try
        {
            using var proxy = new ServerProcess();
            // Region Id "1" with this machine as active proxy turns the process into a proxy that
            // syncs with the silent listener.
            File.WriteAllText(Path.Combine(proxy.Folder, "ProxyConfiguration.json"), $$"""
                { "DomainControllerPath": "127.0.0.1", "DomainControllerPort": {{((IPEndPoint)controller.LocalEndpoint).Port}}, "RegionConfiguration": { "Id": "1", "ActiveProxyId": "{{IdentificationHelper.GetComputerUniqueId()}}" } }
                """);
            // The first check gives up after 20 s; the sync's call then waits.
            for (var i = 0; i < 60 && !proxy.AllOutput().Contains("protocol used"); i++)
            {
                await Task.Delay(500);
            }
            await Task.Delay(1000);
            // Stop is given 5 s and must report true; the proxy's output is the failure message.
            Assert.True(proxy.Stop(TimeSpan.FromSeconds(5)), proxy.AllOutput());
        }
        finally
        {
            // The listener is stopped only after the proxy has been disposed by its using
            // declaration inside the try block.
            controller.Stop();
        }
    }

    /// <summary>
    /// Publishes one service of the given type (WebApi by default), with its name, host and an
    /// address built from both, and asserts that the server reports exactly one successful status;
    /// this acceptance says nothing about whether a proxy later forwards the service.
    /// </summary>
    private async Task Publish(GrpcChannel channel, string name, string host, ServiceTypeProto type = ServiceTypeProto.WebApi)
    {
        var info = new ServiceConnectionInfoProto { ServiceType = type };
        info.Services.Add(new ServiceInfoProto { Name = name, Host = host, Address = $"http://{host}/{name}" });
        var result = await new DomainResourcesService.DomainResourcesServiceClient(channel).PublishServicesAsync(new PublishRequestProto { ServiceConnectionInfos = { info } }, _headers);
        Assert.True(result.PublishStatuses.Single().OperationResult.IsSuccessful);
    }

    /// <summary>
    /// Reads the whole GetServices stream on each try and searches every service of every group for
    /// the name. Tries are 500 ms apart, so the default 60 waits about 30 s, and it returns false
    /// rather than throwing when the name never shows up.
    /// </summary>
    private async Task<bool> Arrives(GrpcChannel channel, string name, int tries = 60)
    {
        var client = new DomainResourcesService.DomainResourcesServiceClient(channel);
        for (var i = 0; i < tries; i++)
        {
            // Draining the stream into a list completes the call before the next poll.
            var messages = await client.GetServices(new GetServicesRequestProto(), _headers).ResponseStream.ReadAllAsync().ToListAsync();
            if (messages.SelectMany(m => m.Services).SelectMany(s => s.ServiceConnectionInfo.Services).Any(s => s.Name == name))
            {
                return true;
            }
            await Task.Delay(500);
        }
        return false;
    }
}
