using System;
using System.Threading;
using System.Threading.Tasks;

using Grpc.Core;
using Grpc.Net.Client.Configuration;

namespace Brimerel.Chromeleon.Discovery.Grpc.Client
{
    /// <summary> Client-side helper extensions </summary>
    public static class Extensions
    {
        /// <summary> Sets a default built-in retry policy that would include up to 5 attempts where the policy is triggered (see include below):
        /// <list type="bullet"><item><term>Unknown</term><description></description></item>
        /// <item><term>Unavailable</term><description></description></item></list>.
        /// The retry backoffs start at 2 seconds and grow by a factor of 1.5, up to 30 seconds.
        /// <para/><code>RetryPolicy = </code>
        /// <code>new RetryPolicy{ MaxAttempts = 5, InitialBackoff = TimeSpan.FromSeconds(2), MaxBackoff = TimeSpan.FromSeconds(30), BackoffMultiplier = 1.5, RetryableStatusCodes = { StatusCode.Unknown, StatusCode.Unavailable } }.</code>
        /// </summary>
        public static DiscoveryServiceClientSettings WithDefaultRetryPolicy(this DiscoveryServiceClientSettings source)
        {
            // A null source is returned as null without throwing, so this can be chained on
            // settings that may not have been bound from configuration.
            if (source != null)
            {
                // Any RetryPolicy already set on the instance is replaced, not merged.
                // RetryableStatusCodes uses a collection initializer, so the two codes are added
                // to the list the RetryPolicy already holds rather than assigning a new list. Only
                // Unknown and Unavailable trigger a retry; DeadlineExceeded is not retried here,
                // unlike the example in the settings remarks. Five attempts means one call plus up
                // to four retries. The nominal backoffs grow by 1.5 each time: 2s, 3s, 4.5s,
                // 6.75s, about 16.25s in total. The 30s MaxBackoff cap is therefore never reached
                // with these values; it only matters if MaxAttempts is raised. Grpc.Net.Client
                // also limits attempts by the channel's MaxRetryAttempts, so raising MaxAttempts
                // alone may not add retries.
                source.RetryPolicy = new RetryPolicy
                {
                    MaxAttempts = 5,
                    RetryableStatusCodes = { StatusCode.Unknown, StatusCode.Unavailable },
                    InitialBackoff = TimeSpan.FromSeconds(2),
                    MaxBackoff = TimeSpan.FromSeconds(30),
                    BackoffMultiplier = 1.5
                };
            }
            // The same instance is returned after being changed in place, not a copy. This allows
            // fluent use such as new DiscoveryServiceClientSettings().WithDefaultRetryPolicy().
            // Every other holder of this settings object sees the new policy too.
            return source;
        }
    }

    /// <summary> Discovery service client. </summary>
    public interface IDiscoveryServiceClient
    {
        /// <summary> Announces Chromeleon services rooted at this instance. </summary>
        /// <param name="request"><see cref="Common.V1.DomainResources.PublishRequestProto"/></param>
        /// <param name="cancellationToken"></param>
        Task<Common.V1.DomainResources.PublishResponseProto> PublishServices(Common.V1.DomainResources.PublishRequestProto request, CancellationToken cancellationToken = default);

        /// <summary> Announces Chromeleon services rooted at this instance. </summary>
        /// <param name="request"><see cref="Common.V1.DomainResources.PublishProxyServicesRequestProto"/></param>
        /// <param name="cancellationToken"></param>
        Task<Common.V1.DomainResources.PublishProxyServicesResponseProto> PublishProxyServices(Common.V1.DomainResources.PublishProxyServicesRequestProto request, CancellationToken cancellationToken = default);
        /// <summary> Unpublishes the existing services. See also <see cref="PublishServices(Common.V1.DomainResources.PublishRequestProto, CancellationToken)"/>.</summary>
        /// <param name="request"><see cref="Common.V1.DomainResources.PublishRequestProto"/></param>
        /// <param name="cancellationToken"></param>
        Task<Common.V1.DomainResources.PublishResponseProto> UnublishServices(Common.V1.DomainResources.PublishRequestProto request, CancellationToken cancellationToken = default);

        /// <summary> Returns the existing services in the response. </summary>
        /// <remarks> Note, access may be restricted by Discovery service's configuration.</remarks>
        /// <param name="request"><see cref="Common.V1.DomainResources.GetServicesRequestProto"/></param>
        /// <param name="cancellationToken"></param>
        Task<Common.V1.DomainResources.GetServicesResponseProto> GetServices(Common.V1.DomainResources.GetServicesRequestProto request, CancellationToken cancellationToken = default);

        /// <summary> Updates subscription dictionary; will return service changes, if any, as a result of the new subscriptions.   </summary>
        /// <param name="request"><see cref="Common.V1.DomainResources.SubscribeRequestProto"/></param>
        /// <param name="cancellationToken"></param>
        Task<Common.V1.DomainResources.SubscribeResponseProto> UpdateSubscriptions(Common.V1.DomainResources.SubscribeRequestProto request, CancellationToken cancellationToken = default);

        /// <summary> Gets Discovery service version information. </summary>
        /// <param name="request"><see cref="Common.V1.Configuration.GetVersionInfoRequestProto"/></param>
        /// <param name="cancellationToken"></param>
        Task<Common.V1.Configuration.GetVersionInfoResponseProto> GetVersionInfo(Common.V1.Configuration.GetVersionInfoRequestProto request, CancellationToken cancellationToken = default);

