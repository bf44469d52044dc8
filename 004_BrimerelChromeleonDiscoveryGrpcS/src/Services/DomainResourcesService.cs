/*
 * Serves the discovery domain-resources gRPC API by translating between proto messages and
 * data-layer types with Mapster and passing each request to the domain-resources data provider.
 * GetServices streams the stored service connection entries in batches of up to five, splitting
 * any entry whose service list exceeds the configured page size across several messages.
 * PublishProxyServices reads a client stream of chunks, merges them per service type, adds the
 * region's member names and syncs them as a server-side sync. Before publish, unpublish or proxy
 * sync, an Information-level detailed logger compares incoming services with those already stored
 * and records additions or removals, tagged as domain or proxy by a lazily resolved
 * domain-controller check.
 */
using Google.Protobuf.Collections;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using MapsterMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Logging;
using Brimerel.Chromeleon.Discovery.Common.Logging;
using Brimerel.Chromeleon.Discovery.Data;
using Brimerel.Chromeleon.Discovery.Data.DomainResources;
using Brimerel.Chromeleon.Discovery.Data.Entities;
using Brimerel.Chromeleon.Discovery.Data.Shared;
using Brimerel.Chromeleon.Discovery.DomainResources.Server;
using Brimerel.Chromeleon.Discovery.Grpc.Common.V1;
using Brimerel.Chromeleon.Discovery.Grpc.Common.V1.DomainResources;
using Brimerel.Chromeleon.Discovery.Grpc.Server.Internals;
using ServiceConnectionInfo = Brimerel.Chromeleon.Discovery.Data.Entities.ServiceConnectionInfo;
using ServiceInfo = Brimerel.Chromeleon.Discovery.Data.Entities.ServiceInfo;

namespace Brimerel.Chromeleon.Discovery.Grpc.Server.Services;

/// <summary>
/// Every call must authenticate through the named handler scheme before any RPC method runs.
/// </summary>
[Authorize(AuthenticationSchemes = "DiscoveryAuthHandlerScheme")]
internal class DomainResourcesService : global::Brimerel.Chromeleon.Discovery.Grpc.Common.V1.DomainResources.DomainResourcesService.DomainResourcesServiceBase
{
    /// <summary>
    /// Separate logging category for the structured discovery entries; its Information level gates
    /// both the extra lookup and the serialized add/remove messages.
    /// </summary>
    private readonly ILogger<DetailedDiscoveryLogger> _discoveryLogger;
    private readonly IDomainResourcesDataProvider _domainResourcesDataProvider;
    private readonly ILogger<Services.DomainResourcesService> _logger;
    private readonly IMapper _mapper;
    private readonly ProxyConfigReader _proxyConfigReader;
    private readonly IRegionalProxyDataProvider _regionalProxyDataProvider;
    /// <summary>
    /// Supplies StreamPageSize, the maximum number of services placed in one streamed piece of a
    /// connection entry.
    /// </summary>
    private readonly ServerSettings _settings;

    /// <summary>
    /// Null means not yet resolved; once set it is never recomputed for this instance, including a
    /// false result caused by a failed lookup.
    /// </summary>
    private bool? _isDomainController;

    public DomainResourcesService(ILoggerFactory loggerFactory, IDomainResourcesDataProvider domainResourcesDataProvider,
        IRegionalProxyDataProvider regionalProxyDataProvider, IMapper mapper, ServerSettings settings,
        ProxyConfigReader proxyConfigReader)
    {
        _logger = loggerFactory.CreateLogger<Services.DomainResourcesService>();
        _domainResourcesDataProvider = domainResourcesDataProvider;
        _mapper = mapper;
        _settings = settings;
        _regionalProxyDataProvider = regionalProxyDataProvider;
        _discoveryLogger = loggerFactory.CreateLogger<DetailedDiscoveryLogger>();
        _proxyConfigReader = proxyConfigReader;
    }

    /// <summary>
    /// Resolves on first read through GetIsDomainController and then returns the cached value.
    /// </summary>
    protected bool IsDomainController
    {
        get
        {
            if (_isDomainController == null)
            {
                _isDomainController = GetIsDomainController();
            }

            return _isDomainController.Value;
        }
    }

