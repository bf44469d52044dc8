using Brimerel.Luna.ReportLayout.Interfaces.Extensions;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.DataAuditTrail
{
    /// <summary>
    /// Describes the report table that contains the audit trail.
    /// </summary>
    public interface IDataAuditTrailReportTable : IChromeleonReportTable
    {
        /// <summary>
        /// Get the properties of this instance.
        /// </summary>
        IDataAuditTrailReportTableProperties Properties { get; }
    }
}
