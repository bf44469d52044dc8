using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Enums;

// ReSharper disable once CheckNamespace
namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Sst
{
    /// <summary>
    /// Describes the element used to specify the filter settings used when determining the test cases to be
    /// displayed in the SST report table.
    /// </summary>
    public interface ISstReportTableCaseFilterSettings
    {
        /// <summary>
        /// Get/set which types of cases (ST commands) should be included in the report table.
        /// </summary>
        CaseTypesToShowEnum CaseTypesToShow { get; set; }
    }
}
