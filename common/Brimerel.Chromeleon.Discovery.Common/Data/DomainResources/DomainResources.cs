using System;
using System.Collections.Generic;
using Brimerel.Chromeleon.Discovery.Data.Entities;
using Brimerel.Chromeleon.Discovery.Data.Shared;

namespace Brimerel.Chromeleon.Discovery.Data.DomainResources
{
    /// <summary>
    /// Which services of one type to return: changed since LastUpdate, one page of them.
    /// </summary>
    public partial class ServiceParameterPaged
    {
        public ServiceType ServiceType { get; set; }

        public DateTimeOffset LastUpdate { get; set; }

        public int? PageIndex { get; set; }

        public int? PageSize { get; set; }
    }

    public partial class DomainFetchPagingRequest : ServiceParameterPaged
    {
    }

    public partial class GetServicesRequest
    {
        public bool IncludeDeletedEntries { get; set; }

        /// <summary>
        /// One entry per service type asked for; empty for all types.
        /// </summary>
        public ICollection<DomainFetchPagingRequest> FilterParameters { get; set; }
    }

    /// <summary>
    /// One page of the services of one type.
    /// </summary>
    public partial class ServiceConnectionInfoPaged : ServiceConnectionInfo
    {
        public int TotalRecordsCount { get; set; }

        public int CurrentPage { get; set; }

        public bool HasNextPage { get; set; }
    }

    public partial class GetServicesResponse
    {
        public ICollection<ServiceConnectionInfoPaged> Services { get; set; } = new List<ServiceConnectionInfoPaged>();
    }

    public partial class PublishRequest
    {
        public ICollection<ServiceConnectionInfo> ServiceConnectionInfos { get; set; } = new List<ServiceConnectionInfo>();
    }

    /// <summary>
    /// Outcome of publishing the services of one type.
    /// </summary>
    public partial class PublishStatus
    {
        public ServiceType ServiceType { get; set; }

        public bool IsSuccessful { get; set; }

        public Exception Exception { get; set; }
    }

    public partial class PublishResponse
    {
        public ICollection<PublishStatus> PublishStatuses { get; set; } = new List<PublishStatus>();
    }

    /// <summary>
    /// Services that a proxy and its domain controller exchange: the proxy's region, its members
    /// and their services.
    /// </summary>
    public partial class SyncServicesRequest
    {
        /// <summary>
        /// True on the domain controller, for services that a proxy sent; false on a proxy, for
        /// the services it fetched from the domain controller.
        /// </summary>
        public bool IsDomainServerSideSync { get; set; }

        public ICollection<ServiceConnectionInfo> Services { get; set; }

        public string RegionId { get; set; }

        /// <summary>
        /// Names of the region's members.
        /// </summary>
        public ICollection<string> Members { get; set; }
    }

    public partial class SubscribeRequest
    {
        /// <summary>
        /// The subscribers.
        /// </summary>
        public ICollection<ServiceInfo> Services { get; set; } = new List<ServiceInfo>();
    }
}
