/*
 * Starts a server with notifications on and connects a SignalR hub client to /notifications with
 * the auth key in its header. It then creates a region over gRPC-Web and HTTP/1.1 and expects a
 * DataChanged record whose message is "Region added" within 30 seconds. N1 is passed through
 * GetMemberConfiguration first so that the region can name it as its active proxy.
 */
using System.Text.Json;
using Brimerel.Chromeleon.Discovery.Common.Auth;
using Brimerel.Chromeleon.Discovery.Grpc.Common.V1;
using Brimerel.Chromeleon.Discovery.Grpc.Common.V1.Configuration;
using Brimerel.Chromeleon.Discovery.Grpc.Common.V1.RegionalProxy;
using Grpc.Core;
using Grpc.Net.Client;
using Grpc.Net.Client.Web;
using Microsoft.AspNetCore.SignalR.Client;
using Xunit;

namespace Brimerel.Chromeleon.Discovery.Grpc.Tests;

public class NotificationsTests
{
    [Fact]
    public async Task RegionChangesAreSentToTheHubsClients()
    {
        // The hub's clients connect over HTTP/1.1, so the endpoint speaks both versions.
        using var server = new ServerProcess(settings: new[] { "--ServerSettings:UseNotifications=true", "--Kestrel:EndpointDefaults:Protocols=Http1AndHttp2" });
        var connection = new HubConnectionBuilder().WithUrl($"http://127.0.0.1:{server.Port}/notifications", o => o.Headers[DiscoveryHttpMessageHandler.AuthHeaderName] = ServerProcess.AuthKey).Build();
        // Only the first DataChanged record completes this source, since TrySetResult ignores any
        // later ones. Continuations run asynchronously so the test does not resume on the hub's
        // callback.
        var received = new TaskCompletionSource<JsonElement>(TaskCreationOptions.RunContinuationsAsynchronously);
        connection.On<JsonElement>("DataChanged", record => received.TrySetResult(record));
        await connection.StartAsync();

        var headers = new Metadata { { DiscoveryHttpMessageHandler.AuthHeaderName, ServerProcess.AuthKey } };
        // A gRPC-Web handler with HTTP version 1.1 keeps the gRPC calls on the same HTTP/1.1
        // endpoint the hub uses. The key goes in per-call metadata because the channel adds no
        // headers of its own.
        using var channel = GrpcChannel.ForAddress($"http://127.0.0.1:{server.Port}", new GrpcChannelOptions { HttpHandler = new GrpcWebHandler(new HttpClientHandler()), HttpVersion = new Version(1, 1) });
        await new ConfigurationService.ConfigurationServiceClient(channel).GetMemberConfigurationAsync(new GetMemberConfigurationRequestProto { ComputerId = "n1", ComputerName = "N1" }, headers);
        var region = await new RegionalProxyService.RegionalProxyServiceClient(channel).CreateOrUpdateRegionAsync(new CreateOrUpdateRegionRequestProto
        {
            Region = new RegionInfoProto { RegionConfiguration = new RegionConfigurationProto { Name = "Notified", ActiveProxyName = "N1" } }
        }, headers);
        Assert.True(region.OperationResult.IsSuccessful, region.OperationResult.Error);

        var record = await received.Task.WaitAsync(TimeSpan.FromSeconds(30));
        Assert.Equal("Region added", record.GetProperty("message").GetString());
        await connection.DisposeAsync();
    }
}
