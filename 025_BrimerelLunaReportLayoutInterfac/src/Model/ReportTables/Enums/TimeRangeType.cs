namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Enums
{
    /// <summary>
    /// Specifies the range unit of a relative time range.
    /// </summary>
    public enum TimeRangeType
    {
        /// <summary>
        /// Time range in days.
        /// </summary>
        Days = 0,

        /// <summary>
        /// Time range in weeks.
        /// </summary>
        Weeks = 1,

        /// <summary>
        /// Time range in months.
        /// </summary>
        Months = 2,

        /// <summary>
        /// Time range in years.
        /// </summary>
        Years = 3,

        /// <summary>
        /// This constant can be used to represent future types which have been introduced after this
        /// version has been written.
        /// </summary>
        UnknownEnumValue = 4,
    }
}
