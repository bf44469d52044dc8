/*
 * SQLite storage for regions, their members and proxy computers, and for the client settings
 * record. Client computers check in through GetMemberConfiguration, which upserts their computer
 * and alias rows and then builds a RegionConfiguration from their member row and the region's
 * proxy view. AddOrUpdateRegion finds the proxy computer by alias or id and validates it. It then
 * writes the region row, clears old proxy flags and stores the new proxy member row, all in one
 * transaction. Member additions and deletions are grouped by region and collect per-member
 * failures into a bulk result instead of throwing. All calls share the base class's Connection and
 * _mapper, and region and member writes notify listeners only after their writes finish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Brimerel.Chromeleon.Discovery.Data.Entities;
using Brimerel.Chromeleon.Discovery.Data.Exceptions;
using Brimerel.Chromeleon.Discovery.Data.Interfaces;
using Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Common;
using Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Mappers;
using Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Tables.Regions;
using Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Views.Regions;
using Brimerel.Chromeleon.Discovery.Data.Settings;
using Brimerel.Chromeleon.Discovery.Data.Shared;
using Brimerel.Chromeleon.Discovery.Common;

namespace Brimerel.Chromeleon.Discovery.Data.SQLiteProvider
{
    /// <summary>
    /// Regional proxy SQLite implementation of <see cref="IRegionalProxyDataProvider"/>.
    /// </summary>
    public sealed class RegionalProxyDataProvider : DataProviderBase, IConfigurationDataProvider, IRegionalProxyDataProvider, IDataChangeEventProvider
    {
        public const string ClientSettingTypeMarker = "$ClientMarker$";
        /// <summary>
        /// Setting type name that GetSettings uses by default to find the client settings row.
        /// </summary>
        public const string ClientSettingTypeName = "client";

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="connectionString">database connection string</param>
        /// <param name="logger">logger instance</param>
        /// <param name="reuseConnection">reuse database connection</param>
        public RegionalProxyDataProvider(string connectionString, ILogger<RegionalProxyDataProvider> logger, bool reuseConnection = false)
            : base(connectionString, logger, reuseConnection, "Regions", new RegionsMapperProfile())
        {
        }


        /// <summary>
        /// Adds new region or update existing one.
        /// </summary>
        /// <param name="regionInfo">region info</param>
        /// <param name="domainControllerId">domain controller id</param>
        /// <param name="cancellationToken">cancellation token</param>
        public async Task<RegionInfo> AddOrUpdateRegion(RegionInfo regionInfo, string domainControllerId, CancellationToken cancellationToken = default)
        {
            // The casts assume callers pass a RegionConfiguration. Any other RegionInfo subtype
            // makes them throw InvalidCastException.
            var proxyName = ((RegionConfiguration)regionInfo).ActiveProxyName.GetInvariantValue();
            var proxyId = ((RegionConfiguration)regionInfo).ActiveProxyId.GetInvariantValue();

            // Without a proxy id, the proxy is found by alias name, compared with the invariant
            // form that UpdateComputers stores in Name. With an id, it is found by computer id.
            var computerAlias = string.IsNullOrEmpty(proxyId) ?
                await Connection.Table<ComputerAliasTable>().FirstOrDefaultAsync(c => c.Name == proxyName) :
                await Connection.Table<ComputerAliasTable>().FirstOrDefaultAsync(c => c.ComputerId == proxyId);

            if (computerAlias == null)
            {
                throw new InvalidDataOperationException("Computer name does not exist in database", OperationResultErrorType.DataNotFound);
            }

            // The comparison ignores case, so the domain controller is still rejected when the
            // caller's id differs only in letter case.
            if (computerAlias.ComputerId.Equals(domainControllerId, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidDataOperationException("Chromeleon Domain controller cannot be used as Regional proxy server", OperationResultErrorType.CannotMakeDomainControllerProxyComputer);
            }

            // replace passed in computer name with case sensitive one that comes from the database
            ((RegionConfiguration)regionInfo).ActiveProxyId = computerAlias.ComputerId;
            var regionInfoTable = _mapper.Map<RegionInfoTable>(regionInfo);
            // Throws on an empty name, an unknown region id, or a proxy that is a live member of
            // another region. It may also delete a stale soft-deleted member row for the proxy,
            // and that deletion runs outside the transaction below.
            var existingRegionById = await ValidateRegionOrFetchById(regionInfo);
            // Looked up separately so a name clash with a different region can be detected inside
            // the transaction.
            var existingRegionByName = await Connection.Table<RegionInfoTable>().FirstOrDefaultAsync(r => r.Name == regionInfoTable.Name);

            // Any exception thrown inside this callback rolls back every write in it, so the
            // region row and the proxy rows change together or not at all.
            await Connection.RunInTransactionAsync(connection =>
            {

                // update members list, unset proxy
                // and then set/insert new proxy
                regionInfoTable.LastChange = DateTimeOffset.UtcNow;
                // If no region has this name, an id match means a rename (update) and no id means
                // a new region (insert). If the name is taken, only the same region may update it.
                // Example: creating "North" with no id while "North" exists gives a null
                // existingRegionById, so the ids differ and RegionAlreadyExists is thrown.
                if (existingRegionByName == null)
                {
                    if (existingRegionById != null)
                    {
                        connection.Update(regionInfoTable);
                    }
                    else
                    {
                        connection.Insert(regionInfoTable);
                    }
                }
                else
                {
                    // When existingRegionById is null, the left side is null and never equals an
                    // int id, so a new region can never reuse an existing name.
                    if (existingRegionById?.Id == existingRegionByName.Id)
                    {
                        connection.Update(regionInfoTable);
                    }
                    else
                    {
                        throw new InvalidDataOperationException($"Region name already used [{regionInfo.Name}]", OperationResultErrorType.RegionAlreadyExists);
                    }
                }

                // Old proxy rows of this region are kept as plain members, and only their IsProxy
                // flag is cleared. The row written below then becomes the region's proxy,
                // including when it is the same computer as before.
                var members = connection.Table<RegionMemberTable>().Where(m => m.RegionId == regionInfoTable.Id && m.IsProxy).ToList();
                if (members != null && members.Any())
                {
                    members.ForEach(p => p.IsProxy = false);
                    connection.UpdateAll(members);
                }
                
                // A computer has one member row (ComputerId is unique), so InsertOrReplace turns
                // the proxy's existing row into the proxy row. For a new region this relies on the
                // Insert above having filled in regionInfoTable.Id.
                connection.InsertOrReplace(new RegionMemberTable
                {
                    IsProxy = true,
                    ComputerId = computerAlias.ComputerId,
                    RegionId = regionInfoTable.Id
                });

                ((RegionConfiguration)regionInfo).Id = regionInfoTable.Id.ToString();
            }); // throws otherwise
            // notify for a change
            await NotifyAboutDataChange(new DataChangeRecord
            {
                Message = "Region added",
                ChangeType = DataChangeType.Add
            }, cancellationToken);

            // Returns the caller's object, now carrying the database id and the database form of
            // the proxy id.
            return regionInfo;
        }

        /// <summary>
        /// Adds new members to a region.
        /// </summary>
        /// <remarks>Optimization might be added by selecting all members and region involved
        /// in one query.</remarks>
        /// <param name="regionMembers">region members list</param>
        /// <param name="cancellationToken">cancellation token</param>
        /// <returns>result with error message (if any) and collection of members that failed to get added</returns>
        public async Task<BulkWriteOperationResult<RegionMember>> AddRegionMembers(ICollection<RegionMember> regionMembers, CancellationToken cancellationToken = default)
        {
            // true selects addition, so forceDelete plays no part here.
            var result = await AddOrDeleteMember(regionMembers, true, false, cancellationToken);
            // Notifies only when at least one member succeeded. Example: three members that all
            // fail, including whole groups with a missing region, give 3 < 3, which is false, so
            // no notification is sent.
            if (result.FailedEntities.Count < regionMembers.Count)
            {
                // some members were added, nitify about it
                await NotifyAboutDataChange(new DataChangeRecord
                {
                    Message = "Region members added",
                    ChangeType = DataChangeType.Update
                }, cancellationToken);
            }
            return result;
        }

        /// <summary>
        /// Delete region.
        /// Throws an exception if given region does not exist.
        /// </summary>
        /// <param name="regionId">region id</param>
        /// <param name="forceDelete">delete all members as well</param>
        /// <param name="cancellationToken">cancellation token</param>
        public async Task<ICollection<RegionMember>> DeleteRegion(string regionId, bool forceDelete = false, CancellationToken cancellationToken = default)
        {
            // An id that cannot be parsed becomes int.MinValue. No region row is found for it, so
            // the check below rejects it as invalid.
            var rId = regionId.GetIntFromString(int.MinValue);
            var existingRegion = await Connection.Table<RegionInfoTable>().FirstOrDefaultAsync(r => r.Id == rId);
            // This amounts to an empty id or no region row found.
            if (string.IsNullOrEmpty(regionId) ||
                (!string.IsNullOrEmpty(regionId) && existingRegion == null))
            {
                throw new ArgumentException($"Invalid region id [{regionId}]");
            }

            // Members are read before anything is deleted so they can be returned to the caller
            // afterwards.
            var members = await Connection.Table<RegionMemberView>().Where(r => r.RegionId == existingRegion.Id).ToArrayAsync();
            // Soft-deleted members don't count, so a region whose members are all flagged as
            // deleted can be removed without forceDelete.
            if (members.Any(m => !m.IsDeleted) &&
                !forceDelete)
            {
                throw new InvalidDataOperationException($"Cannot delete region with members, region id [{regionId}]", OperationResultErrorType.CannotDeleteRegionWithMembers);
            }

            await Connection.RunInTransactionAsync(connection =>
            {
                if (forceDelete)
                {
                    // remove region members
                    connection.Table<RegionMemberTable>().Where(r => r.RegionId == existingRegion.Id).Delete();
                }
                // The region row is deleted in the same transaction as its member rows, so a
                // failure restores both.
                connection.Delete(existingRegion);
            }); // throws otherwise
            // notify for a change
            await NotifyAboutDataChange(new DataChangeRecord
            {
                Message = "Region deleted",
                ChangeType = DataChangeType.Delete
            }, cancellationToken);

            // The returned list includes soft-deleted members as well as live ones.
            return members.Select(m => _mapper.Map<RegionMember>(m)).ToArray();
        }

        /// <summary>
        /// Delete members from a region.
        /// </summary>
        /// <remarks>Optimization might be added by selecting all members and region involved
        /// in one query.</remarks>
        /// <param name="regionMembers">region members list</param>
        /// <param name="forceDelete">if force an entity removal (no flag deleted visible), otherwise mark it as deleted</param>
        /// <param name="cancellationToken">cancellation token</param>
        /// <returns>result with error message (if any) and collection of members that failed to get deleted</returns>
        public async Task<BulkWriteOperationResult<RegionMember>> DeleteRegionMembers(ICollection<RegionMember> regionMembers, bool forceDelete = false, CancellationToken cancellationToken = default)
        {
            // false selects deletion. forceDelete chooses a row delete over setting the IsDeleted
            // flag.
            var result = await AddOrDeleteMember(regionMembers, false, forceDelete, cancellationToken);
            if (result.FailedEntities.Count < regionMembers.Count)
            {
                // Unlike the other notifications, this record leaves ChangeType at its default
                // value.
                await NotifyAboutDataChange(new DataChangeRecord
                {
                    Message = "Region members deleted"
                }, cancellationToken);
            }
            return result;
        }

        /// <summary>
        /// Goes through GetMemberConfiguration, so the computer is also registered or refreshed.
        /// RegionConfiguration is null when the computer belongs to no region.
        /// </summary>
        public async Task<ClientConfiguration> GetClientConfiguration(Computer computer, CancellationToken cancellationToken = default)
        {
            var regionConfiguration = await GetMemberConfiguration(computer, cancellationToken);
            (var clientConfig, var _) = await GetSettings();
            var settings = new ClientConfiguration
            {
                RegionConfiguration = regionConfiguration,
                ClientSettings = _mapper.Map<ClientSettings>(clientConfig)
            };
            return settings;
        }

        /// <summary>
        /// Gets paged list of computers
        /// </summary>
        /// <param name="fetchRequest">paging and filtering request</param>
        /// <param name="domainControllerId">domain controller id</param>
        /// <param name="getNotAssignedAsProxy">return only computers not assigned to any region and not having any active members</param>
        /// <param name="cancellationToken">cancellation token</param>
        public async Task<FetchPagedResult<Computer>> GetComputers(FetchPagingRequest<FetchFilterParameter> fetchRequest, string domainControllerId, bool getNotAssignedAsProxy = false, CancellationToken cancellationToken = default)
        {
            // Stays null unless filtering is requested, so FetchItems receives no extra predicate.
            System.Linq.Expressions.Expression<Func<ComputerView, bool>> onlyNotAssigne = null;
            if (getNotAssignedAsProxy)
            {
                // The excluded ids are the domain controller plus every computer flagged as proxy
                // of any region. Example: domain controller "dc1" and proxies "p1" and "p2" leave
                // only the other computers in the page.
                var ids = new List<string>() { domainControllerId.GetInvariantValue() };
                var assignedComputers = await Connection.Table<RegionMemberTable>().Where(rm => rm.IsProxy).ToArrayAsync();
                if (assignedComputers.Any())
                {
                    ids.AddRange(assignedComputers.Select(p => p.ComputerId).ToList());
                }
                onlyNotAssigne = computer => !ids.Contains(computer.Id);
            }

            return await base.FetchItems<Computer, ComputerView>(fetchRequest, onlyNotAssigne, cancellationToken);
        }

        /// <summary>
        /// Called when a client checks in. It records the computer first and then resolves its
        /// region and the proxy it should use.
        /// </summary>
        public async Task<RegionConfiguration> GetMemberConfiguration(Computer computer, CancellationToken cancellationToken = default)
        {
            _logger?.LogDebug("GetMemberConfiguration: " + computer.Id);
            // UpdateComputers logs and swallows its own errors, so the lookup goes on with the
            // invariant id even if that write failed.
            var id = await UpdateComputers(computer);
            RegionConfiguration result = null;
            var member = await Connection.Table<RegionMemberTable>().FirstOrDefaultAsync(m => m.ComputerId == id);
            if (member != null)
            {
                // A soft-deleted member row is removed at the computer's next check-in, and null
                // is returned. This is where a non-forced member deletion is completed.
                if (member.IsDeleted)
                {
                    await Connection.DeleteAsync(member);
                    return result;
                }

                // get proxy
                var proxyView = await Connection.Table<RegionInfoWithProxyView>()
                    .FirstOrDefaultAsync(m => m.Id == member.RegionId);
                // A member whose region has no row in the proxy view makes this throw instead of
                // returning a partial configuration.
                if (proxyView == null)
                {
                    throw new InvalidOperationException(string.Format("Region [{0}] doesn't have proxy server set", member.RegionId));
                }

                result = new RegionConfiguration
                {
                    Id = member.RegionId.ToString(),
                    ActiveProxyId = proxyView.ProxyComputerId,
                    ActiveProxyName = proxyView.ProxyComputerAliases.GetMultiValue(),
                    ProxyPublishingInterval = proxyView.ProxyPublishingSeconds,
                    ProxyPollingInterval = proxyView.ProxyPollingSeconds,
                    NotificationsEnabled = proxyView.NotificationsEnabled,
                    Aliases = proxyView.ProxyComputerAliases.GetMultiValues()
                };

                // The flag is written only when it changes, so repeated check-ins don't update the
                // row again.
                if (!member.IsConnected)
                {
                    member.IsConnected = true;
                    await Connection.UpdateAsync(member);
                }
            }

            return result;
        }

        /// <summary>
        /// Gets paged list of region members
        /// </summary>
        /// <param name="fetchRequest">paging and filtering request</param>
        /// <param name="cancellationToken">cancellation token</param>
        public async Task<FetchPagedResult<RegionMember>> GetRegionMembers(FetchPagingRequest<FetchFilterParameter> fetchRequest, CancellationToken cancellationToken = default)
        {
            // No extra predicate is passed, so only the request's own paging and filtering apply.
            var result = await base.FetchItems<RegionMember, RegionMemberView>(fetchRequest, null, cancellationToken);
            return result;
        }

        /// <summary>
        /// Gets paged list of regions
        /// </summary>
        /// <param name="fetchRequest">paging and filtering request</param>
        /// <param name="cancellationToken">cancellation token</param>
        public async Task<FetchPagedResult<RegionInfo>> GetRegions(FetchPagingRequest<FetchFilterParameter> fetchRequest, CancellationToken cancellationToken = default)
        {
            (var query, var totalResults) = await GetFilterQuery<RegionInfoWithProxyView>(fetchRequest, null);
            // The total count comes from GetFilterQuery, and only this query's rows are enriched
            // below.
            var regions = await query.ToListAsync();

            // Anonymous records keep the view fields that the mapped RegionInfo needs set
            // afterwards through the RegionConfiguration cast.
            var regionRecords = regions.Select(r => new {
                regionInfo = _mapper.Map<RegionInfo>(r),
                regionId = r.Id,
                aliases = r.ProxyComputerAliases,
                version = r.Version,
                proxyId = r.ProxyComputerId
            }).ToList();

            // A member counts as active if its LastUpdate falls within the last 30 minutes.
            // Example: at 12:00 UTC the cutoff is 11:30.
            var lastUpdate = DateTimeOffset.UtcNow.AddMinutes(-30); // buffer because of the client hearbeat/update interval
            foreach (var regionRecord in regionRecords)
            {

                ((RegionConfiguration)regionRecord.regionInfo).ActiveProxyId = regionRecord.proxyId;
                ((RegionConfiguration)regionRecord.regionInfo).ActiveProxyName = regionRecord.aliases.GetMultiValue();
                // Two count queries run for each region on the page, so the cost grows with page
                // size.
                regionRecord.regionInfo.NumberOfMembers =
                    await Connection.Table<RegionMemberView>().CountAsync(r => r.RegionId == regionRecord.regionId);
                regionRecord.regionInfo.NumberOfActiveMembers =
                    await Connection.Table<RegionMemberView>().CountAsync(r => r.RegionId == regionRecord.regionId && r.LastUpdate >= lastUpdate);
                regionRecord.regionInfo.ProxyVersion = regionRecord.version;
                ((RegionConfiguration)regionRecord.regionInfo).Aliases = regionRecord.aliases.GetMultiValues();
            }

            // CurrentPage falls back to 0 when the request has no PageIndex.
            var result = new FetchPagedResult<RegionInfo>
            {
                Items = regionRecords.Select(r => r.regionInfo).ToArray(),
                TotalRecordsCount = totalResults,
                CurrentPage = fetchRequest.PageIndex.GetValueOrDefault(),
                HasNextPage = HasNextPage(fetchRequest, totalResults)
            };

            return result;
        }

        /// <summary>
        /// Un-registers a remote computer.
        /// </summary>
        /// <param name="computerToUnregister">computer to un-register</param>
        /// <param name="cancellationToken">cancellation token</param>
        public async Task UnregisterComputer(Computer computerToUnregister, CancellationToken cancellationToken = default)
        {
            // The invariant id is used for every lookup, matching the form UpdateComputers stores.
            var id = computerToUnregister.Id.GetInvariantValue();
            var member = await Connection.Table<RegionMemberView>()
                .FirstOrDefaultAsync(c => c.ComputerId == id);

            if (member != null)
            {
                // Removes the member row outright, and DeleteRegionMembers sends the change
                // notification. If the computer is a region's proxy, the bulk result fails with
                // CannotMakeProxy and this throws before the aliases or computer row are touched.
                var result = await DeleteRegionMembers(new RegionMember[]
                {
                    new RegionMember { ComputerId = id, RegionId = member.RegionId.ToString()}
                }, true, cancellationToken);

                if (!result.IsSuccessful)
                {
                    throw new InvalidDataOperationException(result.Error, result.ErrorType);
                }
            }

            // delete aliases
            var aliases = await Connection.Table<ComputerAliasTable>().Where(a => a.ComputerId == id).ToArrayAsync();
            // Aliases are deleted one at a time by key, outside any transaction, so a failure
            // partway leaves the remaining aliases and the computer row in place.
            if (aliases.Any())
            {
                foreach (var alias in aliases)
                {
                    await Connection.DeleteAsync<ComputerAliasTable>(alias.Id);
                }
            }

            // delete computer
            await Connection.DeleteAsync<ComputerTable>(id);
        }

        /// <summary>
        /// Hook override that seeds the default client settings record when it is missing.
        /// </summary>
        protected override async Task AfterInit()
        {
            await InsertInitialConfig().ConfigureAwait(false);
        }

        /// <summary>
        /// Shared by AddRegionMembers and DeleteRegionMembers. Members are grouped by their region
        /// id string and each is handled separately, so one failure doesn't stop the rest.
        /// </summary>
        private async Task<BulkWriteOperationResult<RegionMember>> AddOrDeleteMember(ICollection<RegionMember> regionMembers, bool isAddition, bool forceDelete = false, CancellationToken cancellationToken = default)
        {
            var result = new BulkWriteOperationResult<RegionMember> { FailedEntities = new List<IEntity>(), IsSuccessful = true };
            var memberGroups = regionMembers.GroupBy(r => r.RegionId);
            var errors = new List<string>();
            // Loaded once up front. Any computer that is proxy of any region cannot be added to or
            // deleted from a region here.
            var regionalProxies = await Connection.Table<RegionInfoWithProxyView>().Where(rp => rp.ProxyComputerId != null).ToArrayAsync();

            foreach (var memberGroup in memberGroups)
            {
                // validate region
                var id = memberGroup.Key.GetIntFromString(0);
                // If the group's region is not found, every member in the group is marked failed
                // and the result gets ErrorType DataNotFound.
                var region = await Connection.Table<RegionInfoTable>().FirstOrDefaultAsync(r => r.Id == id);
                if (region == null)
                {
                    errors.Add($"Region [{memberGroup.Key}] does not exist");
                    foreach (var failedMember in memberGroup) result.FailedEntities.Add(failedMember);
                    result.IsSuccessful = false;
                    result.ErrorType = OperationResultErrorType.DataNotFound;
                    continue;
                }

                // Tracks whether any member of the group was written, so the region's LastChange
                // is bumped only then.
                var updated = false;
                foreach (var member in memberGroup)
                {
                    try
                    {
                        // get computer id, translate name into id if needed (case sensitive name comes from db as well)
                        var currentComputerId = member.ComputerId;
                        // With no computer id given, the id is resolved from the invariant alias
                        // name and written back onto the caller's member object.
                        if (string.IsNullOrEmpty(currentComputerId))
                        {
                            var invariantName = member.Name.GetInvariantValue();
                            currentComputerId = (await Connection.Table<ComputerAliasTable>().FirstOrDefaultAsync(a => a.Name.Equals(invariantName)))?.ComputerId;
                            member.ComputerId = currentComputerId;
                        }

                        // Example: adding region A's proxy to region B throws CannotMakeProxy
                        // here. The error is recorded as a failure for that member only.
                        if (regionalProxies.Any(rp => rp.ProxyComputerId.Equals(member.ComputerId, StringComparison.OrdinalIgnoreCase)))
                        {
                            throw new InvalidDataOperationException($"Cannot {(isAddition ? "move" : "delete")} a member marked as 'proxy server'", OperationResultErrorType.CannotMakeProxy);
                        }

                        var mapped = _mapper.Map<RegionMemberTable>(member);
                        if (isAddition)
                        {
                            // Insert-or-replace lets the same call either add a new row or
                            // overwrite an existing row with the same key.
                            await Connection.InsertOrReplaceAsync(mapped);
                        }
                        else
                        {
                            // For deletion, the mapped object is replaced by the stored row,
                            // matched on both computer id and region id.
                            mapped = await Connection.Table<RegionMemberTable>().FirstOrDefaultAsync(rm => rm.ComputerId == member.ComputerId && rm.RegionId == id);
                            if (forceDelete)
                            {
                                await Connection.DeleteAsync(mapped);
                            }
                            else
                            {
                                // Soft delete: the row stays, flagged, until the computer's next
                                // GetMemberConfiguration removes it.
                                mapped.IsDeleted = true;
                                await Connection.UpdateAsync(mapped);
                            }
                        }
                        updated = true;
                    }
                    catch (Exception e)
                    {
                        // Each failure adds its own message. ErrorType is not set here, so it
                        // keeps any value set by an earlier group.
                        errors.Add($"Member of region [{memberGroup.Key}] cannot be {(isAddition ? "added" : "deleted")}. {e.Message}");
                        result.FailedEntities.Add(member);
                        result.IsSuccessful = false;
                    }
                }

                if (updated)
                {
                    region.LastChange = DateTime.UtcNow;
                    // The whole region row is written back to store the new LastChange.
                    await Connection.InsertOrReplaceAsync(region);
                }
            }

            // The messages are joined with ", ", which gives an empty string when there were no
            // errors.
            result.Error = string.Join(", ", errors);
            return result;
        }

        /// <summary>
        /// Returns the first settings row for the named type along with the type id. The id is null
        /// when the type does not exist, and the row is null when the type has no settings.
        /// </summary>
        private async Task<(SettingsTable settingsValue, int? settingTypeId)> GetSettings(string settingTypeName = ClientSettingTypeName)
        {
            SettingsTable result = null;
            var settingType = await Connection.Table<SettingTypeTable>().FirstOrDefaultAsync(s => s.Name == settingTypeName).ConfigureAwait(false);
            if (settingType != null)
            {
                result = await Connection.Table<SettingsTable>().FirstOrDefaultAsync(s => s.SettingTypeId == settingType.Id).ConfigureAwait(false);
            }
            return (result, settingType?.Id);
        }

        private async Task InsertInitialConfig()
        {
            (var clientConfig, var clientTypeId) = await GetSettings(ClientSettingTypeName).ConfigureAwait(false);
            // Seeds only when the setting type exists but has no row, so repeated initialization
            // does not overwrite edited settings. Nothing is seeded if the type itself is missing.
            if (clientTypeId.HasValue && clientConfig == null)
            {
                var defaultClientSettings = new ClientSettings()
                {
                    MaxChannelsCount = null,
                    MaxStreamingCallDeadlineSeconds = null,
                    MaxUnaryCallDeadlineSeconds = null,
                    PortNumber = null
                };
                var configRecord = new SettingsTable
                {
                    SettingTypeId = clientTypeId.Value,
                    Version = "1.0.0",
                    Value = JsonConvert.SerializeObject(defaultClientSettings, Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Include }),
                    LastUpdate = DateTime.Now
                };
                await Connection.InsertOrReplaceAsync(configRecord).ConfigureAwait(false);
            }
        }

        private async Task<string> UpdateComputers(Computer computer)
        {
            // computer id -> internal id
            var result = computer.Id.GetInvariantValue();
            try
            {
                await Connection.RunInTransactionAsync(connection =>
                {
                    // The computer row is upserted on every check-in, which refreshes Version and
                    // LastUpdate.
                    connection.InsertOrReplace(new ComputerTable
                    {
                        Id = result,
                        Version = computer.Version,
                        LastUpdate = DateTimeOffset.UtcNow
                    });

                    // An empty name falls back to the id, so every computer gets at least one
                    // alias that lookups by name can find.
                    var computerNameInvariant = !string.IsNullOrEmpty(computer.Name) ? computer.Name.GetInvariantValue() : result;
                    // An alias is inserted only for a new name. Older aliases are kept, so a
                    // computer reported under several names keeps all of them.
                    var existingAlias = connection.Table<ComputerAliasTable>().FirstOrDefault(a => a.ComputerId == result && a.Name.Equals(computerNameInvariant));
                    if (existingAlias == null)
                    {
                        // CaseSensitiveName keeps the caller's spelling, while Name holds the
                        // invariant form used for matching.
                        connection.Insert(new ComputerAliasTable
                        {
                            Id = Guid.NewGuid().ToString(),
                            ComputerId = result,
                            Name = computerNameInvariant,
                            CaseSensitiveName = computer.Name,
                        });
                    }

                });
            }
            catch (Exception e)
            {
                // The error is logged and not rethrown, so the caller still receives the invariant
                // id.
                _logger?.LogError(e, "Error occurred saving commputer data");
            }
            return result;
        }

        /// <summary>
        /// Checks a region write before AddOrUpdateRegion's transaction and returns the existing
        /// region found by id, or null for a new region.
        /// </summary>
        private async Task<RegionInfoTable> ValidateRegionOrFetchById(RegionInfo regionInfo)
        {
            if (string.IsNullOrEmpty(regionInfo.Name))
            {
                throw new ArgumentException("Region name cannot be empty");
            }

            // An id that cannot be parsed becomes int.MinValue. Because the id string is not
            // empty, finding no region with it leads to the DataNotFound error below.
            var regionId = ((RegionConfiguration)regionInfo).Id.GetIntFromString(int.MinValue);
            var existingRegionById = !string.IsNullOrEmpty(((RegionConfiguration)regionInfo).Id) ?
                await Connection.Table<RegionInfoWithProxyView>().FirstOrDefaultAsync(r => r.Id == regionId) :
                null;
            if (!string.IsNullOrEmpty(((RegionConfiguration)regionInfo).Id) && existingRegionById == null)
            {
                throw new InvalidDataOperationException($"Invalid region id [{((RegionConfiguration)regionInfo).Id}]", OperationResultErrorType.DataNotFound);
            }

            // By this point the caller has replaced ActiveProxyId with the computer id from the
            // database, so this finds the proxy's member row.
            var member = await Connection.Table<RegionMemberView>().FirstOrDefaultAsync(m => m.ComputerId == regionInfo.ActiveProxyId);
            if (member != null)
            {
                // A soft-deleted row is removed so the proxy row can be written fresh in the
                // transaction.
                if (member.IsDeleted)
                {
                    // cleanup old deleted member
                    await Connection.Table<RegionMemberTable>().DeleteAsync(m => m.Id == member.Id);
                }
                else if (member.RegionId != existingRegionById?.Id ||
                    string.IsNullOrEmpty(((RegionConfiguration)regionInfo).ActiveProxyId))
                {
                    // Example: proxy p1 is a live member of region 3 and the request updates
                    // region 5. Since 3 ≠ 5, this throws. For a new region, existingRegionById is
                    // null, so any live membership of the proxy throws.
                    throw new InvalidDataOperationException($"Proxy server is either not provided or it is already assigned [{((RegionConfiguration)regionInfo).ActiveProxyName}]", OperationResultErrorType.CannotMakeProxy);
                }
            }

            // Null when the request carries no region id, which AddOrUpdateRegion reads as a new
            // region.
            return existingRegionById;
        }
    }
}
