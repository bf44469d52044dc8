using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Enums;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.DataAuditTrail
{
    /// <summary>
    /// Describes the element used to specify for the display and refresh link resolution the additional table settings.
    /// </summary>
    public interface IDataAuditTrailReportTableProperties
    {
        /// <summary>
        /// Specify the filter settings.
        /// </summary>
        IDataAuditTrailFilterSettings DataAuditTrailFilterSettings { get; }

        /// <summary>
        /// Specify the sorting options.
        /// </summary>
        IDataAuditTrailSortingOptions DataAuditTrailSortingOptions { get; }
    }
}
