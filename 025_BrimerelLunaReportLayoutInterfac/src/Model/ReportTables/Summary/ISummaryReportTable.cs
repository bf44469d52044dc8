using Brimerel.Luna.ReportLayout.Interfaces.Extensions;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Summary
{
    /// <summary>
    /// Describes a report table in which the results of an execution of a method are displayed.
    /// </summary>
    public interface ISummaryReportTable : IChromeleonReportTable
    {
        /// <summary>
        /// Get the properties of this instance.
        /// </summary>
        ISummaryReportTableProperties Properties { get; }
    }
}
