using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Integration;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Consolidated
{
    /// <summary>
    /// Describes the element used to specify the additional table settings for consolidated tables.
    /// </summary>
    public interface IConsolidatedReportTableProperties : IIntegrationReportTableProperties
    {
        /// <summary>
        /// Gets the injection filter settings for this table.
        /// </summary>
        IInjectionFilterSettings InjectionFilterSettings { get; set; }
    }
}
