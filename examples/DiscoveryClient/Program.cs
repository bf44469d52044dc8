// Connects to a started discovery server and prints its version information and its regions.
// Usage: DiscoveryClient [urlBase] [port] [clientAuthKey]
using Brimerel.Chromeleon.Discovery.Grpc.Client;
using Brimerel.Chromeleon.Discovery.Grpc.Common.V1.Configuration;
using Brimerel.Chromeleon.Discovery.Grpc.Common.V1.RegionalProxy;
using Microsoft.Extensions.Logging;

// The first argument is the URL base and the second the port, so a port can only be given after a
// URL; with no arguments the client uses port 1326 on the loopback address, and int.Parse throws
// on a port that is not a number.
var settings = new DiscoveryServiceClientSettings(args.Length > 1 ? int.Parse(args[1]) : 1326, args.Length > 0 ? args[0] : "http://127.0.0.1")
{
    ClientAuthKey = args.Length > 2 ? args[2] : "change-this-client-key",
    MaxUnaryCallDeadlineSeconds = 30
};
using var loggerFactory = LoggerFactory.Create(b => b.AddConsole().SetMinimumLevel(LogLevel.Warning));
using var client = new DiscoveryServiceClient(settings, loggerFactory.CreateLogger<DiscoveryServiceClient>());

var version = await client.GetVersionInfo(new GetVersionInfoRequestProto());
Console.WriteLine($"Server {version.ServerName} ({version.ServerId}), version {version.Version}");
Console.WriteLine($"Supported service types: {string.Join(", ", version.SupportedServiceTypes)}");

var regions = await client.GetRegions(new GetRegionsRequestProto());
// The count printed is the one in the reply's paging info, not a count of the list that follows.
Console.WriteLine($"Regions: {regions.PageInfo.TotalRecordsCount}");
foreach (var region in regions.Regions)
{
    var configuration = region.RegionConfiguration;
    // The name, id and proxy come from the region's configuration, while the member counts sit on
    // the region entry itself.
    Console.WriteLine($"  [{configuration.Id}] {configuration.Name}: proxy {configuration.ActiveProxyName}, {region.NumberOfMembers} members ({region.NumberOfActiveMembers} active)");
}