    /// <summary>
    /// Pages through a single provider result; streamPage counts source entries fully sent so far,
    /// and a retry list carries leftover service tails into the next batch.
    /// </summary>
    public override async Task GetServices(GetServicesRequestProto request,
        IServerStreamWriter<GetServicesResponseProto> responseStream, ServerCallContext context)
    {
        var streamPage = 0;

        var servicesResponse =
            await _domainResourcesDataProvider.GetServices(_mapper.Map<GetServicesRequest>(request));

        // Deferred query: the mapping reruns on each enumeration, so Any, foreach and Count each
        // map the batch again.
        var partialResult = servicesResponse.Services
            .Take(5)
            .Select(s => _mapper.Map<ServiceConnectionInfoPagedProto>(s));

        try
        {
            while (partialResult.Any())
            {
                var result = new GetServicesResponseProto();

                var isPartial = false;
                var retryList = new List<ServiceConnectionInfoPagedProto>();

                // Splitting applies to the whole batch as soon as one entry is oversized; entries
                // with no services are then dropped from the message yet still counted as
                // consumed.
                if (partialResult.Any(s => s.ServiceConnectionInfo.Services.Count > _settings.StreamPageSize))
                {
                    var partialListOfOne = new List<ServiceConnectionInfoPagedProto>();

                    foreach (var m in partialResult)
                    {
                        // Type, invalidation tag and page settings are copied onto each piece, so
                        // one connection entry can reach the client as several messages sharing
                        // the same metadata.
                        var partialContent = m.ServiceConnectionInfo.Services.Take(_settings.StreamPageSize);
                        if (partialContent.Any())
                        {
                            var partial = new ServiceConnectionInfoPagedProto
                            {
                                ServiceConnectionInfo = new ServiceConnectionInfoProto
                                {
                                    ServiceType = m.ServiceConnectionInfo.ServiceType,
                                    InvalidationTag = m.ServiceConnectionInfo.InvalidationTag,
                                    OldestRecordTime = m.ServiceConnectionInfo.OldestRecordTime
                                },
                                PageSettings = new PagingResponseProto
                                {
                                    TotalRecordsCount = m.PageSettings.TotalRecordsCount,
                                    CurrentPage = m.PageSettings.CurrentPage,
                                    HasNextPage = m.PageSettings.HasNextPage
                                }
                            };

                            partial.ServiceConnectionInfo.Services.AddRange(partialContent);
                            partialListOfOne.Add(partial);

                            // Whatever exceeds the page size becomes a new entry for the next
                            // round, where it may be split again if still oversized.
                            var rest = m.ServiceConnectionInfo.Services.Skip(_settings.StreamPageSize).ToList();

                            if (rest.Any())
                            {
                                var partialRetry = new ServiceConnectionInfoPagedProto
                                {
                                    ServiceConnectionInfo = new ServiceConnectionInfoProto
                                    {
                                        ServiceType = m.ServiceConnectionInfo.ServiceType,
                                        InvalidationTag = m.ServiceConnectionInfo.InvalidationTag,
                                        OldestRecordTime = m.ServiceConnectionInfo.OldestRecordTime
                                    },
                                    PageSettings = new PagingResponseProto
                                    {
                                        TotalRecordsCount = m.PageSettings.TotalRecordsCount,
                                        CurrentPage = m.PageSettings.CurrentPage,
                                        HasNextPage = m.PageSettings.HasNextPage
                                    }
                                };
                                retryList.Add(partialRetry);

                                partialRetry.ServiceConnectionInfo.Services.AddRange(rest);
                            }
                        }
                    }

                    isPartial = true;
                    result.Services.AddRange(partialListOfOne);
                }
                else
                {
                    // No entry is oversized, so the batch goes out unchanged.
                    result.Services.Add(partialResult);
                }

                await responseStream.WriteAsync(result);

                // Example with page size 5: batch A..E where A holds 12 services sends A's first 5
                // plus B..E, retries A's last 7, sets streamPage to 4, then fetches
                // Skip(5).Take(4), giving A', F, G, H, I; the next round leaves 2 of A and moves
                // streamPage to 8.
                if (isPartial)
                {
                    var retryCount = retryList.Count();
                    // Retried entries are excluded because their source entry is not finished;
                    // adding retryCount back in the skip below steps past them.
                    streamPage += partialResult.Count() - retryCount;

                    retryList.AddRange(servicesResponse.Services.Skip(streamPage + retryCount)
                        .Take(5 - retryCount)
                        .Select(s => _mapper.Map<ServiceConnectionInfoPagedProto>(s)));

                    partialResult = retryList;
                }
                else
                {
                    // In the unsplit case every entry in the message is finished, so the count
                    // advances by the message size.
                    streamPage += result.Services.Count;

                    partialResult = servicesResponse.Services.Skip(streamPage)
                        .Take(5)
                        .Select(s => _mapper.Map<ServiceConnectionInfoPagedProto>(s));
                }
            }
        }
        catch (Exception ex)
        {
            // Covers mapping, splitting and stream writes; the initial provider fetch sits outside
            // this try, so its failures propagate without this wrapping.
            _logger?.LogError(ex, "Error occurred running GetServices");

            // Clients see StatusCode.Internal carrying only the exception message.
            throw new RpcException(new Status(StatusCode.Internal, ex.Message));
        }
    }

