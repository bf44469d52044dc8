namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Summary
{
    /// <summary>
    /// Describes the data of a column in a summary result table.
    /// </summary>
    // ReSharper disable once InconsistentNaming
    public interface ISummaryReportTableColumnData : IReportTableColumnData
    {
        /// <summary>
        /// Get/set a formula used to match the columns channel with the data's result.
        /// </summary>
        string InvariantChannelFormula { get; set; }

        /// <summary>
        /// Get/set a formula used to match the columns component with the data's result.
        /// </summary>
        string InvariantComponentFormula { get; set; }

        /// <summary>
        /// Gets/sets an optionally fixed column component.
        /// </summary>
        string FixedColumnComponent { get; set; }
    }
}
