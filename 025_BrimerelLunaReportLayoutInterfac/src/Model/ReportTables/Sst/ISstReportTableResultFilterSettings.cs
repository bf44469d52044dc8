// ReSharper disable once CheckNamespace
namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Sst
{
    /// <summary>
    /// Describes the element used to specify whether or not to include rows with detailed SST information
    /// (like individual rule evaluations) in an SST report table.
    /// </summary>
    public interface ISstReportTableResultFilterSettings
    {
        /// <summary>
        /// Get/set whether to include not executed tests or not.
        /// </summary>
        bool IncludeNotExecutedTests { get; set; }

        /// <summary>
        /// Get/set whether to include rows with detailed SST information or not.
        /// </summary>
        bool IncludeDetailedResults { get; set; }
    }
}
