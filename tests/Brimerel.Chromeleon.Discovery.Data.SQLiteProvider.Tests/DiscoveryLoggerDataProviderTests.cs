/*
 * Runs the SQLite log data provider against a fresh database file in a temporary folder for each
 * test. The tests store batches of discovery log messages, which are built from a fixed UTC base
 * time plus an offset in seconds. They then read the messages back through paged, filtered and
 * sorted queries. Source and target messages are paired into propagation times. Region data from a
 * separate RegionalProxyDataProvider database is linked onto the stored messages.
 */
using Brimerel.Chromeleon.Discovery.Common.Logging;
using Brimerel.Chromeleon.Discovery.Data.DiscoveryLogger;
using Brimerel.Chromeleon.Discovery.Data.Entities;
using Brimerel.Chromeleon.Discovery.Data.Shared;
using Microsoft.Extensions.Logging.Abstractions;
using Xunit;

namespace Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Tests
{
    public class DiscoveryLoggerDataProviderTests : IDisposable
    {
        private static readonly DateTime T0 = new DateTime(2025, 3, 1, 12, 0, 0, DateTimeKind.Utc);
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own folder and
        /// database.
        /// </summary>
        private readonly TempFolder _folder = new TempFolder();
        private readonly DiscoveryLoggerDataProvider _provider;

        public DiscoveryLoggerDataProviderTests()
        {
            _provider = new DiscoveryLoggerDataProvider(_folder.File("log.sqlite"), NullLogger<DiscoveryLoggerDataProvider>.Instance);
        }

        /// <summary>
        /// The provider is disposed before the folder that holds its database file.
        /// </summary>
        public void Dispose()
        {
            _provider.Dispose();
            _folder.Dispose();
        }

        /// <summary>
        /// Two calls with the same arguments build messages with identical content; the tests use
        /// that to produce duplicates.
        /// </summary>
        private static DiscoveryLogMessage Message(string computer, LogAction action, double seconds, string serviceId = "svc-1") => new DiscoveryLogMessage
        {
            ComputerId = computer + "-ID",
            ComputerName = computer,
            Host = "Host1",
            Id = serviceId,
            Level = "INFO",
            LogAction = action,
            Message = $"{computer} {action} {serviceId}",
            MessageDateTime = T0.AddSeconds(seconds),
            Type = "WebApi",
        };

        private static FetchFilterParameter Filter(string name, string value, FilterType type = FilterType.Equals) =>
            new FetchFilterParameter { PropertyName = name, PropertyValue = value, FilterType = type };

        /// <summary>
        /// A default request with no filters or page settings returns all 12 stored rows in the
        /// first test, so its default page is not smaller than that.
        /// </summary>
        private async Task<List<DiscoveryLogMessage>> AllMessages() =>
            (await _provider.GetLogMessages(new FetchPagingRequest<FetchFilterParameter>())).Items.ToList();

        [Fact]
        public async Task AddLogMessages_StoresEachMessageOnce_EvenWhenSomeAreStoredAlready()
        {
            var first = Message("Dc", LogAction.DomainPublishedServiceAdded, 0);
            // Two of the three are identical, so only 2 rows are stored and the call still counts
            // as successful.
            var result = await _provider.AddLogMessages(new[] { first, Message("Dc", LogAction.DomainPublishedServiceAdded, 0), Message("Dc", LogAction.DomainPublishedServiceRemoved, 1) });
            Assert.True(result.IsSuccessful);
            Assert.Equal(2, (await AllMessages()).Count);

            // the stored one makes the batch fail: it is halved until the others are in
            var again = new[] { Message("Proxy1", LogAction.ProxyPublishedServiceAdded, 2), first }
                .Concat(Enumerable.Range(0, 9).Select(i => Message("Proxy2", LogAction.ProxyPublishedServiceAdded, 3 + i, "svc-x" + i))).ToList();
            // Eleven messages, one of them already stored: the 10 new ones are added, giving 2 +
            // 10 = 12, and no failures are reported.
            result = await _provider.AddLogMessages(again);

            Assert.True(result.IsSuccessful);
            Assert.Empty(result.FailedEntities);
            var stored = await AllMessages();
            Assert.Equal(12, stored.Count);
            // The first copy of the duplicate is the one kept, since its time is still T0.
            Assert.Equal(T0, stored.Single(m => m.LogAction == LogAction.DomainPublishedServiceAdded).MessageDateTime);
        }

        [Fact]
        public async Task GetLogMessagesAndComputers_FilterSortAndPage()
        {
            // Even offsets (0, 2, 4 s) belong to Dc, odd ones (1, 3 s) to Proxy1.
            await _provider.AddLogMessages(Enumerable.Range(0, 5).Select(i => Message(i % 2 == 0 ? "Dc" : "Proxy1", LogAction.RetrieveFromRemote, i)).ToArray());

            var page = await _provider.GetLogMessages(new FetchPagingRequest<FetchFilterParameter>
            {
                FilterParameters = new[] { Filter("ComputerName", "Dc"), Filter("MessageDateTime", T0.AddSeconds(1).ToString("o"), FilterType.GreaterThan) },
                SortParameters = new[] { new SortingParameter { PropertyName = "MessageDateTime", IsDescending = true } },
                PageIndex = 0,
                PageSize = 1,
            });
            // Dc rows after T0+1 s are those at 2 s and 4 s; sorted newest first with a page size
            // of 1, the page holds 4 s, and the total of 2 leaves a next page.
            Assert.Equal(T0.AddSeconds(4), Assert.Single(page.Items).MessageDateTime);
            Assert.Equal((2, true), (page.TotalRecordsCount, page.HasNextPage));

            var computers = await _provider.GetComputers(new FetchPagingRequest<FetchFilterParameter>
            {
                SortParameters = new[] { new SortingParameter { PropertyName = "ComputerName" } },
            });
            // Each computer appears once, even though Dc logged three messages.
            Assert.Equal(new[] { "Dc", "Proxy1" }, computers.Items.Select(c => c.ComputerName));
        }

