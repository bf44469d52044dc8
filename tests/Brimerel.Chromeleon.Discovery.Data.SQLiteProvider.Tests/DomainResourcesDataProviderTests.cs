/*
 * Tests the SQLite-backed provider of domain resources against real files in a temporary folder.
 * Each test builds one provider whose settings put the database, the legacy resources .dat file
 * and the subscriber file in that folder. The tests drive it only through LoadServices,
 * SaveServices, LoadSubscriberData and SaveSubscriberData, then check the results and the files
 * left behind. The helpers build services with predictable fields and flatten groups into sorted
 * tuples, so saved and loaded sets compare regardless of grouping or order.
 */
using Brimerel.Chromeleon.Discovery.Data.Entities;
using Brimerel.Chromeleon.Discovery.Data.Shared;
using Microsoft.Extensions.Logging.Abstractions;
using Xunit;

namespace Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Tests
{
    public class DomainResourcesDataProviderTests : IDisposable
    {
        /// <summary>
        /// Legacy resources in the .dat XML format, with i:type naming each element's type: one
        /// WebApi group holding one service whose ServiceData carries a nested Port element, which
        /// the first test expects to survive loading.
        /// </summary>
        private const string LegacyDat =
            "<Resources xmlns:i=\"http://www.w3.org/2001/XMLSchema-instance\">" +
            "<Item i:type=\"ServiceConnectionInfo\"><ServiceType value=\"WebApi\" /><Services>" +
            "<Service i:type=\"ServiceInfo\"><Name value=\"Reports\" /><Address value=\"https://host1/api/reports\" />" +
            "<ServiceData><ServiceData><Port>443</Port></ServiceData></ServiceData></Service>" +
            "</Services></Item></Resources>";

        private readonly TempFolder _folder = new TempFolder();
        private readonly DomainResourcesDataProviderSettings _settings;
        private readonly DomainResourcesDataProvider _provider;

        public DomainResourcesDataProviderTests()
        {
            // The database path doubles as the connection string, as the direct SQLiteConnection
            // in the second test shows.
            _settings = new DomainResourcesDataProviderSettings
            {
                ResourcesConnectionString = _folder.File("resources.sqlite"),
                ResourcesDatFilePath = _folder.File("resources.dat"),
                SubscriberFilePath = _folder.File("subscribers.dat"),
            };
            _provider = new DomainResourcesDataProvider(_settings, NullLogger<DomainResourcesDataProvider>.Instance);
        }

        /// <summary>
        /// The provider is disposed first, so it is done with its database file before the folder
        /// holding it is removed.
        /// </summary>
        public void Dispose()
        {
            _provider.Dispose();
            _folder.Dispose();
        }

        /// <summary>
        /// MachineId is derived from the host, e.g. host "Host1" gives "Host1-id"; the second test
        /// expects it back as "host1-id", in lower case. ServiceData names the service, so each
        /// service can be told apart in comparisons.
        /// </summary>
        private static ServiceInfo Service(string name, string host, string address) =>
            new ServiceInfo { Name = name, Host = host, UriHost = host, MachineId = host + "-id", Address = address, ServiceData = $"<Data>{name}</Data>", LastUpdated = DateTimeOffset.UtcNow };

        private static ServiceConnectionInfo Group(ServiceType type, params ServiceInfo[] services) => new ServiceConnectionInfo(type, services);

        /// <summary>
        /// Ordering by Address makes the comparison independent of how the store groups and orders
        /// rows; Host, MachineId and LastUpdated are left out of the tuple.
        /// </summary>
        private static IEnumerable<(ServiceType, string, string, string)> Flatten(IEnumerable<ServiceConnectionInfo> groups) =>
            groups.SelectMany(g => g.Services.Select(s => (g.ServiceType, s.Name, s.Address, s.ServiceData))).OrderBy(s => s.Address);

        [Fact]
        public async Task LoadServices_ReadsLegacyDatUntilTheFirstSave_ThenTheDatabase()
        {
            // With no database yet, the .dat file is the only source the provider can read.
            File.WriteAllText(_settings.ResourcesDatFilePath, LegacyDat);

            var legacy = Assert.Single(await _provider.LoadServices());
            var reports = Assert.Single(legacy.Services);
            Assert.Equal((ServiceType.WebApi, "Reports", "https://host1/api/reports"), (legacy.ServiceType, reports.Name, reports.Address));
            Assert.Contains("<Port>443</Port>", reports.ServiceData);

            var saved = new[]
            {
                Group(ServiceType.WebApi, Service("Reports", "Host1", "https://host1/api/reports"), Service("Reports", "Host2", "https://host2/api/reports")),
                Group(ServiceType.DbSubscriber, Service("Db", "Host1", "net.tcp://host1/db")),
            };
            // The two WebApi services share the name Reports and differ only by host and address;
            // the comparison below expects both to be kept.
            await _provider.SaveServices(saved);

            var loaded = await _provider.LoadServices();
            Assert.Equal(Flatten(saved), Flatten(loaded));
            // After saving, only the .dat and the database exist: the .dat is not deleted, no
            // subscriber file appears and no temporary files remain.
            Assert.Equal(new[] { "resources.dat", "resources.sqlite" }, Directory.GetFiles(_folder.Path).Select(Path.GetFileName).OrderBy(f => f));
        }

