using Brimerel.Luna.ReportLayout.Interfaces.Model.SheetObjects;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.TableColumnDefinitions
{
    /// <summary>
    /// Describes the definition of a summary table column.
    /// </summary>
    // ReSharper disable once InconsistentNaming
    public interface ISummaryReportTableColumnDefinition : IReportTableColumnDefinition
    {
        /// <summary>
        /// Gets or sets a formula used to match the columns channel with the data's result.
        /// </summary>
        string InvariantChannelFormula { get; set; }

        /// <summary>
        /// Gets or sets a formula that yields the columns component.
        /// </summary>
        string InvariantComponentFormula { get; set; }

        /// <summary>
        /// Gets or sets an optionally fixed column component.
        /// </summary>
        string FixedColumnComponent { get; set; }
    }
}
