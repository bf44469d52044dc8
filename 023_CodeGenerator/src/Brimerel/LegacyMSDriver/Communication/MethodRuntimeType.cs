namespace Brimerel.LegacyMSDriver.Communication
{
    /// <summary>Whether the instrument method has a fixed run time.</summary>
    public enum MethodRuntimeType
    {
        Unknown = 0,
        Fixed = 1,
        Variable = 2,
    }
}
