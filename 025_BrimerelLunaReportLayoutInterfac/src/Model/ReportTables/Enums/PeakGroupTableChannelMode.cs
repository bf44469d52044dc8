namespace Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.ReportTables.Enums
{
    /// <summary>
    /// Describes a channel setup mode for a peak group table.
    /// </summary>
    public enum PeakGroupTableChannelMode
    {
        /// <summary>
        /// All channels
        /// </summary>
        AllChannels = 0,

        /// <summary>
        /// Fixed channel
        /// </summary>
        FixedChannel = 1,

        /// <summary>
        /// Selected channel
        /// </summary>
        SelectedChannel = 2,
    }
}
