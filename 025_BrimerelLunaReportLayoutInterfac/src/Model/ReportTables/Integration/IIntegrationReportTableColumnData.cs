namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Integration
{
    /// <summary>
    /// Describes the data of a column in an integration result table.
    /// </summary>
    public interface IIntegrationReportTableColumnData : IReportTableColumnData
    {
        /// <summary>
        /// Get/set a formula used to match the columns channel with the data's result.
        /// </summary>
        string InvariantChannelFormula { get; set; }
    }
}
