using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using MapsterMapper;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Brimerel.Chromeleon.Discovery.Data;
using Brimerel.Chromeleon.Discovery.DomainResources.Server;
using Brimerel.Chromeleon.Discovery.Data.DomainResources;
using Brimerel.Chromeleon.Discovery.Data.Entities;
using Brimerel.Chromeleon.Discovery.Data.Shared;
using Brimerel.Chromeleon.Discovery.Grpc.Client;
using Brimerel.Chromeleon.Discovery.Grpc.Common.V1;
using Brimerel.Chromeleon.Discovery.Grpc.Common.V1.DomainResources;
using Brimerel.Chromeleon.Discovery.Grpc.Common.V1.RegionalProxy;
using Brimerel.Chromeleon.Discovery.Grpc.Server.Internals;
using Brimerel.Chromeleon.Discovery.Grpc.Server.Options;
using Timer = System.Timers.Timer;
using Brimerel.Chromeleon.Discovery.Common;
using Brimerel.Chromeleon.Discovery.Common.Logging;

namespace Brimerel.Chromeleon.Discovery.Grpc.Server.Services
{
    /// <summary>
    ///     Implementation of the domain proxy. Decorator of the domain controller.
    /// </summary>
    [Authorize(AuthenticationSchemes = "DiscoveryAuthHandlerScheme")]
    internal class ProxyServerService : IHostedService, IDisposable
    {
        private readonly ProxyConfigReader _configReader;
        private readonly ILogger<DetailedDiscoveryLogger> _discoveryLogger;

        private readonly IDomainResourcesDataProvider _localDomainResourcesDataProvider;
        private readonly ILogger _logger;
        private readonly ILoggerFactory _loggerFactory;
        private readonly IMapper _mapper;
        private readonly ServerSettings _serverSettings;

        private RegionConfigurationExtended _domainConfiguration;
        private DiscoveryServiceClient _domainControllerServiceClient;
        private Timer _pollingTimer;


        private SemaphoreSlim _configLocker = new SemaphoreSlim(1, 1);

        private CancellationToken _cancellationToken;
        private readonly CancellationTokenSource _stopping = new CancellationTokenSource();
        private ILogger<DiscoveryServiceClient> _clientLogger;
        private SemaphoreSlim _controllerLocker = new SemaphoreSlim(1, 1);
        private Timer _publisherTimer;

        public ProxyServerService(
            IDomainResourcesDataProvider domainResourcesDataProvider,
            ILoggerFactory loggerFactory,
            IMapper mapper,
            ServerSettings serverSettings,
            ProxyConfigReader proxyConfigReader)
        {
            _logger = loggerFactory.CreateLogger<ProxyServerService>();
            _localDomainResourcesDataProvider = domainResourcesDataProvider;
            _configReader = proxyConfigReader;
            _loggerFactory = loggerFactory;
            _serverSettings = serverSettings;
            // Subscribed in the constructor, so a change event can arrive before StartAsync has
            // stored the token. In that case the default token is used.
            _configReader.ConfigUpdated += ConfigUpdated;
            _mapper = mapper;
            _discoveryLogger = _loggerFactory.CreateLogger<DetailedDiscoveryLogger>();
        }


        /// <summary>
        /// Created once on first use and shared by every controller client built after a controller
        /// change.
        /// </summary>
        protected ILogger<DiscoveryServiceClient> ClientLogger
        {
            get
            {
                if (_clientLogger == null)
                {
                    _clientLogger = _loggerFactory.CreateLogger<DiscoveryServiceClient>();
                }

                return _clientLogger;
            }
        }

        /// <inheritdoc />
        public void Dispose()
        {
            try
            {
                DisposeTimers();
                // Waiting on both lockers lets a running setup or controller call finish before
                // the client is disposed. The lockers are never released again, and are nulled so
                // later ?. calls skip them.
                _configLocker?.Wait();
                _controllerLocker?.Wait();
                _configReader?.Dispose();
                _domainControllerServiceClient?.Dispose();
                _configLocker?.Dispose();
                _controllerLocker?.Dispose();
                _configLocker = null;
                _controllerLocker = null;
            }
            catch (Exception ex)
            {
                // Swallow all errors
                _logger.LogWarning(ex, "Proxy service failed to dispose some resources");
            }
        }

