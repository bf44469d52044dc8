/*
 * Builds the Mapster configuration that converts between the server's domain and settings types
 * and the gRPC proto messages for regions, paged fetch requests, domain resources (service
 * publishing, subscriptions, service connection infos), computers and client retry settings.
 * GetMapperConfiguration creates the config, and CreteRegionalMaps registers every rule on it.
 * Many rules fill proto repeated fields or nested lists by hand in BeforeMapping or AfterMapping
 * hooks and ignore that same member, so Mapster does not map it a second time. Those hooks call
 * Adapt again with the same config, directly or through a captured setter's Config, so nested
 * items follow the rules registered here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Google.Protobuf.WellKnownTypes;
using Mapster;
using Brimerel.Chromeleon.Discovery.Data.Entities;
using Brimerel.Chromeleon.Discovery.Data.Settings;
using Brimerel.Chromeleon.Discovery.Grpc.Common.V1;
using Brimerel.Chromeleon.Discovery.Grpc.Common.V1.Configuration;
using Brimerel.Chromeleon.Discovery.Grpc.Common.V1.DomainResources;
using Brimerel.Chromeleon.Discovery.Grpc.Common.V1.RegionalProxy;
using Brimerel.Chromeleon.Discovery.Data.Shared;
using ServiceType = Brimerel.Chromeleon.Discovery.Data.Shared.ServiceType;
using Brimerel.Chromeleon.Discovery.Data.DomainResources;

namespace Brimerel.Chromeleon.Discovery.Grpc.Server.Internals
{
    /// <summary>
    /// Mapper profile for mapping domain models to proto models
    /// </summary>
    internal static class MapperProfile
    {
        /// <summary>
        /// Maps a TypeAdapterConfig that is already prepopulated to map the required models
        /// </summary>
        /// <returns>Prepopulated TypeAdapterConfig</returns>
        public static TypeAdapterConfig GetMapperConfiguration()
        {
            TypeAdapterConfig config = new TypeAdapterConfig();
            // This sets the process-wide GlobalSettings default, not the config instance created
            // above, so it also affects any other code that maps through GlobalSettings.
            TypeAdapterConfig.GlobalSettings.Default.PreserveReference(true);
            // Only the rules registered in this call are added; a pair with no rule falls back to
            // Mapster's name-based member matching.
            CreteRegionalMaps(config);

            return config;
        }

        /// <summary>
        /// Maps configurations of types related to regional proxies
        /// </summary>
        private static void CreteRegionalMaps(TypeAdapterConfig config)
        {
            // Kept in regionMap so other rules can reuse it. Aliases is copied into
            // ActiveProxyAliases because that member is ignored below. For example, two aliases
            // give two entries, while a null or empty alias list leaves the repeated field empty.
            var regionMap = config.NewConfig<RegionConfiguration, RegionConfigurationProto>()
                 .BeforeMapping((src, dest) =>
                 {
                     if (src.Aliases?.Any() == true)
                         dest.ActiveProxyAliases.AddRange(src.Aliases);
                 })
                 .Ignore(dest => dest.ActiveProxyAliases)
                 .IgnoreNullValues();

            config.NewConfig<RegionConfiguration, GetMemberConfigurationResponseProto>()
                 .BeforeMapping((src, dest) =>
                 {
                     // A null configuration still yields a response with an empty
                     // RegionConfigurationProto rather than none.
                     dest.RegionConfiguration = src != null ? src.Adapt<RegionConfigurationProto>(regionMap.Config) : new RegionConfigurationProto();
                 })
                 .IgnoreNullValues();

            #region Region info
            // Flattens the request's nested Region.RegionConfiguration into the flat RegionInfo
            // members. An existing ProxyServers list on the destination is kept, and a missing one
            // becomes an empty list.
            config.NewConfig<CreateOrUpdateRegionRequestProto, RegionInfo>()
                .BeforeMapping((src, dest) =>
                {
                    dest.ProxyServers = dest.ProxyServers ?? new List<RegionalProxyServer>();
                })
                .Map(dest => dest.ActiveProxyName, src => src.Region.RegionConfiguration.ActiveProxyName)
                .Map(dest => dest.ActiveProxyId, src => src.Region.RegionConfiguration.ActiveProxyId)
                .Map(dest => dest.Name, src => src.Region.RegionConfiguration.Name)
                .Map(dest => dest.Description, src => src.Region.RegionConfiguration.Description)
                .Map(dest => dest.Id, src => src.Region.RegionConfiguration.Id)
                .Map(dest => dest.ProxyPollingInterval, src => src.Region.RegionConfiguration.ProxyPollingInterval)
                .Map(dest => dest.ProxyPublishingInterval, src => src.Region.RegionConfiguration.ProxyPublishingInterval)
                .Map(dest => dest.NotificationsEnabled, src => src.Region.RegionConfiguration.NotificationsEnabled)
                .IgnoreNullValues();

            // RegionConfiguration is built in the hook from the whole RegionInfo and is ignored
            // below so the hook's result stands. A null ProxyVersion becomes an empty string, and
            // both DateTimeOffset values become UTC protobuf Timestamps.
            config.NewConfig<RegionInfo, RegionInfoProto>()
                .BeforeMapping((src, dest) =>
                {
                    dest.RegionConfiguration = src != null ? src.Adapt<RegionConfigurationProto>(regionMap.Config) : new RegionConfigurationProto();
                })
                .Map(dest => dest.ProxyVersion, src => src.ProxyVersion ?? string.Empty)
                .Map(dest => dest.LastUpdate, src => Google.Protobuf.WellKnownTypes.Timestamp.FromDateTimeOffset(src.LastUpdate))
                .Map(dest => dest.LastRecordChange, src => Google.Protobuf.WellKnownTypes.Timestamp.FromDateTimeOffset(src.LastChange))
                .Ignore(dest => dest.RegionConfiguration)
                .IgnoreIf((src, dest) => src.ProxyServers != null, dest => dest.RegionConfiguration.ProxyServers);

            // FilterParameters goes through the FilterParameterProto to FetchFilterParameter rule
            // registered below.
            config.NewConfig<GetRegionsRequestProto, FetchPagingRequest<FetchFilterParameter>>()
                .BeforeMapping((src, dest) =>
                {
                    // This mutates the incoming request so that the PageIndex and PageSize lambdas
                    // below cannot dereference null. Absent settings give no page index and size.
                    src.PageSettings = src.PageSettings ?? new PagingRequestProto();
                })
                .Map(dest => dest.PageIndex, src => src.PageSettings.PageIndex)
                .Map(dest => dest.PageSize, src => src.PageSettings.PageSize)
                .Map(dest => dest.FilterParameters, src => src.FilterParameters)
                .PreserveReference();

            // GetComputers and GetMembers nest their page settings the same way.
            config.NewConfig<GetComputersRequestProto, FetchPagingRequest<FetchFilterParameter>>()
                .Map(dest => dest.PageIndex, src => src.PageSettings.PageIndex)
                .Map(dest => dest.PageSize, src => src.PageSettings.PageSize);
            // Unlike GetRegions, neither this rule nor the one above gives PageSettings a default
            // before its PageIndex and PageSize are read.
            config.NewConfig<GetMembersRequestProto, FetchPagingRequest<FetchFilterParameter>>()
                .Map(dest => dest.PageIndex, src => src.PageSettings.PageIndex)
                .Map(dest => dest.PageSize, src => src.PageSettings.PageSize);

            config.NewConfig<FilterParameterProto, FetchFilterParameter>()
                .BeforeMapping((src, dest) =>
                {
                    // The proto enum is matched to the domain FilterType by member name, ignoring
                    // case. Any name with no match falls back to Equals. A proto value with no
                    // name prints as digits, which TryParse also accepts as a numeric value.
                    var success = System.Enum.TryParse<Data.Shared.FilterType>(src.FilterType.ToString(), ignoreCase: true, out var filterType);
                    dest.FilterType = success ? filterType : Data.Shared.FilterType.Equals;
                });
            #endregion
            #region DomainResources
            // Keeps an existing destination list or starts an empty one. Each proto filter is then
            // mapped through the ServiceFilterParameterProto to DomainFetchPagingRequest rule
            // below.
            config.NewConfig<GetServicesRequestProto, GetServicesRequest>()
                .BeforeMapping((src, dest) =>
                {
                    dest.FilterParameters = dest.FilterParameters ?? new List<DomainFetchPagingRequest>();
                })
                .Map(dest => dest.FilterParameters, src => src.FilterParameters)
                .IgnoreNullValues();

            // ServiceType is converted through the ToServiceType extension, and the protobuf
            // Timestamp is converted back to a DateTimeOffset.
            config.NewConfig<ServiceFilterParameterProto, ServiceParameterPaged>()
                 .Map(dest => dest.ServiceType, src => src.ServiceType.ToServiceType())
                 .Map(dest => dest.LastUpdate, src => src.LastUpdate.ToDateTimeOffset())
                 .IgnoreNullValues();

            // Carries the same two conversions as the ServiceParameterPaged rule, for the request
            // type that GetServicesRequest holds.
            config.NewConfig<ServiceFilterParameterProto, DomainFetchPagingRequest>()
                 .Map(dest => dest.ServiceType, src => src.ServiceType.ToServiceType())
                 .Map(dest => dest.LastUpdate, src => src.LastUpdate.ToDateTimeOffset())
                 .IgnoreNullValues();

            // Reverse of the paged filter rule, turning the domain ServiceType and DateTimeOffset
            // into their proto forms.
            config.NewConfig<ServiceParameterPaged, ServiceFilterParameterProto>()
                .Map(dest => dest.ServiceType, src => src.ServiceType.ToServiceTypeProto())
                .Map(dest => dest.LastUpdate, src => Google.Protobuf.WellKnownTypes.Timestamp.FromDateTimeOffset(src.LastUpdate))
                .IgnoreNullValues();

            // Each connection info goes through the ServiceConnectionInfo to
            // ServiceConnectionInfoProto rule below. The field is ignored and filled after mapping
            // so each item appears once.
            config.NewConfig<Data.DomainResources.PublishRequest, PublishRequestProto>()
                .AfterMapping((src, dest) =>
                {
                    dest.ServiceConnectionInfos.AddRange(src.ServiceConnectionInfos.Select(s => s.Adapt<ServiceConnectionInfoProto>(config)));
                })
                .Ignore(dest => dest.ServiceConnectionInfos)
                .IgnoreNullValues().PreserveReference();

            // The destination list is replaced with a new empty one before Mapster fills
            // ServiceConnectionInfos from the proto.
            config.NewConfig<PublishRequestProto, Data.DomainResources.PublishRequest>()
                .BeforeMapping((src, dest) =>
                {
                    dest.ServiceConnectionInfos = new List<Data.Entities.ServiceConnectionInfo>();
                })
                .IgnoreNullValues()
                .PreserveReference();
            // Statuses are converted one by one through the PublishStatusProto rule below and
            // assigned before mapping. The member is then ignored so that list is kept.
            config.NewConfig<PublishResponseProto, Data.DomainResources.PublishResponse>()
                .BeforeMapping((src, dest) =>
                {
                    dest.PublishStatuses = src.PublishStatuses.Select(ps => ps.Adapt<Data.DomainResources.PublishStatus>(config)).ToList();
                })
                .Ignore(dest => dest.PublishStatuses)
                .IgnoreNullValues()
                .PreserveReference();

            // A non-empty Error string becomes a new Exception carrying that message, and an empty
            // or absent one gives null. A missing OperationResult counts as unsuccessful.
            config.NewConfig<PublishStatusProto, PublishStatus>()
                .BeforeMapping((src, dest) =>
                {
                    dest.Exception = !string.IsNullOrEmpty(src.OperationResult?.Error)
                        ? new Exception(src.OperationResult.Error) : default;
                    dest.IsSuccessful = src.OperationResult?.IsSuccessful ?? false;
                })
                .IgnoreNullValues()
                .PreserveReference();

            // Creates OperationResult if absent so the nested IsSuccessful map below has a target.
            // A null Exception gives an empty Error string.
            config.NewConfig<PublishStatus, PublishStatusProto>()
                .BeforeMapping((src, dest) =>
                {
                    dest.OperationResult = dest.OperationResult ?? new WriteOperationResponseProto();
                    dest.OperationResult.Error = src.Exception?.Message ?? string.Empty;
                })
                .Map(dest => dest.OperationResult.IsSuccessful, src => src.IsSuccessful)
                .Map(dest => dest.ServiceType, src => src.ServiceType.ToServiceTypeProto())
                .IgnoreNullValues()
                .PreserveReference();

            // Each status proto is built inline with the same fields the PublishStatus rule above
            // sets: the error message or an empty string, the success flag and the converted
            // ServiceType.
            config.NewConfig<Data.DomainResources.PublishResponse, PublishResponseProto>()
                .AfterMapping((src, dest) =>
                {
                    dest.PublishStatuses.AddRange(src.PublishStatuses.Select(s => new PublishStatusProto()
                    {
                        OperationResult = new WriteOperationResponseProto()
                        {
                            Error = s.Exception?.Message ?? string.Empty,
                            IsSuccessful = s.IsSuccessful
                        },
                        ServiceType = s.ServiceType.ToServiceTypeProto()
                    }));
                })
                .Ignore(dest => dest.PublishStatuses)
                .IgnoreNullValues()
                .PreserveReference();

            // Kept in sipConfig for the service lists of both connection-info rules below. Apart
            // from skipping nulls, it relies on name matching.
            var sipConfig = config.NewConfig<ServiceInfo, ServiceInfoProto>()
                .BeforeMapping((src, dest) =>
                {
                })
                .IgnoreNullValues()
                .PreserveReference();

            // The nested items of a publish request, mapped as the paged form below maps them.
            config.NewConfig<ServiceConnectionInfo, ServiceConnectionInfoProto>()
                .AfterMapping((src, dest) => dest.Services.AddRange(src.Services.Select(s => s.Adapt<ServiceInfoProto>(sipConfig.Config))))
                .Ignore(dest => dest.Services)
                .Map(dest => dest.OldestRecordTime, src => Google.Protobuf.WellKnownTypes.Timestamp.FromDateTimeOffset(src.OldestRecordTime))
                .Map(dest => dest.ServiceType, src => src.ServiceType.ToServiceTypeProto())
                .IgnoreNullValues()
                .PreserveReference();

            // Flattens the paged domain result into the proto's nested PageSettings and
            // ServiceConnectionInfo. Both are created first when absent so the nested Map targets
            // below have objects to write into. Services are appended after mapping through
            // sipConfig.
            config.NewConfig<ServiceConnectionInfoPaged, ServiceConnectionInfoPagedProto>()
                .BeforeMapping((src, dest) =>
                {
                    dest.PageSettings = dest.PageSettings ?? new Brimerel.Chromeleon.Discovery.Grpc.Common.V1.PagingResponseProto();
                    dest.ServiceConnectionInfo = dest.ServiceConnectionInfo ?? new ServiceConnectionInfoProto();
                })
                .AfterMapping((src, dest) =>
                {
                    dest.ServiceConnectionInfo.Services.AddRange(src.Services.Select(s => s.Adapt<ServiceInfoProto>(sipConfig.Config)));
                })
                .Map(dest => dest.PageSettings.HasNextPage, src => src.HasNextPage)
                .Map(dest => dest.PageSettings.CurrentPage, src => src.CurrentPage)
                .Map(dest => dest.PageSettings.TotalRecordsCount, src => src.TotalRecordsCount)
                .Map(dest => dest.ServiceConnectionInfo.InvalidationTag, src => src.InvalidationTag)
                .Map(dest => dest.ServiceConnectionInfo.OldestRecordTime, src => Google.Protobuf.WellKnownTypes.Timestamp.FromDateTimeOffset(src.OldestRecordTime))
                .Map(dest => dest.ServiceConnectionInfo.ServiceType, src => src.ServiceType.ToServiceTypeProto())
                .IgnoreNullValues()
                .PreserveReference();

            // LastUpdated is never copied from the proto, so it keeps whatever value the new
            // ServiceInfo starts with.
            var siMap = config.NewConfig<ServiceInfoProto, ServiceInfo>()
                .Ignore(dest => dest.LastUpdated)
                .IgnoreNullValues()
                .PreserveReference();

            // Services and OldestRecordTime are set in the hook and ignored afterwards. A missing
            // Timestamp becomes DateTimeOffset.MinValue.
            config.NewConfig<ServiceConnectionInfoProto, ServiceConnectionInfo>()
                .BeforeMapping((src, dest) =>
                {
                    dest.Services = src.Services.Select(s => s.Adapt<ServiceInfo>(siMap.Config)).ToList();
                    dest.OldestRecordTime = src.OldestRecordTime?.ToDateTimeOffset() ?? DateTimeOffset.MinValue;
                })
                .Ignore(dest => dest.Services)
                .Ignore(dest => dest.OldestRecordTime)
                .IgnoreNullValues();

            // Unwraps the paged proto's nested ServiceConnectionInfo into a plain domain object,
            // applying the same MinValue default. All four members are set in the hook and ignored
            // afterwards, and page settings are not carried over.
            config.NewConfig<ServiceConnectionInfoPagedProto, ServiceConnectionInfo>()
                .BeforeMapping((src, dest) =>
                {
                    dest.InvalidationTag = src.ServiceConnectionInfo.InvalidationTag;
                    dest.ServiceType = src.ServiceConnectionInfo.ServiceType.ToServiceType();
                    dest.Services = src.ServiceConnectionInfo.Services.Select(s => s.Adapt<ServiceInfo>(siMap.Config)).ToList();
                    dest.OldestRecordTime = src.ServiceConnectionInfo.OldestRecordTime?.ToDateTimeOffset() ?? DateTimeOffset.MinValue;
                })
                .Ignore(dest => dest.Services)
                .Ignore(dest => dest.OldestRecordTime)
                .Ignore(dest => dest.ServiceType)
                .Ignore(dest => dest.InvalidationTag)
                .IgnoreNullValues();

            // Subscription requests map in both directions by member name only.
            config.NewConfig<SubscribeRequestProto, SubscribeRequest>()
                .PreserveReference()
                .IgnoreNullValues();

            config.NewConfig<SubscribeRequest, SubscribeRequestProto>()
                .PreserveReference()
                .IgnoreNullValues();

            #endregion
            #region Computer
            // Aliases are appended by hand to the proto's repeated field, and LastUpdate becomes a
            // UTC Timestamp.
            config.NewConfig<Computer, Brimerel.Chromeleon.Discovery.Grpc.Common.V1.RegionalProxy.ComputerProto>()
                .BeforeMapping((src, dest) =>
                {
                    if (src.Aliases.Any())
                        dest.Aliases.AddRange(src.Aliases);
                })
                .Map(dest => dest.LastUpdate, src => Google.Protobuf.WellKnownTypes.Timestamp.FromDateTimeOffset(src.LastUpdate))
                .IgnoreNullValues();


            // Only ComputerId and ComputerName are renamed onto Id and Name. Other members follow
            // name matching.
            config.NewConfig<GetMemberConfigurationRequestProto, Computer>()
               .Map(dest => dest.Id, src => src.ComputerId)
               .Map(dest => dest.Name, src => src.ComputerName)
               .IgnoreNullValues();

            // Unregistering needs only the computer's Id, taken from ComputerId.
            config.NewConfig<UnregisterComputerRequestProto, Computer>()
               .Map(dest => dest.Id, src => src.ComputerId)
               .IgnoreNullValues();

            // Same renaming as the member-configuration request rule.
            config.NewConfig<GetClientConfigurationRequestProto, Computer>()
                .Map(dest => dest.Id, src => src.ComputerId)
                .Map(dest => dest.Name, src => src.ComputerName)
                .IgnoreNullValues();

            // Retryable status codes are appended only when present. A null InitialBackoff or
            // MaxBackoff becomes a zero Duration rather than being left unset.
            var retryPolicy = config.NewConfig<RetryPolicyConfig, RetryPolicyConfigProto>()
                .BeforeMapping((src, dest) =>
                {
                    if (src.RetryableStatusCodes?.Any() == true)
                    {
                        dest.RetryableStatusCodes.AddRange(src.RetryableStatusCodes);
                    }
                })
                .Map(dest => dest.InitialBackoff, src => src.InitialBackoff != null ? Duration.FromTimeSpan((TimeSpan)src.InitialBackoff) : new Duration())
                .Map(dest => dest.MaxBackoff, src => src.MaxBackoff != null ? Duration.FromTimeSpan((TimeSpan)src.MaxBackoff) : new Duration())
                .IgnoreNullValues();

            // RetryPolicy is renamed to RetryPolicyConfig and converted through the retry policy
            // rule above.
            config.NewConfig<ClientSettings, ClientSettingsProto>()
                .Map(dest => dest.RetryPolicyConfig, src => src.RetryPolicy)
                .IgnoreNullValues();

            // Reverse direction for a client: the proto's ClientSettings and RegionConfiguration
            // are copied onto the domain ClientConfiguration.
            config.NewConfig<GetClientConfigurationResponseProto, ClientConfiguration>()
                .Map(dest => dest.ClientSettings, src => src.ClientSettings)
                .Map(dest => dest.RegionConfiguration, src => src.RegionConfiguration)
                .IgnoreNullValues();
            #endregion
        }
    }
}
