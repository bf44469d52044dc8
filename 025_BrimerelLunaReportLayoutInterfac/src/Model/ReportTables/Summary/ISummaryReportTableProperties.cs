using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Enums;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Summary
{
    /// <summary>
    /// Describes the element used to specify the additional table settings for summary tables.
    /// </summary>
    public interface ISummaryReportTableProperties : ISmartLinkReportTableProperties
    {
        /// <summary>
        /// Get the filter settings used when determining which data is included in the report table.
        /// </summary>
        IInjectionFilterSettings FilterSettings { get; }

        /// <summary>
        /// Specifies which additional header rows should be displayed.
        /// </summary>
        AdditionalHeaderRows VisibleAdditionalHeaderRows { get; set; }
        
        /// <summary>
        /// Specifies the grouping of rows of the table.
        /// </summary>
        ISummaryReportTableGroupingOptions GroupingOptions { get; }
    }
}