        /// <inheritdoc />
        public async Task StartAsync(CancellationToken cancellationToken)
        {
            _logger.LogInformation("Starting proxy service");
            // Every later setup, poll and publish call observes this startup token, which
            // StopAsync cancels, so that calls to the controller end when the server stops.
            _cancellationToken = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, _stopping.Token).Token;
            var domainConfiguration = await _configReader.ReadRegionConfiguration(cancellationToken);
            SetupProxy(domainConfiguration);
        }

        /// <inheritdoc />
        public Task StopAsync(CancellationToken cancellationToken)
        {
            _logger.LogInformation("Stopping proxy service");
            _stopping.Cancel();
            Dispose();
            return Task.CompletedTask;
        }

        private async void ConfigUpdated(object sender, EventArgs e)
        {
            // Waits one second before re-reading. As an async void event handler, the reader
            // raising ConfigUpdated does not wait for the re-read or the setup.
            await Task.Delay(1000);
            var domainConfiguration = await _configReader.ReadRegionConfiguration(_cancellationToken);
            SetupProxy(domainConfiguration);
        }

        private void DisposeTimers()
        {
            if (_pollingTimer != null)
            {
                _pollingTimer.Stop();
                _pollingTimer.Elapsed -= PollForDomainUpdates;
                _pollingTimer.Dispose();
                _pollingTimer = null;
            }

            if (_publisherTimer != null)
            {
                _publisherTimer.Stop();
                _publisherTimer.Elapsed -= PublishDomainResources;
                _publisherTimer.Dispose();
                _publisherTimer = null;
            }
        }

        private async void SetupProxy(RegionConfigurationExtended domainConfiguration)
        {
            try
            {
                // Serialises setups triggered by StartAsync and by ConfigUpdated, so two
                // configurations are never applied at once.
                await _configLocker?.WaitAsync(_cancellationToken);
                try
                {
                    // Check for changes in the local worker config plain data or in the controller's
                    // host or port, which RegionConfiguration does not hold
                    var addressChanged = domainConfiguration != null
                        && (!string.Equals(_domainConfiguration?.DomainControllerPath, domainConfiguration.DomainControllerPath, StringComparison.OrdinalIgnoreCase)
                            || _domainConfiguration?.DomainControllerPort != domainConfiguration.DomainControllerPort);
                    if (domainConfiguration?.RegionConfiguration != null
                        && (addressChanged || domainConfiguration.RegionConfiguration.ConfigurationEquals(_domainConfiguration?.RegionConfiguration) == false))
                    {
                        // Check for config changes related to the DC service client replacement  
                        var controllerChanged = addressChanged || !string.Equals(_domainConfiguration?.RegionConfiguration?.ActiveProxyId,
                            domainConfiguration.RegionConfiguration?.ActiveProxyId);

                        // Stored before the active-proxy check, so a configuration that does not
                        // name this machine still becomes the baseline; an identical one arriving
                        // later will not re-run setup.
                        _domainConfiguration = domainConfiguration;

                        // Get the current proxy ID. It might have changed elsewhere
                        var proxyId = IdentificationHelper.GetComputerUniqueId();

                        // Timers are torn down on every real change. If this machine is not the
                        // active proxy, nothing restarts them, which is how polling and publishing
                        // stop.
                        DisposeTimers();

                        // Setup proxy only if we are enabled. Otherwise we're disabled and should stop everything
                        if (proxyId.Equals(domainConfiguration.RegionConfiguration?.ActiveProxyId, StringComparison.OrdinalIgnoreCase))
                        {
                            _logger.LogInformation("Setting-up/updating proxy server");

                            // The client is only replaced, with an immediate sync, when
                            // ActiveProxyId differs from the stored one (ordinal, case-sensitive)
                            // or the controller's host or port does. On first setup the stored
                            // values are null, so any non-null ID counts as a change. Other
                            // changes reuse the existing client and only rebuild the timers.
                            if (controllerChanged)
                            {
                                // Init service client to access the controller for download
                                InitDomainControllerClient(domainConfiguration);
                                _logger.LogInformation("Sync with Domain Controller started");
                                // PollForDomainUpdates is async void, so this call returns at its
                                // first await, and the following log line does not wait for the
                                // sync to finish.
                                PollForDomainUpdates(this, null);
                                _logger.LogInformation("Sync complete");
                            }

                            InitTimers(domainConfiguration.RegionConfiguration);

                            _logger.LogInformation("Proxy server set-up/updated");
                        }
                    }
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, $"Proxy setup failed: {ex.Message}");
                }
                finally
                {
                    _configLocker?.Release();
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Proxy setup failed");
            }
        }

