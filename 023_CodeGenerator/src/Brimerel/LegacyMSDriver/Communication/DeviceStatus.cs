/*
 * Gives each device state a fixed integer code from -2 through 16, so a numeric status value can
 * be cast to a named state.
 */
namespace Brimerel.LegacyMSDriver.Communication
{
    public enum DeviceStatus
    {
        Undefined = -2,
        NotInstantiated = -1,
        Initializing = 0,
        ReadyToDownload = 1,
        Downloading = 2,
        PreparingForRun = 3,
        ReadyForRun = 4,
        WaitingForContactClosure = 5,
        Running = 6,
        PostRun = 7,
        Error = 8,
        Busy = 9,
        NotConnected = 10,
        Standby = 11,
        Off = 12,
        ServerFailed = 13,
        LampWarmup = 14,
        NotReady = 15,
        DirectControl = 16,
    }
}
