/*
 * Tests PELC200DADConfigParser on a Configuration/Driver document: device and channel names, demo
 * and debug flags, the demo file name and the COM port, together with the defaults used when a
 * setting is absent. Parse wraps a Driver fragment. Channel builds a Channels block holding one
 * channel named SingleChannel plus n, which GetChannelName finds at index n - 1; for example,
 * SingleChannel2 is at index 1.
 */
using System;
using GalleVan.LC200Series.PELC200DADUtils;
using Xunit;

public class PELC200DADConfigParserTests
{
    private static PELC200DADConfigParser Parse(string driver)
    {
        return new PELC200DADConfigParser("<Configuration><Driver>" + driver + "</Driver></Configuration>");
    }

    private static string Channel(int number, string used, string name)
    {
        return "<Channels><Channel name=\"SingleChannel" + number + "\"><Parameter name=\"Used\">" + used
            + "</Parameter><Parameter name=\"Device Name\">" + name + "</Parameter></Channel></Channels>";
    }

    [Fact]
    public void ReadsTheDriverSettings()
    {
        var parser = Parse(
            "<Parameter name=\"Demo Mode\">1</Parameter><Parameter name=\"Demo Filename\">Demo7</Parameter>"
            + "<Parameter name=\"Debug Mode\">True</Parameter><Communication><Parameter name=\"Port\">COM4</Parameter></Communication>"
            + "<Device name=\"DAD\"><Parameter name=\"Device Name\">UV_VIS</Parameter></Device>"
            + Channel(2, "true", "UV_2"));

        Assert.Equal("UV_VIS", parser.GetDeviceName("DAD"));
        // No SingleChannel1 element exists, so index 0 has no name.
        Assert.Null(parser.GetChannelName(0));
        Assert.Equal("UV_2", parser.GetChannelName(1));
        Assert.True(parser.IsDemoMode());
        Assert.False(parser.IsDemoWriteMode());
        Assert.True(parser.IsDebugMode());
        Assert.Equal("Demo7", parser.DemoFileName());
        Assert.Equal("COM4", parser.GetCOMPortName());
    }

    [Fact]
    public void MissingSettingsFallBackToTheDefaults()
    {
        var parser = Parse("");

        Assert.Equal("UV_Detector", parser.GetDeviceName("UV Detector"));
        Assert.False(parser.IsDemoMode());
        Assert.False(parser.IsDebugMode());
        Assert.Equal("Demo", parser.DemoFileName());
        Assert.Equal("COM1", parser.GetCOMPortName());
    }

    [Fact]
    public void ADuplicatedParameterCountsAsMissing()
    {
        // Two Port parameters count as none, so the default COM1 is returned.
        var parser = Parse("<Communication><Parameter name=\"Port\">COM2</Parameter><Parameter name=\"Port\">COM3</Parameter></Communication>");

        Assert.Equal("COM1", parser.GetCOMPortName());
    }

    [Theory]
    [InlineData("2", false, true)]
    [InlineData("0", false, false)]
    [InlineData("12", false, false)]
    public void DemoModeIsOneDigit(string mode, bool read, bool write)
    {
        var parser = Parse("<Parameter name=\"Demo Mode\">" + mode + "</Parameter>");

        Assert.Equal(read, parser.IsDemoMode());
        Assert.Equal(write, parser.IsDemoWriteMode());
    }

    [Fact]
    public void ChannelsOutsideTheRangeOrWithoutANameHaveNoName()
    {
        // An empty Device Name gives null even though Used is true.
        var parser = Parse(Channel(1, "true", ""));

        Assert.Null(parser.GetChannelName(0));
        Assert.Null(parser.GetChannelName(-1));
        Assert.Null(parser.GetChannelName(2));
    }

    [Fact]
    public void AUsedFlagThatIsNoBooleanThrows()
    {
        var parser = Parse(Channel(1, "yes", "UV_1"));

        // Used is parsed as a boolean only when the name is requested, so "yes" throws here and
        // not in the constructor.
        Assert.Throws<FormatException>(() => parser.GetChannelName(0));
    }

    [Fact]
    public void MalformedXmlIsRejected()
    {
        // The constructor parses the text at once, so malformed XML throws there.
        Assert.ThrowsAny<System.Xml.XmlException>(() => new PELC200DADConfigParser("<Configuration>"));
    }
}
