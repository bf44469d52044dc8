using Brimerel.Luna.ReportLayout.Interfaces.Model.SheetObjects;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.TableColumnDefinitions
{
    /// <summary>
    /// Describes the definition of an integration table column.
    /// </summary>
    public interface IIntegrationReportTableColumnDefinition : IReportTableColumnDefinition
    {
        /// <summary>
        /// Gets or sets a formula used to match the columns channel with the data's result.
        /// </summary>
        string InvariantChannelFormula { get; set; }
    }
}
