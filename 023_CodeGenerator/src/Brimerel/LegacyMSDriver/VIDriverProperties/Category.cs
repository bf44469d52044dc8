namespace Brimerel.LegacyMSDriver.VIDriverProperties
{
    /// <summary>
    /// Specifies enumerated values that define attributes about the category of the property
    /// </summary>
    public enum Category
    {
        /// <summary>
        /// Specifies enumerated values that apply to all types of devices.
        /// </summary>
        Global = -2,
        /// <summary>
        /// Specifies enumerated values that apply to careful categories. The value of the property is defined and then never changed. -1 for Static
        /// The category is basically the old deviceInfo from V2. Category allows us to support something similar to the V2 DeviceType enums if we have to.
        /// </summary>
        Static = -1,
        
        /// <summary>
        /// Specifies enumerated values that change frequently.
        /// </summary>
        Dynamic = 0,
        EventDriven = 1,
        InstrumentHealth = 2,
        Other = 4,
    }
}
