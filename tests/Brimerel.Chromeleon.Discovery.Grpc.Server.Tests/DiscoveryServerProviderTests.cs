/*
 * Tests DiscoveryServerProvider in process, without a server, on MemoryStorage. Its SaveServices
 * replaces its list with a copy and its LoadServices hands that list back, so a second provider
 * over the same storage sees what the first saved. Start constructs the provider with a null first
 * argument and "proxy-pc" as the third, then calls Init with a token that each test cancels at the
 * end. The tests cover publish and unpublish, deleted flags and paged filters, saving on Dispose,
 * and how SyncServices picks services by host on the domain controller side and on a proxy.
 */
using Brimerel.Chromeleon.Discovery.Data;
using Brimerel.Chromeleon.Discovery.Data.DomainResources;
using Brimerel.Chromeleon.Discovery.Data.Entities;
using Brimerel.Chromeleon.Discovery.Data.Shared;
using Brimerel.Chromeleon.Discovery.DomainResources.Server;
using Xunit;

namespace Brimerel.Chromeleon.Discovery.Grpc.Tests;

public class DiscoveryServerProviderTests
{
    /// <summary>
    /// Subscriber data is never kept: loading gives an empty list and saving discards it.
    /// </summary>
    private sealed class MemoryStorage : IDomainResourcesStorage
    {
        public List<ServiceConnectionInfo> Services = new();
        public Task<ICollection<ServiceConnectionInfo>> LoadServices() => Task.FromResult<ICollection<ServiceConnectionInfo>>(Services);
        public Task<ICollection<ServiceInfo>> LoadSubscriberData() => Task.FromResult<ICollection<ServiceInfo>>(new List<ServiceInfo>());
        public Task SaveServices(ICollection<ServiceConnectionInfo> services) { Services = services.ToList(); return Task.CompletedTask; }
        public Task SaveSubscriberData(ICollection<ServiceInfo> subscriberServices) => Task.CompletedTask;
    }

    private static ServiceInfo Service(string name, string host) => new() { Name = name, Host = host, Address = $"net.tcp://{host}/{name}" };

    private static PublishRequest Request(params ServiceInfo[] services) => new() { ServiceConnectionInfos = { new ServiceConnectionInfo(ServiceType.Unknown, services) } };

    /// <summary>
    /// Flattens every entry's services into one list; deleted services are included unless
    /// includeDeleted is false.
    /// </summary>
    private static async Task<List<ServiceInfo>> Services(DiscoveryServerProvider provider, bool includeDeleted = true) =>
        (await provider.GetServices(new GetServicesRequest { IncludeDeletedEntries = includeDeleted })).Services.SelectMany(s => s.Services).ToList();

    private static DiscoveryServerProvider Start(MemoryStorage storage, CancellationTokenSource cts)
    {
        var provider = new DiscoveryServerProvider(null, storage, "proxy-pc");
        provider.Init(cts.Token);
        return provider;
    }

