/*
 * Tests DiscoveryServiceClient against a real discovery server process. Most tests share the
 * class-wide ServerFixture, which requires the client key and streams in pages of two. The channel
 * and protocol tests start their own ServerProcess on a free port. xUnit builds a new instance for
 * each test, so each test gets its own eight-character GUID suffix and appends it to every
 * computer, region and service name; records that other tests leave on the shared database then
 * never match its filters or assertions. Computers pass through GetMemberConfiguration before a
 * region names them, and a region exists before members are added or services are published for
 * its proxy.
 */
using System.Collections;
using System.Reflection;
using Brimerel.Chromeleon.Discovery.Grpc.Client;
using Brimerel.Chromeleon.Discovery.Grpc.Common.V1;
using Brimerel.Chromeleon.Discovery.Grpc.Common.V1.Configuration;
using Brimerel.Chromeleon.Discovery.Grpc.Common.V1.DomainResources;
using Brimerel.Chromeleon.Discovery.Grpc.Common.V1.RegionalProxy;
using Grpc.Core;
using Microsoft.Extensions.Logging.Abstractions;
using Xunit;

namespace Brimerel.Chromeleon.Discovery.Grpc.Tests;

public class DiscoveryServiceClientTests : IClassFixture<ServerFixture>
{
    private readonly ServerFixture _fixture;
    /// <summary>
    /// Eight hex characters from a fresh GUID, new for each test because xUnit creates the class
    /// once per test method.
    /// </summary>
    private readonly string _suffix = Guid.NewGuid().ToString("N")[..8];

    public DiscoveryServiceClientTests(ServerFixture fixture) => _fixture = fixture;

    /// <summary>
    /// Every client carries the fixture's key, a 30-second unary deadline and a StreamPageSize of
    /// 5, the figure the large-publish test sizes its request against. maxChannels caps the channel
    /// pool that the failure test reads by reflection.
    /// </summary>
    private static DiscoveryServiceClient Client(int port, int maxChannels = 3) =>
        new(new DiscoveryServiceClientSettings(port, "http://127.0.0.1") { ClientAuthKey = ServerProcess.AuthKey, MaxChannelsCount = maxChannels, MaxUnaryCallDeadlineSeconds = 30, StreamPageSize = 5 }, NullLogger<DiscoveryServiceClient>.Instance);

    private static ServiceConnectionInfoProto Info(ServiceTypeProto type, IEnumerable<string> names, string host)
    {
        var info = new ServiceConnectionInfoProto { ServiceType = type };
        info.Services.Add(names.Select(n => new ServiceInfoProto { Name = n, Host = host, Address = $"http://{host}/{n}" }));
        return info;
    }

