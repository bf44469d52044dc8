namespace Brimerel.LegacyMSDriver
{
    /// <summary>Where a command stands in the communication queue.</summary>
    public enum CommandState
    {
        INITIALIZED,
        QUEUED,
        EXCECUTED,
        ABORTED,
    }
}
