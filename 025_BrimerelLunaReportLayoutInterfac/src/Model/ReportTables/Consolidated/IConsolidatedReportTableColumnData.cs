using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Integration;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Consolidated
{
    /// <summary>
    /// Describes the data of a column in an consolidated result table.
    /// </summary>
    public interface IConsolidatedReportTableColumnData : IIntegrationReportTableColumnData
    {
        /// <summary>
        /// Get/set a formula used to match the columns data with an injection in consolidate mode.
        /// </summary>
        string InvariantInjectionFormula { get; set; }

        /// <summary>
        /// Get/set if the column should be used for the first injection matching criteria including
        /// all descendant injections only or also the descendants of the descendant injections.
        /// </summary>
        bool OnlyForFirstInjection { get; set; }
    }
}