    /// <summary>
    /// Walks every client method once, in an order the server accepts, then removes the member, the
    /// computer and the region it created.
    /// </summary>
    [Fact]
    public async Task EveryRpcRunsThroughTheClient()
    {
        using var client = Client(_fixture.Server.Port);
        var version = await client.GetVersionInfo(new GetVersionInfoRequestProto());
        Assert.Contains(ServiceTypeProto.WebApi, version.SupportedServiceTypes);

        await client.GetMemberConfiguration(new GetMemberConfigurationRequestProto { ComputerId = "proxy-" + _suffix, ComputerName = "PROXY-" + _suffix });
        // The member's computer is first seen here through GetClientConfiguration, before the
        // region adds it by name.
        Assert.NotNull((await client.GetClientConfiguration(new GetClientConfigurationRequestProto { ComputerId = "member-" + _suffix, ComputerName = "MEMBER-" + _suffix })).ClientSettings);
        var region = await client.CreateOrUpdateRegion(new CreateOrUpdateRegionRequestProto { Region = new RegionInfoProto { RegionConfiguration = new RegionConfigurationProto { Name = "R-" + _suffix, ActiveProxyName = "PROXY-" + _suffix } } });
        Assert.True(region.OperationResult.IsSuccessful, region.OperationResult.Error);
        var add = new AddOrUpdateRegionMembersRequestProto { RegionId = region.Id };
        add.Members.Add(new RegionMemberProto { Name = "MEMBER-" + _suffix });
        Assert.True((await client.AddOrUpdateRegionMembers(add)).OperationResult.IsSuccessful);

        // Once the member is in the region, its configuration reports the region's active proxy.
        var member = await client.GetMemberConfiguration(new GetMemberConfigurationRequestProto { ComputerId = "member-" + _suffix, ComputerName = "MEMBER-" + _suffix });
        Assert.Equal("PROXY-" + _suffix, member.RegionConfiguration.ActiveProxyName);
        // The filter value is lower case while the region is named "R-…", so the name match
        // ignores case. The region counts two members because the active proxy is counted
        // alongside the one member added.
        var regions = await client.GetRegions(new GetRegionsRequestProto { FilterParameters = { new FilterParameterProto { PropertyName = "Name", PropertyValue = "r-" + _suffix } } });
        Assert.Equal(2, regions.Regions.Single().NumberOfMembers);
        Assert.Equal(2, (await client.GetRegionMembers(region.Id)).Members.Count);
        Assert.Contains((await client.GetComputers(new GetComputersRequestProto())).Computers, c => c.Id == "member-" + _suffix);

        // The same request is sent again to UnublishServices, so the unpublish names exactly what
        // was published, and a default GetServices must then no longer list that service.
        var publish = new PublishRequestProto { ServiceConnectionInfos = { Info(ServiceTypeProto.WebApi, new[] { "api-" + _suffix }, "MEMBER-" + _suffix) } };
        Assert.True((await client.PublishServices(publish)).PublishStatuses.Single().OperationResult.IsSuccessful);
        // Proxy publishing needs the region id and the proxy's name; its Unknown-type service must
        // show up in GetServices next to the member's WebApi one.
        var proxyPublish = new PublishProxyServicesRequestProto { RegionId = region.Id, ProxyServerName = "PROXY-" + _suffix, ServiceConnectionInfos = { Info(ServiceTypeProto.Unknown, new[] { "u-" + _suffix }, "MEMBER-" + _suffix) } };
        Assert.True((await client.PublishProxyServices(proxyPublish)).PublishStatuses.Single().OperationResult.IsSuccessful);
        var names = (await client.GetServices(new GetServicesRequestProto())).Services.SelectMany(s => s.ServiceConnectionInfo.Services).Select(s => s.Name).ToList();
        Assert.Contains("api-" + _suffix, names);
        Assert.Contains("u-" + _suffix, names);
        Assert.True((await client.UnublishServices(publish)).PublishStatuses.Single().OperationResult.IsSuccessful);
        Assert.DoesNotContain((await client.GetServices(new GetServicesRequestProto())).Services.SelectMany(s => s.ServiceConnectionInfo.Services), s => s.Name == "api-" + _suffix);
        // Nothing in the reply is checked; the call only has to complete without an RpcException.
        await client.UpdateSubscriptions(new SubscribeRequestProto { Services = { new ServiceInfoProto { Name = "subscriber-" + _suffix, Host = "MEMBER-" + _suffix } } });

        // Order matters here: the member goes first, then its computer, and the region last with
        // ForceDelete. The active proxy still counts as a member, and an ordinary delete of a
        // region with members is refused with CannotDeleteRegionWithMembers.
        var remove = new DeleteRegionMembersRequestProto { RegionId = region.Id, MembersNames = { "MEMBER-" + _suffix } };
        Assert.True((await client.DeleteRegionMembers(remove)).OperationResult.IsSuccessful);
        Assert.True((await client.UnregisterComputer(new UnregisterComputerRequestProto { ComputerId = "member-" + _suffix })).WriteOperationResponse.IsSuccessful);
        Assert.True((await client.DeleteRegions(new DeleteRegionsRequestProto { Ids = { region.Id }, ForceDelete = true })).OperationResult.Single().OperationResult.IsSuccessful);
    }

