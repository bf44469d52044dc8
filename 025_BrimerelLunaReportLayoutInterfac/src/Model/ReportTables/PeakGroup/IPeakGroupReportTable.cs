using Brimerel.Luna.ReportLayout.Interfaces.Extensions;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.PeakGroup
{
    /// <summary>
    /// Describes a report table in which all results and groups of a channel are displayed independently of
    /// the injection.
    /// </summary>
    public interface IPeakGroupReportTable : IChromeleonReportTable
    {
        /// <summary>
        /// Get the properties of this instance.
        /// </summary>
        IPeakGroupReportTableProperties Properties { get; }
    }
}
