using System;
using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Enums;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.DataAuditTrail
{
    /// <summary>
    /// Describes the element used to specify the filter settings of a data audit trail report table.
    /// </summary>
    public interface IDataAuditTrailFilterSettings
    {
        /// <summary>
        /// Get/set the trail source type.
        /// </summary>
        DataSourceType SourceType { get; set; }

        /// <summary>
        /// Get/set the time restriction type of the trail.
        /// </summary>
        TimeRestriction TimeRestriction { get; set; }

        /// <summary>
        /// Get/set the range type of the time restriction.
        /// </summary>
        TimeRangeType TimeRangeType { get; set; }

        /// <summary>
        /// Get/set the value of a relative time range (counted from now).
        /// </summary>
        int TimeValue { get; set; }

        /// <summary>
        /// Gets/set the start time of a fixed time range.
        /// </summary>
        DateTime TimeFrom { get; set; }

        /// <summary>
        /// Gets/set the end time of a fixed time range.
        /// </summary>
        DateTime TimeTo { get; set; }
    }
}
