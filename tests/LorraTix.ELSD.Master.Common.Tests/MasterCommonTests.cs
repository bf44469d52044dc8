/*
 * Checks the master driver configuration's default values and the enum helpers: DetectorType
 * descriptions come back in value order, a non-enum type argument is refused, and the pressure
 * unit list is a new array on each read.
 */
using System;
using LorraTix.ELSD.Master.Common;
using Brimerel.bey.CommonDDK.V1;
using Xunit;

public class MasterCommonTests
{
    [Fact]
    public void ConfigurationDefaults()
    {
        var c = new DriverConfigurationMaster();
        Assert.Equal("ELSD", c.DeviceName);
        Assert.Equal(DriverMode.Device, c.Mode);
        Assert.Equal("SignalChannel", c.SignalChannelName);
        Assert.Equal("ScTempChannel", c.ScTemperatureChannelName);
        // The default pressure unit is the first supported unit, so reordering that list changes
        // this default.
        Assert.Equal(LorraTixDeviceEnums.SupportedPressureUnits[0], c.PressureUnit);
        Assert.Equal(DetectorType.OneThousandThreeUndred, c.ModelNo);
        Assert.Equal(string.Empty, c.ComPort);
        Assert.Null(c.SelectedSimulationFile);
    }

    [Fact]
    public void EnumToStringArrayGivesDescriptionsInValueOrder()
    {
        Assert.Equal(new[] { "1300/1400", "2300" }, LorraTixDeviceEnums.EnumToStringArray<DetectorType>());
    }

    [Fact]
    public void EnumToStringArrayRejectsNonEnum()
    {
        Assert.Throws<ArgumentException>(() => LorraTixDeviceEnums.EnumToStringArray<int>());
    }

    [Fact]
    public void SupportedPressureUnitsAreFreshPsiMpaBar()
    {
        var units = LorraTixDeviceEnums.SupportedPressureUnits;
        Assert.Equal(new[] { "psi", "MPa", "bar" }, units);
        // Writing into the returned array must not reach the next read, which holds only if each
        // get builds a new array.
        units[0] = "x";
        Assert.Equal("psi", LorraTixDeviceEnums.SupportedPressureUnits[0]);
    }
}
