using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Enums;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.PeakGroup
{
    /// <summary>
    /// Describes the element used to specify the additional table settings for a peak group table.
    /// </summary>
    public interface IPeakGroupReportTableProperties
    {
        /// <summary>
        /// Get/set the peak filter.
        /// </summary>
        IPeakGroupFilterSettings PeakFilterSettings { get; set; }

        /// <summary>
        /// Specifies which additional header rows should be displayed.
        /// </summary>
        AdditionalHeaderRows VisibleAdditionalHeaderRows { get; set; }

        /// <summary>
        /// Specifies the grouping of rows of the table.
        /// </summary>
        IPeakGroupReportTableGroupingOptions GroupingOptions { get; set; }
    }
}
