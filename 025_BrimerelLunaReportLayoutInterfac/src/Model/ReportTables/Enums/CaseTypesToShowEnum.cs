namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Enums
{
    /// <summary>
    /// This type is used to describe which SST cases should be displayed in the report.
    /// </summary>
    public enum CaseTypesToShowEnum
    {
        /// <summary>
        /// Specifies that only SST cases should be dispayed in the report.
        /// </summary>
        SSTCases = 0,

        /// <summary>
        /// Specifies that only unconditional cases should be displayed in the report.
        /// </summary>
        UnconditionalCases = 1,

        /// <summary>
        /// Specifies that all cases should be displayed in the report.
        /// </summary>
        AllCases = 2,

        /// <summary>
        /// This constant can be used to represent future types which have been introduced after this
        /// version has been written.
        /// </summary>
        UnknownEnumValue = 3,
    }
}
