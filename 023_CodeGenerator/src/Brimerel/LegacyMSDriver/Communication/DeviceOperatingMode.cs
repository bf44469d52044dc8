namespace Brimerel.LegacyMSDriver.Communication
{
    /// <summary>The operating modes of the instrument; the values are those of the OperatingMode property.</summary>
    public enum DeviceOperatingMode
    {
        Off = 0,
        On = 1,
        Standby = 2,
    }
}
