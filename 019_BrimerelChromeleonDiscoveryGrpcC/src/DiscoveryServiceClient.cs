/*
 * Wraps the configuration, domain-resources and regional-proxy gRPC services of a discovery server
 * behind one client with async methods. Each public method takes a channel from one of two pools
 * (unary or streaming) via GetChannel, then runs its call inside Execute. On any failure, Execute
 * logs the error and UpChannels moves that channel to a faulty set, adding a replacement while the
 * pool is below MaxChannelsCount. GetChannel disposes faulty channels once their last call is over
 * 120 seconds old. The first channel of each kind builds its HTTP handler, which probes the server
 * to choose plain gRPC or gRPC-Web. Streaming reads are merged into single responses, and
 * PublishProxyServices splits its upload into bounded messages.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

using Grpc.Core;
using Google.Protobuf.WellKnownTypes;
using Grpc.Net.Client;
using Grpc.Net.Client.Configuration;
using Grpc.Net.Client.Web;

using Microsoft.Extensions.Logging;

using Brimerel.Chromeleon.Discovery.Common;
using Brimerel.Chromeleon.Discovery.Common.Auth;
using Brimerel.Chromeleon.Discovery.Grpc.Common;
using Brimerel.Chromeleon.Discovery.Grpc.Common.V1;
using Brimerel.Chromeleon.Discovery.Grpc.Common.V1.Configuration;
using Brimerel.Chromeleon.Discovery.Grpc.Common.V1.DomainResources;
using Brimerel.Chromeleon.Discovery.Grpc.Common.V1.RegionalProxy;

namespace Brimerel.Chromeleon.Discovery.Grpc.Client
{
    /// <summary>
    /// Shared, long-lived client: pools, handlers and the semaphore are per instance, and the
    /// methods may be called concurrently because pool changes go through _channelLocker.
    /// </summary>
    public class DiscoveryServiceClient : IDiscoveryServiceClient, IDisposable
    {
        #region Private fields

        /// <summary>
        /// A struct, so every assignment or argument passes a copy; changing a field of a copy, as
        /// Execute does with LastCall, does not change the entry stored in a pool.
        /// </summary>
        private struct ChannelData
        {
            /// <summary>
            /// Dictionary key of this channel, made by GetNewChannelKey; UpChannel removes the
            /// pooled channel by this key.
            /// </summary>
            public string Key { get; set; }
            /// <summary>
            /// Start time of the failing call for entries in _faultyChannels; GetChannel measures
            /// the 120-second grace period from it.
            /// </summary>
            public DateTime? LastCall { get; set; }
            public GrpcChannel Channel { get; set; }
            /// <summary>
            /// True for channels built with the unary options; UpChannels uses it to find the pool
            /// a failed channel belongs to.
            /// </summary>
            public bool UnaryCalls { get; set; }
            /// <summary>
            /// Set only for channels that GetChannel creates outside the pools.
            /// </summary>
            public bool Unique { get; set; }
        }

        /// <summary>
        /// Upper bound on ServiceConnectionInfo entries per streamed message in
        /// PublishProxyServices.
        /// </summary>
        private const int StreamPage = 5;

        /// <summary>
        /// Channels retired after a failed call, kept alive for a while so calls still running on
        /// them can finish before GetChannel shuts them down.
        /// </summary>
        private readonly ConcurrentDictionary<string, ChannelData> _faultyChannels = new ConcurrentDictionary<string, ChannelData>();
        /// <summary>
        /// Picks a pooled channel in PrepareChannel, which in the shown code runs only while
        /// _channelLocker is held, so this instance is not used from two threads at once.
        /// </summary>
        private readonly Random _generator = new Random();

        /// <summary>
        /// Separate handlers for unary and streaming channels, so each kind runs its own protocol
        /// probe and connections.
        /// </summary>
        private readonly Lazy<HttpMessageHandler> _httpMessageHandler;
        private readonly Lazy<HttpMessageHandler> _httpMessageHandlerForStreaming;
        private readonly ILogger<DiscoveryServiceClient> _logger;
        /// <summary>
        /// Binary semaphore guarding the pools and _faultyChannels in GetChannel and UpChannels;
        /// WaitAsync lets callers wait without blocking a thread.
        /// </summary>
        private readonly SemaphoreSlim _channelLocker = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Unary channel pool keyed by ChannelData.Key; it starts empty and PrepareChannel fills it
        /// on demand.
        /// </summary>
        private readonly ConcurrentDictionary<string, ChannelData> _channelsPool = new ConcurrentDictionary<string, ChannelData>();
        private readonly ConcurrentDictionary<string, ChannelData> _channelsPoolForStreaming = new ConcurrentDictionary<string, ChannelData>();
        private readonly DiscoveryServiceClientSettings _serviceSettings;
        /// <summary>
        /// Cached by the ChannelOptions properties on first read; null until then.
        /// </summary>
        private GrpcChannelOptions _grpcChannelOptions;
        private GrpcChannelOptions _grpcChannelOptionsForStreaming;

        #endregion Private fields

        #region Constructors

        /// <summary>
        /// Does no network work; the first GetChannel call triggers the protocol probe.
        /// </summary>
        public DiscoveryServiceClient(DiscoveryServiceClientSettings serviceSettings, ILogger<DiscoveryServiceClient> logger)
        {
            _serviceSettings = serviceSettings;
            _logger = logger;
            // With PublicationOnly, concurrent first reads may each run InitHandler; the first
            // value to finish is kept and returned to all of them.
            _httpMessageHandler = new Lazy<HttpMessageHandler>(() => InitHandler(GetNewHandler()), LazyThreadSafetyMode.PublicationOnly);
            _httpMessageHandlerForStreaming = new Lazy<HttpMessageHandler>(() => InitHandler(GetNewHandler()), LazyThreadSafetyMode.PublicationOnly);
        }

        #endregion Constructors

        #region Properties
        
        /// <summary>
        /// Reading this forces the Lazy handler and so the probe on first use; in the shown code
        /// both properties are read only under _channelLocker.
        /// </summary>
        protected GrpcChannelOptions ChannelOptions => _grpcChannelOptions ??= GetChannelOptions(false);
        protected GrpcChannelOptions ChannelOptionsForStreaming => _grpcChannelOptionsForStreaming ??= GetChannelOptions(true);
        #endregion Properties

        #region Public methods
        /// <summary>
        /// Channels are shut down before the handlers they send through are disposed.
        /// </summary>
        public void Dispose()
        {
            DisposeChannels();
            if (_httpMessageHandler.IsValueCreated)
            {
                _httpMessageHandler.Value.Dispose();
            }
            if (_httpMessageHandlerForStreaming.IsValueCreated)
            {
                _httpMessageHandlerForStreaming.Value.Dispose();
            }
            // The semaphore is disposed last, after no more pool work is done here.
            _channelLocker?.Dispose();
        }

        #region Configuration service

        /// <summary>
        /// Unary pattern used by most methods: take a pooled unary channel, build a generated
        /// client on it, and send fresh headers and a deadline from MaxUnaryCallDeadlineSeconds;
        /// Execute handles logging and channel rotation on failure and rethrows.
        /// </summary>
        public async Task<GetClientConfigurationResponseProto> GetClientConfiguration(GetClientConfigurationRequestProto request, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The lock is released when GetChannel returns, so calls run concurrently and may
            // share one channel.
            var channelRecord = await GetChannel();
            return await Execute(channelRecord, async () =>
                                                {
                                                    _logger.LogDebug("GetClientConfiguration: " + request?.ComputerId);

                                                    var client = new ConfigurationService.ConfigurationServiceClient(channelRecord.Channel);
                                                    return await client.GetClientConfigurationAsync(request, GetCallHeaders(), GetCallDeadline(), cancellationToken);
                                                },
                                nameof(GetClientConfiguration));
        }

        /// <summary>
        /// Same unary pattern as GetClientConfiguration, on the member-configuration RPC.
        /// </summary>
        public async Task<GetMemberConfigurationResponseProto> GetMemberConfiguration(GetMemberConfigurationRequestProto request, CancellationToken cancellationToken = default(CancellationToken))
        {
            var channelRecord = await GetChannel();
            return await Execute(channelRecord, async () =>
                                                {
                                                    _logger.LogDebug("GetMemberConfiguration: " + request?.ComputerId);

                                                    var client = new ConfigurationService.ConfigurationServiceClient(channelRecord.Channel);
                                                    return await client.GetMemberConfigurationAsync(request, GetCallHeaders(), GetCallDeadline(), cancellationToken);
                                                },
                                nameof(GetMemberConfiguration));
        }

        /// <summary>
        /// Same unary pattern; the whole request is formatted into the debug log.
        /// </summary>
        public async Task<GetVersionInfoResponseProto> GetVersionInfo(GetVersionInfoRequestProto request, CancellationToken cancellationToken = default(CancellationToken))
        {
            var channelRecord = await GetChannel();
            return await Execute(channelRecord, async () =>
                                                {
                                                    _logger.LogDebug($"GetVersionInfo: {request}");

                                                    var client = new ConfigurationService.ConfigurationServiceClient(channelRecord.Channel);
                                                    return await client.GetVersionInfoAsync(request, GetCallHeaders(), GetCallDeadline(), cancellationToken);
                                                },
                                nameof(GetVersionInfo));
        }

        /// <summary>
        /// Same unary pattern, on the unregister RPC of the configuration service.
        /// </summary>
        public async Task<UnregisterComputerResponseProto> UnregisterComputer(UnregisterComputerRequestProto request, CancellationToken cancellationToken = default(CancellationToken))
        {
            var channelRecord = await GetChannel();
            return await Execute(channelRecord, async () =>
                                                {
                                                    _logger.LogDebug($"UnregisterComputer: {request}");

                                                    var client = new ConfigurationService.ConfigurationServiceClient(channelRecord.Channel);
                                                    return await client.UnregisterComputerAsync(request, GetCallHeaders(), GetCallDeadline(), cancellationToken);
                                                },
                                nameof(UnregisterComputer));
        }

        #endregion Configuration service

        #region Domain resources service

        /// <summary>
        /// Server-streaming read whose pages are merged into one response holding one entry per
        /// service type.
        /// </summary>
        public async Task<GetServicesResponseProto> GetServices(GetServicesRequestProto request, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Passing false selects the streaming pool and handler, and GetCallDeadline(false)
            // applies MaxStreamingCallDeadlineSeconds to the whole stream.
            var channelRecord = await GetChannel(false); // Streaming
            // Execute covers only the streaming read; the GroupBy below is deferred and runs in
            // the foreach, outside Execute, so a failure there does not rotate the channel.
            var allServices = (await Execute(channelRecord, async () =>
                                                {
                                                    _logger.LogDebug("GetServices");

                                                    var services = new List<ServiceConnectionInfoPagedProto>();
                                                    var client = new DomainResourcesService.DomainResourcesServiceClient(channelRecord.Channel);
                                                    using (var response = client.GetServices(request, GetCallHeaders(), GetCallDeadline(false), cancellationToken))
                                                    {
                                                        // Reads until the server ends the stream, appending
                                                        // the paged items of every message in arrival order.
                                                        while (await response.ResponseStream.MoveNext())
                                                        {
                                                            var responseCurrent = response.ResponseStream.Current;
                                                            services.AddRange(responseCurrent.Services);
                                                        }
                                                    }

                                                    return services;
                                                },
                                nameof(GetServices)))
                .GroupBy(r => r.ServiceConnectionInfo.ServiceType);

            // Example: pages of type A with 4 and 2 services and one page of type B with 5 give
            // two entries, A holding 6 services and B holding 5.
            var result = new GetServicesResponseProto();
            foreach (var serviceGroup in allServices)
            {
                // A group always has at least one item, so sample is not null; InvalidationTag,
                // OldestRecordTime and PageSettings come from the first page of that type only.
                var sample = serviceGroup.FirstOrDefault();
                var connectionInfo = new ServiceConnectionInfoProto
                {
                    InvalidationTag = sample.ServiceConnectionInfo.InvalidationTag,
                    OldestRecordTime = sample.ServiceConnectionInfo.OldestRecordTime,
                    ServiceType = serviceGroup.Key
                };
                // Services of all pages of one type are concatenated in stream order.
                connectionInfo.Services.AddRange(serviceGroup.SelectMany(g => g.ServiceConnectionInfo.Services));
                result.Services.Add(new ServiceConnectionInfoPagedProto
                {
                    PageSettings = sample.PageSettings,
                    ServiceConnectionInfo = connectionInfo
                });
            }

            return result;
        }

        /// <summary>
        /// Client-streaming upload: the request's ServiceConnectionInfos are sent as several
        /// messages, each with at most StreamPage entries and at most StreamPageSize services per
        /// entry, and the server answers once at the end.
        /// </summary>
        public async Task<PublishProxyServicesResponseProto> PublishProxyServices(PublishProxyServicesRequestProto request, CancellationToken cancellationToken = default(CancellationToken))
        {
            var channelRecord = await GetChannel(false); // Streaming
            return await Execute(channelRecord, async () =>
                                 {
                                     _logger.LogDebug("PublishProxyServices");
                                     var result = new PublishProxyServicesResponseProto();
                                     int totalServices = 0;
                                     var client = new DomainResourcesService.DomainResourcesServiceClient(channelRecord.Channel);
                                     // The first window holds the first StreamPage entries; an
                                     // empty request sends no message and only completes the
                                     // stream.
                                     var serviceConnectionInfosRange = request.ServiceConnectionInfos.Take(StreamPage).ToList();
                                     using (var call = client.PublishProxyServices(GetCallHeaders(), GetCallDeadline(false), cancellationToken))
                                     {
                                         // !!! note that we loop through the service connection infos until we have all services sent
                                         // Not using the while (await response.ResponseStream.MoveNext()) option -> instead each time we consider the data ended
                                         // hence we would enter in infinite loop
                                         while (serviceConnectionInfosRange.Any())
                                         {
                                             // Every message repeats ProxyServerName and RegionId,
                                             // so each one is complete on its own.
                                             var requestProto = new PublishProxyServicesRequestProto
                                                                {
                                                                    ProxyServerName = request.ProxyServerName,
                                                                    RegionId = request.RegionId
                                                                };
                                             // Marks the split path, which changes how the next
                                             // window is computed below.
                                             var rangesPrepared = false;
                                             var remainingServices = new List<ServiceConnectionInfoProto>();
                                             // Example with StreamPageSize 100: a window with one
                                             // entry of 250 services takes the split path; a
                                             // window whose entries all have 100 or fewer is sent
                                             // unchanged.
                                             if (serviceConnectionInfosRange.Any(s => s.Services.Count > _serviceSettings.StreamPageSize))
                                             {
                                                 // check if anyone has count > _serviceSettings.StreamPageSize
                                                 var serviceInfosGroupedByType = new List<ServiceConnectionInfoProto>();
                                                 foreach (var serviceConnectionInfo in serviceConnectionInfosRange)
                                                 {
                                                     // An entry with no services yields nothing here and
                                                     // is dropped from the message, yet it still counts
                                                     // as finished below.
                                                     var services = serviceConnectionInfo.Services.Take(_serviceSettings.StreamPageSize);
                                                     if (services.Any())
                                                     {
                                                         // The split copies only ServiceType and the
                                                         // services; no other field of the entry is carried
                                                         // into the message.
                                                         var info = new ServiceConnectionInfoProto { ServiceType = serviceConnectionInfo.ServiceType };
                                                         info.Services.AddRange(services);
                                                         serviceInfosGroupedByType.Add(info);
                                                         // Services beyond the first StreamPageSize stay
                                                         // behind as a new entry of the same type, to be sent
                                                         // in later messages.
                                                         var remainingServicesOfType = serviceConnectionInfo.Services.Skip(_serviceSettings.StreamPageSize).ToList();
                                                         if (remainingServicesOfType.Any())
                                                         {
                                                             var remainingInfo = new ServiceConnectionInfoProto { ServiceType = serviceConnectionInfo.ServiceType };
                                                             remainingServices.Add(remainingInfo);
                                                             remainingInfo.Services.AddRange(remainingServicesOfType);
                                                         }
                                                     }
                                                 }

                                                 // Split entries go into the message in window order;
                                                 // leftover entries wait in remainingServices.
                                                 rangesPrepared = true;
                                                 requestProto.ServiceConnectionInfos.AddRange(serviceInfosGroupedByType);
                                             }
                                             else
                                             {
                                                 // RepeatedField.Add with a sequence appends every
                                                 // entry of the window.
                                                 requestProto.ServiceConnectionInfos.Add(serviceConnectionInfosRange);
                                             }

                                             // Each write is awaited before the next one, since a
                                             // gRPC request stream takes one pending write at a
                                             // time.
                                             await call.RequestStream.WriteAsync(requestProto);
                                             int count;
                                             if (rangesPrepared)
                                             {
                                                 // count is the number of entries still carrying
                                                 // leftover services; totalServices counts request
                                                 // entries already finished, and totalServices +
                                                 // count is how many request entries have been pulled
                                                 // so far.
                                                 count = remainingServices.Count();
                                                 // Trace with 7 entries where only the second has 250
                                                 // services: the first pass sends 5, count 1,
                                                 // totalServices 4, and the next window is the
                                                 // leftover 150 plus entries 6 and 7.
                                                 totalServices += serviceConnectionInfosRange.Count() - count;
                                                 // The window is topped up with fresh request entries
                                                 // so it stays at StreamPage entries, leftovers
                                                 // first.
                                                 remainingServices.AddRange(request.ServiceConnectionInfos.Skip(totalServices + count)
                                                                                   .Take(StreamPage - count));
                                                 serviceConnectionInfosRange = remainingServices;
                                             }
                                             else
                                             {
                                                 // On the plain path every sent entry is finished, so
                                                 // the next window starts right after them.
                                                 totalServices += requestProto.ServiceConnectionInfos.Count;
                                                 serviceConnectionInfosRange = request.ServiceConnectionInfos.Skip(totalServices).Take(StreamPage).ToList();
                                             }
                                         }

                                         // Completing the request stream tells the server no more
                                         // messages follow; the single response arrives only after
                                         // that.
                                         await call.RequestStream.CompleteAsync();
                                         // Awaiting the call yields the server's one response,
                                         // whose PublishStatuses are copied into the result.
                                         var response = await call;
                                         result.PublishStatuses.AddRange(response.PublishStatuses);
                                     }

                                     return result;
                                 },
                                 nameof(PublishProxyServices));
        }

        /// <summary>
        /// Same unary pattern, on the domain-resources publish RPC.
        /// </summary>
        public async Task<PublishResponseProto> PublishServices(PublishRequestProto request, CancellationToken cancellationToken = default(CancellationToken))
        {
            var channelRecord = await GetChannel();
            return await Execute(channelRecord, async () =>
                                                {
                                                    _logger.LogDebug("PublishServices");

                                                    var client = new DomainResourcesService.DomainResourcesServiceClient(channelRecord.Channel);
                                                    return await client.PublishServicesAsync(request, GetCallHeaders(), GetCallDeadline(), cancellationToken);
                                                },
                                nameof(PublishServices));
        }

        /// <summary>
        /// Same unary pattern, calling the UnublishServices RPC with a PublishRequestProto.
        /// </summary>
        public async Task<PublishResponseProto> UnublishServices(PublishRequestProto request, CancellationToken cancellationToken = default(CancellationToken))
        {
            var channelRecord = await GetChannel();
            return await Execute(channelRecord, async () =>
                                                {
                                                    _logger.LogDebug("UnublishServices");

                                                    var client = new DomainResourcesService.DomainResourcesServiceClient(channelRecord.Channel);
                                                    return await client.UnublishServicesAsync(request, GetCallHeaders(), GetCallDeadline(), cancellationToken);
                                                },
                                nameof(UnublishServices));
        }

        /// <summary>
        /// Same unary pattern, on the subscription update RPC.
        /// </summary>
        public async Task<SubscribeResponseProto> UpdateSubscriptions(SubscribeRequestProto request, CancellationToken cancellationToken = default(CancellationToken))
        {
            var channelRecord = await GetChannel();
            return await Execute(channelRecord, async () =>
                                                {
                                                    _logger.LogDebug("UpdateSubscriptions");

                                                    var client = new DomainResourcesService.DomainResourcesServiceClient(channelRecord.Channel);
                                                    return await client.UpdateSubscriptionsAsync(request, GetCallHeaders(), GetCallDeadline(), cancellationToken);
                                                },
                                nameof(UpdateSubscriptions));
        }

        #endregion Domain resources service

        #region Proxy management service

        /// <summary>
        /// Same unary pattern on the regional proxy service; only RegionId is logged.
        /// </summary>
        public async Task<AddOrUpdateRegionMembersResponseProto> AddOrUpdateRegionMembers(AddOrUpdateRegionMembersRequestProto request, CancellationToken cancellationToken = default(CancellationToken))
        {
            var channelRecord = await GetChannel();
            return await Execute(channelRecord, async () =>
                                                {
                                                    _logger.LogDebug("AddOrUpdateRegionMembers: " + request?.RegionId);

                                                    var client = new RegionalProxyService.RegionalProxyServiceClient(channelRecord.Channel);
                                                    return await client.AddOrUpdateRegionMembersAsync(request, GetCallHeaders(), GetCallDeadline(), cancellationToken);
                                                },
                                nameof(AddOrUpdateRegionMembers));
        }

        /// <summary>
        /// Same unary pattern; the region name is logged from the nested configuration.
        /// </summary>
        public async Task<CreateOrUpdateRegionResponseProto> CreateOrUpdateRegion(CreateOrUpdateRegionRequestProto request, CancellationToken cancellationToken = default(CancellationToken))
        {
            var channelRecord = await GetChannel();
            return await Execute(channelRecord, async () =>
                                                {
                                                    _logger.LogDebug("CreateOrUpdateRegion: " + request?.Region.RegionConfiguration.Name);

                                                    var client = new RegionalProxyService.RegionalProxyServiceClient(channelRecord.Channel);
                                                    return await client.CreateOrUpdateRegionAsync(request, GetCallHeaders(), GetCallDeadline(), cancellationToken);
                                                },
                                nameof(CreateOrUpdateRegion));
        }

        /// <summary>
        /// Same unary pattern on the regional proxy service, deleting region members.
        /// </summary>
        public async Task<DeleteRegionMembersResponseProto> DeleteRegionMembers(DeleteRegionMembersRequestProto request, CancellationToken cancellationToken = default(CancellationToken))
        {
            var channelRecord = await GetChannel();
            return await Execute(channelRecord, async () =>
                                                {
                                                    _logger.LogDebug("DeleteRegionMembers: " + request?.RegionId);

                                                    var client = new RegionalProxyService.RegionalProxyServiceClient(channelRecord.Channel);
                                                    return await client.DeleteRegionMembersAsync(request, GetCallHeaders(), GetCallDeadline(), cancellationToken);
                                                },
                                nameof(DeleteRegionMembers));
        }

        /// <summary>
        /// Same unary pattern; the log lists the ids joined by commas and the ForceDelete flag.
        /// </summary>
        public async Task<DeleteRegionsResponseProto> DeleteRegions(DeleteRegionsRequestProto request, CancellationToken cancellationToken = default(CancellationToken))
        {
            var channelRecord = await GetChannel();
            return await Execute(channelRecord, async () =>
                                                {
                                                    _logger.LogDebug($"DeleteRegions: {string.Join(",", request?.Ids)} - force delete: {request?.ForceDelete}");

                                                    var client = new RegionalProxyService.RegionalProxyServiceClient(channelRecord.Channel);
                                                    return await client.DeleteRegionsAsync(request, GetCallHeaders(), GetCallDeadline(), cancellationToken);
                                                },
                                nameof(DeleteRegions));
        }

        /// <summary>
        /// Server-streaming read that concatenates all streamed computers into one response.
        /// </summary>
        public async Task<GetComputersResponseProto> GetComputers(GetComputersRequestProto request, CancellationToken cancellationToken = default(CancellationToken))
        {
            var channelRecord = await GetChannel(false); // Streaming
            return await Execute(channelRecord, async () =>
                                                {
                                                    _logger.LogDebug("GetComputers");

                                                    // PageInfo is created up front, so an empty stream
                                                    // still returns one with default values.
                                                    var result = new GetComputersResponseProto { PageInfo = new PagingResponseProto() };
                                                    var client = new RegionalProxyService.RegionalProxyServiceClient(channelRecord.Channel);
                                                    using (var response = client.GetComputers(request, GetCallHeaders(), GetCallDeadline(false), cancellationToken))
                                                    {
                                                        // Only the first message's paging values are kept,
                                                        // so later messages cannot overwrite them.
                                                        bool first = true;
                                                        while (await response.ResponseStream.MoveNext())
                                                        {
                                                            var responseCurrent = response.ResponseStream.Current;
                                                            result.Computers.AddRange(responseCurrent.Computers);
                                                            if (first)
                                                            {
                                                                result.PageInfo.CurrentPage = responseCurrent.PageInfo.CurrentPage;
                                                                result.PageInfo.HasNextPage = responseCurrent.PageInfo.HasNextPage;
                                                                result.PageInfo.TotalRecordsCount = responseCurrent.PageInfo.TotalRecordsCount;
                                                                first = false;
                                                            }
                                                        }
                                                    }

                                                    return result;
                                                },
                                nameof(GetComputers));
        }

        /// <summary>
        /// Builds a members request for one region: a non-empty regionId adds a RegionId filter,
        /// while null or empty sends no filter.
        /// </summary>
        public async Task<GetMembersResponseProto> GetRegionMembers(string regionId, CancellationToken cancellationToken = default(CancellationToken))
        {
            var request = new GetMembersRequestProto { PageSettings = new PagingRequestProto() };
            if (!string.IsNullOrEmpty(regionId))
            {
                request.FilterParameters.Add(new FilterParameterProto { PropertyName = "RegionId", PropertyValue = regionId });
            }
            return await GetRegionMembers(request, cancellationToken);
        }

        /// <summary>
        /// Server-streaming read that concatenates members from every message, like GetComputers.
        /// </summary>
        public async Task<GetMembersResponseProto> GetRegionMembers(GetMembersRequestProto request, CancellationToken cancellationToken = default(CancellationToken))
        {
            var channelRecord = await GetChannel(false); // Streaming
            return await Execute(channelRecord, async () =>
                                                {
                                                    _logger.LogDebug("GetRegionMembers");

                                                    var result = new GetMembersResponseProto { PageInfo = new PagingResponseProto() };
                                                    // A null request is replaced by an empty request
                                                    // with default paging, and the replacement happens
                                                    // inside Execute, before the client call.
                                                    request ??= new GetMembersRequestProto { PageSettings = new PagingRequestProto() };
                                                    var client = new RegionalProxyService.RegionalProxyServiceClient(channelRecord.Channel);
                                                    using (var response = client.GetMembers(request, GetCallHeaders(), GetCallDeadline(false), cancellationToken))
                                                    {
                                                        bool first = true;
                                                        while (await response.ResponseStream.MoveNext())
                                                        {
                                                            var responseCurrent = response.ResponseStream.Current;
                                                            result.Members.AddRange(responseCurrent.Members);
                                                            if (first)
                                                            {
                                                                result.PageInfo.CurrentPage = responseCurrent.PageInfo.CurrentPage;
                                                                result.PageInfo.HasNextPage = responseCurrent.PageInfo.HasNextPage;
                                                                result.PageInfo.TotalRecordsCount = responseCurrent.PageInfo.TotalRecordsCount;
                                                                first = false;
                                                            }
                                                        }
                                                    }

                                                    return result;
                                                },
                                nameof(GetRegionMembers));
        }

        /// <summary>
        /// Same unary pattern; regions come back in one unary response, unlike members and
        /// computers.
        /// </summary>
        public async Task<GetRegionsResponseProto> GetRegions(GetRegionsRequestProto request, CancellationToken cancellationToken = default(CancellationToken))
        {
            var channelRecord = await GetChannel();
            return await Execute(channelRecord, async () =>
                                                {
                                                    _logger.LogDebug("GetRegions");

                                                    var client = new RegionalProxyService.RegionalProxyServiceClient(channelRecord.Channel);
                                                    return await client.GetRegionsAsync(request, GetCallHeaders(), GetCallDeadline(), cancellationToken);
                                                },
                                nameof(GetRegions));
        }

        #endregion Proxy management service

        #endregion Public methods

        #region Private methods
        /// <summary>
        /// Shuts a channel down and disposes it; errors are only logged, so one bad channel does
        /// not fail Dispose or the cleanup loop in GetChannel.
        /// </summary>
        private async Task DisposeChannel(GrpcChannel channel)
        {
            try
            {
                await channel.ShutdownAsync();
                channel.Dispose();
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, "Error occurred disposing channel");
            }
        }

        /// <summary>
        /// Shuts down every channel of both pools at once and blocks the caller until all have
        /// finished.
        /// </summary>
        private void DisposeChannels()
        {
            var tasks = new List<Task>();
            if (_channelsPool?.IsEmpty == false)
            {
                foreach (var channel in _channelsPool.Values)
                {
                    tasks.Add(DisposeChannel(channel.Channel));
                }
            }

            if (_channelsPoolForStreaming?.IsEmpty == false)
            {
                foreach (var channel in _channelsPoolForStreaming.Values)
                {
                    tasks.Add(DisposeChannel(channel.Channel));
                }
            }

            // DisposeChannel catches its own exceptions, so WaitAll waits on all shutdowns without
            // throwing from them.
            Task.WaitAll(tasks.ToArray());

            // The pools are emptied only after every shutdown has finished.
            _channelsPool.Clear();
            _channelsPoolForStreaming.Clear();
        }

        /// <summary>
        /// Runs one remote call and turns any failure into channel rotation; the original exception
        /// still reaches the caller.
        /// </summary>
        private async Task<T> Execute<T>(ChannelData channelData, Func<Task<T>> funcToExecute, string callerName)
        {
            try
            {
                // This changes only Execute's copy of the struct; that same copy is passed to
                // UpChannels, so a faulty entry records when its failing call started.
                channelData.LastCall = DateTime.Now;
                var result = await funcToExecute();
                return result;
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, $"Error occurred calling {callerName}: {exception.Message}");
                // Any exception, including cancellation or a deadline, retires the channel before
                // the exception is rethrown.
                await UpChannels(channelData);
                // Rethrowing with throw keeps the original stack trace.
                throw;
            }
        }

        /// <summary>
        /// Builds the absolute deadline for one call from the unary or streaming setting.
        /// </summary>
        private Nullable<DateTime> GetCallDeadline(bool isUnaryCall = true)
        {
            Nullable<DateTime> deadline = null;
            // The settings are nullable: null, zero or a negative value returns no deadline, so
            // the call is not time-limited.
            var seconds = isUnaryCall ? _serviceSettings.MaxUnaryCallDeadlineSeconds : _serviceSettings.MaxStreamingCallDeadlineSeconds;
            // Example: MaxUnaryCallDeadlineSeconds 30 gives a deadline 30 seconds after the moment
            // this method runs, not after the call starts.
            if (seconds > 0)
            {
                // !!! Don't change the clock: DateTime.UtcNow !!!
                deadline = DateTime.UtcNow.AddSeconds(seconds.Value);
            }

            return deadline;
        }

        /// <summary>
        /// Built anew for each call, so every request gets the authorization and caller headers
        /// from the current settings.
        /// </summary>
        private Metadata GetCallHeaders()
        {
            var headers = new Metadata();

            // The authorization header comes from the client key and the certificate path and
            // password in the settings.
            var authHeader = DiscoveryHttpMessageHandler.GetAuthHeader(_serviceSettings.ClientAuthKey, _serviceSettings.CertPath, _serviceSettings.CertPassword);
            headers.Add(authHeader.Key, authHeader.Value);

            var callerHeader = DiscoveryHttpMessageHandler.GetCallerHeader();
            headers.Add(callerHeader.Key, callerHeader.Value);

            return headers;
        }

        /// <summary>
        /// Returns a channel for one call: first disposes retired channels past their grace period,
        /// then picks a pooled channel or, for isUnique, creates one outside the pools.
        /// </summary>
        private async Task<ChannelData> GetChannel(bool isUnary = true, bool isUnique = false)
        {
            // Everything up to Release runs under the lock, including the awaited shutdown of
            // faulty channels.
            await _channelLocker.WaitAsync();
            try
            {
                // Example: a call that started failing at time t is disposed by the first
                // GetChannel after t + 120 seconds; an entry without LastCall goes at once.
                var faulty = _faultyChannels.Where(c => (!c.Value.LastCall.HasValue || (DateTime.Now - c.Value.LastCall.Value).TotalSeconds > 120)).ToList();
                foreach (var channel in faulty)
                {
                    var channelData = channel.Value;
                    await DisposeChannel(channelData.Channel);
                    _faultyChannels.TryRemove(channel.Key, out _);
                }

                // Reading the options property may run the protocol probe on the first call, while
                // the lock is held.
                var channelOptions = isUnary ? ChannelOptions : ChannelOptionsForStreaming;
                ChannelData channelRecord;
                // A unique channel is never stored in a pool; if a call on it fails, UpChannel
                // finds no pool entry, so it is not added to the faulty set.
                if (!isUnique)
                {
                    channelRecord = PrepareChannel(channelOptions, isUnary);
                }
                else
                {
                    // Unique channels get a timestamp key but do not share the pooled channels.
                    channelRecord = new ChannelData
                                    {
                                        Key = GetNewChannelKey(), Channel = GrpcChannel.ForAddress(_serviceSettings.Url, channelOptions), UnaryCalls = isUnary, Unique = isUnique
                                    };
                }

                return channelRecord;
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, "GetChannel failed");
                throw;
            }
            finally
            {
                _channelLocker.Release();
            }
        }

        /// <summary>
        /// Options for one channel kind: the matching lazy handler, plus a retry policy when the
        /// settings provide one.
        /// </summary>
        private GrpcChannelOptions GetChannelOptions(bool getStreamingOptions)
        {
            var opt = new GrpcChannelOptions
                      {
                          HttpHandler = getStreamingOptions ? _httpMessageHandlerForStreaming.Value : _httpMessageHandler.Value
                      };

            if (_serviceSettings.RetryPolicy != null)
            {
                // MethodName.Default applies the retry policy to every method of every service on
                // the channel.
                var methodCongif = new MethodConfig
                                   {
                                       RetryPolicy = _serviceSettings.RetryPolicy,
                                       Names =
                                       {
                                           MethodName.Default
                                       }
                                   };

                opt.ServiceConfig = new ServiceConfig
                                    {
                                        MethodConfigs =
                                        {
                                            methodCongif
                                        }
                                    };
            }

            return opt;
        }

        /// <summary>
        /// Creates the raw HTTP handler that InitHandler probes and may wrap.
        /// </summary>
        private HttpClientHandler GetNewHandler()
        {
            var httpClientHandler = new HttpClientHandler();
            // When IgnoreCertificateErrors is off, 0 is passed; otherwise
            // DefaultCertIgnorredErrors goes to the shared validation callback.
            var ignorredErrors = _serviceSettings.IgnoreCertificateErrors ? DiscoveryHttpMessageHandler.DefaultCertIgnorredErrors : 0;
            httpClientHandler.ServerCertificateCustomValidationCallback = (message, certificate, chain, sslPolicyErrors)
                                                                              => DiscoveryHttpMessageHandler.CertificateCustomValidationCallbackHandler(message,
                                                                                                                                                        certificate,
                                                                                                                                                        chain,
                                                                                                                                                        sslPolicyErrors,
                                                                                                                                                        ignorredErrors);
            return httpClientHandler;
        }

        /// <summary>
        /// Keys are local time down to the millisecond, so keys made in the same millisecond are
        /// equal.
        /// </summary>
        private string GetNewChannelKey()
        {
            return DateTime.Now.ToString("ddMMyy-HHmmssfff");
        }

        /// <summary>
        /// Chooses the protocol once per handler. An unreachable server throws, which the Lazy
        /// does not cache, so the next call checks again.
        /// </summary>
        private HttpMessageHandler InitHandler(HttpClientHandler httpClientHandler)
        {
            // Starts as the plain handler; it is replaced by a gRPC-Web wrapper around the same
            // handler when the probe rules out HTTP/2 gRPC.
            HttpMessageHandler httpHandlerToClose = httpClientHandler;
            try
            {
                // !!! First use Grpc -> if server has no grpc, it's a kind of gRpcWeb-HTTP1 server !!! (not all servers have support for HTTP2)
                var opt = new GrpcChannelOptions
                          {
                              HttpHandler = httpClientHandler
                          };
                // A throwaway channel used only for the probe; it is disposed right after the
                // call.
                using (var channel = GrpcChannel.ForAddress(_serviceSettings.Url, opt))
                {
                    var client = new ConfigurationService.ConfigurationServiceClient(channel);
                    // The probe blocks synchronously inside the Lazy factory, with an empty
                    // version request and a fixed 20-second deadline.
                    client.GetVersionInfoAsync(new GetVersionInfoRequestProto(), GetCallHeaders(), DateTime.UtcNow.AddSeconds(20), CancellationToken.None).GetAwaiter().GetResult();
                }

                // A successful reply means the server speaks gRPC over HTTP/2, so the plain
                // handler is kept.
                _logger.LogInformation("gRPC protocol used");
            }
            catch (RpcException ex) when (ex.Status.DebugException == null && ex.StatusCode != StatusCode.DeadlineExceeded)
            {
                // The server answered over HTTP/2 (e.g. Unauthenticated for a wrong key).
                _logger.LogInformation("gRPC protocol used: " + ex.Status.StatusCode);
            }
            catch (Exception ex) when (ex is not RpcException { StatusCode: StatusCode.Unavailable })
            {
                // Any other failure, such as the server lacking HTTP/2, switches to gRPC-Web.
                httpHandlerToClose = new GrpcWebHandler(httpClientHandler) { HttpVersion = System.Net.HttpVersion.Version11 };
                // Trace: a DeadlineExceeded RpcException fails the first filter and passes this
                // one, so gRPC-Web is chosen; an Unavailable RpcException with a DebugException
                // fails both filters and propagates.
                _logger.LogInformation("gRPC-Web protocol used because the check failed: " + ex.Message);
            }

            // The returned handler becomes the Lazy value shared by every channel of that kind.
            return httpHandlerToClose;
        }

        /// <summary>
        /// Returns a pooled channel of the requested kind, creating the first one when the pool is
        /// empty; it runs only while GetChannel holds the lock.
        /// </summary>
        private ChannelData PrepareChannel(GrpcChannelOptions options, bool isUnary = true)
        {
            ChannelData channelRecord;
            var channels = isUnary ? _channelsPool : _channelsPoolForStreaming;
            string channelKey = null;

            // An empty pool gets one new channel, which is then returned; a pool never grows here
            // beyond that first one.
            if (channels.IsEmpty)
            {
                channelKey = GetNewChannelKey();
                channelRecord = new ChannelData
                                {
                                    Key = channelKey,
                                    Channel = GrpcChannel.ForAddress(_serviceSettings.Url, options),
                                    Unique = false,
                                    UnaryCalls = isUnary
                                };
                channels.TryAdd(channelKey, channelRecord);
            }

            // With no new key, a channel is picked at random from the current keys, spreading
            // calls over the pool.
            channelKey = channelKey ?? channels.Keys.ElementAt(_generator.Next(0, channels.Count));

            return channels[channelKey];
        }

        /// <summary>
        /// Retires a failed channel: while the pool is below MaxChannelsCount, a replacement is
        /// added first; then the failed one moves to _faultyChannels only if it was still pooled.
        /// </summary>
        private void UpChannel(ConcurrentDictionary<string, ChannelData> channels, ChannelData channelData)
        {
            // Trace with MaxChannelsCount 3 and one pooled channel: a failure adds one channel and
            // removes the failed one, leaving 1. A second failure on the same channel adds another
            // but finds nothing to remove, so the pool grows to 2.
            if (channels.Count < _serviceSettings.MaxChannelsCount)
            {
                string channelKey = GetNewChannelKey();
                channels.TryAdd(channelKey,
                                new ChannelData
                                {
                                    Key = channelKey,
                                    Channel = GrpcChannel.ForAddress(_serviceSettings.Url, channelData.UnaryCalls ? ChannelOptions : ChannelOptionsForStreaming),
                                    UnaryCalls = channelData.UnaryCalls
                                });
            }

            // TryRemove fails when the channel was already retired by another failed call or was
            // never pooled, so a channel enters the faulty set at most once.
            if (channels.TryRemove(channelData.Key, out _))
            {
                _faultyChannels.TryAdd(channelData.Key, channelData);
            }
        }

        /// <summary>
        /// Runs UpChannel under the pool lock, choosing the pool from the channel's UnaryCalls
        /// flag.
        /// </summary>
        private async Task UpChannels(ChannelData channelData)
        {
            await _channelLocker.WaitAsync();
            try
            {
                UpChannel(channelData.UnaryCalls ? _channelsPool : _channelsPoolForStreaming, channelData);
            }
            catch (Exception ex)
            {
                // Failures here are only logged, so Execute rethrows the original call error
                // rather than this one.
                _logger.LogWarning(ex, "Channel-up failed");
            }
            finally
            {
                _channelLocker.Release();
            }
        }
        #endregion Private methods
    }
}
