using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Enums;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Integration
{
    /// <summary>
    /// Describes the element used to specify the additional table settings for integration tables.
    /// </summary>
    public interface IIntegrationReportTableProperties : ISmartLinkReportTableProperties
    {
        /// <summary>
        /// Get/set the peak groups of the table.
        /// </summary>
        IPeakFilterSettings PeakFilterSettings { get; set; }

        /// <summary>
        /// Specifies which additional header rows should be displayed.
        /// </summary>
        AdditionalHeaderRows VisibleAdditionalHeaderRows { get; set; }

        /// <summary>
        /// Specifies the grouping of rows of the table.
        /// </summary>
        IColumnReportTableGroupingOptions GroupingOptions { get; set; }

        /// <summary>
        /// Gets or sets the channel selection options
        /// </summary>
        IReportTableChannelSelectionOptions ChannelSelectionOptions { get; set; }
    }
}
