/*
 * Runs every call on the fixture's single channel against its server, which requires the client
 * key and streams in pages of two, with key and caller sent as per-call metadata. Register calls
 * GetMemberConfiguration so that a computer is known before CreateRegion names it as proxy. Each
 * test instance's GUID suffix keeps its names apart from other tests' records on the shared
 * database. The tests check start-up, key checks, the error types of region writes, chunked
 * streaming with its paging, and the splitting of large service entries.
 */
using System.Net;
using Brimerel.Chromeleon.Discovery.Common;
using Brimerel.Chromeleon.Discovery.Common.Auth;
using Brimerel.Chromeleon.Discovery.Grpc.Common.V1;
using Brimerel.Chromeleon.Discovery.Grpc.Common.V1.Configuration;
using Brimerel.Chromeleon.Discovery.Grpc.Common.V1.DomainResources;
using Brimerel.Chromeleon.Discovery.Grpc.Common.V1.RegionalProxy;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using Xunit;

namespace Brimerel.Chromeleon.Discovery.Grpc.Tests;

/// <summary>
/// Calls the started server with the generated gRPC clients, as any gRPC client would.
/// </summary>
public class ServerTests : IClassFixture<ServerFixture>
{
    private readonly ServerFixture _fixture;
    private readonly string _suffix = Guid.NewGuid().ToString("N")[..8];

    public ServerTests(ServerFixture fixture) => _fixture = fixture;

    /// <summary>
    /// Defaults to the fixture's key, with the caller header set to "test-pc"; tests pass another
    /// key or drop the caller to check refusal and acceptance.
    /// </summary>
    private static Metadata Headers(string key = ServerProcess.AuthKey, bool withCaller = true)
    {
        var headers = new Metadata { { DiscoveryHttpMessageHandler.AuthHeaderName, key } };
        if (withCaller)
        {
            headers.Add(DiscoveryHttpMessageHandler.CallerHeaderName, "test-pc");
        }
        return headers;
    }

    /// <summary>
    /// A fresh generated client per use, wrapping the fixture's shared channel.
    /// </summary>
    private RegionalProxyService.RegionalProxyServiceClient Regions => new(_fixture.Channel);

    /// <summary>
    /// The id defaults to the lower-cased name, e.g. "PC0-ab12cd34" registers as id "pc0-ab12cd34",
    /// which the Id filter in the streaming test then matches by its suffix.
    /// </summary>
    private async Task Register(string name, string id = null) =>
        await new ConfigurationService.ConfigurationServiceClient(_fixture.Channel).GetMemberConfigurationAsync(new GetMemberConfigurationRequestProto { ComputerId = id ?? name.ToLowerInvariant(), ComputerName = name }, Headers());

    /// <summary>
    /// A missing proxy name or id is sent as an empty string, since protobuf string fields in C#
    /// reject null.
    /// </summary>
    private async Task<CreateOrUpdateRegionResponseProto> CreateRegion(string name, string proxyName = null, string proxyId = null) =>
        await Regions.CreateOrUpdateRegionAsync(new CreateOrUpdateRegionRequestProto
        {
            Region = new RegionInfoProto { RegionConfiguration = new RegionConfigurationProto { Name = name, ActiveProxyName = proxyName ?? "", ActiveProxyId = proxyId ?? "" } }
        }, Headers());

    /// <summary>
    /// Version20 with RequestVersionExact makes HttpClient send cleartext HTTP/2 directly instead
    /// of HTTP/1.1. The database file must exist once the server is up.
    /// </summary>
    [Fact]
    public async Task Start_CreatesTheDatabaseAndAnswersGet()
    {
        using var http = new HttpClient();
        var answer = await http.SendAsync(new HttpRequestMessage(HttpMethod.Get, $"http://127.0.0.1:{_fixture.Server.Port}/") { Version = HttpVersion.Version20, VersionPolicy = HttpVersionPolicy.RequestVersionExact });
        Assert.Contains("gRPC client", await answer.Content.ReadAsStringAsync());
        Assert.True(File.Exists(_fixture.Server.ConfigurationDbPath));
    }