    /// <summary>
    /// Collects the entire client stream before doing anything, so nothing is synced if the stream
    /// fails or is cancelled midway.
    /// </summary>
    public override async Task<PublishProxyServicesResponseProto> PublishProxyServices(
        IAsyncStreamReader<PublishProxyServicesRequestProto> requestStream, ServerCallContext context)
    {
        var chunkedServices = new List<ServiceConnectionInfoProto>();
        string regionId = null;
        string proxyName = null;

        await foreach (var chunk in requestStream.ReadAllAsync(context.CancellationToken))
        {
            chunkedServices.AddRange(chunk.ServiceConnectionInfos);

            // Protobuf string fields read as empty rather than null, so in practice the first
            // chunk's values are kept even when empty.
            if (regionId == null)
            {
                regionId = chunk.RegionId;
            }

            if (proxyName == null)
            {
                proxyName = chunk.ProxyServerName;
            }
        }

        // Consolidate all into one 
        var groupByType = chunkedServices.GroupBy(g => g.ServiceType);

        // Example: chunks {X:[a,b]}, {Y:[c]}, {X:[d]} merge to X:[a,b,d] and Y:[c]; types keep
        // first-seen order and duplicate services are not removed.
        var proxyServices = new List<ServiceConnectionInfoProto>();

        foreach (var serviceTypeGroup in groupByType)
        {
            // The first entry of each group is modified in place and keeps its own invalidation
            // tag and oldest record time; later entries only add their services.
            var current = serviceTypeGroup.First();

            for (var i = 1; i < serviceTypeGroup.Count(); ++i)
            {
                current.Services.AddRange(serviceTypeGroup.ElementAt(i).Services);
            }

            proxyServices.Add(current);
        }

        // Only empties the list; the merged entries remain referenced from proxyServices.
        chunkedServices.Clear();

        var request = new SyncServicesRequest
        {
            IsDomainServerSideSync = true, // Flag as coming from the proxy server
            Services = proxyServices.Select(s => _mapper.Map<ServiceConnectionInfo>(s)).ToArray(),
            RegionId = regionId
        };

        // Members stay unset when no region id was sent; otherwise they hold the names of every
        // member the regional provider returns for that region.
        if (!string.IsNullOrEmpty(regionId))
        {
            var filterRequest = new FetchPagingRequest<FetchFilterParameter> { FilterParameters = new List<FetchFilterParameter>() };
            filterRequest.FilterParameters.Add(new FetchFilterParameter { PropertyName = "RegionId", PropertyValue = regionId });

            var result = await _regionalProxyDataProvider.GetRegionMembers(filterRequest);
            request.Members = result.Items.Select(m => m.Name).ToArray();
        }

        // Logged before the sync, so the comparison uses the stored state from before this
        // publish.
        await LogDiscoveryResources(request);

        var response = new PublishProxyServicesResponseProto();

        // A stream with no services skips the sync and returns a response without publish
        // statuses.
        if (request.Services?.Any() == true)
        {
            var result = await _domainResourcesDataProvider.SyncServices(request, context.CancellationToken);
            response.PublishStatuses.AddRange(result.PublishStatuses.Select(s => _mapper.Map<PublishStatusProto>(s)));
        }

        return response;
    }

    public override async Task<PublishResponseProto> PublishServices(PublishRequestProto request,
        ServerCallContext context)
    {
        // Logging runs first so new services are judged against what was stored before this
        // publish; an exception from it ends the call before publishing.
        await LogDiscoveryResources(true, request);

        return _mapper.Map<PublishResponseProto>(
            await _domainResourcesDataProvider.Publish(_mapper.Map<PublishRequest>(request), context.CancellationToken));
    }

    public override async Task<PublishResponseProto> UnublishServices(PublishRequestProto request,
        ServerCallContext context)
    {
        // Run before the unpublish so the services being removed are still found in storage and
        // can be logged as removals.
        await LogDiscoveryResources(false, request);

        return _mapper.Map<PublishResponseProto>(await _domainResourcesDataProvider.Unpublish(
            _mapper.Map<PublishRequest>(request), context.CancellationToken));
    }

    public override async Task<SubscribeResponseProto> UpdateSubscriptions(SubscribeRequestProto request,
        ServerCallContext context)
    {
        // The provider's result is not used; the reply is always empty.
        await _domainResourcesDataProvider.UpdateSubscriptions(_mapper.Map<SubscribeRequest>(request));

        return new SubscribeResponseProto();
    }

