/*
 * Keeps the discovery registry as one entry per service type in a dictionary, with every access
 * taken under a single lock. Init fills it from the storage and starts a background save loop.
 * Publish, Unpublish and SyncServices all go through Change and Upsert, which mark the registry
 * dirty. GetServices reads filtered, paged copies. SaveIfChanged takes a snapshot under the lock
 * and writes it after releasing the lock, so no storage call runs while the lock is held.
 * Subscribers live in a separate list that is written to the storage at once on each update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Brimerel.Chromeleon.Discovery.Data;
using Brimerel.Chromeleon.Discovery.Data.DomainResources;
using Brimerel.Chromeleon.Discovery.Data.Entities;
using Brimerel.Chromeleon.Discovery.Data.Shared;

namespace Brimerel.Chromeleon.Discovery.DomainResources.Server
{
    /// <summary>
    /// The registry of published services, held in memory and saved to the storage. A service is
    /// known by its id for its type (<see cref="ServiceInfo.GetServiceId"/>); unpublishing marks it
    /// deleted, so that proxies syncing with deleted entries learn of it. Changes are saved every
    /// few seconds and when the provider is disposed.
    /// </summary>
    public sealed class DiscoveryServerProvider : IDomainResourcesDataProvider, IDisposable
    {
        private static readonly TimeSpan SaveInterval = TimeSpan.FromSeconds(5);

        private readonly ILogger<DiscoveryServerProvider> _logger;
        private readonly IDomainResourcesStorage _storage;
        private readonly string _computerName;
        private readonly object _locker = new object();
        /// <summary>
        /// One entry per service type, created on demand by GetEntry. Entries are never removed,
        /// and deleted services stay in them with IsDeleted set.
        /// </summary>
        private readonly Dictionary<ServiceType, ServiceConnectionInfo> _services = new Dictionary<ServiceType, ServiceConnectionInfo>();
        /// <summary>
        /// Holds at most one subscriber per DbSubscriber id, because UpdateSubscriptions removes
        /// any earlier one before adding.
        /// </summary>
        private readonly List<ServiceInfo> _subscribers = new List<ServiceInfo>();
        /// <summary>
        /// Set by Upsert and cleared when a snapshot is taken. A failed save sets it again so that
        /// a later pass retries.
        /// </summary>
        private bool _changed;
        /// <summary>
        /// Null until Init runs, in which case Dispose skips the wait and only saves.
        /// </summary>
        private Task _saveLoop;

        public DiscoveryServerProvider(ILogger<DiscoveryServerProvider> logger, IDomainResourcesStorage storage, string computerName)
        {
            _logger = logger;
            _storage = storage;
            _computerName = computerName;
        }

        /// <summary>
        /// Loads the stored services and subscribers and saves changes until the token is
        /// cancelled.
        /// </summary>
        public void Init(CancellationToken cancellationToken)
        {
            // Blocks on the storage's tasks before the lock is taken. A null result counts as
            // nothing stored.
            var services = _storage.LoadServices().GetAwaiter().GetResult() ?? new List<ServiceConnectionInfo>();
            var subscribers = _storage.LoadSubscriberData().GetAwaiter().GetResult() ?? new List<ServiceInfo>();
            lock (_locker)
            {
                foreach (var sci in services)
                {
                    var entry = GetEntry(sci.ServiceType);
                    foreach (var service in sci.Services)
                    {
                        // Without this stamp a missing time would count as MinValue in GetServices
                        // and fail its strictly-greater test against any filter time.
                        service.LastUpdated ??= DateTimeOffset.UtcNow;
                        // The storage keeps a service's computer by its machine id, which is its
                        // host name when the publisher gave no id.
                        service.Host ??= service.MachineId;
                        // Stored as loaded: Upsert would stamp every stored service with the load time.
                        entry.Services.Add(Copy(service));
                        // Runs once per loaded service, so a type with at least one service gets a
                        // current tag, while an empty type keeps -1 from GetEntry.
                        entry.InvalidationTag = DateTime.UtcNow.Ticks;
                    }
                }
                _subscribers.AddRange(subscribers);
                // Loading marks nothing dirty, since the storage already holds exactly these
                // services.
                _changed = false;
            }
            _logger?.LogInformation($"Discovery server provider of [{_computerName}] loaded {services.Sum(s => s.Services.Count)} services");

            // The token is checked before each wait. A cancelled Delay ends the loop without a
            // final save; Dispose makes that save.
            _saveLoop = Task.Run(async () =>
            {
                while (!cancellationToken.IsCancellationRequested)
                {
                    try
                    {
                        await Task.Delay(SaveInterval, cancellationToken);
                    }
                    catch (OperationCanceledException)
                    {
                        break;
                    }
                    // SaveIfChanged catches storage failures itself, so one failed save does not
                    // end the loop.
                    await SaveIfChanged();
                }
            });
        }

        public Task<GetServicesResponse> GetServices(GetServicesRequest request, CancellationToken cancellationToken = default)
        {
            var response = new GetServicesResponse();
            lock (_locker)
            {
                // With no filters, one filter per known type is built with only the type set, so
                // every stored type is returned unpaged.
                var filters = request?.FilterParameters?.Any() == true
                    ? request.FilterParameters
                    : _services.Keys.Select(t => new DomainFetchPagingRequest { ServiceType = t }).ToList();
                foreach (var filter in filters)
                {
                    // An unknown type gives an empty result with tag -1 rather than an error.
                    // TryGetValue does not create an entry here.
                    _services.TryGetValue(filter.ServiceType, out var entry);
                    var all = entry?.Services ?? new List<ServiceInfo>();
                    // Deleted services appear only when the request asks for them. Only services
                    // updated strictly after the filter's LastUpdate match.
                    var matching = all.Where(s => (request?.IncludeDeletedEntries == true || !s.IsDeleted) && (s.LastUpdated ?? DateTimeOffset.MinValue) > filter.LastUpdate).ToList();
                    // Paging needs both index and size. For example, index 2 and size 10 skip 20
                    // matches and take up to 10; with 25 matches, HasNextPage tests 25 > 30 and is
                    // false.
                    var page = filter.PageIndex != null && filter.PageSize != null
                        ? matching.Skip(filter.PageIndex.Value * filter.PageSize.Value).Take(filter.PageSize.Value)
                        : matching;
                    // Services are handed out as copies, not the stored objects. The tag and
                    // OldestRecordTime describe the whole entry, while TotalRecordsCount counts
                    // matches before paging.
                    response.Services.Add(new ServiceConnectionInfoPaged
                    {
                        ServiceType = filter.ServiceType,
                        Services = page.Select(Copy).ToList(),
                        InvalidationTag = entry?.InvalidationTag ?? -1,
                        OldestRecordTime = all.Any() ? all.Min(s => s.LastUpdated ?? DateTimeOffset.MinValue) : DateTimeOffset.MinValue,
                        TotalRecordsCount = matching.Count,
                        CurrentPage = filter.PageIndex.GetValueOrDefault(),
                        HasNextPage = filter.PageIndex != null && filter.PageSize != null && matching.Count > filter.PageSize * (filter.PageIndex + 1)
                    });
                }
            }
            return Task.FromResult(response);
        }

        /// <summary>
        /// Upsert with isDeleted false means that publishing a deleted id again brings it back.
        /// </summary>
        public Task<PublishResponse> Publish(PublishRequest request, CancellationToken cancellationToken = default) =>
            Change(request.ServiceConnectionInfos, (entry, service) => Upsert(entry, service, false));

        public Task<PublishResponse> Unpublish(PublishRequest request, CancellationToken cancellationToken = default) =>
            Change(request.ServiceConnectionInfos, (entry, service) =>
            {
                // The match is by id, and the stored service, not the request's, is marked
                // deleted, so its stored address and data are kept. An unknown id throws, and
                // Change turns that into a failed status for its type.
                var existing = entry.Services.FirstOrDefault(s => s.GetServiceId(entry.ServiceType) == service.GetServiceId(entry.ServiceType));
                if (existing == null)
                {
                    throw new InvalidOperationException($"Service [{service.Name}] is not published");
                }
                Upsert(entry, existing, true);
            });

        /// <summary>
        /// On the domain controller (IsDomainServerSideSync) the proxy's services of its region's
        /// members replace those stored; a member's service that the proxy no longer has is marked
        /// deleted. On a proxy the domain controller's services replace all but those of the
        /// region's members and of this computer, which the proxy itself keeps.
        /// </summary>
        public Task<PublishResponse> SyncServices(SyncServicesRequest request, CancellationToken cancellationToken = default)
        {
            // Names compare case-insensitively. On a proxy this computer counts as a member, so
            // the controller's copy never overwrites the proxy's own services.
            var members = new HashSet<string>(request.Members ?? new List<string>(), StringComparer.OrdinalIgnoreCase);
            if (!request.IsDomainServerSideSync && !string.IsNullOrEmpty(_computerName))
            {
                members.Add(_computerName);
            }
            bool IsMemberService(ServiceInfo s) => s.Host != null && members.Contains(s.Host);
            // The domain controller takes the members' services; a proxy takes all others.
            bool IsSynced(ServiceInfo s) => request.IsDomainServerSideSync == IsMemberService(s);

            // Each incoming service keeps its own deleted flag. Upsert's equality check makes a
            // repeated, unchanged sync a no-op. The two phases take the lock separately.
            var response = Change(request.Services ?? new List<ServiceConnectionInfo>(), (entry, service) =>
            {
                if (IsSynced(service))
                {
                    Upsert(entry, service, service.IsDeleted);
                }
            });

            lock (_locker)
            {
                foreach (var sci in request.Services ?? new List<ServiceConnectionInfo>())
                {
                    var entry = GetEntry(sci.ServiceType);
                    var ids = new HashSet<string>(sci.Services.Select(s => s.GetServiceId(sci.ServiceType)));
                    // Only types present in the request are checked, so a type that is not sent is
                    // left alone. ToList is needed because Upsert replaces items of the list being
                    // filtered.
                    foreach (var missing in entry.Services.Where(s => !s.IsDeleted && IsSynced(s) && !ids.Contains(s.GetServiceId(sci.ServiceType))).ToList())
                    {
                        Upsert(entry, missing, true);
                    }
                }
            }
            // The response reports only the upsert phase, not the deletions made after it.
            return response;
        }

        public async Task UpdateSubscriptions(SubscribeRequest request, CancellationToken cancellationToken = default)
        {
            List<ServiceInfo> subscribers;
            lock (_locker)
            {
                foreach (var subscriber in request?.Services ?? new List<ServiceInfo>())
                {
                    // A subscriber replaces any earlier one with the same DbSubscriber id.
                    _subscribers.RemoveAll(s => s.GetServiceId(ServiceType.DbSubscriber) == subscriber.GetServiceId(ServiceType.DbSubscriber));
                    _subscribers.Add(Copy(subscriber));
                }
                // The whole list is copied under the lock and saved after it is released.
                // Subscriber changes do not set _changed, and a storage failure here reaches the
                // caller.
                subscribers = _subscribers.ToList();
            }
            await _storage.SaveSubscriberData(subscribers);
        }

        public void Dispose()
        {
            try
            {
                // The loop ends only when Init's token is cancelled, so without cancellation this
                // wait times out after ten seconds. The final save then writes whatever is still
                // dirty.
                _saveLoop?.Wait(TimeSpan.FromSeconds(10));
                SaveIfChanged().GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                _logger?.LogWarning(ex, "Saving the services failed");
            }
            (_storage as IDisposable)?.Dispose();
        }

        /// <summary>
        /// A field-by-field copy in which ServiceData is assigned as it is.
        /// </summary>
        private static ServiceInfo Copy(ServiceInfo s) => new ServiceInfo
        {
            Name = s.Name,
            Address = s.Address,
            ServiceData = s.ServiceData,
            MachineId = s.MachineId,
            Host = s.Host,
            UriHost = s.UriHost,
            InternalComputerId = s.InternalComputerId,
            IsDeleted = s.IsDeleted,
            LastUpdated = s.LastUpdated
        };

        /// <summary>
        /// Every type in the request gets a status, even when its service list is null. An
        /// exception marks only that type's status as failed and keeps the last exception, and the
        /// type's other services are still processed.
        /// </summary>
        private Task<PublishResponse> Change(IEnumerable<ServiceConnectionInfo> serviceConnectionInfos, Action<ServiceConnectionInfo, ServiceInfo> change)
        {
            var response = new PublishResponse();
            lock (_locker)
            {
                foreach (var sci in serviceConnectionInfos ?? new List<ServiceConnectionInfo>())
                {
                    var status = new PublishStatus { ServiceType = sci.ServiceType, IsSuccessful = true };
                    var entry = GetEntry(sci.ServiceType);
                    foreach (var service in sci.Services ?? new List<ServiceInfo>())
                    {
                        try
                        {
                            change(entry, service);
                        }
                        catch (Exception ex)
                        {
                            status.IsSuccessful = false;
                            status.Exception = ex;
                        }
                    }
                    response.PublishStatuses.Add(status);
                }
            }
            return Task.FromResult(response);
        }

        private ServiceConnectionInfo GetEntry(ServiceType serviceType)
        {
            if (!_services.TryGetValue(serviceType, out var entry))
            {
                // A new entry starts with tag -1, the same value GetServices reports for a type
                // that was never stored.
                entry = new ServiceConnectionInfo(serviceType) { InvalidationTag = -1 };
                _services[serviceType] = entry;
            }
            return entry;
        }

        /// <summary>
        /// Stores the service under its id, replacing the one stored, unless nothing changed.
        /// </summary>
        private void Upsert(ServiceConnectionInfo entry, ServiceInfo service, bool isDeleted)
        {
            var id = service.GetServiceId(entry.ServiceType);
            var index = entry.Services.FindIndex(s => s.GetServiceId(entry.ServiceType) == id);
            var existing = index >= 0 ? entry.Services[index] : null;
            // Only the deleted flag, address, data, host and machine id are compared. A service
            // that differs only in other fields counts as unchanged and is not restamped, so
            // LastUpdated and the tag move only when one of these changes.
            if (existing != null && existing.IsDeleted == isDeleted && existing.Address == service.Address &&
                existing.ServiceData == service.ServiceData && existing.Host == service.Host && existing.MachineId == service.MachineId)
            {
                return;
            }

            // The stored object is a fresh copy stamped now, so later changes to the caller's
            // object do not reach the registry.
            var stored = Copy(service);
            stored.IsDeleted = isDeleted;
            stored.LastUpdated = DateTimeOffset.UtcNow;
            if (existing != null)
            {
                entry.Services[index] = stored;
            }
            else
            {
                entry.Services.Add(stored);
            }
            // The current UTC ticks make the tag change with each stored change of the type.
            entry.InvalidationTag = DateTime.UtcNow.Ticks;
            _changed = true;
        }

        private async Task SaveIfChanged()
        {
            List<ServiceConnectionInfo> snapshot;
            lock (_locker)
            {
                if (!_changed)
                {
                    return;
                }
                // Copies are taken under the lock so that the write works on a stable snapshot
                // while publishes continue.
                snapshot = _services.Values.Select(e => new ServiceConnectionInfo(e.ServiceType, e.Services.Select(Copy).ToList())
                {
                    InvalidationTag = e.InvalidationTag,
                    OldestRecordTime = e.OldestRecordTime
                }).ToList();
                // The flag is cleared before the write, so a change made during the save sets it
                // again and is saved on the next pass.
                _changed = false;
            }
            try
            {
                await _storage.SaveServices(snapshot);
            }
            catch (Exception ex)
            {
                _logger?.LogWarning(ex, "Saving the services failed");
                lock (_locker)
                {
                    // Raising the flag again makes the loop or Dispose retry with the state
                    // current at that time.
                    _changed = true;
                }
            }
        }
    }
}
