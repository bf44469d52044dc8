using System;

namespace Brimerel.LegacyMSDriver.VIDriverProperties
{
    /// <summary>
    /// Specifies enumerated values that define the different data-types supported by the VI
    /// </summary>
     public enum Type
    {
        /// <summary>
        /// Specifies enumerated values that provide a string
        /// </summary>
        String = 0,
        /// <summary>
        /// Specifies enumerated values that provide a double
        /// </summary>
        Double = 1,
        /// <summary>
        /// Specifies enumerated values that provide an Int32
        /// </summary>
        Int32 = 2,
        /// <summary>
        /// Specifies enumerated values that provide a boolean
        /// </summary>
        Boolean = 3,
    }
}