        private void InitDomainControllerClient(RegionConfigurationExtended regionConfiguration)
        {
            // The scheme is always https. The port is passed separately in the settings.
            var domainControllerServiceUrl = $"https://{regionConfiguration.DomainControllerPath}";
            _domainControllerServiceClient = new DiscoveryServiceClient(
                new DiscoveryServiceClientSettings(regionConfiguration.DomainControllerPort, domainControllerServiceUrl)
                {
                    CertPath = _serverSettings.ClientCertificatePath,
                    CertPassword = _serverSettings.ClientCertificatePassword,
                    IgnoreCertificateErrors = false
                }.WithDefaultRetryPolicy(), ClientLogger);
        }

        private void InitTimers(RegionConfiguration regionConfiguration)
        {
            // Interval is given in seconds. Null, zero or negative falls back to 120 s. For
            // example, 30 gives 30000 ms and null gives 120000 ms.
            var pollingInterval = (regionConfiguration.ProxyPollingInterval > 0 ? regionConfiguration.ProxyPollingInterval.Value : 120) * 1000;
            _pollingTimer = new Timer(pollingInterval);
            _pollingTimer.Elapsed += PollForDomainUpdates;
            _pollingTimer.AutoReset = true;
            _pollingTimer.Start();

            var publishingInterval = (regionConfiguration.ProxyPublishingInterval > 0 ? regionConfiguration.ProxyPublishingInterval.Value : 120) * 1000;
            _publisherTimer = new Timer(publishingInterval);
            _publisherTimer.Elapsed += PublishDomainResources;
            _publisherTimer.AutoReset = true;
            _publisherTimer.Start();
        }

        private async void PollForDomainUpdates(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Polling and publishing share this locker. Timers with AutoReset can fire again while
            // an earlier run is still awaiting, and the locker keeps calls on the controller
            // client one at a time. It is awaited without the token: a cancelled wait would throw
            // out of this async void.
            await _controllerLocker?.WaitAsync();
            try
            {
                // Deleted entries are fetched too, so deletions on the controller reach the local
                // store.
                var getServicesRequest = new GetServicesRequestProto()
                {
                    IncludeDeletedEntries = true
                };

                // Fetch all services: deleted and alive which belong to the region
                var fetchResult = await _domainControllerServiceClient.GetServices(getServicesRequest, _cancellationToken);
                // The region's member names go into the sync together with the fetched services.
                var membersResponse = await _domainControllerServiceClient.GetRegionMembers(_domainConfiguration.RegionConfiguration.Id, _cancellationToken);

                // Perform sync with the local data provider
                var syncResult = await _localDomainResourcesDataProvider.SyncServices(new SyncServicesRequest()
                {
                    // The sync request contains the fetched response along with all the local services
                    IsDomainServerSideSync = false,
                    Services = fetchResult.Services.Select(s => _mapper.Map<ServiceConnectionInfo>(s)).ToArray(),
                    Members = membersResponse.Members.Select(m => m.Name).ToList()
                });
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "PollForDomainUpdates: Error occurred syncing data with Domain Controller");
                // Unavailable errors are also written to the detailed discovery log, together with
                // the controller host.
                if (_discoveryLogger.IsEnabled(LogLevel.Warning) && ex.IsUnavailableException())
                {
                    _discoveryLogger.LogWarning(new DiscoveryLoggerMessage
                    {
                        Message = "PollForDomainUpdates",
                        Host = _domainConfiguration.DomainControllerPath,
                        LogAction = LogAction.RetrieveFromRemote
                    }.Serialize());
                }
            }

