using Brimerel.Luna.ReportLayout.Interfaces.Model.SheetObjects;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.TableColumnDefinitions
{
    /// <summary>
    /// Describes the definition of a consolidated table column.
    /// </summary>
    public interface IConsolidatedReportTableColumnDefinition : IIntegrationReportTableColumnDefinition
    {
        /// <summary>
        /// Gets or sets a formula used to match the columns data with an injection in consolidate mode.
        /// </summary>
        string InvariantInjectionFormula { get; set; }

        /// <summary>
        /// Get/set if the column should be used for the first injection matching criteria including
        /// all descendant injections only or also the descendants of the descendant injections.
        /// </summary>
        bool OnlyForFistInjection { get; set; }
    }
}
