using Brimerel.Luna.ReportLayout.Interfaces.Extensions;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Sst
{
    /// <summary>
    /// Describes the report table that contains the results of a system suitability test.
    /// </summary>
    public interface ISstReportTableBase : IChromeleonReportTable
    {
        /// <summary>
        /// Get the properties of this instance.
        /// </summary>
        ISstReportTableProperties Properties { get; }
    }
}
