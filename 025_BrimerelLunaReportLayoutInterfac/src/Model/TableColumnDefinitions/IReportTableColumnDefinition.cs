using Brimerel.Luna.ReportLayout.Interfaces.Model.SheetObjects;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.TableColumnDefinitions
{
    /// <summary>
    /// Describes the definition of a report table column.
    /// </summary>
    // ReSharper disable once InconsistentNaming
    public interface IReportTableColumnDefinition : ITableColumnDefinitionExtension
    {
        /// <summary>
        /// Gets or sets a formula that yields the columns data.
        /// </summary>
        string InvariantDataFormula { get; set; }

        /// <summary>
        /// Gets or sets a formula that yields the displayed column's header.
        /// </summary>
        string InvariantHeaderFormula { get; set; }

        /// <summary>
        /// Gets or sets a formula that yields the columns unit.
        /// </summary>
        string InvariantUnitFormula { get; set; }
        
        /// <summary>
        /// Gets or sets a formula that yields the columns number format.
        /// </summary>
        string InvariantNumberFormat { get; set; }

        /// <summary>
        /// Gets or sets an optionally fixed column channel.
        /// </summary>
        string FixedColumnChannel { get; set; }
    }
}
