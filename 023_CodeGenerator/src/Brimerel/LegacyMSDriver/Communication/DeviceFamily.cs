namespace Brimerel.LegacyMSDriver.Communication
{
    /// <summary>The instrument family that the VI reports for InformationType.DeviceFamily.</summary>
    public enum DeviceFamily
    {
        Unknown = 0,
        IonTrap = 1,
        TripleQuadrupole = 2,
        SingleQuadrupole = 3,
        TimeOfFlight = 4,
    }
}