    [Fact]
    public async Task Authentication_GoodKeyPasses_BadKeyIsRefused()
    {
        var client = new ConfigurationService.ConfigurationServiceClient(_fixture.Channel);
        var info = await client.GetVersionInfoAsync(new GetVersionInfoRequestProto(), Headers());
        // The server runs on this machine, so its id equals the local unique id.
        Assert.Equal(IdentificationHelper.GetComputerUniqueId(), info.ServerId);
        // A request without the caller header still passes with a good key.
        await client.GetVersionInfoAsync(new GetVersionInfoRequestProto(), Headers(withCaller: false));

        var refused = await Assert.ThrowsAsync<RpcException>(async () => await client.GetVersionInfoAsync(new GetVersionInfoRequestProto(), Headers("wrong-key")));
        Assert.Equal(StatusCode.Unauthenticated, refused.StatusCode);
        // With no metadata at all, the call is refused the same way as with a wrong key.
        refused = await Assert.ThrowsAsync<RpcException>(async () => await client.GetVersionInfoAsync(new GetVersionInfoRequestProto()));
        Assert.Equal(StatusCode.Unauthenticated, refused.StatusCode);
    }

    [Fact]
    public async Task RegionWrites_ReportTheirErrorTypes()
    {
        // This machine itself is registered under its own name and unique id, so that a region can
        // try to make it proxy by id.
        await Register("PROXY-" + _suffix);
        await Register("MEMBER-" + _suffix);
        await Register(IdentificationHelper.GetComputerName(), IdentificationHelper.GetComputerUniqueId());
        var created = await CreateRegion("Lab-" + _suffix, "PROXY-" + _suffix);
        Assert.True(created.OperationResult.IsSuccessful, created.OperationResult.Error);

        // Four refusals in turn. An unknown proxy name gives DataNotFound, and this machine as
        // proxy gives CannotMakeDomainControllerProxyComputer. Reusing the name "Lab-…" gives
        // RegionAlreadyExists even with another proxy, and PROXY-…, already proxy of Lab-…, gives
        // CannotMakeProxy.
        Assert.Equal(OperationResultErrorTypeProto.DataNotFound, (await CreateRegion("A-" + _suffix, "nobody-" + _suffix)).OperationResult.ErrorType);
        Assert.Equal(OperationResultErrorTypeProto.CannotMakeDomainControllerProxyComputer, (await CreateRegion("B-" + _suffix, proxyId: IdentificationHelper.GetComputerUniqueId())).OperationResult.ErrorType);
        Assert.Equal(OperationResultErrorTypeProto.RegionAlreadyExists, (await CreateRegion("Lab-" + _suffix, "MEMBER-" + _suffix)).OperationResult.ErrorType);
        Assert.Equal(OperationResultErrorTypeProto.CannotMakeProxy, (await CreateRegion("C-" + _suffix, "PROXY-" + _suffix)).OperationResult.ErrorType);

        var add = new AddOrUpdateRegionMembersRequestProto { RegionId = "999999" };
        add.Members.Add(new RegionMemberProto { Name = "MEMBER-" + _suffix });
        Assert.Equal(OperationResultErrorTypeProto.DataNotFound, (await Regions.AddOrUpdateRegionMembersAsync(add, Headers())).OperationResult.ErrorType);

        // Lab-… still holds its active proxy as a member, so a plain delete is refused; with
        // ForceDelete it succeeds and reports the proxy as the one member removed.
        var delete = new DeleteRegionsRequestProto { Ids = { created.Id } };
        var refused = (await Regions.DeleteRegionsAsync(delete, Headers())).OperationResult.Single();
        Assert.Equal(OperationResultErrorTypeProto.CannotDeleteRegionWithMembers, refused.OperationResult.ErrorType);
        delete.ForceDelete = true;
        var deleted = (await Regions.DeleteRegionsAsync(delete, Headers())).OperationResult.Single();
        Assert.True(deleted.OperationResult.IsSuccessful);
        Assert.Equal("PROXY-" + _suffix, deleted.DeletedMembers.Single().Name);
    }

