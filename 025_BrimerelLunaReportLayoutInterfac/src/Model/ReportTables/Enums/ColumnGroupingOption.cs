using System;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Enums
{
    /// <summary>
    /// Specifies the grouping options of a peak table.
    /// </summary>
    [Flags]
    public enum ColumnGroupingOption
    {
        /// <summary>
        /// Grouped by channel.
        /// </summary>
        Channel = 0,

        /// <summary>
        /// Grouped by report variable.
        /// </summary>
        ReportVariable = 1,

        /// <summary>
        /// This constant can be used to represent future Options which have been introduced after this
        /// version has been written.
        /// </summary>
        UnknownEnumValue = 1 << 15,
    }
}