    [Fact]
    public async Task PublishUnpublishAndFilters()
    {
        using var cts = new CancellationTokenSource();
        var storage = new MemoryStorage();
        var provider = Start(storage, cts);
        // One second back, so the LastUpdate filter below takes in all three services published
        // next.
        var before = DateTimeOffset.UtcNow.AddSeconds(-1);
        await provider.Publish(Request(Service("a", "pc1"), Service("b", "pc1"), Service("c", "pc2")));

        // Unpublishing a known service succeeds and keeps it as a deleted record, while an unknown
        // name fails.
        var unpublished = await provider.Unpublish(Request(Service("b", "pc1")));
        Assert.True(unpublished.PublishStatuses.Single().IsSuccessful);
        var unknown = await provider.Unpublish(Request(Service("x", "pc1")));
        Assert.False(unknown.PublishStatuses.Single().IsSuccessful);

        Assert.Equal(new[] { "a", "c" }, (await Services(provider, false)).Select(s => s.Name));
        Assert.True((await Services(provider)).Single(s => s.Name == "b").IsDeleted);

        // With deleted records included there are three services, a, b and c. Page index 1 of size
        // 2 skips a and b, leaving c, with a total of three and no next page.
        var page = (await provider.GetServices(new GetServicesRequest
        {
            IncludeDeletedEntries = true,
            FilterParameters = new List<DomainFetchPagingRequest> { new() { ServiceType = ServiceType.Unknown, LastUpdate = before, PageIndex = 1, PageSize = 2 } }
        })).Services.Single();
        Assert.Equal(new[] { "c" }, page.Services.Select(s => s.Name));
        Assert.Equal(3, page.TotalRecordsCount);
        Assert.False(page.HasNextPage);
        // A LastUpdate a minute in the future still yields one entry for the type, just with no
        // services.
        var none = await provider.GetServices(new GetServicesRequest { FilterParameters = new List<DomainFetchPagingRequest> { new() { ServiceType = ServiceType.Unknown, LastUpdate = DateTimeOffset.UtcNow.AddMinutes(1) } } });
        Assert.Empty(none.Services.Single().Services);

        // Dispose saves what changed; a new provider loads it again.
        cts.Cancel();
        provider.Dispose();
        using var cts2 = new CancellationTokenSource();
        var reloaded = Start(storage, cts2);
        // The reloaded list still leaves out b, so the deleted flag survived the save.
        Assert.Equal(new[] { "a", "c" }, (await Services(reloaded, false)).Select(s => s.Name));
        cts2.Cancel();
    }

    /// <summary>
    /// Members are named in upper case while the services' host is "member", so the host match
    /// ignores case. The member's "old" service, missing from the sync, is marked deleted and the
    /// synced "new" one is added. The service "dc" on another host is kept, and a synced service on
    /// a non-member host is not taken.
    /// </summary>
    [Fact]
    public async Task SyncOnDomainControllerTakesOnlyTheMembersServices()
    {
        using var cts = new CancellationTokenSource();
        var provider = Start(new MemoryStorage(), cts);
        await provider.Publish(Request(Service("old", "member"), Service("dc", "elsewhere")));

        await provider.SyncServices(new SyncServicesRequest
        {
            IsDomainServerSideSync = true,
            Members = new[] { "MEMBER" },
            Services = new[] { new ServiceConnectionInfo(ServiceType.Unknown, new[] { Service("new", "member"), Service("foreign", "elsewhere") }) }
        });

        var services = await Services(provider);
        Assert.True(services.Single(s => s.Name == "old").IsDeleted);
        Assert.False(services.Single(s => s.Name == "new").IsDeleted);
        Assert.False(services.Single(s => s.Name == "dc").IsDeleted);
        Assert.DoesNotContain(services, s => s.Name == "foreign");
        cts.Cancel();
    }

    /// <summary>
    /// On a proxy the sync works the other way round. Services of the region's member and of
    /// "proxy-pc" stay as published, and the member's "other-copy" from the sync is not taken.
    /// Services on other hosts follow the sync: "gone" is marked deleted, "from-dc" is added and
    /// "deleted-on-dc" arrives already deleted.
    /// </summary>
    [Fact]
    public async Task SyncOnProxyKeepsTheRegionsOwnServices()
    {
        using var cts = new CancellationTokenSource();
        var provider = Start(new MemoryStorage(), cts);
        await provider.Publish(Request(Service("mine", "member"), Service("local", "proxy-pc"), Service("gone", "elsewhere")));

        var deleted = Service("deleted-on-dc", "elsewhere");
        deleted.IsDeleted = true;
        await provider.SyncServices(new SyncServicesRequest
        {
            IsDomainServerSideSync = false,
            Members = new[] { "member" },
            Services = new[] { new ServiceConnectionInfo(ServiceType.Unknown, new[] { Service("from-dc", "elsewhere"), deleted, Service("other-copy", "member") }) }
        });

        var services = await Services(provider);
        Assert.False(services.Single(s => s.Name == "mine").IsDeleted);
        Assert.False(services.Single(s => s.Name == "local").IsDeleted);
        Assert.True(services.Single(s => s.Name == "gone").IsDeleted);
        Assert.False(services.Single(s => s.Name == "from-dc").IsDeleted);
        Assert.True(services.Single(s => s.Name == "deleted-on-dc").IsDeleted);
        Assert.DoesNotContain(services, s => s.Name == "other-copy");
        cts.Cancel();
    }
}