        [Fact]
        public async Task SaveServices_ReplacesTheStoredServices_ManyPages()
        {
            // 120 services spread over hosts Host0 to Host6 (i % 7), named S000 to S119 with
            // three-digit padding, so names and addresses are unique.
            var many = Group(ServiceType.Unknown, Enumerable.Range(0, 120).Select(i => Service($"S{i:000}", "Host" + (i % 7), $"tcp://host/{i:000}")).ToArray());
            await _provider.SaveServices(new[] { many });
            Assert.Equal(120, Flatten(await _provider.LoadServices()).Count());

            var fewer = Group(ServiceType.Unknown, Service("Last", "Host1", "tcp://host/last"));
            fewer.Services[0].IsDeleted = true;
            // The second save holds a single service, so everything from the first save has to be
            // gone afterwards; IsDeleted is set to check that it is stored, since the row must
            // still load.
            await _provider.SaveServices(new[] { fewer });

            var loaded = Assert.Single(Assert.Single(await _provider.LoadServices()).Services);
            Assert.Equal(("Last", true, "host1-id"), (loaded.Name, loaded.IsDeleted, loaded.MachineId));

            // A save whose schema status cannot be written fails, and its rows are not copied over the database.
            using (var connection = new SQLite.SQLiteConnection(_settings.ResourcesConnectionString))
            {
                // The connection is closed at the end of the using block, before the provider's
                // next save opens the file.
                connection.Execute("DELETE FROM SchemaInfo");
            }
            // The provider keeps this same settings object, so the change applies to the next
            // save; SaveServices is awaited without Assert.Throws, so the failure is expected not
            // to surface as an exception.
            _settings.PersistentActionMaxRetries = 1;
            await _provider.SaveServices(new[] { Group(ServiceType.Unknown, Service("Lost", "Host1", "tcp://host/lost")) });
            Assert.Equal("Last", Assert.Single(Assert.Single(await _provider.LoadServices()).Services).Name);
        }

        [Fact]
        public async Task LoadServices_RestoresBackupLeftByAnInterruptedSave_AndRemovesTemporaryFiles()
        {
            await _provider.SaveServices(new[] { Group(ServiceType.WebApi, Service("Before", "Host1", "https://host1/before")) });
            var db = _settings.ResourcesConnectionString;
            // A copy named like a backup taken by a save (the database path, a timestamp, then
            // .tmp.bak) with only "Before" in it; the next save then stores "After" in the
            // database itself.
            File.Copy(db, db + "-01-01-25_10-00-00.tmp.bak");
            await _provider.SaveServices(new[] { Group(ServiceType.WebApi, Service("After", "Host1", "https://host1/after")) });
            // A leftover .tmp beside the database, as an interrupted save would leave behind.
            File.WriteAllText(db + "-01-01-25_10-00-01.tmp", "left over");

            var loaded = await _provider.LoadServices();

            Assert.Equal("Before", Assert.Single(Assert.Single(loaded).Services).Name);
            // Only the database remains: the backup has replaced it, and both the .tmp.bak and the
            // .tmp files are gone.
            Assert.Equal(new[] { db }, Directory.GetFiles(_folder.Path));
        }

        [Fact]
        public async Task SubscriberData_RoundTrips_AndAMissingOrBrokenFileIsReplacedByAnEmptyOne()
        {
            // Loading with no subscriber file yields an empty list and creates the file, which a
            // second load then reads as empty.
            Assert.Empty(await _provider.LoadSubscriberData());
            Assert.True(File.Exists(_settings.SubscriberFilePath));
            Assert.Empty(await _provider.LoadSubscriberData());

            await _provider.SaveSubscriberData(new[] { Service("Client1", "Host1", "tcp://host1/c1"), Service("Client2", "Host2", "tcp://host2/c2") });
            // The order of the saved services is kept on load.
            Assert.Equal(new[] { "Client1", "Client2" }, (await _provider.LoadSubscriberData()).Select(s => s.Name));

            // Content that is not XML counts as a broken file: the load returns empty and, as the
            // second load shows, leaves a readable empty file.
            File.WriteAllText(_settings.SubscriberFilePath, "not xml");
            Assert.Empty(await _provider.LoadSubscriberData());
            Assert.Empty(await _provider.LoadSubscriberData());
        }
    }
}
