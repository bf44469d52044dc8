using System;

namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Enums
{
    /// <summary>
    /// Specifies the additional header rows used in a peak table.
    /// </summary>
    [Flags]
    public enum AdditionalHeaderRows
    {
        /// <summary>
        /// No additional header row.
        /// </summary>
        None = 0,

        /// <summary>
        /// Injection values.
        /// </summary>
        Injection = 1,

        /// <summary>
        /// Channel names.
        /// </summary>
        Channel = 2,

        /// <summary>
        /// Component names.
        /// </summary>
        Component = 4,

        /// <summary>
        /// This constant can be used to represent future columns which have been introduced after this
        /// version has been written.
        /// </summary>
        UnknownEnumValue = 1 << 15,
    }
}