    /// <summary>
    /// The server streams five computers in chunks of two, and the client merges them into one
    /// response. With paging, three records arrive in two chunks, and the merged result keeps the
    /// first chunk's page info, so HasNextPage is true because five exceeds three.
    /// </summary>
    [Fact]
    public async Task StreamedPagesAreMerged_WithThePagingOfTheFirstMessage()
    {
        using var client = Client(_fixture.Server.Port);
        for (var i = 0; i < 5; i++)
        {
            await client.GetMemberConfiguration(new GetMemberConfigurationRequestProto { ComputerId = $"pc{i}-{_suffix}", ComputerName = $"PC{i}-{_suffix}" });
        }
        // A Like filter on Id with "-" plus the suffix matches only this test's ids, pc0-… to
        // pc4-….
        var filter = new FilterParameterProto { PropertyName = "Id", PropertyValue = "-" + _suffix, FilterType = FilterTypeProto.Like };
        var all = await client.GetComputers(new GetComputersRequestProto { FilterParameters = { filter } });
        Assert.Equal(5, all.Computers.Select(c => c.Id).Distinct().Count());
        Assert.Equal(5, all.PageInfo.TotalRecordsCount);

        var page = await client.GetComputers(new GetComputersRequestProto { FilterParameters = { filter }, PageSettings = new PagingRequestProto { PageIndex = 0, PageSize = 3 } });
        Assert.Equal(3, page.Computers.Count);
        Assert.True(page.PageInfo.HasNextPage);
    }

    /// <summary>
    /// Registers a proxy and a member and builds a region so that a proxy publish is accepted. It
    /// then sends eight entries holding 12+1+7+1+1+1+1+3 = 27 services, measured against the
    /// client's StreamPageSize of 5.
    /// </summary>
    [Fact]
    public async Task LargePublishProxyServicesIsSplit_AndEveryServiceArrives()
    {
        using var client = Client(_fixture.Server.Port);
        await client.GetMemberConfiguration(new GetMemberConfigurationRequestProto { ComputerId = "proxy-" + _suffix, ComputerName = "PROXY-" + _suffix });
        await client.GetMemberConfiguration(new GetMemberConfigurationRequestProto { ComputerId = "member-" + _suffix, ComputerName = "MEMBER-" + _suffix });
        var region = await client.CreateOrUpdateRegion(new CreateOrUpdateRegionRequestProto { Region = new RegionInfoProto { RegionConfiguration = new RegionConfigurationProto { Name = "Big-" + _suffix, ActiveProxyName = "PROXY-" + _suffix } } });
        await client.AddOrUpdateRegionMembers(new AddOrUpdateRegionMembersRequestProto { RegionId = region.Id, Members = { new RegionMemberProto { Name = "MEMBER-" + _suffix } } });

        // More entries than fit one message, two of them with more services than one entry holds.
        var sizes = new[] { 12, 1, 7, 1, 1, 1, 1, 3 };
        var request = new PublishProxyServicesRequestProto { RegionId = region.Id, ProxyServerName = "PROXY-" + _suffix };
        var expected = new List<string>();
        for (var i = 0; i < sizes.Length; i++)
        {
            // Names run e{i}s{n} plus the suffix, e.g. e0s0-… to e0s11-… for the first entry, so
            // every service stays distinct however the request is split.
            var names = Enumerable.Range(0, sizes[i]).Select(n => $"e{i}s{n}-{_suffix}").ToList();
            expected.AddRange(names);
            request.ServiceConnectionInfos.Add(Info(ServiceTypeProto.Unknown, names, "MEMBER-" + _suffix));
        }
        await client.PublishProxyServices(request);

        // Reads back Unknown services updated in the last five minutes and keeps only this test's
        // names. Sorting both sides makes arrival order irrelevant, while sequence equality still
        // fails on any missing or duplicated service.
        var arrived = (await client.GetServices(new GetServicesRequestProto { FilterParameters = { new ServiceFilterParameterProto { ServiceType = ServiceTypeProto.Unknown, LastUpdate = Google.Protobuf.WellKnownTypes.Timestamp.FromDateTimeOffset(DateTimeOffset.UtcNow.AddMinutes(-5)) } } }))
            .Services.SelectMany(s => s.ServiceConnectionInfo.Services).Select(s => s.Name).Where(n => n.EndsWith(_suffix));
        Assert.Equal(expected.OrderBy(n => n), arrived.OrderBy(n => n));
    }

