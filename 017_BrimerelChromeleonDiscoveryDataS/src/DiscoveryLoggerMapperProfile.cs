/*
 * Builds a Mapster configuration for the discovery logger's SQLite layer. Log rows and domain log
 * messages map in both directions: timestamps become UTC on the way out, and a hashed key plus a
 * lower-cased host are added on the way in. An analyzed-messages request is turned into a paged
 * fetch request carrying filter and sort parameters over the computers-hosts view. Rows of that
 * view map to analyzed messages that pair a source message with its target. The profile keeps no
 * state, so each call to GetMapperConfig returns an independent configuration.
 */
using Mapster;
using System;
using System.Collections.Generic;
using Brimerel.Chromeleon.Discovery.Common;
using Brimerel.Chromeleon.Discovery.Common.Logging;
using Brimerel.Chromeleon.Discovery.Data.DiscoveryLogger;
using Brimerel.Chromeleon.Discovery.Data.Entities;
using Brimerel.Chromeleon.Discovery.Data.Shared;
using Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Common;
using Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Tables.DiscoveryLogger;
using Brimerel.Chromeleon.Discovery.Data.SQLiteProvider.Views.DiscoveryLogger;

namespace Brimerel.Chromeleon.Discovery.Data.SQLiteProvider
{
    /// <summary>
    /// Exposes its mappings only through IMapperProfile; nothing is registered globally, so callers
    /// must use the configuration that GetMapperConfig returns.
    /// </summary>
    internal class DiscoveryLoggerMapperProfile : IMapperProfile
    {
        /// <summary>
        /// Each call creates a new TypeAdapterConfig, so mappings added to one result never leak
        /// into another. Every NewConfig below covers a different type pair, so their order does
        /// not matter.
        /// </summary>
        public TypeAdapterConfig GetMapperConfig()
        {
            var config = new TypeAdapterConfig();
            // The stored timestamp is converted with UtcDateTime, so messages read back always
            // carry UTC times whatever offset was stored. IgnoreNullValues keeps destination
            // values wherever the source member is null.
            config.NewConfig<LogMessageTable, DiscoveryLogMessage>()
                    .Map(dest => dest.MessageDateTime, src => src.MessageDateTime.UtcDateTime)
                    .IgnoreNullValues(true);

            // The key is Hash32 of the lower-cased concatenation of computer id,
            // millisecond-precision timestamp with offset, log action, host and id. The same
            // message therefore always produces the same key, while a change in any of those parts
            // produces a different one. A null host stays null instead of becoming lower-cased
            // text.
            config.NewConfig<DiscoveryLogMessage, LogMessageTable>()
               .Map(dest => dest.Key, src => $"{src.ComputerId}{src.MessageDateTime:yyyy-MM-ddTHH:mm:ss.fffzzz}{src.LogAction}{src.Host}{src.Id}".ToLower().Hash32())
               .Map(dest => dest.Host, src => src.Host != null ? src.Host.ToLowerInvariant() : null)
               .IgnoreNullValues(true);

            // Filters and sorting are assembled in BeforeMapping. Ignoring FilterParameters stops
            // the automatic member mapping from replacing the list built there.
            config.NewConfig<GetAnalyzedMessagesRequest, FetchPagingRequest<FetchFilterParameter>>()
               .BeforeMapping((src, dest) =>
               {
                   // Optional criteria are added only when set. Strings count as unset when null
                   // or empty, and other values count as unset when null.
                   dest.FilterParameters = new List<FetchFilterParameter>();
                   if (!string.IsNullOrEmpty(src.SourceComputerId))
                   {
                       dest.FilterParameters.Add(new FetchFilterParameter
                       {
                           FilterType = FilterType.Equal,
                           PropertyName = ConvertHelper.GetMemberName((ComputersHostsView t) => t.ComputerId),
                           PropertyValue = src.SourceComputerId
                       });
                   }
                   if (!string.IsNullOrEmpty(src.SourceComputerName))
                   {
                       dest.FilterParameters.Add(new FetchFilterParameter
                       {
                           FilterType = FilterType.Equal,
                           PropertyName = ConvertHelper.GetMemberName((ComputersHostsView t) => t.ComputerName),
                           PropertyValue = src.SourceComputerName
                       });
                   }
                   // Region ids use EqualKeyValue instead of Equal, unlike the other identity
                   // filters.
                   if (src.SourceRegionId != null)
                   {
                       dest.FilterParameters.Add(new FetchFilterParameter
                       {
                           FilterType = FilterType.EqualKeyValue,
                           PropertyName = ConvertHelper.GetMemberName((ComputersHostsView t) => t.RegionId),
                           PropertyValue = src.SourceRegionId
                       });
                   }
                   // The source and target action filters are always added, with their values
                   // rendered to text by interpolation. A request with nothing else set therefore
                   // produces exactly these two filters plus the sort.
                   dest.FilterParameters.Add(new FetchFilterParameter
                   {
                       FilterType = FilterType.Equal,
                       PropertyName = ConvertHelper.GetMemberName((ComputersHostsView t) => t.LogAction),
                       PropertyValue = $"{src.SourceActionType}"
                   });
                   dest.FilterParameters.Add(new FetchFilterParameter
                   {
                       FilterType = FilterType.Equal,
                       PropertyName = ConvertHelper.GetMemberName((ComputersHostsView t) => t.TargetLogAction),
                       PropertyValue = $"{src.TargetActionType}"
                   });
                   if (!string.IsNullOrEmpty(src.TargetComputerId))
                   {
                       dest.FilterParameters.Add(new FetchFilterParameter
                       {
                           FilterType = FilterType.Equal,
                           PropertyName = ConvertHelper.GetMemberName((ComputersHostsView t) => t.TargetComputerId),
                           PropertyValue = src.TargetComputerId
                       });
                   }
                   if (!string.IsNullOrEmpty(src.TargetComputerName))
                   {
                       dest.FilterParameters.Add(new FetchFilterParameter
                       {
                           FilterType = FilterType.Equal,
                           PropertyName = ConvertHelper.GetMemberName((ComputersHostsView t) => t.TargetComputerName),
                           PropertyValue = src.TargetComputerName
                       });
                   }
                   if (src.TargetRegionId != null)
                   {
                       dest.FilterParameters.Add(new FetchFilterParameter
                       {
                           FilterType = FilterType.EqualKeyValue,
                           PropertyName = ConvertHelper.GetMemberName((ComputersHostsView t) => t.TargetRegionId),
                           PropertyValue = src.TargetRegionId
                       });
                   }
                   // The start bound is tested against the source message time, while the end
                   // bound is tested against the target message time. A pair matches only if it
                   // starts at or after the start and finishes at or before the end.
                   if (src.MessageDateTimeStart != null)
                   {
                       dest.FilterParameters.Add(new FetchFilterParameter
                       {
                           FilterType = FilterType.GreaterOrEqual,
                           PropertyName = ConvertHelper.GetMemberName((ComputersHostsView t) => t.MessageDateTime),
                           PropertyValue = ToMessageDateString(src.MessageDateTimeStart.Value)
                       });
                   }
                   if (src.MessageDateTimeEnd != null)
                   {
                       dest.FilterParameters.Add(new FetchFilterParameter
                       {
                           FilterType = FilterType.LessOrEqual,
                           PropertyName = ConvertHelper.GetMemberName((ComputersHostsView t) => t.TargetMessageDateTime),
                           PropertyValue = ToMessageDateString(src.MessageDateTimeEnd.Value)
                       });
                   }
                   // Type is matched exactly and only when given, just like the computer id and
                   // name filters.
                   if (!string.IsNullOrEmpty(src.Type))
                   {
                       dest.FilterParameters.Add(new FetchFilterParameter
                       {
                           FilterType = FilterType.Equal,
                           PropertyName = ConvertHelper.GetMemberName((ComputersHostsView t) => t.Type),
                           PropertyValue = src.Type
                       });
                   }
                   // Only one sort key is set: propagation time at priority 1.
                   // IsPropagationTimeDescending chooses between slowest-first and fastest-first.
                   dest.SortParameters = new[]
                   {
                        new SortingParameter
                        {
                            IsDescending = src.IsPropagationTimeDescending,
                            Priority = 1,
                            PropertyName = ConvertHelper.GetMemberName((ComputersHostsView t) => t.PropagationTime)
                        },
                   };
               })
               .Ignore(dest => dest.FilterParameters)
               .IgnoreNullValues(true);

            // Unprefixed view columns describe the source message and Target-prefixed ones
            // describe the target. Propagation time is reduced to its total milliseconds, so 1.5
            // seconds becomes 1500. Both timestamps are converted to UTC.
            config.NewConfig<ComputersHostsView, DiscoveryLogAnalyzedMessage>()
                .Map(dest => dest.SourceComputerId, src => src.ComputerId)
                .Map(dest => dest.SourceComputerName, src => src.ComputerName)
                .Map(dest => dest.SourceMessage, src => src.Message)
                .Map(dest => dest.SourceMessageKey, src => src.Key)
                .Map(dest => dest.SourceMessageDateTime, src => src.MessageDateTime.UtcDateTime)
                .Map(dest => dest.TargetComputerName, src => src.TargetComputerName)
                .Map(dest => dest.TargetComputerId, src => src.TargetComputerId)
                .Map(dest => dest.TargetMessageKey, src => src.TargetKey)
                .Map(dest => dest.PropagationTimeMilliseconds, src => src.PropagationTime.TotalMilliseconds)
                .Map(dest => dest.TargetMessageId, src => src.TargetId)
                .Map(dest => dest.TargetMessage, src => src.TargetMessage)
                .Map(dest => dest.SourceRegionId, src => src.RegionId)
                .Map(dest => dest.TargetRegionId, src => src.TargetRegionId)
                .Map(dest => dest.TargetMessageDateTime, src => src.TargetMessageDateTime.UtcDateTime);

            return config;
        }

        /// <summary>
        /// Uses the same pattern as the key text. For a DateTime, zzz writes the local machine's
        /// offset, so filter values carry that offset.
        /// </summary>
        private static string ToMessageDateString(DateTime dateTime) => $"{dateTime:yyyy-MM-ddTHH:mm:ss.fffzzz}";
    }
}
