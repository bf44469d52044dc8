using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Enums;

// ReSharper disable once CheckNamespace
namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Sst
{
    /// <summary>
    /// Describes the element used to specify the grouping of rows in the SST report table.
    /// </summary>
    public interface ISstReportTableGroupingOptions
    {
        /// <summary>
        /// Get/set how the rows in the report table are grouped.
        /// </summary>
        SstGrouping SstGrouping { get; set; }
    }
}
