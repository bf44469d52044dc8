using System.Diagnostics.CodeAnalysis;



// ReSharper disable InconsistentNaming



namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Enums
{
    /// <summary>
    /// Specifies the audit level.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1313:ParameterNamesMustBeginWithLowerCaseLetter",
        Justification = "Existig interface.")]
    public enum AuditLevel
    {
        /// <summary>
        /// This constant can be used to represent future Levels which have been introduced after this
        /// version has been written.
        /// </summary>
        UnknownEnumValue = int.MinValue,

        /// <summary>
        /// Debug.
        /// </summary>
        Debug = 0x80 | -0x80,

        /// <summary>
        /// Service.
        /// </summary>
        Service = 0x40 | -0x80,

        /// <summary>
        /// Diagnostics.
        /// </summary>
        Diagnostics = -56,

        /// <summary>
        /// Performance.
        /// </summary>
        Performance = -52,

        /// <summary>
        /// Expert.
        /// </summary>
        Expert = -48,

        /// <summary>
        /// Advanced.
        /// </summary>
        Advanced = -32,

        /// <summary>
        /// Normal.
        /// </summary>
        Normal = 0x00 | -0x10 | 0x00,

        /// <summary>
        /// Message.
        /// </summary>
        Message = 0x00 | 0x00 | 0x00,

        /// <summary>
        /// Warning.
        /// </summary>
        Warning = 0x00 | 0x00 | 0x01,

        /// <summary>
        /// Error.
        /// </summary>
        Error = 0x00 | 0x00 | 0x02,

        /// <summary>
        /// Abort.
        /// </summary>
        Abort = 0x00 | 0x00 | 0x03,
    }
}
