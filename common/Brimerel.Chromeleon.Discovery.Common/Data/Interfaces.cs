/*
 * Contracts of the discovery server's data layer: client and member configuration, regions with
 * their members and computers, the published services with their subscribers, and where services
 * and subscribers are kept between runs. Every provider method is asynchronous and takes an
 * optional cancellation token; the storage methods take none. The region, member and computer
 * lists take a FetchPagingRequest and give one FetchPagedResult page. Adding and deleting region
 * members give a BulkWriteOperationResult that lists the failed entities.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Brimerel.Chromeleon.Discovery.Data.DomainResources;
using Brimerel.Chromeleon.Discovery.Data.Entities;
using Brimerel.Chromeleon.Discovery.Data.Shared;

namespace Brimerel.Chromeleon.Discovery.Data
{
    /// <summary>
    /// Configuration that computers ask the discovery server for.
    /// </summary>
    public interface IConfigurationDataProvider
    {
        Task<ClientConfiguration> GetClientConfiguration(Computer computer, CancellationToken cancellationToken = default);

        Task<RegionConfiguration> GetMemberConfiguration(Computer computer, CancellationToken cancellationToken = default);

        Task UnregisterComputer(Computer computerToUnregister, CancellationToken cancellationToken = default);
    }

    /// <summary>
    /// Regions, their proxies and members, and the known computers.
    /// </summary>
    public interface IRegionalProxyDataProvider
    {
        Task<RegionInfo> AddOrUpdateRegion(RegionInfo regionInfo, string domainControllerId, CancellationToken cancellationToken = default);

        Task<BulkWriteOperationResult<RegionMember>> AddRegionMembers(ICollection<RegionMember> regionMembers, CancellationToken cancellationToken = default);

        /// <summary>
        /// forceDelete defaults to false, so a call that leaves it out asks for the unforced
        /// delete; the result is a collection of RegionMember.
        /// </summary>
        Task<ICollection<RegionMember>> DeleteRegion(string regionId, bool forceDelete = false, CancellationToken cancellationToken = default);

        Task<BulkWriteOperationResult<RegionMember>> DeleteRegionMembers(ICollection<RegionMember> regionMembers, bool forceDelete = false, CancellationToken cancellationToken = default);

        Task<FetchPagedResult<Computer>> GetComputers(FetchPagingRequest<FetchFilterParameter> fetchRequest, string domainControllerId, bool getNotAssignedAsProxy = false, CancellationToken cancellationToken = default);

        Task<FetchPagedResult<RegionMember>> GetRegionMembers(FetchPagingRequest<FetchFilterParameter> fetchRequest, CancellationToken cancellationToken = default);

        Task<FetchPagedResult<RegionInfo>> GetRegions(FetchPagingRequest<FetchFilterParameter> fetchRequest, CancellationToken cancellationToken = default);
    }

    /// <summary>
    /// The published services that the discovery server holds, and their subscribers.
    /// </summary>
    public interface IDomainResourcesDataProvider
    {
        /// <summary>
        /// FilterParameters holds one entry per service type, or none for all types; the response
        /// holds one ServiceConnectionInfoPaged page per type.
        /// </summary>
        Task<GetServicesResponse> GetServices(GetServicesRequest request, CancellationToken cancellationToken = default);

        Task<PublishResponse> Publish(PublishRequest request, CancellationToken cancellationToken = default);

        Task<PublishResponse> Unpublish(PublishRequest request, CancellationToken cancellationToken = default);

        /// <summary>
        /// IsDomainServerSideSync in the request tells whether the domain controller or a proxy is
        /// syncing; the result reuses PublishResponse, with its PublishStatus entries per service
        /// type.
        /// </summary>
        Task<PublishResponse> SyncServices(SyncServicesRequest request, CancellationToken cancellationToken = default);

        Task UpdateSubscriptions(SubscribeRequest request, CancellationToken cancellationToken = default);
    }

    /// <summary>
    /// Where the published services and the subscribers are kept between runs.
    /// </summary>
    public interface IDomainResourcesStorage
    {
        /// <summary>
        /// Services are kept grouped by type as ServiceConnectionInfo, while subscribers are a flat
        /// ServiceInfo list, like SubscribeRequest.Services.
        /// </summary>
        Task<ICollection<ServiceConnectionInfo>> LoadServices();

        Task<ICollection<ServiceInfo>> LoadSubscriberData();

        Task SaveServices(ICollection<ServiceConnectionInfo> services);

        Task SaveSubscriberData(ICollection<ServiceInfo> subscriberServices);
    }
}