        [Fact]
        public async Task GetAnalyzedLogMessages_PairsSourceAndTargetMessages_WithFiltersAndPropagationTimeOrder()
        {
            await _provider.AddLogMessages(new[]
            {
                Message("Dc", LogAction.DomainPublishedServiceAdded, 0),
                Message("Proxy1", LogAction.ProxyPublishedServiceAdded, 2),
                Message("Proxy2", LogAction.ProxyPublishedServiceAdded, 5),
                Message("Proxy3", LogAction.ProxyPublishedServiceRemoved, 7),
                Message("Proxy4", LogAction.ProxyPublishedServiceAdded, 9, "svc-other"),
            });
            // Only Proxy1 and Proxy2 pair with the Dc source: Proxy3 logged the removal action,
            // and Proxy4 logged another service id.
            var request = new GetAnalyzedMessagesRequest
            {
                SourceActionType = LogAction.DomainPublishedServiceAdded,
                TargetActionType = LogAction.ProxyPublishedServiceAdded,
                IsPropagationTimeDescending = true,
            };

            var all = await _provider.GetAnalyzedLogMessages(request);
            // Propagation time is the target time minus the source time: 5 s and 2 s give 5000 and
            // 2000 ms, sorted descending.
            Assert.Equal(new[] { ("Proxy2", 5000.0), ("Proxy1", 2000.0) }, all.Items.Select(m => (m.TargetComputerName, m.PropagationTimeMilliseconds)));
            Assert.All(all.Items, m => Assert.Equal(("Dc", T0), (m.SourceComputerName, m.SourceMessageDateTime)));

            request.TargetComputerName = "Proxy1";
            Assert.Equal("Proxy1-ID", Assert.Single((await _provider.GetAnalyzedLogMessages(request)).Items).TargetComputerId);

            request.TargetComputerName = null;
            request.MessageDateTimeStart = T0;
            request.MessageDateTimeEnd = T0.AddSeconds(3);
            Assert.Equal("Proxy1", Assert.Single((await _provider.GetAnalyzedLogMessages(request)).Items).TargetComputerName);

            // Proxy1's target at 2 s is still inside the window, yet the result is empty, so the
            // window is applied to the source message at 0 s as well.
            request.MessageDateTimeStart = T0.AddSeconds(1);
            Assert.Empty((await _provider.GetAnalyzedLogMessages(request)).Items);
        }

        [Fact]
        public async Task LinkRegionsAndMessages_SetsTheRegionOfTheMembersMessages_AndStoresTheRegion()
        {
            // The region database is filled through its own provider and closed again before the
            // log provider reads it by path.
            var regionDb = _folder.File("regions.sqlite");
            string regionId;
            using (var regions = new RegionalProxyDataProvider(regionDb, NullLogger<RegionalProxyDataProvider>.Instance))
            {
                foreach (var name in new[] { "Proxy1", "Ws1" })
                {
                    // GetMemberConfiguration registers each computer, which must exist before it
                    // can be a proxy or a member.
                    await regions.GetMemberConfiguration(new Computer { Id = name + "-id", Name = name });
                }
                regionId = (await regions.AddOrUpdateRegion(new RegionInfo { Name = "Lab-A", Description = "First floor", ActiveProxyName = "Proxy1" }, "dc-id")).Id;
                await regions.AddRegionMembers(new[] { new RegionMember { Name = "Ws1", RegionId = regionId } });
            }
            await _provider.AddLogMessages(new[]
            {
                Message("Ws1", LogAction.RetrieveFromRemote, 0),
                Message("Proxy1", LogAction.ProxyPublishedServiceAdded, 1),
                Message("Other", LogAction.RetrieveFromRemote, 2),
            });

            var result = await _provider.LinkRegionsAndMessages(new LinkRegionsAndMessagesRequest { RegionDbPath = regionDb });

            Assert.True(result.IsSuccessful);
            // Ws1 and Proxy1, the active proxy, both get the region id, while Other, which belongs
            // to no region, keeps null.
            Assert.Equal(new[] { ("Other", (string)null), ("Proxy1", regionId), ("Ws1", regionId) }, (await AllMessages()).Select(m => (m.ComputerName, m.RegionId)).OrderBy(m => m.ComputerName));
            var region = Assert.Single((await _provider.GetRegions(new FetchPagingRequest<FetchFilterParameter>())).Items);
            Assert.Equal((regionId, "Lab-A", "First floor"), (region.Id, region.Name, region.Description));
            // A region database path that does not exist gives an unsuccessful result, not an
            // exception.
            Assert.False((await _provider.LinkRegionsAndMessages(new LinkRegionsAndMessagesRequest { RegionDbPath = _folder.File("missing.sqlite") })).IsSuccessful);
        }
    }
}
