namespace Brimerel.LegacyMSDriver.Communication
{
    /// <summary>None drives the VI; Read simulates it and copies the simulation file as the raw file.</summary>
    public enum SimulationMode
    {
        None = 0,
        Read = 1,
    }
}
