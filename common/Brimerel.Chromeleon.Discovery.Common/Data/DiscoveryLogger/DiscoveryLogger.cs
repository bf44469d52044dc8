using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Brimerel.Chromeleon.Discovery.Common.Logging;
using Brimerel.Chromeleon.Discovery.Data.Shared;

namespace Brimerel.Chromeleon.Discovery.Data.DiscoveryLogger
{
    /// <summary>
    /// Store of detailed discovery log messages gathered from the computers, for analysis.
    /// </summary>
    public interface IDiscoveryLoggerDataProvider
    {
        Task<BulkWriteOperationResult<DiscoveryLogMessage>> AddLogMessages(ICollection<DiscoveryLogMessage> messages, CancellationToken cancellationToken = default);

        Task<FetchPagedResult<DiscoveryLogAnalyzedMessage>> GetAnalyzedLogMessages(GetAnalyzedMessagesRequest request, CancellationToken cancellationToken = default);

        Task<FetchPagedResult<LogComputer>> GetComputers(FetchPagingRequest<FetchFilterParameter> fetchRequest, CancellationToken cancellationToken = default);

        Task<FetchPagedResult<DiscoveryLogMessage>> GetLogMessages(FetchPagingRequest<FetchFilterParameter> fetchRequest, CancellationToken cancellationToken = default);

        Task<FetchPagedResult<LogRegion>> GetRegions(FetchPagingRequest<FetchFilterParameter> fetchRequest, CancellationToken cancellationToken = default);

        Task<BulkWriteOperationResult<LogRegion>> LinkRegionsAndMessages(LinkRegionsAndMessagesRequest request, CancellationToken cancellationToken = default);
    }

    /// <summary>
    /// One detailed discovery log entry of one computer.
    /// </summary>
    public class DiscoveryLogMessage : IEntity
    {
        public string ComputerId { get; set; }

        public string ComputerName { get; set; }

        public string Host { get; set; }

        /// <summary>
        /// Id of the service that the entry is about.
        /// </summary>
        public string Id { get; set; }

        public string Level { get; set; }

        public LogAction LogAction { get; set; }

        public string Message { get; set; }

        /// <summary>
        /// UTC.
        /// </summary>
        public DateTime MessageDateTime { get; set; }

        public string ProcessId { get; set; }

        public string Type { get; set; }

        public string User { get; set; }

        public string RegionId { get; set; }

        public override string ToString() => $"{ComputerName} {MessageDateTime:o} {LogAction} {Id}";
    }

    /// <summary>
    /// A source message paired with the message that shows its effect on another computer.
    /// </summary>
    public class DiscoveryLogAnalyzedMessage : IEntity
    {
        public string SourceComputerId { get; set; }

        public string SourceComputerName { get; set; }

        public string SourceMessage { get; set; }

        public string SourceMessageKey { get; set; }

        public DateTime SourceMessageDateTime { get; set; }

        public string SourceRegionId { get; set; }

        public string TargetComputerId { get; set; }

        public string TargetComputerName { get; set; }

        public string TargetMessage { get; set; }

        public string TargetMessageId { get; set; }

        public string TargetMessageKey { get; set; }

        public DateTime TargetMessageDateTime { get; set; }

        public string TargetRegionId { get; set; }

        public string Type { get; set; }

        /// <summary>
        /// From the source message to the target message.
        /// </summary>
        public double PropagationTimeMilliseconds { get; set; }
    }

    public class LogComputer : IEntity
    {
        public string ComputerId { get; set; }

        public string ComputerName { get; set; }
    }

    public class LogRegion : IEntity
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }
    }

    /// <summary>
    /// Which pairs of messages to analyze: the actions on both sides, and optionally the
    /// computers, regions, time window and type; sorted by propagation time.
    /// </summary>
    public class GetAnalyzedMessagesRequest
    {
        public string SourceComputerId { get; set; }

        public string SourceComputerName { get; set; }

        public string SourceRegionId { get; set; }

        public LogAction SourceActionType { get; set; }

        public string TargetComputerId { get; set; }

        public string TargetComputerName { get; set; }

        public string TargetRegionId { get; set; }

        public LogAction TargetActionType { get; set; }

        public DateTime? MessageDateTimeStart { get; set; }

        public DateTime? MessageDateTimeEnd { get; set; }

        public string Type { get; set; }

        public bool IsPropagationTimeDescending { get; set; }

        public int? PageIndex { get; set; }

        public int? PageSize { get; set; }
    }

    /// <summary>
    /// Links the stored messages to the regions of a regions database.
    /// </summary>
    public class LinkRegionsAndMessagesRequest
    {
        public string RegionDbPath { get; set; }
    }
}
