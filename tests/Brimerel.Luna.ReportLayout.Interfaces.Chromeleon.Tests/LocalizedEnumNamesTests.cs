/*
 * Checks that ToLocalizedString gives the display text of each named AutoRepeatType value, the
 * member name itself for UnknownEnumValue, and the plain number for a value that is outside the
 * enum, such as 42.
 */
using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Common;
using Brimerel.Luna.ReportLayout.Interfaces.Chromeleon.Model.BatchReportSetting.AutoRepeatArea;
using Xunit;

public class LocalizedEnumNamesTests
{
    [Theory]
    [InlineData(AutoRepeatType.DoNotRepeat, "Do not repeat")]
    [InlineData(AutoRepeatType.RepeatChannels, "Repeat channels")]
    [InlineData(AutoRepeatType.RepeatComponents, "Repeat components")]
    [InlineData(AutoRepeatType.RepeatInjections, "Repeat injections")]
    [InlineData(AutoRepeatType.RepeatPeaks, "Repeat peaks")]
    [InlineData(AutoRepeatType.UnknownEnumValue, "UnknownEnumValue")]
    [InlineData((AutoRepeatType)42, "42")]
    public void ToLocalizedString(AutoRepeatType value, string expected)
    {
        Assert.Equal(expected, value.ToLocalizedString());
    }
}
