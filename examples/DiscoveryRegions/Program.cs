// Creates a regions database, adds a region with a proxy and two members, and lists them.
// Usage: dotnet run --project examples/DiscoveryRegions [new database file]
using Brimerel.Chromeleon.Discovery.Data.Entities;
using Brimerel.Chromeleon.Discovery.Data.Shared;
using Brimerel.Chromeleon.Discovery.Data.SQLiteProvider;
using Microsoft.Extensions.Logging.Abstractions;

var dbPath = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "DiscoveryRegions.sqlite");
if (args.Length == 0)
{
    File.Delete(dbPath); // the default file is made anew on each run
}
using var provider = new RegionalProxyDataProvider(dbPath, NullLogger<RegionalProxyDataProvider>.Instance);
provider.DataChanged += (_, e) => Console.WriteLine($"DataChanged: {e.DataChangeRecord.Message}");

// Computers become known when they ask for their configuration.
foreach (var name in new[] { "LabProxy", "Workstation-1", "Workstation-2" })
{
    await provider.GetMemberConfiguration(new Computer { Id = name + "-id", Name = name, Version = "1.0" });
}

var region = await provider.AddOrUpdateRegion(new RegionInfo { Name = "Lab-A", Description = "First floor", ActiveProxyName = "LabProxy", ProxyPollingInterval = 60 }, "domain-controller-id");
var added = await provider.AddRegionMembers(new[]
{
    new RegionMember { Name = "Workstation-1", RegionId = region.Id },
    new RegionMember { Name = "Workstation-2", RegionId = region.Id },
});
Console.WriteLine($"Members added: {added.IsSuccessful} {added.Error}");

var all = new FetchPagingRequest<FetchFilterParameter>();
foreach (var r in (await provider.GetRegions(all)).Items)
{
    Console.WriteLine($"Region {r.Id} '{r.Name}' ({r.Description}): proxy {r.ActiveProxyName}, {r.NumberOfMembers} members, {r.NumberOfActiveMembers} active");
}
foreach (var m in (await provider.GetRegionMembers(all)).Items.OrderBy(m => m.Name))
{
    Console.WriteLine($"  member {m.Name} ({m.ComputerId}) region {m.RegionId}{(m.IsProxy ? " [proxy]" : "")}");
}
Console.WriteLine($"Database: {dbPath}");
