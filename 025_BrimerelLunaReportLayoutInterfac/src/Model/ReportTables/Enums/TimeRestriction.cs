namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Enums
{
    /// <summary>
    /// Specifies time restriction for a table.
    /// </summary>
    public enum TimeRestriction
    {
        /// <summary>
        /// Time is not restricted.
        /// </summary>
        Unlimited = 0,

        /// <summary>
        /// Recent time period.
        /// </summary>
        Recent = 1,

        /// <summary>
        /// Fixed time period.
        /// </summary>
        Fixed = 2,
    }
}
