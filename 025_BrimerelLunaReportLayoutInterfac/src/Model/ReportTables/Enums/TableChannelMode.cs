namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Enums
{
    /// <summary>
    /// Describes a channel setup mode for a summary table.
    /// </summary>
    public enum TableChannelMode
    {
        /// <summary>
        /// Single channel mode.
        /// </summary>
        SingleChannel = 0,

        /// <summary>
        /// Multiple channels mode.
        /// </summary>
        MultipleChannels = 1,

        /// <summary>
        /// Multiple detectors mode.
        /// </summary>
        MultipleDetectors = 2,
    }
}