    [Fact]
    public async Task StreamsComeInChunksOfStreamPageSize_AndKeepTheirPaging()
    {
        // Five computers streamed in chunks of two come as 2, 2 and 1, each chunk repeating the
        // total of five.
        for (var i = 0; i < 5; i++)
        {
            await Register($"PC{i}-{_suffix}");
        }
        var request = new GetComputersRequestProto { FilterParameters = { new FilterParameterProto { PropertyName = "Id", PropertyValue = "-" + _suffix, FilterType = FilterTypeProto.Like } } };
        var chunks = await Regions.GetComputers(request, Headers()).ResponseStream.ReadAllAsync().ToListAsync();
        Assert.Equal(new[] { 2, 2, 1 }, chunks.Select(c => c.Computers.Count));
        Assert.All(chunks, c => Assert.Equal(5, c.PageInfo.TotalRecordsCount));

        // Page index 1 of size 3 holds records four and five, so one chunk of two arrives with
        // CurrentPage 1 and no next page.
        request.PageSettings = new PagingRequestProto { PageIndex = 1, PageSize = 3 };
        var page = await Regions.GetComputers(request, Headers()).ResponseStream.ReadAllAsync().ToListAsync();
        Assert.Equal(new[] { 2 }, page.Select(c => c.Computers.Count));
        Assert.Equal(1, page[0].PageInfo.CurrentPage);
        Assert.False(page[0].PageInfo.HasNextPage);

        // The region holds the five PCs plus its active proxy, six members in all. Page 0 of size
        // 4 comes as two chunks of two, with a next page because six exceeds four.
        await Register("PROXY-" + _suffix);
        var region = await CreateRegion("Paged-" + _suffix, "PROXY-" + _suffix);
        var add = new AddOrUpdateRegionMembersRequestProto { RegionId = region.Id };
        add.Members.Add(Enumerable.Range(0, 5).Select(i => new RegionMemberProto { Name = $"PC{i}-{_suffix}" }));
        Assert.True((await Regions.AddOrUpdateRegionMembersAsync(add, Headers())).OperationResult.IsSuccessful);
        var members = new GetMembersRequestProto { PageSettings = new PagingRequestProto { PageIndex = 0, PageSize = 4 }, FilterParameters = { new FilterParameterProto { PropertyName = "RegionId", PropertyValue = region.Id } } };
        var memberChunks = await Regions.GetMembers(members, Headers()).ResponseStream.ReadAllAsync().ToListAsync();
        Assert.Equal(new[] { 2, 2 }, memberChunks.Select(c => c.Members.Count));
        Assert.True(memberChunks[0].PageInfo.HasNextPage);
        Assert.Equal(6, memberChunks[0].PageInfo.TotalRecordsCount);
    }

    [Fact]
    public async Task GetServices_SplitsEntriesLargerThanStreamPageSize()
    {
        // One second back, so both published entries pass the LastUpdate filters.
        var since = Timestamp.FromDateTimeOffset(DateTimeOffset.UtcNow.AddSeconds(-1));
        var services = new DomainResourcesService.DomainResourcesServiceClient(_fixture.Channel);
        var publish = new PublishRequestProto();
        // Each type gets one entry of five services with the same names, so names must be checked
        // per type.
        foreach (var type in new[] { ServiceTypeProto.Unknown, ServiceTypeProto.WebApi })
        {
            var info = new ServiceConnectionInfoProto { ServiceType = type };
            info.Services.Add(Enumerable.Range(0, 5).Select(i => new ServiceInfoProto { Name = $"s{i}-{_suffix}", Host = "host-" + _suffix, Address = $"http://host-{_suffix}/s{i}-{_suffix}" }));
            publish.ServiceConnectionInfos.Add(info);
        }
        Assert.All((await services.PublishServicesAsync(publish, Headers())).PublishStatuses, s => Assert.True(s.OperationResult.IsSuccessful));

        var request = new GetServicesRequestProto
        {
            FilterParameters =
            {
                new ServiceFilterParameterProto { ServiceType = ServiceTypeProto.Unknown, LastUpdate = since },
                new ServiceFilterParameterProto { ServiceType = ServiceTypeProto.WebApi, LastUpdate = since }
            }
        };
        var messages = await services.GetServices(request, Headers()).ResponseStream.ReadAllAsync().ToListAsync();
        // No streamed entry may hold more than StreamPageSize services, so each five-service entry
        // must be split over at least three entries.
        Assert.All(messages.SelectMany(m => m.Services), s => Assert.True(s.ServiceConnectionInfo.Services.Count <= ServerFixture.StreamPageSize));
        // Per type, the suffix filter drops other tests' services and sorting removes arrival
        // order; sequence equality still requires each of the five names exactly once.
        foreach (var type in new[] { ServiceTypeProto.Unknown, ServiceTypeProto.WebApi })
        {
            var names = messages.SelectMany(m => m.Services).Where(s => s.ServiceConnectionInfo.ServiceType == type)
                .SelectMany(s => s.ServiceConnectionInfo.Services).Select(s => s.Name).Where(n => n.EndsWith(_suffix)).OrderBy(n => n);
            Assert.Equal(Enumerable.Range(0, 5).Select(i => $"s{i}-{_suffix}"), names);
        }
    }
}