            // Released after the catch, so the locker is freed on failure too, since every
            // exception is caught above.
            _controllerLocker?.Release();
        }

        private async void PublishDomainResources(object sender, System.Timers.ElapsedEventArgs e)
        {
            await _controllerLocker?.WaitAsync();
            try
            {
                var membersResponse = await _domainControllerServiceClient.GetRegionMembers(
                    _domainConfiguration.RegionConfiguration.Id, _cancellationToken);

                var servicesResponse = await _localDomainResourcesDataProvider.GetServices(new GetServicesRequest{ IncludeDeletedEntries = true }, _cancellationToken);

                var localServicesProto = new List<ServiceConnectionInfoProto>();
                foreach (var serviceConnectionInfo in servicesResponse.Services)
                {
                    // Ignoring ServiceType.Unknown because they should not appear on DC
                    // Also filtering services which belong to other members
                    var services = serviceConnectionInfo.Services.Where(s =>
                        Brimerel.Chromeleon.Discovery.DomainResources.Server.ServerExtensions.SyncIncludeTypes.Contains(serviceConnectionInfo.ServiceType)
                        && membersResponse.Members.Any(member => s.Host.Equals(member.Name, StringComparison.OrdinalIgnoreCase)));

                    // services is a deferred query. Any, Min and Select each re-run the filter
                    // against membersResponse. Because the type test is on the whole group, an
                    // excluded type keeps no entry. Included types keep only entries whose host
                    // names a region member, compared case-insensitively.
                    if (services.Any())
                    {
                        // OldestRecordTime is the earliest LastUpdated among the kept entries.
                        var serviceConnectionInfoProto = new ServiceConnectionInfoProto
                        {
                            ServiceType = serviceConnectionInfo.ServiceType.ToServiceTypeProto(),
                            InvalidationTag = serviceConnectionInfo.InvalidationTag,
                            OldestRecordTime = services.Min(s => s.LastUpdated).GetValueOrDefault()
                                .ToTimestamp(),
                        };

                        // Map the entire services list on protobuf types
                        serviceConnectionInfoProto.Services.AddRange(services.Select(ms => _mapper.Map<ServiceInfoProto>(ms)));
                        localServicesProto.Add(serviceConnectionInfoProto);
                    }
                }

                // Nothing is sent when no group kept any entry.
                if (localServicesProto.Any())
                {
                    // Build up the request
                    var publishServicesRequest = new PublishProxyServicesRequestProto();
                    publishServicesRequest.ServiceConnectionInfos.AddRange(localServicesProto);
                    publishServicesRequest.RegionId = _domainConfiguration.RegionConfiguration.Id;
                    // Publishing identifies this proxy by computer name, while the active-proxy
                    // check uses the unique ID.
                    publishServicesRequest.ProxyServerName = IdentificationHelper.GetComputerName();

                    // Publish the request
                    await _domainControllerServiceClient.PublishProxyServices(publishServicesRequest, _cancellationToken);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "PublishDomainResources: Error occurred publishing data to Domain Controller");
                if (_discoveryLogger.IsEnabled(LogLevel.Warning) && ex.IsUnavailableException())
                {
                    _discoveryLogger.LogWarning(new DiscoveryLoggerMessage
                    {
                        Message = "PublishDomainResources",
                        Host = _domainConfiguration.DomainControllerPath,
                        LogAction = LogAction.RetrieveFromRemote
                    }.Serialize());
                }
            }

            _controllerLocker?.Release();
        }
    }
}
