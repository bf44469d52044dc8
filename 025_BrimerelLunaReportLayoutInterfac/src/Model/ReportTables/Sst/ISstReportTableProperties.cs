using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Enums;

// ReSharper disable once CheckNamespace
namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Sst
{
    /// <summary>
    /// Describes the element used to specify the additional settings for an SST table.
    /// </summary>
    public interface ISstReportTableProperties
    {
        /// <summary>
        /// Gets the filter settings used when determining which test cases are included in the report table.
        /// </summary>
        ISstReportTableCaseFilterSettings SstCaseFilterSettings { get; }

        /// <summary>
        /// Gets the filter settings used when determining which results and details are included in the
        /// report table.
        /// </summary>
        ISstReportTableResultFilterSettings SstResultFilterSettings { get; }

        /// <summary>
        /// Gets the grouping options for rows in the SST report table.
        /// </summary>
        ISstReportTableGroupingOptions GroupingOptions { get; set; }
    }
}