        /// <summary> Gets the regional membership from the server: <see cref="Common.V1.RegionalProxy.GetMembersResponseProto"/> </summary>
        /// <param name="request">
        /// <code>regionId</code> The name under which this region is known to the server.<br/>
        /// <code>fromFirstMember</code> If true, skips the first anchor member in the membership. The first member in the read is ignored, no matter if the pagination is in use or not. The pagination value is the number of members reported back.</param>
        /// <param name="cancellationToken"></param>
        Task<Common.V1.RegionalProxy.GetMembersResponseProto> GetRegionMembers(Common.V1.RegionalProxy.GetMembersRequestProto request, CancellationToken cancellationToken = default);

        /// <summary> Gets all member services from the region identified by <paramref name="regionId"/>. </summary>
        /// <remarks> Note, <see cref="DiscoveryServiceClientSettings.ClientAuthKey"/> may be needed to read the response depending on region's configuration.</remarks>
        /// <param name="regionId"></param>
        /// <param name="cancellationToken"></param>
        Task<Common.V1.RegionalProxy.GetMembersResponseProto> GetRegionMembers(string regionId, CancellationToken cancellationToken = default);

        /// <summary> Gets all existing member services from the Discovery service grouped by regions that they belong to. </summary>
        /// <param name="request"><see cref="Common.V1.RegionalProxy.GetRegionsRequestProto"/></param>
        /// <param name="cancellationToken"></param>
        Task<Common.V1.RegionalProxy.GetRegionsResponseProto> GetRegions(Common.V1.RegionalProxy.GetRegionsRequestProto request, CancellationToken cancellationToken = default);

        /// <summary> Modifies region's membership:  removes the specified members from the specified regions and adds new members as specified.</summary>
        /// <remarks>Any failures that may occur while processing one region variables will be reported back with the specific region Ids from the <c>members</c> selection that the failures happened for.</remarks>
        /// <param name="request"><see cref="Common.V1.RegionalProxy.AddOrUpdateRegionMembersRequestProto"/></param>
        /// <param name="cancellationToken"></param>
        Task<Common.V1.RegionalProxy.AddOrUpdateRegionMembersResponseProto> AddOrUpdateRegionMembers(Common.V1.RegionalProxy.AddOrUpdateRegionMembersRequestProto request, CancellationToken cancellationToken = default);

        /// <summary> Creates or updates a region. According to region's configuration, <see cref="Microsoft.Extensions.Logging.ILogger"/> may log an error as well as <see cref="Common.V1.RegionalProxy.CreateOrUpdateRegionResponseProto"/> may identify <see cref="Common.V1.RegionalProxy.ResponseStatusProto.ResponseCode">failure</see>, if the region already exists. </summary>
        /// <param name="request"><see cref="Common.V1.RegionalProxy.CreateOrUpdateRegionRequestProto"/></param>
        /// <param name="cancellationToken"></param>
        Task<Common.V1.RegionalProxy.CreateOrUpdateRegionResponseProto> CreateOrUpdateRegion(Common.V1.RegionalProxy.CreateOrUpdateRegionRequestProto request, CancellationToken cancellationToken = default);

        /// <summary> Removes the specified members from the specified regions.</summary>
        /// <remarks>Any failures that may occur while processing one region variables will be reported back with the specific region Ids from the <c>members</c> selection that the failures happened for.</remarks>
        /// <param name="request"><see cref="Common.V1.RegionalProxy.DeleteRegionMembersRequestProto"/></param>
        /// <param name="cancellationToken"></param>
        Task<Common.V1.RegionalProxy.DeleteRegionMembersResponseProto> DeleteRegionMembers(Common.V1.RegionalProxy.DeleteRegionMembersRequestProto request, CancellationToken cancellationToken = default);

        /// <summary> Delete the regions identified by region's name. </summary>
        /// <remarks>The response may identify a <see cref="Common.V1.RegionalProxy.ResponseStatusProto.ResponseCode">failure</see> that may have occurred while processing this request. SEE <see cref="Common.V1.RegionalProxy.DeleteRegionsResponseProto"/>, <see cref="Common.V1.RegionalProxy.ResponseStatusProto"/>. </remarks>
        /// <param name="request"><see cref="Common.V1.RegionalProxy.DeleteRegionsRequestProto"/></param>
        /// <param name="cancellationToken"></param>
        Task<Common.V1.RegionalProxy.DeleteRegionsResponseProto> DeleteRegions(Common.V1.RegionalProxy.DeleteRegionsRequestProto request, CancellationToken cancellationToken = default);

        /// <summary> Gets all known computers from Discovery service (includes online as well as offline). </summary>
        /// <param name="request"><see cref="Common.V1.RegionalProxy.GetComputersRequestProto"/></param>
        /// <param name="cancellationToken"></param>
        Task<Common.V1.RegionalProxy.GetComputersResponseProto> GetComputers(Common.V1.RegionalProxy.GetComputersRequestProto request, CancellationToken cancellationToken = default);

        /// <summary> Timestamp-based unregistering of a computer with Discovery service. </summary>
        /// <param name="request"><see cref="Common.V1.Configuration.UnregisterComputerRequestProto"/></param>
        /// <param name="cancellationToken"></param>
        Task<Common.V1.Configuration.UnregisterComputerResponseProto> UnregisterComputer(Common.V1.Configuration.UnregisterComputerRequestProto request, CancellationToken cancellationToken = default);

        /// <summary> Gets service's member configuration. </summary>
        /// <param name="request"><see cref="Common.V1.Configuration.GetMemberConfigurationRequestProto"/></param>
        /// <param name="cancellationToken"></param>
        Task<Common.V1.Configuration.GetMemberConfigurationResponseProto> GetMemberConfiguration(Common.V1.Configuration.GetMemberConfigurationRequestProto request, CancellationToken cancellationToken = default);
    }
}