    /// <summary>
    /// Reads the private _channelsPool through reflection as an ICollection to count channels. One
    /// call succeeds while a server runs on the port. After that server is killed, six concurrent
    /// calls must all fail with RpcException and leave one or two channels, never more than
    /// maxChannels. A new server on the same port must then be reachable by the same client.
    /// </summary>
    [Fact]
    public async Task FailedChannelsAreReplaced_AndThePoolStaysCapped()
    {
        // Calls after the server has gone fail together on the first channel.
        var port = ServerProcess.FreePort();
        using var client = Client(port, maxChannels: 2);
        var pool = (ICollection)typeof(DiscoveryServiceClient).GetField("_channelsPool", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(client);
        using (new ServerProcess(port: port))
        {
            await client.GetVersionInfo(new GetVersionInfoRequestProto());
        }
        var failures = await Task.WhenAll(Enumerable.Range(0, 6).Select(_ => Record.ExceptionAsync(() => client.GetVersionInfo(new GetVersionInfoRequestProto()))));
        Assert.All(failures, f => Assert.IsType<RpcException>(f));
        Assert.InRange(pool.Count, 1, 2);

        using var server = new ServerProcess(port: port);
        Assert.NotEmpty((await client.GetVersionInfo(new GetVersionInfoRequestProto())).ServerId);
    }

    /// <summary>
    /// The first call fails because nothing listens yet; the same client must then reach the server
    /// once it starts, so that failure must not move the client off plain gRPC.
    /// </summary>
    [Fact]
    public async Task AFirstCallBeforeTheServerIsUp_KeepsGrpc()
    {
        var port = ServerProcess.FreePort();
        using var client = Client(port);
        await Assert.ThrowsAsync<RpcException>(() => client.GetVersionInfo(new GetVersionInfoRequestProto()));

        // Started as the README has it: HTTP/2 only. A wrong key shows as such.
        using var server = new ServerProcess(port: port);
        Assert.NotEmpty((await client.GetVersionInfo(new GetVersionInfoRequestProto())).ServerId);
        // Built directly, with default settings apart from the wrong key.
        using var wrongKey = new DiscoveryServiceClient(new DiscoveryServiceClientSettings(port, "http://127.0.0.1") { ClientAuthKey = "wrong" }, NullLogger<DiscoveryServiceClient>.Instance);
        Assert.Equal(StatusCode.Unauthenticated, (await Assert.ThrowsAsync<RpcException>(() => wrongKey.GetVersionInfo(new GetVersionInfoRequestProto()))).StatusCode);
    }

    /// <summary>
    /// The server is limited to HTTP/1.1, so gRPC over HTTP/2 cannot connect; both a unary call and
    /// GetRegions must still succeed through gRPC-Web.
    /// </summary>
    [Fact]
    public async Task FallsBackToGrpcWeb_WhenTheServerHasNoHttp2()
    {
        using var server = new ServerProcess(settings: new[] { "--Kestrel:EndpointDefaults:Protocols=Http1" });
        using var client = Client(server.Port);
        Assert.NotEmpty((await client.GetVersionInfo(new GetVersionInfoRequestProto())).ServerId);
        Assert.NotNull(await client.GetRegions(new GetRegionsRequestProto()));
    }

    [Fact]
    public void SettingsDefaults()
    {
        Assert.Equal(1326, new DiscoveryServiceClientSettings(70000).PortNumber);
        Assert.Equal(1326, new DiscoveryServiceClientSettings(-1).PortNumber);
        Assert.Equal(0, new DiscoveryServiceClientSettings(0).PortNumber);
        Assert.Equal(5, new DiscoveryServiceClientSettings().WithDefaultRetryPolicy().RetryPolicy.MaxAttempts);
        Assert.Equal("https://localhost:1326/", new DiscoveryServiceClientSettings(null, "https://localhost").Url);
        Assert.Equal("http://pc:5000/", new DiscoveryServiceClientSettings(5000, "http://pc").Url);
    }
}
