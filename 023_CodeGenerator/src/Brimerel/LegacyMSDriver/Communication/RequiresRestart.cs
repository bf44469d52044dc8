namespace Brimerel.LegacyMSDriver.Communication
{
    /// <summary>
    /// Values rise with the scope of the restart, from none, through the controller processes, to
    /// the whole computer. The value is returned through SetConfiguration.
    /// </summary>
    public enum RequiresRestart
    {
        /// <summary>
        /// The configuration was saved and no restart is required
        /// </summary>
        RequiresRestart_None = 0,

        /// <summary>
        /// A restart is required of the instrument controller - all processes running on the local 
        /// machine must be killed and restarted
        /// </summary>
        RequiresRestart_InstrumentController = 1,


        /// <summary>
        /// A restart is required of the computer on which the device controller lives
        /// </summary>
        RequiresRestart_Computer = 2
    }
}
