/*
 * Tests the SQLite region provider for computers, regions and region members, each test on a fresh
 * database. Computers are first registered through GetMemberConfiguration under ids of the form
 * name + "-id"; they come back lowercased. Regions are then created or updated by name with an
 * active proxy and given members. The tests cover the rules on proxies, deletion, soft deletes and
 * aliases, the DataChanged event, and the filtering, sorting and paging of the fetch methods.
 */
using Brimerel.Chromeleon.Discovery.Data.Entities;
using Brimerel.Chromeleon.Discovery.Data.Exceptions;
using Brimerel.Chromeleon.Discovery.Data.Shared;
using Microsoft.Extensions.Logging.Abstractions;
using Xunit;

namespace Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Tests
{
    public class RegionalProxyDataProviderTests : IDisposable
    {
        /// <summary>
        /// Passed as the domain controller's id when regions are saved and computers are listed.
        /// </summary>
        private const string DomainControllerId = "dc-id";
        private readonly TempFolder _folder = new TempFolder();
        private readonly RegionalProxyDataProvider _provider;

        public RegionalProxyDataProviderTests()
        {
            _provider = new RegionalProxyDataProvider(_folder.File("regions.sqlite"), NullLogger<RegionalProxyDataProvider>.Instance);
        }

        public void Dispose()
        {
            _provider.Dispose();
            _folder.Dispose();
        }

        private async Task Register(params string[] names)
        {
            foreach (var name in names)
            {
                await _provider.GetMemberConfiguration(new Computer { Id = name + "-id", Name = name, Version = "2.0" });
            }
        }

        /// <summary>
        /// A null id creates a region, and an existing id updates that region.
        /// </summary>
        private Task<RegionInfo> AddRegion(string name, string proxyName, string id = null) =>
            _provider.AddOrUpdateRegion(new RegionInfo { Id = id, Name = name, ActiveProxyName = proxyName, ProxyPollingInterval = 30 }, DomainControllerId);

        private async Task<List<RegionMember>> Members() =>
            (await _provider.GetRegionMembers(new FetchPagingRequest<FetchFilterParameter>())).Items.ToList();

        [Fact]
        public async Task RegionWithMembers_IsCreatedListedAndDeletedWithForce_RaisingDataChanged()
        {
            var changes = new List<DataChangeType>();
            // Subscribed before the computers are registered; since exactly three changes are
            // recorded later, registering computers raises no DataChanged events.
            _provider.DataChanged += (_, e) => changes.Add(e.DataChangeRecord.ChangeType);
            await Register("Proxy1", "Ws1");

            // The proxy and member names are given in another case than they were registered in,
            // and they still resolve.
            var region = await AddRegion("Lab-A", "PROXY1");
            var added = await _provider.AddRegionMembers(new[] { new RegionMember { Name = "ws1", RegionId = region.Id } });

            Assert.True(added.IsSuccessful);
            Assert.Equal("proxy1-id", region.ActiveProxyId);
            var listed = Assert.Single((await _provider.GetRegions(new FetchPagingRequest<FetchFilterParameter>())).Items);
            // NumberOfMembers is 2 because the active proxy becomes a member next to Ws1; the
            // listed name keeps the registered case.
            Assert.Equal(("Lab-A", "Proxy1", 2, 30), (listed.Name, listed.ActiveProxyName, listed.NumberOfMembers, listed.ProxyPollingInterval));

            var error = await Assert.ThrowsAsync<InvalidDataOperationException>(() => _provider.DeleteRegion(region.Id));
            Assert.Equal(OperationResultErrorType.CannotDeleteRegionWithMembers, error.ErrorType);

            // With force set, the deletion goes ahead and returns every removed member, proxy
            // included.
            var deleted = await _provider.DeleteRegion(region.Id, true);
            Assert.Equal(new[] { "Proxy1", "Ws1" }, deleted.Select(m => m.Name).OrderBy(n => n));
            Assert.Empty(await Members());
            // Region creation, member addition and forced deletion produce these three change
            // types in this order.
            Assert.Equal(new[] { DataChangeType.Add, DataChangeType.Update, DataChangeType.Delete }, changes);
        }

