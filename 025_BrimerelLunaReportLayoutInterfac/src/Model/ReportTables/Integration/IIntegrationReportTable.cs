using Brimerel.Luna.ReportLayout.Interfaces.Extensions;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Integration
{
    /// <summary>
    /// Describes a report table in which the results of an integration are displayed.
    /// </summary>
    public interface IIntegrationReportTable : IChromeleonReportTable
    {
        /// <summary>
        /// Get the properties of this instance.
        /// </summary>
        IIntegrationReportTableProperties Properties { get; }
    }
}
