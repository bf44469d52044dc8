// The namespace of the server's option types; ProxyServerService imports it.
namespace Brimerel.Chromeleon.Discovery.Grpc.Server.Options
{
}
