/*
 * Stores discovery log messages and regions in a database and reads them back as paged results.
 * Message writes go in batches: a failing batch is halved and retried for up to seven failing
 * rounds, and whatever is left is written one row at a time with insert-or-replace. Region linking
 * reads regions and their member computers from a second database file, stamps each region's id
 * onto matching log messages, and stores each region row. Reads hand a result type and a source
 * table or view type to the base class's FetchItems.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Brimerel.Chromeleon.Discovery.Common;
using Brimerel.Chromeleon.Discovery.Data.DiscoveryLogger;
using Brimerel.Chromeleon.Discovery.Data.Entities;
using Brimerel.Chromeleon.Discovery.Data.Shared;
using Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Common;
using Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Tables.DiscoveryLogger;
using Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Views.DiscoveryLogger;

namespace Brimerel.Chromeleon.Discovery.Data.SQLiteProvider
{
    public sealed class DiscoveryLoggerDataProvider : DataProviderBase, IDiscoveryLoggerDataProvider
    {
        public DiscoveryLoggerDataProvider(string connectionString, ILogger<DiscoveryLoggerDataProvider> logger, bool reuseConnection = false) : base(connectionString, logger, reuseConnection, "DiscoveryLogger", new DiscoveryLoggerMapperProfile())
        {
        }

        /// <summary>
        /// IsSuccessful and FailedEntities change only if batches reach the row-by-row fallback;
        /// otherwise the result stays successful with an empty failure list.
        /// </summary>
        public async Task<BulkWriteOperationResult<DiscoveryLogMessage>> AddLogMessages(ICollection<DiscoveryLogMessage> messages, CancellationToken cancellationToken = default(CancellationToken))
        {
            var mappedMessages = messages.Select(m => _mapper.Map<LogMessageTable>(m)).ToList();
            // Holds the halves of batches that failed in the current round; they become the next
            // round's batches.
            var reprocessGroup = new List<List<LogMessageTable>>();
            var entitiesGroup = new List<List<LogMessageTable>>() { mappedMessages };
            var result = new BulkWriteOperationResult<DiscoveryLogMessage> { FailedEntities = new List<IEntity>(), IsSuccessful = true };
            var retry = 0;
            // Rounds go on while batches remain, and retry counts rounds with at least one
            // failure. Example: 100 always-failing messages become batches of 50, then 25, then 13
            // and 12, and so on, until the seventh failing round ends the loop.
            while (retry < 7 && entitiesGroup.Any())
            {
                var reprocess = false;
                foreach (var entities in entitiesGroup)
                {
                    // Keys that occur more than once in this batch; entries with a null key are
                    // ignored here.
                    var duplicateKeys = entities.Where(e => e?.Key != null).GroupBy(m => m.Key).Where(g => g.Count() > 1);
                    var cleanEntities = entities;
                    try
                    {
                        if (duplicateKeys.Any())
                        {
                            // Keeps the first entry of each repeated key and drops every other
                            // entry whose key matches it ignoring case. While any key repeats,
                            // entries with a null key are left out of the batch too.
                            var duplicateEntities = duplicateKeys.Select(dg => dg.First()).ToArray();
                            cleanEntities = entities.Where(e => e.Key != null && !duplicateEntities.Any(d => d.Key.Equals(e.Key, StringComparison.OrdinalIgnoreCase))).ToList();
                            cleanEntities.AddRange(duplicateEntities);
                        }
                        await Connection.InsertAllAsync(cleanEntities, true);
                    }
                    catch (Exception)
                    {
                        // With a single entry, half is 0, so the next round gets an empty list
                        // plus the same entry again.
                        var half = cleanEntities.Count / 2;
                        reprocessGroup.Add(cleanEntities.Take(half).ToList());
                        reprocessGroup.Add(cleanEntities.Skip(half).ToList());
                        // Only the first failure in a round raises retry, so many failing batches
                        // in one round still count once.
                        retry = reprocess ? retry : retry + 1;
                        reprocess = true;
                    }
                    // Clearing is harmless to the retry halves because they were copied with
                    // ToList; without duplicates, cleanEntities and entities are the same list.
                    entities.Clear();
                    cleanEntities.Clear();
                }

                // ToList makes a new list, so clearing reprocessGroup next does not empty the
                // batches for the next round.
                entitiesGroup = reprocessGroup.ToList();
                reprocessGroup.Clear();
            }

            // Batches left after seven failing rounds are flattened and written singly; only
            // FailedEntities and IsSuccessful from that pass are carried over.
            if (entitiesGroup.Any())
            {
                var results = await AddLogMessagesSingle(entitiesGroup.SelectMany(m => m).ToArray(), cancellationToken);
                result.FailedEntities = results.FailedEntities;
                result.IsSuccessful = results.IsSuccessful;
            }

            return result;
        }

        public async Task<FetchPagedResult<DiscoveryLogAnalyzedMessage>> GetAnalyzedLogMessages(GetAnalyzedMessagesRequest request, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The analyzed-messages request is mapped into a generic paging request before the
            // read from ComputersHostsView.
            var fetchRequest = _mapper.Map<FetchPagingRequest<FetchFilterParameter>>(request);
            return await FetchItems<DiscoveryLogAnalyzedMessage, ComputersHostsView>(fetchRequest, null, cancellationToken);
        }

        public async Task<FetchPagedResult<LogComputer>> GetComputers(FetchPagingRequest<FetchFilterParameter> fetchRequest, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await FetchItems<LogComputer, ComputerView>(fetchRequest, null, cancellationToken);
        }

        public async Task<FetchPagedResult<DiscoveryLogMessage>> GetLogMessages(FetchPagingRequest<FetchFilterParameter> fetchRequest, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await FetchItems<DiscoveryLogMessage, LogMessageTable>(fetchRequest, null, cancellationToken);
        }

        public async Task<FetchPagedResult<LogRegion>> GetRegions(FetchPagingRequest<FetchFilterParameter> fetchRequest, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await FetchItems<LogRegion, LogRegionTable>(fetchRequest, null, cancellationToken);
        }

        public async Task<BulkWriteOperationResult<LogRegion>> LinkRegionsAndMessages(LinkRegionsAndMessagesRequest request, CancellationToken cancellationToken = default(CancellationToken))
        {

            var result = new BulkWriteOperationResult<LogRegion> { FailedEntities = new List<IEntity>() };

            // File.Exists returns false for a null path, so a missing request or file links
            // nothing.
            if (System.IO.File.Exists(request?.RegionDbPath))
            {
                // The region file gets its own provider with a null logger, and both fetches use a
                // default paging request.
                var regionProvider = new RegionalProxyDataProvider(request.RegionDbPath, Microsoft.Extensions.Logging.Abstractions.NullLogger<RegionalProxyDataProvider>.Instance);
                var fetchRegionsResult = await regionProvider.GetRegions(new FetchPagingRequest<FetchFilterParameter>(), cancellationToken);
                var fetchRegionMembersResult = await regionProvider.GetRegionMembers(new FetchPagingRequest<FetchFilterParameter>(), cancellationToken);
                var isSuccessful = true;
                var exception = (Exception)null;

                if (fetchRegionsResult?.Items?.Any() == true)
                {
                    // Pairs each region with a flag marking whether its row has been written here.
                    var regions = fetchRegionsResult.Items.ToDictionary(k => k.Id, v => (false, v));

                    var groupRegions = fetchRegionMembersResult.Items.GroupBy(m => m.RegionId);
                    foreach (var groupRegion in groupRegions)
                    {
                        try
                        {
                            // One LIKE test per member computer: region 5 with members A and B
                            // gives "UPDATE LogMessage SET RegionId = ? WHERE ComputerId LIKE ? OR
                            // ComputerId LIKE ?" with parameters [5, A, B], the region id first to
                            // fill SET.
                            var filters = string.Join(" OR ", groupRegion.Select(rg => "ComputerId LIKE ?"));
                            var parameters = new object[] { groupRegion.Key }.Concat(groupRegion.Select(rg => (object)rg.ComputerId)).ToArray();
                            var reprocess = $"UPDATE LogMessage SET RegionId = ? WHERE {filters}";

                            await Connection.ExecuteAsync(reprocess, parameters);

                            // Throws KeyNotFoundException when members name a region absent from
                            // the region list, which the catch records as a failed group. The
                            // UPDATE has already run, so messages stay relinked if this part
                            // fails.
                            var (Existed, Region) = regions[groupRegion.Key];
                            if (!Existed)
                            {
                                var mappedRegion = new LogRegionTable
                                {
                                    Id = ConvertHelper.GetIntFromString(Region.Id),
                                    Description = Region.Description,
                                    Name = Region.Name
                                };
                                await Connection.InsertOrReplaceAsync(mappedRegion);
                                regions[groupRegion.Key] = (true, Region);
                            }   
                        }
                        catch (Exception e)
                        {
                            // Only the group's first member is recorded as failed; exception keeps
                            // the last error seen, and the loop moves on to the next region.
                            result.FailedEntities.Add(groupRegion.First());
                            isSuccessful = false;
                            exception = e;
                            _logger.LogWarning(e, $"Error occurred linking region [{groupRegion.Key}] members");
                        }
                    }
                }
                result.IsSuccessful = isSuccessful;
                // ErrorType is set even when every group succeeded; Error is then null.
                result.ErrorType = OperationResultErrorType.UnknowError;
                result.Error = exception?.Message;
            }

            return result;
        }

        private async Task<BulkWriteOperationResult<DiscoveryLogMessage>> AddLogMessagesSingle(ICollection<LogMessageTable> messages, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Any row that throws flips IsSuccessful and is mapped back to a DiscoveryLogMessage
            // for FailedEntities.
            var result = new BulkWriteOperationResult<DiscoveryLogMessage>() { FailedEntities = new List<IEntity>(), IsSuccessful = true };
            var errors = new List<string>();
            foreach (var message in messages)
            {
                try
                {
                    await Connection.InsertOrReplaceAsync(message);
                }
                catch (Exception e)
                {
                    result.FailedEntities.Add(_mapper.Map<DiscoveryLogMessage>(message));
                    result.IsSuccessful = false;
                    errors.Add($"Message [{message.Message}] cannot be added. {e.Message}");
                }
            }
            // Error is an empty string when every row was written.
            result.Error = string.Join(", ", errors);

            return result;
        }
    }
}
