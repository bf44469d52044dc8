namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Enums
{
    /// <summary>
    /// Describes the instance that contains the audit trail to be visualized.
    /// </summary>
    public enum DataSourceType
    {
        /// <summary>
        /// The source of the data is the current sequence.
        /// </summary>
        CurrentSequence = 0,

        /// <summary>
        /// The source of the data is the current injection.
        /// </summary>
        CurrentInjection,

        /// <summary>
        /// The source of the data is the current chromatogram.
        /// </summary>
        CurrentChromatogram,

        /// <summary>
        /// The source of the data is the current report template.
        /// </summary>
        CurrentReportTemplate,

        /// <summary>
        /// The source of the data is the current view settings.
        /// </summary>
        CurrentViewSettings,

        /// <summary>
        /// The source of the data is the current processing method.
        /// </summary>
        CurrentProcessingMethod,

        /// <summary>
        /// The source of the data is the current instrument method.
        /// </summary>
        CurrentInstrumentMethod,

        /// <summary>
        /// This constant can be used to represent future types which have been introduced after this
        /// version has been written.
        /// </summary>
        UnknownEnumValue = 7,
    }
}