        [Fact]
        public async Task AddOrUpdateRegion_EnforcesProxyAndNameRules()
        {
            await Register("Proxy1", "Proxy2", "Dc");
            await _provider.GetMemberConfiguration(new Computer { Id = DomainControllerId, Name = "Dc" });
            var region = await AddRegion("Lab-A", "Proxy1");

            async Task<OperationResultErrorType> Refused(Func<Task> action) => (await Assert.ThrowsAsync<InvalidDataOperationException>(action)).ErrorType;

            // Each rule gives its own error type: the domain controller as proxy, an unknown proxy
            // name, an unknown region id on update, a computer that is already a proxy, and a name
            // that differs only in case.
            Assert.Equal(OperationResultErrorType.CannotMakeDomainControllerProxyComputer, await Refused(() => AddRegion("Lab-B", "Dc")));
            Assert.Equal(OperationResultErrorType.DataNotFound, await Refused(() => AddRegion("Lab-B", "Nobody")));
            Assert.Equal(OperationResultErrorType.DataNotFound, await Refused(() => AddRegion("Lab-B", "Proxy2", "99")));
            Assert.Equal(OperationResultErrorType.CannotMakeProxy, await Refused(() => AddRegion("Lab-B", "Proxy1")));
            Assert.Equal(OperationResultErrorType.RegionAlreadyExists, await Refused(() => AddRegion("lab-a", "Proxy2")));
            // An empty name is refused with ArgumentException rather than
            // InvalidDataOperationException.
            await Assert.ThrowsAsync<ArgumentException>(() => AddRegion("", "Proxy2"));

            // the same region may be renamed and given another proxy; the old one stays a member
            var updated = await AddRegion("Lab-A1", "Proxy2", region.Id);
            var members = await Members();
            Assert.Equal(region.Id, updated.Id);
            Assert.Equal(new[] { ("proxy1-id", false), ("proxy2-id", true) }, members.Select(m => (m.ComputerId, m.IsProxy)).OrderBy(m => m.ComputerId));
        }

        [Fact]
        public async Task ProxyMemberRow_OfSecondRegion_LeavesMembersOfFirstRegionInPlace()
        {
            await Register("Proxy1", "Ws1", "Proxy2");
            var first = await AddRegion("Lab-A", "Proxy1");
            await _provider.AddRegionMembers(new[] { new RegionMember { Name = "Ws1", RegionId = first.Id } });

            var second = await AddRegion("Lab-B", "Proxy2");

            // Ws1 stays in the first region, and Proxy2 is added to the second as its member: 3
            // rows in all.
            var members = (await Members()).ToDictionary(m => m.ComputerId, m => m.RegionId);
            Assert.Equal(first.Id, members["ws1-id"]);
            Assert.Equal(second.Id, members["proxy2-id"]);
            Assert.Equal(3, members.Count);
        }

        [Fact]
        public async Task Members_ProxiesCannotBeMovedOrDeleted_UnknownRegionFailsTheGroup()
        {
            await Register("Proxy1", "Ws1", "Proxy2");
            var first = await AddRegion("Lab-A", "Proxy1");
            var second = await AddRegion("Lab-B", "Proxy2");

            // Three requests: moving a proxy, a valid move of Ws1, and a move of Ws1 into region
            // "42", which does not exist.
            var moved = await _provider.AddRegionMembers(new[]
            {
                new RegionMember { Name = "Proxy1", RegionId = second.Id },
                new RegionMember { Name = "Ws1", RegionId = second.Id },
                new RegionMember { Name = "Ws1", RegionId = "42" },
            });
            Assert.False(moved.IsSuccessful);
            // Two of the three entries fail. ErrorType comes from the unknown region, while the
            // error text mentions the proxy case, so type and text can come from different
            // failures.
            Assert.Equal(2, moved.FailedEntities.Count);
            Assert.Equal(OperationResultErrorType.DataNotFound, moved.ErrorType);
            Assert.Contains("proxy server", moved.Error);

            var deleted = await _provider.DeleteRegionMembers(new[] { new RegionMember { Name = "Proxy1", RegionId = first.Id } });
            Assert.False(deleted.IsSuccessful);
            // Deleting a proxy's membership fails, and it remains a member still marked as proxy.
            Assert.Contains(await Members(), m => m.ComputerId == "proxy1-id" && m.IsProxy);
        }

        [Fact]
        public async Task MemberConfiguration_FollowsMembership_AndSoftDeleteIsSeenOnce()
        {
            await Register("Proxy1", "Ws1");
            var region = await AddRegion("Lab-A", "Proxy1");
            await _provider.AddRegionMembers(new[] { new RegionMember { Name = "Ws1", RegionId = region.Id } });
            // The id is uppercase while the stored one is "ws1-id", and the look-ups still find
            // the member.
            var ws1 = new Computer { Id = "WS1-ID", Name = "Ws1" };

            var client = await _provider.GetClientConfiguration(ws1);
            Assert.Equal((region.Id, "proxy1-id", "Proxy1"), (client.RegionConfiguration.Id, client.RegionConfiguration.ActiveProxyId, client.RegionConfiguration.ActiveProxyName));
            Assert.NotNull(client.ClientSettings);
            Assert.Null(client.ClientSettings.PortNumber);
            // Fetching a client configuration marks the member as connected.
            Assert.True(Assert.Single(await Members(), m => m.ComputerId == "ws1-id").IsConnected);

            await _provider.DeleteRegionMembers(new[] { new RegionMember { ComputerId = "ws1-id", RegionId = region.Id } });
            // Deleting a member first only flags the row as deleted.
            Assert.True(Assert.Single(await Members(), m => m.ComputerId == "ws1-id").IsDeleted);
            // The next configuration request gets null for the deleted member, and after it the
            // row is gone.
            Assert.Null(await _provider.GetMemberConfiguration(ws1));
            Assert.DoesNotContain(await Members(), m => m.ComputerId == "ws1-id");
        }

