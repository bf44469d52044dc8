// Stand-in for the host system's DDK V1 driver configuration base (Brimerel.bey.CommonDDK.V1): the settings every driver configuration has.
using System;

namespace Brimerel.bey.CommonDDK.V1
{
    public enum DriverMode
    {
        Device,
    }

    [Serializable]
    public partial class DriverConfigurationBase
    {
        public string DeviceName { get; set; }

        public DriverMode Mode { get; set; }
    }
}
