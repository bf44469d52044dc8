using Brimerel.Luna.ReportLayout.Interfaces.Extensions;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.AuditTrail
{
    /// <summary>
    /// Describes the report table that contains the audit trail.
    /// </summary>
    public interface IAuditTrailReportTable : IChromeleonReportTable
    {
        /// <summary>
        /// Get the properties of this instance.
        /// </summary>
        IAuditTrailReportTableProperties Properties { get; }
    }
}
