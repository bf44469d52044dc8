using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Enums;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Integration
{
    /// <summary>
    /// Describes the element used to specify the grouping and sorting of rows in a use case table.
    /// </summary>
    public interface IColumnReportTableGroupingOptions : IReportTableGroupingOptions
    {
        /// <summary>
        /// Gets or sets the channel name that should be used as sorting source. Can be a
        /// regular expression or an ImportantLabel
        /// </summary>
        string SortChannel { get; set; }
    }
}
