using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Enums;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.DataAuditTrail
{
    /// <summary>
    /// Describes the element used to specify for the sorting options of a datatrail report table.
    /// </summary>
    public interface IDataAuditTrailSortingOptions
    {
        /// <summary>
        /// Specify if and how the entries of table should be sorted by date time column.
        /// </summary>
        string SortByTime { get; set; }
    }
}