        [Fact]
        public async Task UnregisterComputer_RemovesComputerMembershipAndAliases()
        {
            await Register("Proxy1", "Ws1");
            var region = await AddRegion("Lab-A", "Proxy1");
            await _provider.AddRegionMembers(new[] { new RegionMember { Name = "Ws1", RegionId = region.Id } });

            await _provider.UnregisterComputer(new Computer { Id = "ws1-id" });
            // Registering the id again under a new name leaves that name as its only alias, so
            // unregistering cleared the old aliases.
            await _provider.GetMemberConfiguration(new Computer { Id = "ws1-id", Name = "Ws1-renamed" });

            var computer = Assert.Single((await _provider.GetComputers(new FetchPagingRequest<FetchFilterParameter>(), DomainControllerId)).Items, c => c.Id == "ws1-id");
            Assert.Equal(new[] { "Ws1-renamed" }, computer.Aliases);
            Assert.DoesNotContain(await Members(), m => m.ComputerId == "ws1-id");
            // The active proxy of a region cannot be unregistered.
            await Assert.ThrowsAsync<InvalidDataOperationException>(() => _provider.UnregisterComputer(new Computer { Id = "proxy1-id" }));
        }

        [Fact]
        public async Task Fetch_FiltersSortsAndPages()
        {
            await Register("Proxy1", "Ws1", "Ws2", "Ws3", "Other");
            await _provider.GetMemberConfiguration(new Computer { Id = DomainControllerId, Name = "Dc" });
            var region = await AddRegion("Lab-A", "Proxy1");
            await _provider.AddRegionMembers(new[] { "Ws1", "Ws2", "Ws3" }.Select(n => new RegionMember { Name = n, RegionId = region.Id }).ToArray());

            // Ws2 is excluded and the unknown column is ignored, which leaves proxy1, ws1 and ws3.
            // "regionid" still matches RegionId, so property names are not case-sensitive.
            var page = await _provider.GetRegionMembers(new FetchPagingRequest<FetchFilterParameter>
            {
                FilterParameters = new List<FetchFilterParameter>
                {
                    new FetchFilterParameter { PropertyName = "regionid", PropertyValue = region.Id },
                    new FetchFilterParameter { PropertyName = "ComputerId", FilterType = FilterType.NotEqual, PropertyValue = "ws2-id" },
                    new FetchFilterParameter { PropertyName = "NoSuchColumn", PropertyValue = "ignored" },
                },
                SortParameters = new[]
                {
                    new SortingParameter { PropertyName = "ComputerId", Priority = 2, IsDescending = true },
                    new SortingParameter { PropertyName = "IsProxy", Priority = 1, IsDescending = true },
                },
                PageIndex = 0,
                PageSize = 2,
            });
            Assert.Equal(new[] { "proxy1-id", "ws3-id" }, page.Items.Select(m => m.ComputerId));
            Assert.Equal((3, true, 0), (page.TotalRecordsCount, page.HasNextPage, page.CurrentPage));

            // Like "WS" matches Ws1, Ws2 and Ws3 whatever the case; sorted by id descending as
            // ws3, ws2, ws1, page 1 of size 2 holds only ws1.
            var notAssigned = await _provider.GetComputers(new FetchPagingRequest<FetchFilterParameter>
            {
                FilterParameters = new List<FetchFilterParameter> { new FetchFilterParameter { PropertyName = "Aliases", FilterType = FilterType.Like, PropertyValue = "WS" } },
                SortParameters = new[] { new SortingParameter { PropertyName = "Id", IsDescending = true } },
                PageIndex = 1,
                PageSize = 2,
            }, DomainControllerId, true);
            Assert.Equal(new[] { "ws1-id" }, notAssigned.Items.Select(c => c.Id));
            Assert.Equal((3, false, 1), (notAssigned.TotalRecordsCount, notAssigned.HasNextPage, notAssigned.CurrentPage));

            var noProxy = await _provider.GetComputers(new FetchPagingRequest<FetchFilterParameter>(), DomainControllerId, true);
            // With these arguments the list leaves out Proxy1 and the domain controller but keeps
            // the region members Ws1 to Ws3.
            Assert.Equal(new[] { "other-id", "ws1-id", "ws2-id", "ws3-id" }, noProxy.Items.Select(c => c.Id).OrderBy(i => i));
        }
    }
}