    /// <summary>
    /// Blocks on async calls because it runs from a synchronous property getter.
    /// </summary>
    private bool GetIsDomainController()
    {
        var isDomainController = false;

        try
        {
            var proxyInfo = _proxyConfigReader.ReadRegionConfiguration(CancellationToken.None).GetAwaiter()
                .GetResult();

            // A missing region configuration counts as domain controller; otherwise the result
            // depends on whether the configured controller path resolves to this host.
            isDomainController = proxyInfo == null ||
                                 proxyInfo.DomainControllerPath.IsHostLocal().GetAwaiter()
                                     .GetResult();
        }
        catch (Exception ex)
        {
            // Failures are logged and yield false, which the property then caches.
            _logger?.LogWarning(ex, "Domain controller resolution failed");
        }

        return isDomainController;
    }

    /// <summary>
    /// Turns sync entities back into a proto publish request so the comparison logic can be shared;
    /// it always counts as a publish, so only additions are logged.
    /// </summary>
    private async Task LogDiscoveryResources(SyncServicesRequest request)
    {
        try
        {
            if (_discoveryLogger.IsEnabled(LogLevel.Information) && request.Services?.Any() == true)
            {
                var proxyServices = new PublishRequestProto();

                foreach (var sci in request.Services)
                {
                    var proxyService = new ServiceConnectionInfoProto
                    {
                        ServiceType = sci.ServiceType.ToServiceTypeProto(),
                        InvalidationTag = sci.InvalidationTag,
                        OldestRecordTime = sci.OldestRecordTime.ToTimestamp()
                    };

                    proxyService.Services.AddRange(sci.Services.Select(s => _mapper.Map<ServiceInfoProto>(s)));

                    proxyServices.ServiceConnectionInfos.Add(proxyService);
                }

                await LogDiscoveryResources(true, proxyServices);
            }
        }
        catch (Exception ex)
        {
            // Logging problems are swallowed here so they cannot fail the proxy sync.
            _logger?.LogWarning(ex, "LogDiscoveryResources failed");
        }
    }

    private async Task LogDiscoveryResources(bool isPublish, PublishRequestProto request)
    {
        // Both the Information level and a non-empty request are required; otherwise nothing is
        // fetched from storage.
        if (_discoveryLogger.IsEnabled(LogLevel.Information) && request.ServiceConnectionInfos?.Any() == true)
        {
            // One filter per incoming service type, excluding deleted entries, returns the
            // services currently stored for those types.
            var proxyPublishedServices = await _domainResourcesDataProvider.GetServices(new GetServicesRequest
            {
                IncludeDeletedEntries = false,
                FilterParameters = request.ServiceConnectionInfos.Select(sci =>
                    new DomainFetchPagingRequest { ServiceType = sci.ServiceType.ToServiceType() }).ToArray()
            });

            foreach (var sci in request.ServiceConnectionInfos)
            {
                var serviceType = sci.ServiceType.ToServiceType();

                // Services of the stored entries whose type matches this incoming entry, matched
                // by proto type value.
                var currentServices = proxyPublishedServices.Services.Where(ds =>
                    ds.ServiceType.ToServiceTypeProto() == sci.ServiceType).SelectMany(ds => ds.Services);

                // An incoming service counts as already published when its id, computed for this
                // service type, equals any stored service's id; newServices below is the
                // complement.
                var alreadyPublishedServices =
                    sci.Services.Where(s =>
                            currentServices.Any(u =>
                                u.GetServiceId(serviceType).Equals(_mapper.Map<ServiceInfo>(s).GetServiceId(serviceType))))
                        .Select(s => _mapper.Map<ServiceInfo>(s));

                var newServices = sci.Services
                    .Where(s =>
                        !currentServices.Any(u =>
                            u.GetServiceId(serviceType).Equals(_mapper.Map<ServiceInfo>(s).GetServiceId(serviceType))))
                    .Select(s => _mapper.Map<ServiceInfo>(s));

                // On unpublish only services that actually exist are logged as removed; unknown
                // ones are ignored.
                if (!isPublish)
                {
                    foreach (var s in alreadyPublishedServices)
                    {
                        _discoveryLogger.LogInformation(new DiscoveryLoggerMessage
                        {
                            Message = s.Address,
                            LogAction = IsDomainController
                                ? LogAction.DomainPublishedServiceRemoved
                                : LogAction.ProxyPublishedServiceRemoved,
                            Id = s.GetServiceId(serviceType),
                            Type = sci.ServiceType.ToString(),
                            Host = s.Host
                        }.Serialize());
                    }

                    continue;
                }

                // On publish only services not yet stored are logged as added, so republishing an
                // existing service writes nothing.
                foreach (var s in newServices)
                {
                    _discoveryLogger.LogInformation(new DiscoveryLoggerMessage
                    {
                        Message = s.Address,
                        LogAction = IsDomainController
                            ? LogAction.DomainPublishedServiceAdded
                            : LogAction.ProxyPublishedServiceAdded,
                        Id = s.GetServiceId(serviceType),
                        Type = sci.ServiceType.ToString(),
                        Host = s.Host

                    }.Serialize());
                }
            }
        }
    }
}
