using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Integration;
using Brimerel.Luna.ReportLayout.Interfaces.Extensions;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Consolidated
{
    /// <summary>
    /// Describes a report table in which consolidated results are displayed.
    /// </summary>
    public interface IConsolidatedReportTable : IIntegrationReportTable
    {
        /// <summary>
        /// Get the properties of this instance.
        /// </summary>
        IConsolidatedReportTableProperties Properties { get; }
    }
}
