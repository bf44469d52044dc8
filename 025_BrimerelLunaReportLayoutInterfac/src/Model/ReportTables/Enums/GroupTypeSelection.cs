namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Enums
{
    /// <summary>
    /// Specifies the selection filter for the group type.
    /// </summary>
    public enum GroupTypeSelection
    {
        /// <summary>
        /// All groups from all types are used.
        /// </summary>
        AllGroups = 0,

        /// <summary>
        /// Only timed integration groups are used.
        /// </summary>
        TimedGroups = 1,

        /// <summary>
        /// Only named groups are used.
        /// </summary>
        NamedGroups = 2,

        /// <summary>
        /// This constant can be used to represent future options which have been introduced after this
        /// version has been written.
        /// </summary>
        UnknownEnumValue = 0x7FFFFFFF,
    }
}
