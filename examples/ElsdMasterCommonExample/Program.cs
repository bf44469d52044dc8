// Shows the ELSD driver's default configuration and the choice lists a configuration dialog offers.
using System;
using LorraTix.ELSD.Master.Common;

class Program
{
    static void Main()
    {
        // The values printed are whatever a newly constructed DriverConfigurationMaster holds.
        var config = new DriverConfigurationMaster();
        Console.WriteLine("Device {0}, mode {1}, model {2}, pressure unit {3}",
            config.DeviceName, config.Mode, config.ModelNo, config.PressureUnit);
        Console.WriteLine("Channels: {0}, {1}, {2}", config.SignalChannelName, config.PressureChannelName, config.DtTemperatureChannelName);
        // Models are listed by the names of the DetectorType enum, while pressure units come from
        // the supported list.
        Console.WriteLine("Models: " + string.Join(", ", LorraTixDeviceEnums.EnumToStringArray<DetectorType>()));
        Console.WriteLine("Pressure units: " + string.Join(", ", LorraTixDeviceEnums.SupportedPressureUnits));
        // {1:X2} prints the command's number as at least two upper-case hex digits; for example,
        // 10 prints as 0A.
        Console.WriteLine("Command {0} = 0x{1:X2}", Commands.ControlBeeper, (int)Commands.ControlBeeper);
    }
}
